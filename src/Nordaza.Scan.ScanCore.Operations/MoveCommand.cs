/*
 * Moves the pages selected in a selection, skipping removed ones, into a target document at a
 * target index, with the stock's write lock held for the whole change. The constructor only stores
 * the source selection and the target; all work happens in Process. Process first collects the
 * pages in selection order and then shifts the insert index for pages that already sit before it
 * in the target. It then removes every page before inserting any, clamps the index, inserts the
 * pages one after another and drops source documents other than the target that were left empty.
 */
using System;
using System.Collections.Generic;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
    /// <summary>
    /// Moves the selected pages of a selection to a target place, as one undo step.
    /// </summary>
    public class MoveCommand
    {
        #region Fields
        private readonly IDocumentSelection m_source;
        private readonly IMoveTarget m_target;
        #endregion

        #region Construction
        public MoveCommand(IDocumentSelection source, IMoveTarget target)
        {
            m_source = source;
            m_target = target;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Moves the pages (in selection order) to the target; source documents left empty are
        /// removed. Returns the moved pages selected, the first one focused; with nothing to move,
        /// a copy of the source.
        /// </summary>
        public IDocumentSelection Process()
        {
            IPersistentStock stock = m_source.PersistentStock;
            DocumentSelection result = new DocumentSelection(stock);
            using (new StockWriteLock(stock))
            {
                List<IPage> pages = new List<IPage>();
                foreach (IDocument doc in m_source)
                {
                    foreach (IPage page in m_source.GetPageSelection(doc))
                    {
                        if (!page.IsRemoved)
                        {
                            pages.Add(page);
                        }
                    }
                }
                // The lock taken above is released by the using block on this early return as
                // well.
                if (pages.Count == 0)
                {
                    return (IDocumentSelection)m_source.Clone();
                }

                Document target = (Document)m_target.Document;
                int index = m_target.Index;
                List<IDocument> sources = new List<IDocument>();
                foreach (IPage page in pages)
                {
                    IDocument from = page.Document;
                    // Removing a target page that lies before the insert point moves that point
                    // down by one. For example, with index 5 and target pages at 1 and 3 being
                    // moved, the index becomes 3.
                    if (from == target && target.PageIndexOf(page) < m_target.Index)
                    {
                        index--;
                    }
                    if (!sources.Contains(from))
                    {
                        sources.Add(from);
                    }
                }
                // All pages are taken out before any is inserted, so the adjusted index refers to
                // the target without the moved pages.
                foreach (IPage page in pages)
                {
                    page.Document.PageRemove(page);
                }
                // The clamp keeps the index in 0..PageCount after removal, so an index past the
                // end appends.
                index = Math.Max(0, Math.Min(index, target.PageCount));
                foreach (IPage page in pages)
                {
                    // The post-increment keeps the pages in their collected order.
                    target.PageInsert(index++, page);
                }
                foreach (IDocument doc in sources)
                {
                    if (doc != target && doc.PageCount == 0)
                    {
                        stock.Stock.DocumentRemove(doc);
                    }
                }

                result.AddDocument(target);
                IPageSelection moved = result.GetPageSelection(target);
                foreach (IPage page in pages)
                {
                    moved.AddPage(page);
                }
                // The early return above ensures pages[0] exists here.
                result.SetFocus(target, pages[0]);
            }
            return result;
        }
        #endregion
    }
}
