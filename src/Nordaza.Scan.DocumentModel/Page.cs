using System;
using System.Collections.Generic;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// A page of the batch: image, attributes by name, groups (markers are groups
    /// "marker:&lt;name&gt;") and the id the scanner gave it. Created by its document; changed
    /// under a StockWriteLock.
    /// </summary>
    public class Page : IPage
    {
        #region Fields
        private Document m_document;
        private IAttrImage m_image;
        private int m_scanPageId = -1;
        private readonly List<string> m_groups = new List<string>();
        private readonly Dictionary<string, object> m_attributes = new Dictionary<string, object>();
        #endregion

        #region Construction
        internal Page(Document document)
        {
            m_document = document;
        }
        #endregion

        #region IPage Members
        /// <summary>
        /// The image (an AttrImage from IPersistentStock.CreateObject), or null.
        /// </summary>
        public IAttrImage Image
        {
            get { return m_image; }
            set { m_image = value; }
        }

        /// <summary>
        /// True when the page is no longer in the batch.
        /// </summary>
        public bool IsRemoved
        {
            get { return m_document == null || m_document.DocState != 0; }
        }

        /// <summary>
        /// The id the scanner gave the page; -1 when it has none.
        /// </summary>
        public int ScanPageId
        {
            get { return m_scanPageId; }
            set { m_scanPageId = value; }
        }

        /// <summary>
        /// The document holding the page; null after it was taken out of its document.
        /// </summary>
        public IDocument Document
        {
            get { return m_document; }
        }

        /// <summary>
        /// An attribute by name (e.g. "ATTRIBUTES", an IAttrBinary); null when missing.
        /// Assigning null removes it.
        /// </summary>
        public object this[string attributeName]
        {
            get
            {
                object value;
                m_attributes.TryGetValue(attributeName, out value);
                return value;
            }
            set
            {
                if (value == null)
                {
                    m_attributes.Remove(attributeName);
                }
                else
                {
                    m_attributes[attributeName] = value;
                }
            }
        }

        /// <summary>
        /// The names of the attributes the page has.
        /// </summary>
        public string[] AttributeNames
        {
            get { return new List<string>(m_attributes.Keys).ToArray(); }
        }

        /// <summary>
        /// The groups of the page in the order they were added.
        /// </summary>
        public string[] Groups
        {
            get { return m_groups.ToArray(); }
        }

        public void AddToGroup(string group)
        {
            if (!m_groups.Contains(group))
            {
                m_groups.Add(group);
            }
        }

        public void RemoveFromGroup(string group)
        {
            m_groups.Remove(group);
        }

        public bool IsInGroup(string group)
        {
            return m_groups.Contains(group);
        }
        #endregion

        #region Internals
        /// <summary>
        /// Set by the document (and by undo) when the page goes into or out of a document.
        /// </summary>
        internal Document Owner
        {
            set { m_document = value; }
        }

        /// <summary>
        /// What undo needs to put the page back as it is now.
        /// </summary>
        internal PageState CaptureState()
        {
            PageState state = new PageState();
            state.Image = m_image;
            if (m_image != null)
            {
                state.ImageData = m_image.Data;
                state.RawBytes = m_image.RawBytes;
            }
            state.ScanPageId = m_scanPageId;
            state.Groups = m_groups.ToArray();
            state.AttributeNames = new string[m_attributes.Count];
            state.AttributeValues = new object[m_attributes.Count];
            state.BinaryData = new byte[m_attributes.Count][];
            int i = 0;
            foreach (KeyValuePair<string, object> attribute in m_attributes)
            {
                state.AttributeNames[i] = attribute.Key;
                state.AttributeValues[i] = attribute.Value;
                IAttrBinary binary = attribute.Value as IAttrBinary;
                if (binary != null)
                {
                    state.BinaryData[i] = binary.Data;
                }
                i++;
            }
            return state;
        }

        internal void RestoreState(PageState state)
        {
            m_image = state.Image;
            if (m_image != null)
            {
                m_image.SetRawBytes(state.RawBytes);
                m_image.Data = state.ImageData;
            }
            m_scanPageId = state.ScanPageId;
            m_groups.Clear();
            m_groups.AddRange(state.Groups);
            m_attributes.Clear();
            for (int i = 0; i < state.AttributeNames.Length; i++)
            {
                m_attributes[state.AttributeNames[i]] = state.AttributeValues[i];
                IAttrBinary binary = state.AttributeValues[i] as IAttrBinary;
                if (binary != null)
                {
                    binary.Data = state.BinaryData[i];
                }
            }
        }
        #endregion
    }
}
