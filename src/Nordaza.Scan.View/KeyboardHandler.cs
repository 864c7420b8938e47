using System;
using System.Collections;
using System.Collections.Generic;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The navigation and zoom commands of the screens: moves focus and selection through the
	/// batch, zooms the active view (the one last created or entered).
	/// </summary>
	public static class KeyboardHandler
	{
		#region Nested types
		/// <summary>
		/// Navigation commands. Page* move within the focused document, PageWrap* across
		/// documents, Doc* to the first page of a document; none goes past the batch's ends.
		/// </summary>
		public enum ScrollCommand
		{
			PageWrapBack,
			PageWrapForward,
			PagePrev,
			PageNext,
			PageFirst,
			PageLast,
			DocPrev1stPage,
			DocNext1stPage,
			DocFirst,
			DocLast
		}
		#endregion

		#region Fields
		/// <summary>
		/// The living views; the last one is the active one.
		/// </summary>
		private static readonly List<DocumentView> s_views = new List<DocumentView>();
		#endregion

		#region Methods
		/// <summary>
		/// Moves focus and selection to the page the command names. Without a focused page, the
		/// batch's first page is taken; where the command finds no page, nothing changes.
		/// </summary>
		public static void HandleScrollCommand(ScrollCommand command, IDocumentSelection selection)
		{
			IPage target = null;
			using (new StockReadLock(selection.PersistentStock))
			{
				IStock stock = selection.Stock;
				List<IPage> pages = BatchPages(stock);
				int current = pages.IndexOf(selection.FocusedPage);
				if (current < 0)
				{
					target = pages.Count > 0 ? pages[0] : null;
				}
				else
				{
					IPage page = pages[current];
					IDocument doc = page.Document;
					int pageIndex = doc.PageIndexOf(page);
					int docIndex = stock.DocumentIndexOf(doc);
					switch (command)
					{
						case ScrollCommand.PageWrapBack:
							target = current > 0 ? pages[current - 1] : null;
							break;
						case ScrollCommand.PageWrapForward:
							target = current < pages.Count - 1 ? pages[current + 1] : null;
							break;
						case ScrollCommand.PagePrev:
							target = pageIndex > 0 ? doc.PageAt(pageIndex - 1) : null;
							break;
						case ScrollCommand.PageNext:
							target = pageIndex < doc.PageCount - 1 ? doc.PageAt(pageIndex + 1) : null;
							break;
						case ScrollCommand.PageFirst:
							target = doc.PageAt(0);
							break;
						case ScrollCommand.PageLast:
							target = doc.PageAt(doc.PageCount - 1);
							break;
						case ScrollCommand.DocPrev1stPage:
							target = FirstPageOfDocument(stock, docIndex - 1, -1);
							break;
						case ScrollCommand.DocNext1stPage:
							target = FirstPageOfDocument(stock, docIndex + 1, 1);
							break;
						case ScrollCommand.DocFirst:
							target = FirstPageOfDocument(stock, 0, 1);
							break;
						case ScrollCommand.DocLast:
							target = FirstPageOfDocument(stock, stock.DocumentCount - 1, -1);
							break;
					}
				}
			}
			if (target != null)
				MoveTo(selection, target);
		}

		/// <summary>
		/// Moves focus and selection to the previous (backwards) or next page of the batch in the
		/// group; nothing changes when there is none.
		/// </summary>
		public static void JumpToMarker(string group, IDocumentSelection selection, bool backwards)
		{
			IPage target = null;
			using (new StockReadLock(selection.PersistentStock))
			{
				List<IPage> pages = BatchPages(selection.Stock);
				int current = pages.IndexOf(selection.FocusedPage);
				if (current < 0)
					current = backwards ? pages.Count : -1;
				int step = backwards ? -1 : 1;
				for (int i = current + step; i >= 0 && i < pages.Count; i += step)
				{
					if (pages[i].IsInGroup(group))
					{
						target = pages[i];
						break;
					}
				}
			}
			if (target != null)
				MoveTo(selection, target);
		}

		/// <summary>
		/// Zooms the active view (nothing without one, or while its scale is locked).
		/// </summary>
		public static void HandleZoomCommand(ZoomType zoom)
		{
			if (s_views.Count > 0)
				s_views[s_views.Count - 1].Zoom(zoom);
		}

		/// <summary>
		/// The view becomes the active one (when created or entered).
		/// </summary>
		internal static void ViewActivated(DocumentView view)
		{
			s_views.Remove(view);
			s_views.Add(view);
		}

		/// <summary>
		/// The view is gone; the one active before it is again.
		/// </summary>
		internal static void ViewDisposed(DocumentView view)
		{
			s_views.Remove(view);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// All pages of the batch in order (under a read lock).
		/// </summary>
		private static List<IPage> BatchPages(IStock stock)
		{
			List<IPage> pages = new List<IPage>();
			foreach (IDocument doc in stock.Documents)
				pages.AddRange(doc.Pages);
			return pages;
		}

		/// <summary>
		/// The first page of the document at start or, when it has none, of the next one in the
		/// direction step; null when the batch ends first.
		/// </summary>
		private static IPage FirstPageOfDocument(IStock stock, int start, int step)
		{
			for (int i = start; i >= 0 && i < stock.DocumentCount; i += step)
			{
				IDocument doc = stock.DocumentAt(i);
				if (doc.PageCount > 0)
					return doc.PageAt(0);
			}
			return null;
		}

		/// <summary>
		/// Focuses the page and makes it the whole selection.
		/// </summary>
		private static void MoveTo(IDocumentSelection selection, IPage page)
		{
			IDocument doc = page.Document;
			selection.SetFocus(doc, page);
			selection.ReplaceSelection(new ArrayList { new DocWithPages(doc, new ArrayList { page }) });
		}
		#endregion
	}
}
