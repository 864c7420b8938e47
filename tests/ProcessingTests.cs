/*
 * Drives ProcessingCore through scanner input, file import, release to the archive folder and the
 * manual operations. The core is built from the fixture's configuration. Every run is
 * asynchronous: it reports through a Callback, and the test blocks in Wait until Finished is
 * called. Input files are made on the fly: a hand-written PDF, a two-frame TIFF, and a JPEG saved
 * from Sheet. Results are checked as page widths, stock contents, archive folders, progress
 * reports and undo steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Nordaza.Scan.App;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanIndexing;
using Nordaza.Scan.ScanProcessing;
using Xunit;
using static Nordaza.Scan.Tests.AppFixture;

namespace Nordaza.Scan.Tests
{
	/// <summary>
	/// The processing core on the shipped default configuration: scanner input, import, release
	/// and the manual operations.
	/// </summary>
	public class ProcessingTests : IDisposable
	{
		private readonly AppFixture m_app = new AppFixture();
		private readonly PersistentStock m_stock = Stock;
		private readonly ProcessingCore m_core;

		public ProcessingTests()
		{
			// This is set in the constructor because a field initializer cannot read the instance
			// field m_app.
			m_core = new ProcessingCore(m_app.Config);
		}

		public void Dispose()
		{
			m_app.Dispose();
		}

		/// <summary>
		/// Counts the Canceled polls and cancels after CancelAfter of them.
		/// </summary>
		private class Callback : IManualOperationCallback
		{
			/// <summary>
			/// The default of int.MaxValue never cancels.
			/// </summary>
			public int CancelAfter = int.MaxValue;
			public int Polls;
			public readonly List<int> Done = new List<int>();
			public IDocumentSelection Result;
			/// <summary>
			/// The event starts unset and only Finished sets it, so Wait returns only after a run
			/// has ended.
			/// </summary>
			private readonly ManualResetEvent m_finished = new ManualResetEvent(false);

			public bool Canceled
			{
				// Every read of Canceled increments Polls. With CancelAfter = 2, the first two
				// polls return false and the third returns true.
				get { return ++Polls > CancelAfter; }
			}

			public void Finished(IDocumentSelection selection)
			{
				// Result is stored before the event is set, so after Wait the test can read the
				// selection that Finished received.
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
				// This fails the test after 60 seconds without Finished, instead of blocking
				// forever.
				Assert.True(m_finished.WaitOne(60000), "Finished was not called");
			}
		}

		private IProfileInfo Profile
		{
			// Looks up the profile chosen in the general settings, and reads it afresh on every
			// access.
			get { return m_core.GetProfileInfo(new GeneralSettings(m_app.Config).CurrentProfile); }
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
				// Each object's starting position is recorded before it is written, because the
				// cross-reference table lists where every object begins. The text is ASCII, so
				// character counts equal byte offsets.
				offsets.Add(pdf.Length);
				pdf.AppendFormat("{0} 0 obj {1} endobj\n", i + 1, objects[i]);
			}
			// This is the position of the xref keyword, which is written after startxref.
			int xref = pdf.Length;
			pdf.Append("xref\n0 4\n0000000000 65535 f \n");
			// There is one entry per object, with the offset zero-padded to ten digits, after the
			// fixed entry for object 0.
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
					// The pixel data starts right after the directory: 2 bytes for the entry
					// count, nine 12-byte entries (two shorts and two ints each, as written below)
					// and a 4-byte next-directory offset. For the first frame, at position 8, this
					// gives 122.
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
						// Values of type 3 are masked to 16 bits but still written as a 4-byte
						// int, so every entry stays 12 bytes.
						writer.Write(entries[i, 1] == 3 ? (entries[i, 2] & 0xFFFF) : entries[i, 2]);
					}
					// The first frame links to the directory that follows its pixels: 122 + 20 *
					// 20 = 522 for a 20 by 20 frame. The second frame writes 0, which ends the
					// chain.
					writer.Write(width == width1 ? data + width * height : 0);
					// Every pixel is the byte 255, at one byte per pixel.
					writer.Write(Enumerable.Repeat((byte)255, width * height).ToArray());
				}
				return stream.ToArray();
			}
		}

		[Fact]
		public void ImportOfTiffJpegAndPdfGivesOnePagePerFrameWithOneCanceledPollEach()
		{
			string tiff = Path.Combine(m_app.Temp, "two.tif"), jpeg = Path.Combine(m_app.Temp, "one.jpg"), pdf = Path.Combine(m_app.Temp, "one.pdf");
			File.WriteAllBytes(tiff, TwoFrameTiff(20, 21, 20));
			using (Bitmap sheet = Sheet(22))
			{
				sheet.Save(jpeg, ImageFormat.Jpeg);
			}
			File.WriteAllBytes(pdf, OnePagePdf());
			AddDocument(10);

			// The three files are put on the clipboard as a file drop, which the import profile's
			// drag-and-drop input reads.
			Clipboard.SetData(DataFormats.FileDrop, new[] { tiff, jpeg, pdf });
			Callback callback = new Callback();
			m_core.GetProfileInfo(ProcessingCore.ImportProfileUID).ExecuteDragnDropInput(m_stock, null, IntPtr.Zero, callback, ThreadPrio.NotSet, 0);
			callback.Wait();

			// The existing document stays as it is, and all imported pages go into a second
			// document. The TIFF gives two pages, the JPEG one, and the PDF one of width 150. The
			// four polls match the four pages added.
			Assert.Equal(2, m_stock.Stock.DocumentCount);
			Assert.Equal(new[] { 20, 21, 22, 150 }, Widths(m_stock.Stock.DocumentAt(1)));
			Assert.Equal(4, callback.Polls);
		}

		[Fact]
		public void ReleaseWritesEachDocumentBelowRootAndRemovesItAndStopsWhenCanceled()
		{
			IDocument first = AddDocument(10, 11), second = AddDocument(12);
			DocumentSelection selection = Selection(first, 0);
			selection.AddDocument(second);
			Dictionary<IDocument, Dictionary<string, string>> values = new Dictionary<IDocument, Dictionary<string, string>>();
			values[first] = new Dictionary<string, string> { { "CustomerNumber", "4711" } };
			values[second] = new Dictionary<string, string> { { "CustomerNumber", "4712" } };
			Callback callback = new Callback();
			// Each document is released with its own CustomerNumber value.
			Profile.ExecuteRelease(selection, new IndexingValues(values, selection), IntPtr.Zero, callback);
			callback.Wait();

			Assert.Equal(0, m_stock.Stock.DocumentCount);
			Assert.Equal(new[] { 1, 2 }, callback.Done);
			string[] folders = Directory.GetDirectories(m_app.Archive);
			// The order of folders on disk is not fixed, so the folders are compared by their png
			// counts sorted: two pages and one page.
			Assert.Equal(new[] { 2, 1 }, folders.Select(f => Directory.GetFiles(f, "*.png").Length).OrderByDescending(n => n).ToArray());
			string indexes = string.Concat(folders.Select(f => File.ReadAllText(Path.Combine(f, "index.xml"))));
			Assert.Contains("4711", indexes);
			Assert.Contains("4712", indexes);

			first = AddDocument(10);
			second = AddDocument(12);
			selection = Selection(first, 0);
			selection.AddDocument(second);
			// The first poll lets the first document through and the second cancels, so the second
			// document stays in the stock and the archive grows from two folders to three.
			callback = new Callback { CancelAfter = 1 };
			Profile.ExecuteRelease(selection, new IndexingValues(null, selection), IntPtr.Zero, callback);
			callback.Wait();
			Assert.Equal(new[] { second }, m_stock.Stock.Documents);
			Assert.Equal(3, Directory.GetDirectories(m_app.Archive).Length);
		}

		private IDocumentSelection Run(IManualOperation op, IDocumentSelection selection)
		{
			// Checks that the operation is enabled for the selection, runs it, and returns the
			// selection it reports through Finished.
			Assert.True(op.IsEnabled(selection));
			Callback callback = new Callback();
			op.Execute(IntPtr.Zero, selection, callback);
			callback.Wait();
			return callback.Result;
		}

		private IManualOperation Operation(EManualOperationType type, string uid = null)
		{
			// Single throws unless exactly one configured operation has that type, and that UID
			// when one is given.
			return m_core.GetManualOperations().Single(op => op.Type == type && (uid == null || op.UID == uid));
		}

		[Fact]
		public void CanceledScanStopsAndTheScanAndEachOperationUndoInOneStep()
		{
			m_app.Feed(30, 31, 32);
			// Three sheets are fed, but the third poll cancels, so only the pages of widths 30 and
			// 31 arrive.
			Callback callback = new Callback { CancelAfter = 2 };
			Profile.ExecuteInput(m_stock, IntPtr.Zero, callback);
			callback.Wait();
			IDocument doc = Doc(0);
			Assert.Equal(new[] { 30, 31 }, Widths(doc));

			// After this rotation both pages read width 40, as the undo checks below show.
			Run(Operation(EManualOperationType.PageRotation, "AGG_P2 - RotateRight"), Selection(doc, 0, 1));
			IManualOperation marker = Operation(EManualOperationType.PageMarker);
			// Confirm the marker dialog with its first choice (the default marker).
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
			timer.Tick += (s, e) => Application.OpenForms.OfType<MarkerSelectionForm>().ToList().ForEach(f => f.DialogResult = DialogResult.OK);
			timer.Start();
			Assert.True(marker.Configure(IntPtr.Zero, Selection(doc, 0)));
			timer.Dispose();
			Run(marker, Selection(doc, 0, 1));
			// A separator at page 1 splits the document in two.
			Run(Operation(EManualOperationType.DocumentSeperator), Selection(doc, 1));
			Assert.Equal(2, m_stock.Stock.DocumentCount);

			// Four undos take back the split, the marker, the rotation and finally the whole scan,
			// one step each.
			m_stock.Undo();
			Assert.Equal(new[] { 40, 40 }, Widths(doc));
			Assert.True(doc.PageAt(1).IsInGroup("marker:default"));
			m_stock.Undo();
			Assert.DoesNotContain(doc.Pages, p => p.Groups.Length > 0);
			Assert.Equal(new[] { 40, 40 }, Widths(doc));
			m_stock.Undo();
			Assert.Equal(new[] { 30, 31 }, Widths(doc));
			m_stock.Undo();
			Assert.Equal(0, m_stock.Stock.DocumentCount);
		}

		[Fact]
		public void ExportWritesTheSelectedPagesToTheChosenFolder()
		{
			IDocument doc = AddDocument(10, 11, 12);
			ExportPagesOperation op = (ExportPagesOperation)Operation(EManualOperationType.Output, "AGG_O1 - Export");
			// The export folder is set on the operation before it runs.
			op.Folder = m_app.Temp;
			Run(op, Selection(doc, 0, 2));
			// File names count documents and pages from 1, so pages 0 and 2 give Page1 and Page3.
			Assert.Equal(new[] { "Document1_Page1.png", "Document1_Page3.png" }, Directory.GetFiles(m_app.Temp, "*.png").Select(Path.GetFileName).OrderBy(n => n).ToArray());
		}
	}
}
