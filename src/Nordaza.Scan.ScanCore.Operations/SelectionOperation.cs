using System;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
    /// <summary>
    /// Operations on a selection.
    /// </summary>
    public static class SelectionOperation
    {
        #region Methods
        /// <summary>
        /// Every selected page becomes unselected and every other page of the batch selected;
        /// documents without a selected page are left out. The focus stays.
        /// </summary>
        public static void InvertSelection(IDocumentSelection selection)
        {
            DocumentSelection inverted = new DocumentSelection(selection.PersistentStock);
            using (new StockReadLock(selection.PersistentStock))
            {
                foreach (IDocument doc in selection.Stock.Documents)
                {
                    IPageSelection selected = selection.GetPageSelection(doc);
                    foreach (IPage page in doc.Pages)
                    {
                        if (selected == null || !selected.IsSelected(page))
                        {
                            inverted.AddDocument(doc);
                            inverted.GetPageSelection(doc).AddPage(page);
                        }
                    }
                }
            }
            inverted.SetFocus(selection.FocusedDocument, selection.FocusedPage);
            selection.CopyFrom(inverted);
        }
        #endregion
    }
}
