using System;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
    /// <summary>
    /// A place in a document: before the page now at Index (Index = PageCount: at the end).
    /// </summary>
    public class PageTarget : IMoveTarget
    {
        #region Fields
        private readonly IDocument m_document;
        private readonly int m_index;
        #endregion

        #region Construction
        public PageTarget(IDocument doc, int index)
        {
            m_document = doc;
            m_index = index;
        }
        #endregion

        #region IMoveTarget Members
        public IDocument Document
        {
            get { return m_document; }
        }

        public int Index
        {
            get { return m_index; }
        }
        #endregion
    }
}
