using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Reads the pages of imported files: every frame of a TIFF, a JPEG, BMP or other image
	/// through System.Drawing, the pages of a PDF through pdftoppm (poppler-utils).
	/// </summary>
	internal static class ImageFileReader
	{
		/// <summary>
		/// The pages of the files in order, each read when it is taken. A file that cannot be read
		/// is left out.
		/// </summary>
		public static IEnumerable<Bitmap> Pages(string[] files)
		{
			foreach (string file in files)
			{
				List<Bitmap> pages = new List<Bitmap>();
				try
				{
					if (string.Equals(Path.GetExtension(file), ".pdf", StringComparison.OrdinalIgnoreCase))
					{
						ReadPdf(file, pages);
					}
					else
					{
						ReadImage(file, pages);
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Import of " + file + " failed: " + ex.Message, "3.LOGSEV");
				}
				foreach (Bitmap page in pages)
				{
					yield return page;
				}
			}
		}

		/// <summary>
		/// A bitmap of a device-independent bitmap (a BITMAPINFOHEADER, colour table and bits) as
		/// the clipboard gives it.
		/// </summary>
		public static Bitmap FromDib(MemoryStream dib)
		{
			byte[] bytes = dib.ToArray();
			int headerSize = BitConverter.ToInt32(bytes, 0);
			int bitCount = BitConverter.ToInt16(bytes, 14);
			int compression = BitConverter.ToInt32(bytes, 16);
			int colorsUsed = BitConverter.ToInt32(bytes, 32);
			int colorTable = (colorsUsed > 0 ? colorsUsed : (bitCount <= 8 ? 1 << bitCount : 0)) * 4;
			if (compression == 3 && headerSize == 40)
			{
				colorTable += 12; // the three BI_BITFIELDS masks
			}
			using (MemoryStream file = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(file))
			{
				// BITMAPFILEHEADER: "BM", file size, reserved, offset of the bits
				writer.Write((byte)'B');
				writer.Write((byte)'M');
				writer.Write(14 + bytes.Length);
				writer.Write(0);
				writer.Write(14 + headerSize + colorTable);
				writer.Write(bytes);
				file.Position = 0;
				using (Bitmap bitmap = new Bitmap(file))
				{
					return new Bitmap(bitmap);
				}
			}
		}

		private static void ReadImage(string file, List<Bitmap> pages)
		{
			using (Image image = Image.FromFile(file))
			{
				int frames = Array.IndexOf(image.FrameDimensionsList, FrameDimension.Page.Guid) >= 0 ? image.GetFrameCount(FrameDimension.Page) : 1;
				for (int i = 0; i < frames; i++)
				{
					if (frames > 1)
					{
						image.SelectActiveFrame(FrameDimension.Page, i);
					}
					Bitmap page = new Bitmap(image);
					if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
					{
						// (a file without resolution gives 0)
						page.SetResolution(image.HorizontalResolution, image.VerticalResolution);
					}
					pages.Add(page);
				}
			}
		}

		/// <summary>
		/// Renders the PDF's pages at 150 dpi with `pdftoppm -r 150 -png` into a temporary folder.
		/// </summary>
		private static void ReadPdf(string file, List<Bitmap> pages)
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			try
			{
				ProcessStartInfo start = new ProcessStartInfo("pdftoppm", "-r 150 -png \"" + file + "\" \"" + Path.Combine(folder, "page") + "\"");
				start.UseShellExecute = false;
				start.CreateNoWindow = true;
				using (Process process = Process.Start(start))
				{
					process.WaitForExit();
				}
				string[] images = Directory.GetFiles(folder, "*.png");
				Array.Sort(images, StringComparer.Ordinal);
				foreach (string image in images)
				{
					ReadImage(image, pages);
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
