using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Nordaza.Scan.App;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Gives the selected pages the marker chosen in MarkerSelectionForm.
	/// </summary>
	public class SetMarkerOperation : ManualOperation
	{
		/// <summary>
		/// The marker group, e.g. "marker:default".
		/// </summary>
		private string m_marker;

		public SetMarkerOperation()
			: base(EManualOperationType.PageMarker, "AGG_P3 - SetMarker", "Set marker...", "Gives the selected pages a marker.")
		{
		}

		/// <summary>
		/// Asks for the marker.
		/// </summary>
		public override bool Configure(IntPtr hwnd, IDocumentSelection selection)
		{
			using (MarkerSelectionForm form = new MarkerSelectionForm())
			{
				if (form.ShowDialog(Control.FromHandle(hwnd)) != DialogResult.OK || form.MarkerType.Length == 0)
				{
					return false;
				}
				m_marker = "marker:" + form.MarkerType;
				return true;
			}
		}

		/// <summary>
		/// Adds the marker group to the pages under one write lock (one undo step).
		/// </summary>
		protected override IDocumentSelection Run(IDocumentSelection selection, IManualOperationCallback callback)
		{
			using (new StockWriteLock(selection.PersistentStock))
			{
				List<IPage> pages = SelectionHelper.SelectedPages(selection);
				for (int i = 0; i < pages.Count && !Stopped; i++)
				{
					pages[i].AddToGroup(m_marker);
					callback.Progress(i + 1, pages.Count);
				}
			}
			return selection;
		}
	}
}
