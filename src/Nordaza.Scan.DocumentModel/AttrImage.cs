using System;
using Nordaza.XImaging;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// The image of a page, with the encoded bytes it came from when they are to be kept.
    /// Created through IPersistentStock.CreateObject(typeof(AttrImage)).
    /// </summary>
    public class AttrImage : IAttrImage
    {
        #region Fields
        private XImage m_data;
        private byte[] m_rawBytes;
        private bool m_rawBytesForNextData;
        #endregion

        #region IAttrImage Members
        /// <summary>
        /// The image. Assigning it drops the raw bytes, unless SetRawBytes was called just before
        /// (the bytes then describe this image).
        /// </summary>
        public XImage Data
        {
            get { return m_data; }
            set
            {
                if (!m_rawBytesForNextData)
                {
                    m_rawBytes = null;
                }
                m_rawBytesForNextData = false;
                m_data = value;
            }
        }

        /// <summary>
        /// True when the page carries a colour stream beside its image (dual stream). A page here
        /// holds one image stream only.
        /// </summary>
        public bool ColorDataAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// The original encoded bytes of the image, or null.
        /// </summary>
        public byte[] RawBytes
        {
            get { return m_rawBytes; }
        }

        /// <summary>
        /// Keeps the original encoded bytes of the image assigned next to Data, so an exact copy
        /// is saved instead of a re-encoded one.
        /// </summary>
        public void SetRawBytes(byte[] bytes)
        {
            m_rawBytes = bytes;
            m_rawBytesForNextData = true;
        }
        #endregion
    }
}
