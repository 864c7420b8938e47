using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Saves the selected pages as PNG files (Document&lt;n&gt;_Page&lt;m&gt;.png) in a chosen folder.
	/// </summary>
	public class ExportPagesOperation : ManualOperation
	{
		public ExportPagesOperation()
			: base(EManualOperationType.Output, "AGG_O1 - Export", "Export pages...", "Saves the selected pages as image files in a folder.")
		{
		}

		/// <summary>
		/// The folder the files go to; Configure asks for it.
		/// </summary>
		public string Folder { get; set; }

		/// <summary>
		/// Asks for the folder.
		/// </summary>
		public override bool Configure(IntPtr hwnd, IDocumentSelection selection)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = Folder ?? "";
				if (dialog.ShowDialog(Control.FromHandle(hwnd)) != DialogResult.OK)
				{
					return false;
				}
				Folder = dialog.SelectedPath;
				return true;
			}
		}

		/// <summary>
		/// Writes the files under a read lock; the batch stays as it is.
		/// </summary>
		protected override IDocumentSelection Run(IDocumentSelection selection, IManualOperationCallback callback)
		{
			using (new StockReadLock(selection.PersistentStock))
			{
				List<IPage> pages = SelectionHelper.SelectedPages(selection);
				for (int i = 0; i < pages.Count && Continue(); i++)
				{
					IDocument doc = pages[i].Document;
					string file = string.Format("Document{0}_Page{1}.png", doc.Index + 1, doc.PageIndexOf(pages[i]) + 1);
					using (Bitmap bitmap = pages[i].Image.Data.ToBitmap())
					{
						bitmap.Save(Path.Combine(Folder, file), ImageFormat.Png);
					}
					callback.Progress(i + 1, pages.Count);
				}
			}
			return selection;
		}
	}
}
