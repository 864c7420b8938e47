using System;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The scan screen for a rescan: replaces the selected pages with new scans
	/// (InputRescan) or inserts new scans before the first selected page (InputInsert). The
	/// browse screen keeps the old selection itself and restores it when Finished reaches it.
	/// </summary>
	public class StateGUIRescan : StateGUIScan, IManualOperationCallback
	{
		private EInputMode m_mode;

		#region Constructor
		public StateGUIRescan(AppGlobals globals, IStateManager stateManager, IProfileInfo profile, IDocumentSelection selection, DocumentSelection oldSelection, EInputMode mode)
			: base(globals, stateManager, profile, selection)
		{
			m_mode = mode;
			Name = "StateGUIRescan";
		}
		#endregion

		#region Input
		/// <summary>
		/// Inserted pages go into the first selected document before its first selected page,
		/// as in the browse screen's progress view.
		/// </summary>
		protected override void StartInput()
		{
			if (m_mode == EInputMode.InputInsert)
			{
				IDocument doc;
				int insertPosition;
				using (new StockReadLock(m_globals.PersistentStock))
				{
					doc = m_selection[0];
					insertPosition = doc.PageIndexOf(m_selection.GetPageSelection(doc)[0]);
				}
				m_profile.ExecuteInputInsert(m_globals.PersistentStock, doc, Handle, this, insertPosition);
			}
			else
			{
				m_profile.ExecuteSelectedInput(m_selection, Handle, this);
			}
		}
		#endregion
	}
}
