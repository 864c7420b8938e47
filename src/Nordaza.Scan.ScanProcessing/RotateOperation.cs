using System;
using System.Collections.Generic;
using System.Drawing;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.XImaging;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Rotates the selected pages by 90 degrees to the left or to the right.
	/// </summary>
	public class RotateOperation : ManualOperation
	{
		private bool m_right;

		public RotateOperation(bool right)
			: base(EManualOperationType.PageRotation,
				right ? "AGG_P2 - RotateRight" : "AGG_P1 - RotateLeft",
				right ? "Rotate right" : "Rotate left",
				right ? "Rotates the selected pages by 90 degrees clockwise." : "Rotates the selected pages by 90 degrees counter-clockwise.")
		{
			m_right = right;
		}

		/// <summary>
		/// Ctrl+L rotates left, Ctrl+R rotates right.
		/// </summary>
		public override int Shortcut
		{
			get { return (int)(System.Windows.Forms.Keys.Control | (m_right ? System.Windows.Forms.Keys.R : System.Windows.Forms.Keys.L)); }
		}

		/// <summary>
		/// Rotates the pages under one write lock (one undo step).
		/// </summary>
		protected override IDocumentSelection Run(IDocumentSelection selection, IManualOperationCallback callback)
		{
			using (new StockWriteLock(selection.PersistentStock))
			{
				List<IPage> pages = SelectionHelper.SelectedPages(selection);
				for (int i = 0; i < pages.Count && !Stopped; i++)
				{
					using (Bitmap bitmap = pages[i].Image.Data.ToBitmap())
					{
						bitmap.RotateFlip(m_right ? RotateFlipType.Rotate90FlipNone : RotateFlipType.Rotate270FlipNone);
						pages[i].Image.Data = new XImage(bitmap);
					}
					callback.Progress(i + 1, pages.Count);
				}
			}
			return selection;
		}
	}
}
