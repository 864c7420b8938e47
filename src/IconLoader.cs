using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.App
{
  /// <summary>Provides methods for loading icons from memory and bitmap conversion.</summary>
  public class IconLoader
  {
    [StructLayout(LayoutKind.Sequential)]
    public struct ICONINFO
    {
      public bool fIcon;
      public int xHotspot;
      public int yHotspot;
      public nint hbmMask;
      public nint hbmColor;
    }

        /// <summary>
        /// Lazily created and unsynchronized; keyed by UID, holding 16x16 images.
        /// </summary>
        private static Hashtable m_operationIcons;

        private static Hashtable m_operationLargeIcons;

    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(nint hObject);

    [DllImport("user32.dll")]
    private static extern bool GetIconInfo(nint hIcon, out ICONINFO piconinfo);

    /// <summary>Converts memory data to a bitmap.</summary>
    /// <param name="a_data">The data of the icon or image.</param>
    /// <param name="sizeX">The width of the data converted to bitmap.</param>
    /// <param name="sizeY">The height of the data converted to bitmap.</param>
    /// <returns>Bitmap from data object</returns>
    public static Bitmap DataToAlphaBitmap (byte[] a_data, int sizeX, int sizeY)
    {
      // The requested size picks the closest image in a multi-size icon; the cache uses 16x16 and
      // 24x24.
      using(var _icon = new Icon(new MemoryStream(a_data, false), sizeX, sizeY))
        return IconToAlphaBitmap(_icon);
    }

    /// <summary>Converts an icon to an alpha channel bitmap.</summary>
    /// <param name="ico">The source icon.</param>
    /// <returns>The new bitmap.</returns>
    public static Bitmap IconToAlphaBitmap (Icon ico)
    {
      IconLoader.GetIconInfo(ico.Handle, out ICONINFO info);
      using var bitmap = Bitmap.FromHbitmap(info.hbmColor);
      // GetIconInfo hands back new color and mask bitmaps; both are deleted here once FromHbitmap
      // has copied the color one, and the copy is disposed on every return.
      IconLoader.DeleteObject(info.hbmColor);
      IconLoader.DeleteObject(info.hbmMask);
      // Below 32 bits per pixel there is no alpha byte to scan, so the icon's own conversion is
      // used.
      if (System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat) < 32)
        return ico.ToBitmap();
      BitmapData _data;
      Rectangle _rc = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
      // Locked with the bitmap's own 32-bit format, so each pixel is four bytes and its offset is
      // Stride * row + 4 * column.
      _data = bitmap.LockBits(_rc, ImageLockMode.ReadOnly, bitmap.PixelFormat);
      bool _isAlpha = false;
      for (int i = 0; i <= _data.Height - 1; i++)
      {
        for (int j = 0; j <= _data.Width - 1; j++)
        {
          Color _color = Color.FromArgb(Marshal.ReadInt32(_data.Scan0, _data.Stride * i + 4 * j));
          // Only an alpha strictly between 0 and 255 counts; icons with purely opaque or fully
          // clear pixels fall back to ToBitmap.
          if ((_color.A > 0 & _color.A < 255))
          {
            _isAlpha = true;
            break;
          }
        }
        if (_isAlpha)
          break;
      }
      if (_isAlpha)
      {
        // Scan0 is read before UnlockBits; copying through new Bitmap detaches the result from
        // the wrapped buffer before it is disposed and the bits are unlocked.
        Bitmap _result;
        using(Bitmap _bmp = new Bitmap(_data.Width, _data.Height, _data.Stride, PixelFormat.Format32bppArgb, _data.Scan0))
          _result = new Bitmap(_bmp);
        bitmap.UnlockBits(_data);
        return _result;
      }
      bitmap.UnlockBits(_data);
      using(Bitmap _icoBitmap = ico.ToBitmap())
        return new Bitmap(_icoBitmap);
    }

    /// <summary>Does return an image from the buffered images.</summary>
    /// <param name="UID">Key of the image in the buffer.</param>
    /// <param name="data">Icon data used when the image is not yet buffered.</param>
    /// <returns>An image.</returns>
    public static System.Drawing.Image GetCachedIcon(string UID, byte[] data)
    {
      if (m_operationIcons == null)
        m_operationIcons = new Hashtable();
      // A null image is cached too, so a key first seen without data keeps returning null even if
      // data arrives later.
      if (m_operationIcons.Contains(UID))
        return m_operationIcons[UID] as System.Drawing.Image;
      System.Drawing.Image image = null;
      if (data != null && data.Length > 0)
        image = IconLoader.DataToAlphaBitmap(data, 16, 16);
      m_operationIcons.Add(UID, image);
      return image;
    }

    /// <summary>Does return an image from the buffered images.</summary>
    /// <param name="UID">Key of the image in the buffer.</param>
    /// <param name="data">Icon data used when the image is not yet buffered.</param>
    /// <returns>An image.</returns>
    public static System.Drawing.Image GetCachedLargeIcon(string UID, byte[] data)
    {
      if (m_operationLargeIcons == null)
        m_operationLargeIcons = new Hashtable();
      if (m_operationLargeIcons.Contains(UID))
        return m_operationLargeIcons[UID] as System.Drawing.Image;
      System.Drawing.Image image = null;
      if (data != null && data.Length > 0)
        image = IconLoader.DataToAlphaBitmap(data, 24, 24);
      m_operationLargeIcons.Add(UID, image);
      return image;
    }
  }
}
