// Stand-in for the scanner device: a document feeder folder whose image files are the sheets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Nordaza.Scan.Scanner
{
	/// <summary>
	/// Stands in for the scanner device: each scan takes the image files of the feeder folder
	/// (.png, .jpg, .jpeg, .bmp, .tif, .tiff, .gif) in name order as sheets.
	/// </summary>
	public class ScannerDevice
	{
		private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".tif", ".tiff", ".gif" };

		private List<string> m_files = new List<string>();

		/// <summary>
		/// A device whose feeder holds the image files of feederFolder; none when it is missing.
		/// </summary>
		public ScannerDevice(string feederFolder)
		{
			if (Directory.Exists(feederFolder))
			{
				foreach (string file in Directory.GetFiles(feederFolder))
				{
					if (Array.IndexOf(ImageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
					{
						m_files.Add(file);
					}
				}
				m_files.Sort(StringComparer.OrdinalIgnoreCase);
			}
		}

		/// <summary>
		/// Number of sheets in the feeder.
		/// </summary>
		public int SheetCount
		{
			get { return m_files.Count; }
		}

		/// <summary>
		/// The sheets in name order, each loaded as a Bitmap when it is taken.
		/// </summary>
		public IEnumerable<Bitmap> Sheets
		{
			get
			{
				foreach (string file in m_files)
				{
					using (Image image = Image.FromFile(file))
					{
						Bitmap sheet = new Bitmap(image);
						if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
						{
							sheet.SetResolution(image.HorizontalResolution, image.VerticalResolution);
						}
						yield return sheet;
					}
				}
			}
		}
	}
}
