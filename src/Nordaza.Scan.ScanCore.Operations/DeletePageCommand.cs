using System;
using System.Collections.Generic;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
    /// <summary>
    /// Removes the selected pages from the batch, as one undo step.
    /// </summary>
    public class DeletePageCommand
    {
        #region Fields
        private readonly IDocumentSelection m_selection;
        private readonly bool m_removeEmptyDocuments;
        #endregion

        #region Construction
        /// <param name="removeEmptyDocuments">True: documents left without pages are removed.</param>
        public DeletePageCommand(IDocumentSelection selection, bool removeEmptyDocuments)
        {
            m_selection = selection;
            m_removeEmptyDocuments = removeEmptyDocuments;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Removes the pages. Returns the selection to show next: the page now at the place of
        /// the first removed one (of the focused document, if it lost pages), or the first page
        /// of the document now at its place, or the last page of the batch; the page is selected
        /// and focused. With nothing to remove, a copy of the selection.
        /// </summary>
        public IDocumentSelection Process()
        {
            IPersistentStock stock = m_selection.PersistentStock;
            DocumentSelection next = new DocumentSelection(stock);
            using (new StockWriteLock(stock))
            {
                IDocument anchor = null;
                int anchorPageIndex = 0;
                List<IPage> pages = new List<IPage>();
                List<IDocument> documents = new List<IDocument>();
                foreach (IDocument doc in m_selection)
                {
                    foreach (IPage page in m_selection.GetPageSelection(doc))
                    {
                        if (page.IsRemoved)
                        {
                            continue;
                        }
                        if (anchor == null || (page.Document == m_selection.FocusedDocument && anchor != page.Document))
                        {
                            anchor = page.Document;
                            anchorPageIndex = anchor.PageIndexOf(page);
                        }
                        pages.Add(page);
                        if (!documents.Contains(page.Document))
                        {
                            documents.Add(page.Document);
                        }
                    }
                }
                if (anchor == null)
                {
                    return (IDocumentSelection)m_selection.Clone();
                }

                int anchorDocumentIndex = stock.Stock.DocumentIndexOf(anchor);
                foreach (IPage page in pages)
                {
                    page.Document.PageRemove(page);
                }
                if (m_removeEmptyDocuments)
                {
                    foreach (IDocument doc in documents)
                    {
                        if (doc.PageCount == 0)
                        {
                            stock.Stock.DocumentRemove(doc);
                        }
                    }
                }

                IDocument nextDoc = null;
                IPage nextPage = null;
                if (anchor.DocState == 0 && anchor.PageCount > 0)
                {
                    nextDoc = anchor;
                    nextPage = anchor.PageAt(Math.Min(anchorPageIndex, anchor.PageCount - 1));
                }
                else if (stock.Stock.DocumentCount > anchorDocumentIndex)
                {
                    nextDoc = stock.Stock.DocumentAt(anchorDocumentIndex);
                    nextPage = nextDoc.PageCount > 0 ? nextDoc.PageAt(0) : null;
                }
                else if (stock.Stock.DocumentCount > 0)
                {
                    nextDoc = stock.Stock.DocumentAt(stock.Stock.DocumentCount - 1);
                    nextPage = nextDoc.PageCount > 0 ? nextDoc.PageAt(nextDoc.PageCount - 1) : null;
                }
                if (nextDoc != null)
                {
                    next.AddDocument(nextDoc);
                    if (nextPage != null)
                    {
                        next.GetPageSelection(nextDoc).AddPage(nextPage);
                    }
                    next.SetFocus(nextDoc, nextPage);
                }
            }
            return next;
        }
        #endregion
    }
}
