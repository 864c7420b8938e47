using System;
using Nordaza.Scan.Areas;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// What a view is built for: the selection it shows and follows, the indexing handler whose
	/// control the indexing window hosts, and the callbacks of the screen holding the view.
	/// </summary>
	public class ViewInitParams
	{
		#region Fields
		private readonly IDocumentSelection m_selection;
		private readonly IndexingHandler m_indexing;
		private readonly TextChange m_textChange;
		private readonly ThumbnailsDragnDropEventHandler m_dragnDrop;
		private readonly ArchivefromTree m_archive;
		#endregion

		#region Constructor
		/// <summary>
		/// indexing is the IndexingHandler of the browse screen (null when there is none).
		/// p3, p4, the area sync and the group, batch, folder and index settings are taken for
		/// the callers' sake; the view needs none of them.
		/// </summary>
		public ViewInitParams(IDocumentSelection selection, object indexing, object p3, object p4,
			TextChange textChange, RectangularAreaSync areaSync, GroupSettings groups,
			ScanBatchSettings batches, ScanFolderSettings folders, IndexSettings indexSettings,
			ThumbnailsDragnDropEventHandler dragnDrop, ArchivefromTree archive)
		{
			m_selection = selection;
			m_indexing = indexing as IndexingHandler;
			m_textChange = textChange;
			m_dragnDrop = dragnDrop;
			m_archive = archive;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The selection the view shows and changes.
		/// </summary>
		public IDocumentSelection Selection
		{
			get { return m_selection; }
		}

		/// <summary>
		/// The indexing handler, or null.
		/// </summary>
		public IndexingHandler Indexing
		{
			get { return m_indexing; }
		}

		/// <summary>
		/// Receives the view's status texts; may be null.
		/// </summary>
		public TextChange TextChange
		{
			get { return m_textChange; }
		}

		/// <summary>
		/// Called with the target document and page index when files are dropped on the view.
		/// </summary>
		public ThumbnailsDragnDropEventHandler DragnDrop
		{
			get { return m_dragnDrop; }
		}

		/// <summary>
		/// Called by the archive command of the document tree.
		/// </summary>
		public ArchivefromTree Archive
		{
			get { return m_archive; }
		}
		#endregion
	}
}
