using System;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// A binary page attribute (e.g. "ATTRIBUTES"). Created through
    /// IPersistentStock.CreateObject(typeof(AttrBinary)).
    /// </summary>
    public class AttrBinary : IAttrBinary
    {
        #region Fields
        private byte[] m_data;
        #endregion

        #region IAttrBinary Members
        /// <summary>
        /// The bytes; replaced as a whole, never changed in place.
        /// </summary>
        public byte[] Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        #endregion
    }
}
