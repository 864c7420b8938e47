using System;
using System.Collections.Generic;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Splits a document before the first selected page: that page and the ones after it go
	/// into a new document right after it.
	/// </summary>
	public class SplitDocumentOperation : ManualOperation
	{
		public SplitDocumentOperation()
			: base(EManualOperationType.DocumentSeperator, "AGG_D1 - SplitDocument", "Split document",
				"Starts a new document at the first selected page.")
		{
		}

		/// <summary>
		/// Enabled when the first selected page is not the first page of its document.
		/// </summary>
		public override bool IsEnabled(IDocumentSelection selection)
		{
			List<IPage> pages = SelectionHelper.SelectedPages(selection);
			return pages.Count > 0 && pages[0].Document.PageIndexOf(pages[0]) > 0;
		}

		/// <summary>
		/// Moves the pages under one write lock (one undo step); the new document's pages are
		/// selected afterwards.
		/// </summary>
		protected override IDocumentSelection Run(IDocumentSelection selection, IManualOperationCallback callback)
		{
			IPersistentStock stock = selection.PersistentStock;
			List<IPage> moved = new List<IPage>();
			using (new StockWriteLock(stock))
			{
				IPage first = SelectionHelper.SelectedPages(selection)[0];
				Document doc = (Document)first.Document;
				int index = doc.PageIndexOf(first);
				if (index > 0)
				{
					Document newDoc = (Document)stock.Stock.DocumentCreateAt(doc.Index + 1);
					while (doc.PageCount > index)
					{
						IPage page = doc.PageAt(index);
						doc.PageRemove(page);
						newDoc.PageInsert(moved.Count, page);
						moved.Add(page);
					}
				}
				callback.Progress(1, 1);
			}
			return SelectionHelper.Create(stock, moved);
		}
	}
}
