using System;
using System.Collections;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// A document with some of its pages, for IDocumentSelection.ReplaceSelection.
    /// </summary>
    public class DocWithPages
    {
        #region Fields
        private readonly IDocument m_document;
        private readonly ArrayList m_pages;
        #endregion

        #region Construction
        public DocWithPages(IDocument doc, ArrayList pages)
        {
            m_document = doc;
            m_pages = pages;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The document.
        /// </summary>
        public IDocument Document
        {
            get { return m_document; }
        }

        /// <summary>
        /// Its pages (IPage) to select.
        /// </summary>
        public ArrayList Pages
        {
            get { return m_pages; }
        }
        #endregion
    }
}
