using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Nordaza.XImaging
{
    /// <summary>
    /// A page image: a bitmap with its pixel format and resolution. The image is never changed;
    /// a new image replaces it.
    /// </summary>
    public class XImage
    {
        #region Fields
        private readonly Bitmap m_bitmap;
        private readonly int m_width;
        private readonly int m_height;
        private readonly float m_horizontalResolution;
        private readonly float m_verticalResolution;
        #endregion

        #region Construction
        /// <summary>
        /// Keeps a copy of the image (pixel format and resolution included), so the caller may
        /// dispose its own.
        /// </summary>
        public XImage(Image image)
        {
            Bitmap bitmap = image as Bitmap;
            if (bitmap != null)
            {
                m_bitmap = (Bitmap)bitmap.Clone();
            }
            else
            {
                m_bitmap = new Bitmap(image);
                m_bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            }
            if (m_bitmap.HorizontalResolution <= 0 || m_bitmap.VerticalResolution <= 0)
            {
                // An image without resolution (a TIFF or JPEG without one, under Mono) gets 96 dpi:
                // the page view and the cache need one.
                m_bitmap.SetResolution(96, 96);
            }
            // Kept apart, so reading them never touches the bitmap another thread may be using.
            m_width = m_bitmap.Width;
            m_height = m_bitmap.Height;
            m_horizontalResolution = m_bitmap.HorizontalResolution;
            m_verticalResolution = m_bitmap.VerticalResolution;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Width in pixels.
        /// </summary>
        public int Width
        {
            get { return m_width; }
        }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public int Height
        {
            get { return m_height; }
        }

        /// <summary>
        /// Horizontal resolution in dots per inch.
        /// </summary>
        public float HorizontalResolution
        {
            get { return m_horizontalResolution; }
        }

        /// <summary>
        /// Vertical resolution in dots per inch.
        /// </summary>
        public float VerticalResolution
        {
            get { return m_verticalResolution; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// A copy of the image for drawing or saving; the caller owns it.
        /// </summary>
        public Bitmap ToBitmap()
        {
            // A GDI+ bitmap must not be used by two threads at once.
            lock (m_bitmap)
            {
                return (Bitmap)m_bitmap.Clone();
            }
        }
        #endregion
    }
}
