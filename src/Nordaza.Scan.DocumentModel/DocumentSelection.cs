using System;
using System.Collections;
using System.Collections.Generic;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// Selected documents (in batch order) with their page selections, and the focused
    /// document and page. SelectionChange and FocusChange are raised when these change.
    /// </summary>
    public class DocumentSelection : IDocumentSelection
    {
        #region Fields
        private readonly IPersistentStock m_stock;
        private readonly List<IDocument> m_documents = new List<IDocument>();
        private readonly Dictionary<IDocument, PageSelection> m_pageSelections = new Dictionary<IDocument, PageSelection>();
        private IDocument m_focusedDocument;
        private IPage m_focusedPage;
        private bool m_runInitScript;
        private int m_synchDocumentIndex;
        private int m_synchPageIndex;
        #endregion

        #region Construction
        /// <summary>
        /// An empty selection of the stock's batch.
        /// </summary>
        public DocumentSelection(IPersistentStock stock)
        {
            m_stock = stock;
        }
        #endregion

        #region Events
        public event Action<object> SelectionChange;
        public event Action<object> FocusChange;
        #endregion

        #region IDocumentSelection Members
        /// <summary>
        /// The number of selected documents.
        /// </summary>
        public int Count
        {
            get { return m_documents.Count; }
        }

        /// <summary>
        /// The number of selected pages of all selected documents.
        /// </summary>
        public int TotalPageCount
        {
            get
            {
                int count = 0;
                foreach (PageSelection pages in m_pageSelections.Values)
                {
                    count += pages.Count;
                }
                return count;
            }
        }

        public IDocument this[int index]
        {
            get { return m_documents[index]; }
        }

        public IDocument FocusedDocument
        {
            get { return m_focusedDocument; }
        }

        public IPage FocusedPage
        {
            get { return m_focusedPage; }
        }

        public IPersistentStock PersistentStock
        {
            get { return m_stock; }
        }

        public IStock Stock
        {
            get { return m_stock.Stock; }
        }

        /// <summary>
        /// Set while an export prepares the selection.
        /// </summary>
        public bool RunInitScript
        {
            get { return m_runInitScript; }
            set { m_runInitScript = value; }
        }

        /// <summary>
        /// The page selection of a selected document; null when the document is not selected.
        /// </summary>
        public IPageSelection GetPageSelection(IDocument doc)
        {
            PageSelection pages;
            m_pageSelections.TryGetValue(doc, out pages);
            return pages;
        }

        /// <summary>
        /// Selects the document (with no page yet).
        /// </summary>
        public void AddDocument(IDocument doc)
        {
            if (m_pageSelections.ContainsKey(doc))
            {
                return;
            }
            using (new StockReadLock(m_stock))
            {
                int index = m_stock.Stock.DocumentIndexOf(doc);
                int position = m_documents.FindIndex(other => m_stock.Stock.DocumentIndexOf(other) > index);
                m_documents.Insert(position < 0 ? m_documents.Count : position, doc);
            }
            m_pageSelections[doc] = new PageSelection(this, doc);
            RaiseSelectionChange();
        }

        public void SetFocus(IDocument doc, IPage page)
        {
            SetFocus(doc, page, true);
        }

        /// <summary>
        /// Remembers where the focus is, so that Synchronize can put it near there when the
        /// focused page leaves the batch.
        /// </summary>
        public void SetSynchPoint()
        {
            using (new StockReadLock(m_stock))
            {
                m_synchDocumentIndex = m_focusedDocument == null ? 0 : m_stock.Stock.DocumentIndexOf(m_focusedDocument);
                m_synchPageIndex = m_focusedDocument == null || m_focusedPage == null ? 0 : m_focusedDocument.PageIndexOf(m_focusedPage);
            }
        }

        public void Synchronize()
        {
            Synchronize(true);
        }

        /// <summary>
        /// Fits the selection to the batch after changes: what left the batch is dropped, pages
        /// moved to another document stay selected there, and a focus that left the batch goes
        /// to the page (or document) now at the place of the synch point.
        /// </summary>
        public void Synchronize(bool notify)
        {
            bool selectionChanged;
            IDocument focusedDocument = m_focusedDocument;
            IPage focusedPage = m_focusedPage;
            using (new StockReadLock(m_stock))
            {
                List<IDocument> documents = new List<IDocument>();
                Dictionary<IDocument, List<IPage>> pages = new Dictionary<IDocument, List<IPage>>();
                foreach (IDocument doc in m_documents)
                {
                    if (doc.DocState == 0)
                    {
                        AddTo(documents, pages, doc, null);
                    }
                }
                foreach (IDocument doc in m_documents)
                {
                    foreach (IPage page in m_pageSelections[doc].PageList)
                    {
                        if (!page.IsRemoved)
                        {
                            AddTo(documents, pages, page.Document, page);
                        }
                    }
                }
                selectionChanged = SetContent(documents, pages);

                IStock stock = m_stock.Stock;
                if (focusedPage != null && !focusedPage.IsRemoved)
                {
                    focusedDocument = focusedPage.Document;
                }
                else if (focusedPage != null || (focusedDocument != null && focusedDocument.DocState != 0))
                {
                    int pageIndex = m_synchPageIndex;
                    if (focusedDocument == null || focusedDocument.DocState != 0)
                    {
                        focusedDocument = stock.DocumentCount == 0 ? null :
                            stock.DocumentAt(Math.Max(0, Math.Min(m_synchDocumentIndex, stock.DocumentCount - 1)));
                        pageIndex = 0;
                    }
                    focusedPage = focusedDocument == null || focusedDocument.PageCount == 0 ? null :
                        focusedDocument.PageAt(Math.Max(0, Math.Min(pageIndex, focusedDocument.PageCount - 1)));
                }
            }
            bool focusChanged = SetFocusFields(focusedDocument, focusedPage);
            if (notify)
            {
                RaiseEvents(selectionChanged, focusChanged);
            }
        }

        /// <summary>
        /// Tells the listeners that properties of the selected documents changed.
        /// </summary>
        public void DocumentPropertyChanged()
        {
            RaiseSelectionChange();
        }

        /// <summary>
        /// Takes the documents, pages and focus of the other selection.
        /// </summary>
        public void CopyFrom(IDocumentSelection other)
        {
            if (other == this)
            {
                return;
            }
            List<IDocument> documents = new List<IDocument>();
            Dictionary<IDocument, List<IPage>> pages = new Dictionary<IDocument, List<IPage>>();
            foreach (IDocument doc in other)
            {
                AddTo(documents, pages, doc, null);
                IPageSelection pageSelection = other.GetPageSelection(doc);
                if (pageSelection != null)
                {
                    foreach (IPage page in pageSelection)
                    {
                        AddTo(documents, pages, doc, page);
                    }
                }
            }
            bool selectionChanged = SetContent(documents, pages);
            RaiseEvents(selectionChanged, SetFocusFields(other.FocusedDocument, other.FocusedPage));
        }

        /// <summary>
        /// Unselects everything and drops the focus.
        /// </summary>
        public void Clear()
        {
            bool selectionChanged = m_documents.Count > 0;
            m_documents.Clear();
            m_pageSelections.Clear();
            RaiseEvents(selectionChanged, SetFocusFields(null, null));
        }

        /// <summary>
        /// After undo or redo: fits the selection to the batch (see Synchronize).
        /// </summary>
        public void UndoRedoChanged()
        {
            Synchronize(true);
        }

        /// <summary>
        /// Selects exactly the given DocWithPages. Without a focus, the first selected page gets
        /// it.
        /// </summary>
        public void ReplaceSelection(ArrayList docsWithPages)
        {
            List<IDocument> documents = new List<IDocument>();
            Dictionary<IDocument, List<IPage>> pages = new Dictionary<IDocument, List<IPage>>();
            foreach (DocWithPages docWithPages in docsWithPages)
            {
                AddTo(documents, pages, docWithPages.Document, null);
                foreach (IPage page in docWithPages.Pages)
                {
                    AddTo(documents, pages, docWithPages.Document, page);
                }
            }
            bool selectionChanged = SetContent(documents, pages);
            bool focusChanged = false;
            if (m_focusedDocument == null && m_documents.Count > 0)
            {
                PageSelection first = m_pageSelections[m_documents[0]];
                focusChanged = SetFocusFields(m_documents[0], first.Count > 0 ? first[0] : null);
            }
            RaiseEvents(selectionChanged, focusChanged);
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// A copy with the same documents, pages, focus and synch point (no event handlers).
        /// </summary>
        public object Clone()
        {
            DocumentSelection clone = new DocumentSelection(m_stock);
            foreach (IDocument doc in m_documents)
            {
                clone.m_documents.Add(doc);
                PageSelection pages = new PageSelection(clone, doc);
                pages.PageList.AddRange(m_pageSelections[doc].PageList);
                clone.m_pageSelections[doc] = pages;
            }
            clone.m_focusedDocument = m_focusedDocument;
            clone.m_focusedPage = m_focusedPage;
            clone.m_synchDocumentIndex = m_synchDocumentIndex;
            clone.m_synchPageIndex = m_synchPageIndex;
            clone.m_runInitScript = m_runInitScript;
            return clone;
        }
        #endregion

        #region IEnumerable Members
        /// <summary>
        /// The selected documents in batch order (a copy, so the selection may change meanwhile).
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_documents.ToArray().GetEnumerator();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the focus; raises FocusChange when it changed and notify is set.
        /// </summary>
        public void SetFocus(IDocument doc, IPage page, bool notify)
        {
            if (SetFocusFields(doc, page) && notify)
            {
                RaiseEvents(false, true);
            }
        }
        #endregion

        #region Internals
        internal void RaiseSelectionChange()
        {
            RaiseEvents(true, false);
        }

        private void RaiseEvents(bool selectionChanged, bool focusChanged)
        {
            Action<object> selectionHandler = SelectionChange;
            if (selectionChanged && selectionHandler != null)
            {
                selectionHandler(this);
            }
            Action<object> focusHandler = FocusChange;
            if (focusChanged && focusHandler != null)
            {
                focusHandler(this);
            }
        }

        private bool SetFocusFields(IDocument doc, IPage page)
        {
            if (doc == m_focusedDocument && page == m_focusedPage)
            {
                return false;
            }
            m_focusedDocument = doc;
            m_focusedPage = page;
            return true;
        }

        /// <summary>
        /// Adds the document (and the page, unless null) to a selection being built.
        /// </summary>
        private static void AddTo(List<IDocument> documents, Dictionary<IDocument, List<IPage>> pages, IDocument doc, IPage page)
        {
            List<IPage> list;
            if (!pages.TryGetValue(doc, out list))
            {
                list = new List<IPage>();
                pages[doc] = list;
                documents.Add(doc);
            }
            if (page != null && !list.Contains(page))
            {
                list.Add(page);
            }
        }

        /// <summary>
        /// Replaces the selection with the one built (documents put in batch order); true when
        /// it differs.
        /// </summary>
        private bool SetContent(List<IDocument> documents, Dictionary<IDocument, List<IPage>> pages)
        {
            using (new StockReadLock(m_stock))
            {
                IStock stock = m_stock.Stock;
                documents.Sort((a, b) => stock.DocumentIndexOf(a).CompareTo(stock.DocumentIndexOf(b)));
            }
            bool changed = documents.Count != m_documents.Count;
            for (int i = 0; !changed && i < documents.Count; i++)
            {
                List<IPage> old = m_pageSelections[m_documents[i]].PageList;
                List<IPage> now = pages[documents[i]];
                changed = documents[i] != m_documents[i] || old.Count != now.Count || !now.TrueForAll(old.Contains);
            }
            if (!changed)
            {
                return false;
            }
            m_documents.Clear();
            m_pageSelections.Clear();
            foreach (IDocument doc in documents)
            {
                m_documents.Add(doc);
                PageSelection pageSelection = new PageSelection(this, doc);
                pageSelection.PageList.AddRange(pages[doc]);
                m_pageSelections[doc] = pageSelection;
            }
            return true;
        }
        #endregion
    }
}
