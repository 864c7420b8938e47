using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanIndexing;
using Nordaza.Scan.ScanProcessing;
using Xunit;

namespace Nordaza.Scan.Tests
{
	/// <summary>
	/// The processing core on the shipped default configuration: scanner input, rescan, insert,
	/// import, release and the manual operations.
	/// </summary>
	public class ProcessingTests : IDisposable
	{
		private readonly string m_temp = Path.Combine(Path.GetTempPath(), "ProcessingTests" + Guid.NewGuid().ToString("N"));
		private readonly string m_feeder;
		private readonly string m_archive;
		private readonly FileConfigNode m_config = new FileConfigNode();
		private readonly PersistentStock m_stock;
		private readonly ProcessingCore m_core;

		public ProcessingTests()
		{
			m_feeder = Directory.CreateDirectory(Path.Combine(m_temp, "feeder")).FullName;
			m_archive = Path.Combine(m_temp, "archive");
			using (Stream s = typeof(ProcessingCore).Assembly.GetManifestResourceStream("Nordaza.Scan.App.DefaultConfiguration.xml"))
			{
				m_config.Load(s);
			}
			IConfigNode subprofiles = m_config.GetSubNode("Configuration").GetSubNode("Subprofiles");
			subprofiles.GetSubNode("Input").GetSubNode("Scanner").SetString("FeederFolder", m_feeder);
			subprofiles.GetSubNode("Archiving").GetSubNode("Archive").SetString("Root", m_archive);
			m_stock = new PersistentStock(Path.Combine(m_temp, "cache"));
			m_core = new ProcessingCore(m_config);
		}

		public void Dispose()
		{
			Directory.Delete(m_temp, true);
		}

		/// <summary>
		/// Counts the Canceled polls and cancels after CancelAfter of them.
		/// </summary>
		private class Callback : IManualOperationCallback
		{
			public int CancelAfter = int.MaxValue;
			public int Polls;
			public readonly List<int> Done = new List<int>();
			public IDocumentSelection Result;
			private readonly ManualResetEvent m_finished = new ManualResetEvent(false);

			public bool Canceled
			{
				get { return ++Polls > CancelAfter; }
			}

			public void Finished(IDocumentSelection selection)
			{
				Result = selection;
				m_finished.Set();
			}

			public void Progress(int done, int total)
			{
				Done.Add(done);
			}

			public int SilentArchiveMode
			{
				get { return 0; }
			}

			public bool SilentScanOfFax
			{
				get { return false; }
			}

			public void Wait()
			{
				Assert.True(m_finished.WaitOne(60000), "Finished was not called");
			}
		}

		/// <summary>
		/// A white image of the size, with a black bar unless blank.
		/// </summary>
		private static Bitmap Sheet(int width, int height, bool blank = false)
		{
			Bitmap bitmap = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				if (!blank)
				{
					g.FillRectangle(Brushes.Black, 0, 0, width / 2, height / 2);
				}
			}
			return bitmap;
		}

		private void Feed(params int[] widths)
		{
			foreach (string file in Directory.GetFiles(m_feeder))
			{
				File.Delete(file);
			}
			for (int i = 0; i < widths.Length; i++)
			{
				using (Bitmap sheet = Sheet(widths[i], 40))
				{
					sheet.Save(Path.Combine(m_feeder, "sheet" + i + ".png"), ImageFormat.Png);
				}
			}
		}

		/// <summary>
		/// A document at the end of the batch with pages of the widths.
		/// </summary>
		private IDocument AddDocument(params int[] widths)
		{
			using (new StockWriteLock(m_stock))
			{
				IDocument doc = m_stock.Stock.DocumentCreateAndAppend();
				foreach (int width in widths)
				{
					IPage page = doc.PageCreateAndAppend();
					page.Image = (IAttrImage)m_stock.CreateObject(typeof(AttrImage));
					using (Bitmap sheet = Sheet(width, 10))
					{
						page.Image.Data = new Nordaza.XImaging.XImage(sheet);
					}
				}
				return doc;
			}
		}

		private DocumentSelection Select(IDocument doc, params int[] pages)
		{
			DocumentSelection selection = new DocumentSelection(m_stock);
			selection.AddDocument(doc);
			foreach (int i in pages)
			{
				selection.GetPageSelection(doc).AddPage(doc.PageAt(i));
			}
			selection.SetFocus(doc, doc.PageAt(pages[0]));
			return selection;
		}

		private static int[] Widths(IDocument doc)
		{
			return doc.Pages.Select(p => p.Image.Data.Width).ToArray();
		}

		private IProfileInfo Profile
		{
			get { return m_core.GetProfileInfo(new GeneralSettings(m_config).CurrentProfile); }
		}

		[Fact]
		public void ScanMakesOneDocumentAndMarksTheBlankSheetInOneUndoStep()
		{
			Feed(30, 31, 32);
			using (Bitmap blank = Sheet(31, 40, true))
			{
				blank.Save(Path.Combine(m_feeder, "sheet1.png"), ImageFormat.Png);
			}
			Callback callback = new Callback();
			Profile.ExecuteInput(m_stock, IntPtr.Zero, callback);
			callback.Wait();

			IDocument doc = m_stock.Stock.DocumentAt(0);
			Assert.Equal(new[] { 30, 31, 32 }, Widths(doc));
			Assert.Equal(new[] { false, true, false }, doc.Pages.Select(p => p.IsInGroup("marker:quality")).ToArray());
			Assert.Equal(new[] { 1, 2, 3 }, callback.Done);
			Assert.Same(doc, callback.Result.FocusedDocument);
			m_stock.Undo();
			Assert.Equal(0, m_stock.Stock.DocumentCount);
		}

		[Fact]
		public void CanceledScanStops()
		{
			Feed(30, 31, 32);
			Callback callback = new Callback { CancelAfter = 1 };
			Profile.ExecuteInput(m_stock, IntPtr.Zero, callback);
			callback.Wait();
			Assert.Equal(new[] { 30 }, Widths(m_stock.Stock.DocumentAt(0)));
		}

		[Fact]
		public void RescanReplacesTheSelectedImagesAndInsertPutsSheetsAtThePosition()
		{
			IDocument doc = AddDocument(10, 11, 12);
			List<IPage> changed = new List<IPage>();
			m_stock.PageChange += (sender, pages) => changed.AddRange(pages);
			Feed(30, 31, 32);
			Callback callback = new Callback();
			Profile.ExecuteSelectedInput(Select(doc, 2, 0), IntPtr.Zero, callback);
			callback.Wait();
			Assert.Equal(new[] { 30, 11, 31 }, Widths(doc));
			Assert.Equal(new[] { doc.PageAt(0), doc.PageAt(2) }, changed);

			changed.Clear();
			Feed(40, 41);
			callback = new Callback();
			Profile.ExecuteInputInsert(m_stock, doc, IntPtr.Zero, callback, 1);
			callback.Wait();
			Assert.Equal(new[] { 30, 40, 41, 11, 31 }, Widths(doc));
			Assert.Equal(new[] { doc.PageAt(1), doc.PageAt(2) }, changed);
		}

		/// <summary>
		/// A PDF of one 1 inch page (150 pixels at 150 dpi).
		/// </summary>
		private static byte[] OnePagePdf()
		{
			string[] objects = { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
				"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 72 72] >>" };
			StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
			List<int> offsets = new List<int>();
			for (int i = 0; i < objects.Length; i++)
			{
				offsets.Add(pdf.Length);
				pdf.AppendFormat("{0} 0 obj {1} endobj\n", i + 1, objects[i]);
			}
			int xref = pdf.Length;
			pdf.Append("xref\n0 4\n0000000000 65535 f \n");
			offsets.ForEach(o => pdf.AppendFormat("{0:D10} 00000 n \n", o));
			pdf.AppendFormat("trailer << /Size 4 /Root 1 0 R >>\nstartxref\n{0}\n%%EOF\n", xref);
			return Encoding.ASCII.GetBytes(pdf.ToString());
		}

		/// <summary>
		/// A TIFF of two white 8-bit grey frames (libgdiplus cannot write several frames).
		/// </summary>
		private static byte[] TwoFrameTiff(int width1, int width2, int height)
		{
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(new byte[] { (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0 });
				foreach (int width in new[] { width1, width2 })
				{
					int data = (int)stream.Position + 2 + 9 * 12 + 4;
					// tag, type (3 short, 4 long), value: width, height, 8 bits, no compression,
					// black is zero, strip offset, 1 sample, rows per strip, strip bytes
					int[,] entries = { { 256, 4, width }, { 257, 4, height }, { 258, 3, 8 }, { 259, 3, 1 }, { 262, 3, 1 },
						{ 273, 4, data }, { 277, 3, 1 }, { 278, 4, height }, { 279, 4, width * height } };
					writer.Write((short)9);
					for (int i = 0; i < 9; i++)
					{
						writer.Write((short)entries[i, 0]);
						writer.Write((short)entries[i, 1]);
						writer.Write(1);
						writer.Write(entries[i, 1] == 3 ? (entries[i, 2] & 0xFFFF) : entries[i, 2]);
					}
					writer.Write(width == width1 ? data + width * height : 0);
					writer.Write(Enumerable.Repeat((byte)255, width * height).ToArray());
				}
				return stream.ToArray();
			}
		}

		[Fact]
		public void ImportOfTiffJpegAndPdfGivesOnePagePerFrameWithOneCanceledPollEach()
		{
			string tiff = Path.Combine(m_temp, "two.tif"), jpeg = Path.Combine(m_temp, "one.jpg"), pdf = Path.Combine(m_temp, "one.pdf");
			File.WriteAllBytes(tiff, TwoFrameTiff(20, 21, 20));
			using (Bitmap sheet = Sheet(22, 20))
			{
				sheet.Save(jpeg, ImageFormat.Jpeg);
			}
			File.WriteAllBytes(pdf, OnePagePdf());
			AddDocument(10);

			Clipboard.SetData(DataFormats.FileDrop, new[] { tiff, jpeg, pdf });
			Callback callback = new Callback();
			m_core.GetProfileInfo(ProcessingCore.ImportProfileUID).ExecuteDragnDropInput(m_stock, null, IntPtr.Zero, callback, ThreadPrio.NotSet, 0);
			callback.Wait();

			Assert.Equal(2, m_stock.Stock.DocumentCount);
			Assert.Equal(new[] { 20, 21, 22, 150 }, Widths(m_stock.Stock.DocumentAt(1)));
			Assert.Equal(4, callback.Polls);
		}

		[Fact]
		public void ReleaseWritesEachDocumentBelowRootAndRemovesItAndStopsWhenCanceled()
		{
			IDocument first = AddDocument(10, 11), second = AddDocument(12);
			DocumentSelection selection = Select(first, 0);
			selection.AddDocument(second);
			Dictionary<IDocument, Dictionary<string, string>> values = new Dictionary<IDocument, Dictionary<string, string>>();
			values[first] = new Dictionary<string, string> { { "CustomerNumber", "4711" } };
			values[second] = new Dictionary<string, string> { { "CustomerNumber", "4712" } };
			Callback callback = new Callback();
			Profile.ExecuteRelease(selection, new IndexingValues(values, selection), IntPtr.Zero, callback);
			callback.Wait();

			Assert.Equal(0, m_stock.Stock.DocumentCount);
			Assert.Equal(new[] { 1, 2 }, callback.Done);
			string[] folders = Directory.GetDirectories(m_archive);
			Assert.Equal(new[] { 2, 1 }, folders.Select(f => Directory.GetFiles(f, "*.png").Length).OrderByDescending(n => n).ToArray());
			string indexes = string.Concat(folders.Select(f => File.ReadAllText(Path.Combine(f, "index.xml"))));
			Assert.Contains("4711", indexes);
			Assert.Contains("4712", indexes);

			first = AddDocument(10);
			second = AddDocument(12);
			selection = Select(first, 0);
			selection.AddDocument(second);
			callback = new Callback { CancelAfter = 1 };
			Profile.ExecuteRelease(selection, new IndexingValues(null, selection), IntPtr.Zero, callback);
			callback.Wait();
			Assert.Equal(new[] { second }, m_stock.Stock.Documents);
			Assert.Equal(3, Directory.GetDirectories(m_archive).Length);
		}

		private IDocumentSelection Run(IManualOperation op, IDocumentSelection selection)
		{
			Assert.True(op.IsEnabled(selection));
			Callback callback = new Callback();
			op.Execute(IntPtr.Zero, selection, callback);
			callback.Wait();
			return callback.Result;
		}

		private IManualOperation Operation(EManualOperationType type, string uid = null)
		{
			return m_core.GetManualOperations().Single(op => op.Type == type && (uid == null || op.UID == uid));
		}

		[Fact]
		public void RotationsTurnThePagesAndUndoInOneStep()
		{
			IDocument doc = AddDocument(20, 30);
			foreach (IManualOperation op in m_core.GetManualOperations().Where(o => o.Type == EManualOperationType.PageRotation))
			{
				Run(op, Select(doc, 0, 1));
				Assert.Equal(new[] { 10, 10 }, Widths(doc));
				// The black quarter at the top left moves to the top right (right) or bottom left (left).
				using (Bitmap page = doc.PageAt(0).Image.Data.ToBitmap())
				{
					bool right = op.UID.Contains("Right");
					Assert.Equal(Color.Black.ToArgb(), page.GetPixel(right ? 9 : 0, right ? 0 : 19).ToArgb());
					Assert.Equal(Color.White.ToArgb(), page.GetPixel(right ? 0 : 9, right ? 19 : 0).ToArgb());
				}
				m_stock.Undo();
				Assert.Equal(new[] { 20, 30 }, Widths(doc));
			}
		}

		[Fact]
		public void SetMarkerAddsTheChosenMarkerAndUndoesInOneStep()
		{
			IDocument doc = AddDocument(10, 11, 12);
			IManualOperation op = Operation(EManualOperationType.PageMarker);
			// Confirm the marker dialog with its first choice (the default marker).
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
			timer.Tick += (s, e) => Application.OpenForms.OfType<MarkerSelectionForm>().ToList().ForEach(f => f.DialogResult = DialogResult.OK);
			timer.Start();
			Assert.True(op.Configure(IntPtr.Zero, Select(doc, 0)));
			timer.Dispose();
			Run(op, Select(doc, 0, 2));
			Assert.Equal(new[] { true, false, true }, doc.Pages.Select(p => p.IsInGroup("marker:default")).ToArray());
			m_stock.Undo();
			Assert.DoesNotContain(doc.Pages, p => p.Groups.Length > 0);
		}

		[Fact]
		public void SplitMovesTheRestIntoANewDocumentAndUndoesInOneStep()
		{
			IDocument doc = AddDocument(10, 11, 12);
			IManualOperation op = Operation(EManualOperationType.DocumentSeperator);
			Assert.False(op.IsEnabled(Select(doc, 0)));
			IDocumentSelection result = Run(op, Select(doc, 2, 1));
			Assert.Equal(new[] { 10 }, Widths(doc));
			Assert.Equal(new[] { 11, 12 }, Widths(m_stock.Stock.DocumentAt(1)));
			Assert.Same(m_stock.Stock.DocumentAt(1), result.FocusedDocument);
			m_stock.Undo();
			Assert.Equal(1, m_stock.Stock.DocumentCount);
			Assert.Equal(new[] { 10, 11, 12 }, Widths(doc));
		}

		[Fact]
		public void ExportWritesTheSelectedPagesToTheChosenFolder()
		{
			IDocument doc = AddDocument(10, 11, 12);
			ExportPagesOperation op = (ExportPagesOperation)Operation(EManualOperationType.Output, "AGG_O1 - Export");
			op.Folder = m_temp;
			Run(op, Select(doc, 0, 2));
			Assert.Equal(new[] { "Document1_Page1.png", "Document1_Page3.png" }, Directory.GetFiles(m_temp, "*.png").Select(Path.GetFileName).OrderBy(n => n).ToArray());
		}

		[Fact]
		public void ProfileWithoutItsExportSubProfileHasNoExport()
		{
			Assert.Equal("archive", Profile.ExportID);
			m_config.GetSubNode("Configuration").GetSubNode("Subprofiles").DeleteSubNode("Archiving");
			Assert.Equal("(NULL)", Profile.ExportID);
			Assert.Equal("scanner", Profile.InputID);
		}
	}
}
