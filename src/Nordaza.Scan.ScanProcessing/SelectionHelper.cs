using System;
using System.Collections.Generic;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Pages of a selection in batch order, and a selection of given pages.
	/// </summary>
	internal static class SelectionHelper
	{
		/// <summary>
		/// The selected pages in the order of the batch (call under a stock lock).
		/// </summary>
		public static List<IPage> SelectedPages(IDocumentSelection selection)
		{
			List<IPage> pages = new List<IPage>();
			for (int i = 0; i < selection.Count; i++)
			{
				IPageSelection pageSelection = selection.GetPageSelection(selection[i]);
				for (int j = 0; pageSelection != null && j < pageSelection.Count; j++)
				{
					pages.Add(pageSelection[j]);
				}
			}
			pages.Sort((a, b) => a.Document == b.Document
				? a.Document.PageIndexOf(a).CompareTo(b.Document.PageIndexOf(b))
				: a.Document.Index.CompareTo(b.Document.Index));
			return pages;
		}

		/// <summary>
		/// A selection of the pages (and their documents), focused on the first page.
		/// </summary>
		public static IDocumentSelection Create(IPersistentStock stock, List<IPage> pages)
		{
			DocumentSelection selection = new DocumentSelection(stock);
			List<IDocument> documents = new List<IDocument>();
			foreach (IPage page in pages)
			{
				if (!documents.Contains(page.Document))
				{
					documents.Add(page.Document);
					selection.AddDocument(page.Document);
				}
				selection.GetPageSelection(page.Document).AddPage(page);
			}
			if (pages.Count > 0)
			{
				selection.SetFocus(pages[0].Document, pages[0]);
			}
			return selection;
		}
	}
}
