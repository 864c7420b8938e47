using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// A document of the batch: its pages in order and its index values. Created by the stock;
    /// changed under a StockWriteLock.
    /// </summary>
    public class Document : IDocument
    {
        #region Fields
        private readonly PersistentStock m_stock;
        private readonly List<IPage> m_pages = new List<IPage>();
        private readonly ReadOnlyCollection<IPage> m_readOnlyPages;
        private readonly Dictionary<string, string> m_indexValues = new Dictionary<string, string>();
        private bool m_inBatch = true;
        #endregion

        #region Construction
        internal Document(PersistentStock stock)
        {
            m_stock = stock;
            m_readOnlyPages = m_pages.AsReadOnly();
        }
        #endregion

        #region IDocument Members
        /// <summary>
        /// The pages in order (a read-only view).
        /// </summary>
        public IList<IPage> Pages
        {
            get { return m_readOnlyPages; }
        }

        public int PageCount
        {
            get { return m_pages.Count; }
        }

        /// <summary>
        /// The position of the document in the batch; -1 when it was removed.
        /// </summary>
        public int Index
        {
            get { return ((IStock)m_stock).DocumentIndexOf(this); }
        }

        /// <summary>
        /// 0 while the document is in the batch, 1 after it was removed.
        /// </summary>
        public int DocState
        {
            get { return m_inBatch ? 0 : 1; }
        }

        /// <summary>
        /// The index values by field name (kept with the batch, no undo step).
        /// </summary>
        public Dictionary<string, string> IndexValues
        {
            get { return m_indexValues; }
        }

        public int PageIndexOf(IPage page)
        {
            return m_pages.IndexOf(page);
        }

        public IPage PageAt(int index)
        {
            return m_pages[index];
        }

        public IPage PageCreateAndAppend()
        {
            return PageCreateAt(m_pages.Count);
        }

        public IPage PageCreateAt(int index)
        {
            Page page = new Page(this);
            m_pages.Insert(index, page);
            return page;
        }

        /// <summary>
        /// Takes the page out of the document (and so out of the batch).
        /// </summary>
        public void PageRemove(IPage page)
        {
            if (m_pages.Remove(page))
            {
                ((Page)page).Owner = null;
            }
        }
        #endregion

        #region Internals
        /// <summary>
        /// Puts a page that is in no document at the index (MoveCommand).
        /// </summary>
        internal void PageInsert(int index, IPage page)
        {
            m_pages.Insert(index, page);
            ((Page)page).Owner = this;
        }

        /// <summary>
        /// The live page list, for snapshots and undo.
        /// </summary>
        internal List<IPage> PageList
        {
            get { return m_pages; }
        }

        internal bool InBatch
        {
            set { m_inBatch = value; }
        }
        #endregion
    }
}
