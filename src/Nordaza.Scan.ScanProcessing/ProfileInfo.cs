using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Scanner;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.XImaging;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// A profile of Configuration/Profiles (Contents "input|processing|storage|archiving"), or the
	/// built-in import profile: runs its scanner input, the import input and its archive export.
	/// </summary>
	public class ProfileInfo : IProfileInfo
	{
		#region Fields

		private const string QualityMarker = "marker:quality";

		private IConfigNode m_machineConfig;
		private string m_uid;
		private string m_inputID = AppGlobals.InvalidUID;
		private string m_exportID = AppGlobals.InvalidUID;
		private bool m_rescan;
		/// <summary>
		/// The feeder folder a rescan's settings replaced; put back by RestoreInputSubProfile.
		/// </summary>
		private string m_savedFeederFolder;

		#endregion

		#region Constructor

		public ProfileInfo(IConfigNode machineConfig, string uid)
		{
			m_machineConfig = machineConfig;
			m_uid = uid;
			IConfigNode profiles = machineConfig.GetSubNode("Configuration").GetSubNode("Profiles");
			string profile = ProcessingCore.FindSubNode(profiles, uid);
			if (profile != null)
			{
				string[] contents = (profiles.GetSubNode(profile).GetValue("Contents") as string ?? "").Split('|');
				m_inputID = ProcessingCore.FindSubNode(SubProfiles("Input"), contents[0]) ?? AppGlobals.InvalidUID;
				if (contents.Length > 3)
				{
					m_exportID = ProcessingCore.FindSubNode(SubProfiles("Archiving"), contents[3]) ?? AppGlobals.InvalidUID;
				}
			}
		}

		#endregion

		#region Properties

		public string UID
		{
			get { return m_uid; }
		}

		public string Name
		{
			get { return m_uid == ProcessingCore.ImportProfileUID ? "Import" : m_uid; }
		}

		public string InputID
		{
			get { return m_inputID; }
		}

		public string ExportID
		{
			get { return m_exportID; }
		}

		/// <summary>
		/// Name of the export sub-profile.
		/// </summary>
		public string ExporterName
		{
			get { return m_exportID == AppGlobals.InvalidUID ? "" : m_exportID; }
		}

		/// <summary>
		/// The Scanner value of the input sub-profile.
		/// </summary>
		public string ScannerName
		{
			get { return m_inputID == AppGlobals.InvalidUID ? "" : InputNode.GetValue("Scanner") as string ?? m_inputID; }
		}

		/// <summary>
		/// Set while the scanner is configured for a rescan: its settings then hold only until
		/// RestoreInputSubProfile.
		/// </summary>
		public bool Rescan
		{
			set { m_rescan = value; }
		}

		/// <summary>
		/// The feeder folder of the input sub-profile; when none is set, Nordaza/Scan/Feeder below
		/// the local application data.
		/// </summary>
		private string FeederFolder
		{
			get
			{
				string folder = InputNode.GetValue("FeederFolder") as string;
				return string.IsNullOrEmpty(folder)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Nordaza", "Scan", "Feeder")
					: folder;
			}
		}

		private IConfigNode InputNode
		{
			get { return SubProfiles("Input").GetSubNode(m_inputID); }
		}

		#endregion

		#region Scanner configuration

		/// <summary>
		/// Shows the input sub-profile's settings; Scan and Apply store them.
		/// </summary>
		public ConfigureScannerAction ConfigureScanner(IntPtr hwnd)
		{
			using (ScannerSettingsForm form = new ScannerSettingsForm())
			{
				form.FeederFolder = FeederFolder;
				form.ShowDialog(Control.FromHandle(hwnd));
				if (form.Action != ConfigureScannerAction.Cancel)
				{
					if (m_rescan && m_savedFeederFolder == null)
					{
						m_savedFeederFolder = InputNode.GetValue("FeederFolder") as string ?? "";
					}
					InputNode.SetString("FeederFolder", form.FeederFolder);
				}
				return form.Action;
			}
		}

		/// <summary>
		/// Puts back the input settings a rescan replaced.
		/// </summary>
		public void RestoreInputSubProfile()
		{
			if (m_savedFeederFolder != null)
			{
				InputNode.SetString("FeederFolder", m_savedFeederFolder);
				m_savedFeederFolder = null;
			}
		}

		#endregion

		#region Inputs

		/// <summary>
		/// Scans the feeder's sheets into a new document at the end of the batch.
		/// </summary>
		public void ExecuteInput(IPersistentStock stock, IntPtr hwnd, IManualOperationCallback callback)
		{
			ScannerDevice device = new ScannerDevice(FeederFolder);
			Run(stock, callback, () => SelectionHelper.Create(stock, AddPages(stock, null, -1, device.Sheets, device.SheetCount, callback, true)));
		}

		/// <summary>
		/// Rescan: the feeder's sheets replace the images of the selected pages in order.
		/// </summary>
		public void ExecuteSelectedInput(IDocumentSelection selection, IntPtr hwnd, IManualOperationCallback callback)
		{
			ScannerDevice device = new ScannerDevice(FeederFolder);
			IPersistentStock stock = selection.PersistentStock;
			List<IPage> targets;
			using (new StockReadLock(stock))
			{
				targets = SelectionHelper.SelectedPages(selection);
			}
			Run(stock, callback, () =>
			{
				List<IPage> replaced = new List<IPage>();
				foreach (Bitmap sheet in device.Sheets.Take(targets.Count))
				{
					using (sheet)
					{
						if (callback.Canceled)
						{
							break;
						}
						using (new StockWriteLock(stock))
						{
							SetImage(stock, targets[replaced.Count], sheet, true);
						}
						replaced.Add(targets[replaced.Count]);
					}
					callback.Progress(replaced.Count, Math.Min(device.SheetCount, targets.Count));
				}
				((PersistentStock)stock).RaisePageChange(replaced.ToArray());
				return SelectionHelper.Create(stock, replaced);
			});
		}

		/// <summary>
		/// Scans the feeder's sheets into the document at insertPosition.
		/// </summary>
		public void ExecuteInputInsert(IPersistentStock stock, IDocument doc, IntPtr hwnd, IManualOperationCallback callback, int insertPosition)
		{
			ScannerDevice device = new ScannerDevice(FeederFolder);
			Run(stock, callback, () =>
			{
				List<IPage> added = AddPages(stock, doc, insertPosition, device.Sheets, device.SheetCount, callback, true);
				((PersistentStock)stock).RaisePageChange(added.ToArray());
				return SelectionHelper.Create(stock, added);
			});
		}

		/// <summary>
		/// Imports the files of the clipboard's FileDrop list, else its image, into targetDoc at
		/// pageIndex, or into a new document at the end when targetDoc is null. Canceled is polled
		/// once per page.
		/// </summary>
		public void ExecuteDragnDropInput(IPersistentStock stock, IDocument targetDoc, IntPtr hwnd, IManualOperationCallback callback, ThreadPrio prio, int pageIndex)
		{
			// The clipboard is read here, on the thread that owns it.
			IEnumerable<Bitmap> pages = new Bitmap[0];
			int total = 0;
			string[] files = Clipboard.GetData(DataFormats.FileDrop) as string[];
			if (files != null)
			{
				pages = ImageFileReader.Pages(files);
				total = -1;
			}
			else
			{
				MemoryStream dib = Clipboard.GetData(DataFormats.Dib) as MemoryStream;
				Image image = dib != null ? ImageFileReader.FromDib(dib) : Clipboard.GetImage();
				if (image != null)
				{
					pages = new Bitmap[] { new Bitmap(image) };
					total = 1;
				}
			}
			Run(stock, callback, () => SelectionHelper.Create(stock, AddPages(stock, targetDoc, targetDoc == null ? -1 : pageIndex, pages, total, callback, false)));
		}

		#endregion

		#region Release

		/// <summary>
		/// Stand-in for the archive server: writes each selected document (its pages as PNG files
		/// and its index values as index.xml) to a new folder below the export sub-profile's Root
		/// and removes it from the batch. An archive folder that cannot be made fails the start.
		/// </summary>
		public void ExecuteRelease(IDocumentSelection selection, IIndexingValues indexingValues, IntPtr hwnd, IManualOperationCallback callback)
		{
			SubProfileInfo export = new SubProfileInfo(m_exportID, SubProfiles("Archiving").GetSubNode(m_exportID));
			Directory.CreateDirectory(export.Root);
			IPersistentStock stock = selection.PersistentStock;
			List<IDocument> documents = new List<IDocument>();
			for (int i = 0; i < selection.Count; i++)
			{
				documents.Add(selection[i]);
			}
			Run(stock, callback, () =>
			{
				int done = 0;
				foreach (IDocument doc in documents)
				{
					if (callback.Canceled)
					{
						break;
					}
					string folder = Path.Combine(export.Root, DateTime.Now.ToString("yyyyMMdd-HHmmss-") + Guid.NewGuid().ToString("N").Substring(0, 8));
					Directory.CreateDirectory(folder);
					using (new StockReadLock(stock))
					{
						WriteDocument(doc, indexingValues.GetValues(doc), export.Server, folder);
					}
					using (new StockWriteLock(stock))
					{
						stock.Stock.DocumentRemove(doc);
					}
					callback.Progress(++done, documents.Count);
				}
				return selection;
			});
		}

		/// <summary>
		/// The pages as page0001.png, ... and index.xml: the index values and the page files.
		/// </summary>
		private static void WriteDocument(IDocument doc, IDictionary<string, string> values, string server, string folder)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(Path.Combine(folder, "index.xml"), settings))
			{
				writer.WriteStartElement("Document");
				writer.WriteAttributeString("Server", server);
				foreach (KeyValuePair<string, string> value in values)
				{
					writer.WriteStartElement("Field");
					writer.WriteAttributeString("Name", value.Key);
					writer.WriteString(value.Value ?? "");
					writer.WriteEndElement();
				}
				for (int i = 0; i < doc.PageCount; i++)
				{
					string file = string.Format("page{0:0000}.png", i + 1);
					using (Bitmap bitmap = doc.PageAt(i).Image.Data.ToBitmap())
					{
						bitmap.Save(Path.Combine(folder, file), ImageFormat.Png);
					}
					writer.WriteStartElement("Page");
					writer.WriteAttributeString("File", file);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		#endregion

		#region Helpers

		private IConfigNode SubProfiles(string kind)
		{
			return m_machineConfig.GetSubNode("Configuration").GetSubNode("Subprofiles").GetSubNode(kind);
		}

		/// <summary>
		/// Runs the work on a worker thread, its write locks joined into one undo step, and calls
		/// Finished with its selection (null when it failed).
		/// </summary>
		private static void Run(IPersistentStock stock, IManualOperationCallback callback, Func<IDocumentSelection> work)
		{
			Thread thread = new Thread(() =>
			{
				UndoManager undo = ((PersistentStock)stock).UndoManager;
				bool joinSteps = !undo.MultiTransactionOpen;
				undo.MultiTransactionOpen = true;
				IDocumentSelection result = null;
				try
				{
					result = work();
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex, "2.LOGSEV");
				}
				finally
				{
					if (joinSteps)
					{
						undo.MultiTransactionOpen = false;
					}
				}
				callback.Finished(result);
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Adds the sheets as pages to doc at position (appended when position is -1; a new
		/// document at the end of the batch when doc is null), polling Canceled once before each
		/// page; markBlank (scanned sheets) gives nearly blank sheets the quality marker and numbers
		/// the sheets.
		/// </summary>
		private static List<IPage> AddPages(IPersistentStock stock, IDocument doc, int position, IEnumerable<Bitmap> sheets, int total, IManualOperationCallback callback, bool markBlank)
		{
			List<IPage> pages = new List<IPage>();
			foreach (Bitmap sheet in sheets)
			{
				using (sheet)
				{
					if (callback.Canceled)
					{
						break;
					}
					using (new StockWriteLock(stock))
					{
						if (doc == null)
						{
							doc = stock.Stock.DocumentCreateAndAppend();
						}
						IPage page = position < 0 ? doc.PageCreateAndAppend() : doc.PageCreateAt(position + pages.Count);
						SetImage(stock, page, sheet, markBlank);
						if (markBlank)
						{
							// a scanned sheet is numbered within its scan
							page.ScanPageId = pages.Count + 1;
						}
						pages.Add(page);
					}
				}
				callback.Progress(pages.Count, total);
			}
			return pages;
		}

		/// <summary>
		/// Gives the page a new image of the sheet; with markBlank, the quality marker when the
		/// sheet is nearly blank (else none).
		/// </summary>
		private static void SetImage(IPersistentStock stock, IPage page, Bitmap sheet, bool markBlank)
		{
			page.Image = (IAttrImage)stock.CreateObject(typeof(AttrImage));
			page.Image.Data = new XImage(sheet);
			if (markBlank && IsNearlyBlank(sheet))
			{
				page.AddToGroup(QualityMarker);
			}
			else if (markBlank)
			{
				page.RemoveFromGroup(QualityMarker);
			}
		}

		/// <summary>
		/// True when fewer than 0.5 % of the pixels are darker than near white.
		/// </summary>
		private static bool IsNearlyBlank(Bitmap sheet)
		{
			BitmapData data = sheet.LockBits(new Rectangle(0, 0, sheet.Width, sheet.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int[] pixels = new int[sheet.Width * sheet.Height];
			Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
			sheet.UnlockBits(data);
			int dark = 0;
			foreach (int pixel in pixels)
			{
				if ((pixel & 0xFF) < 200 || ((pixel >> 8) & 0xFF) < 200 || ((pixel >> 16) & 0xFF) < 200)
				{
					dark++;
				}
			}
			return dark * 200 < pixels.Length;
		}

		#endregion
	}
}
