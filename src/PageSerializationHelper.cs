using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Nordaza.Scan.DocumentModel;
using Nordaza.XImaging;

namespace Nordaza.Scan.App
{
    /// <summary>
    /// A page as Copy/Cut put it on the clipboard (as PageSerializationHelper[]) and Paste
    /// recreates it: image, raw bytes, the "ATTRIBUTES" binary and the groups.
    /// </summary>
    [Serializable]
    public class PageSerializationHelper
    {
        #region Fields
        private readonly byte[] m_imagePng;
        private readonly float m_horizontalResolution;
        private readonly float m_verticalResolution;
        private readonly byte[] m_rawBytes;
        private readonly byte[] m_attributes;
        private readonly string[] m_bookmarks;
        [NonSerialized]
        private Image m_image;
        #endregion

        #region Construction
        /// <summary>
        /// Takes what paste needs from the page, under the stock's read lock.
        /// </summary>
        public PageSerializationHelper(IPersistentStock stock, IPage page)
        {
            using (new StockReadLock(stock))
            {
                if (page.Image != null && page.Image.Data != null)
                {
                    XImage image = page.Image.Data;
                    m_horizontalResolution = image.HorizontalResolution;
                    m_verticalResolution = image.VerticalResolution;
                    using (Bitmap bitmap = image.ToBitmap())
                    using (MemoryStream stream = new MemoryStream())
                    {
                        bitmap.Save(stream, ImageFormat.Png);
                        m_imagePng = stream.ToArray();
                    }
                    m_rawBytes = page.Image.RawBytes;
                }
                IAttrBinary attributes = page["ATTRIBUTES"] as IAttrBinary;
                if (attributes != null)
                {
                    m_attributes = attributes.Data;
                }
                m_bookmarks = page.Groups;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The page image (null when the page had none).
        /// </summary>
        public Image Image
        {
            get
            {
                if (m_image == null && m_imagePng != null)
                {
                    using (MemoryStream stream = new MemoryStream(m_imagePng))
                    using (Bitmap bitmap = new Bitmap(stream))
                    {
                        Bitmap image = (Bitmap)bitmap.Clone();
                        image.SetResolution(m_horizontalResolution, m_verticalResolution);
                        m_image = image;
                    }
                }
                return m_image;
            }
        }

        /// <summary>
        /// The original encoded bytes of the image, or null.
        /// </summary>
        public byte[] RawBytes
        {
            get { return m_rawBytes; }
        }

        /// <summary>
        /// The data of the page's "ATTRIBUTES" binary attribute, or null.
        /// </summary>
        public byte[] Attributes
        {
            get { return m_attributes; }
        }

        /// <summary>
        /// The groups of the page (markers included).
        /// </summary>
        public string[] Bookmarks
        {
            get { return m_bookmarks; }
        }
        #endregion
    }
}
