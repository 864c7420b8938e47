using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// The selected pages of one document of a DocumentSelection; enumerated and indexed in
    /// document order.
    /// </summary>
    public class PageSelection : IPageSelection
    {
        #region Fields
        private readonly DocumentSelection m_owner;
        private readonly IDocument m_document;
        private readonly List<IPage> m_pages = new List<IPage>();
        #endregion

        #region Construction
        internal PageSelection(DocumentSelection owner, IDocument doc)
        {
            m_owner = owner;
            m_document = doc;
        }
        #endregion

        #region IPageSelection Members
        public int Count
        {
            get { return m_pages.Count; }
        }

        /// <summary>
        /// The index-th selected page in document order.
        /// </summary>
        public IPage this[int index]
        {
            get { return Ordered()[index]; }
        }

        public bool IsSelected(IPage page)
        {
            return m_pages.Contains(page);
        }

        /// <summary>
        /// Selects the page; the owning selection raises SelectionChange.
        /// </summary>
        public void AddPage(IPage page)
        {
            if (!m_pages.Contains(page))
            {
                m_pages.Add(page);
                m_owner.RaiseSelectionChange();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Ordered().GetEnumerator();
        }
        #endregion

        #region Internals
        /// <summary>
        /// The selected pages as added (no event), for the owning selection.
        /// </summary>
        internal List<IPage> PageList
        {
            get { return m_pages; }
        }

        /// <summary>
        /// The pages in document order; pages no longer in the document come last.
        /// </summary>
        private List<IPage> Ordered()
        {
            return m_pages.OrderBy(page =>
            {
                int index = m_document.PageIndexOf(page);
                return index < 0 ? int.MaxValue : index;
            }).ToList();
        }
        #endregion
    }
}
