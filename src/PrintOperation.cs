using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;

using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.CommonLibrary;
using Nordaza.XImaging;

namespace Nordaza.Scan.App
{
	public class PrintOperation
	{
		public enum PrintType
		{
			All,
			SelDocs,
			SelPages
		}

		public enum ScalingType
		{
			Original,
			FitAll,
			FitLarger,
		}

		#region private variables
		private AppGlobals m_globals;
		private PrintDocument m_prndoc = new PrintDocument();
		private PrintDialog m_prndlg = new PrintDialog();
		private int m_iNumPages;
		private int m_iCurPage;
		private ArrayList m_pages = new ArrayList();
		private IDocumentSelection m_selection;
		private PrintType m_printType;
		private ScalingType m_scaleType;
		private bool m_bUseMargins;
		private int m_documentPageCount;
		#endregion

		#region constructors & destructor
		public PrintOperation(AppGlobals globals)
		{
			m_globals = globals;
			m_prndlg.Document = m_prndoc;
			m_scaleType = ScalingType.Original;
			m_printType = PrintType.SelDocs;
			m_bUseMargins = false;

			m_prndoc.BeginPrint += new PrintEventHandler(prndoc_BeginPrint);
			m_prndoc.PrintPage += new PrintPageEventHandler(prndoc_PrintPage);
		}
		#endregion

		#region callback functions for document printing from .NET
		/// <summary>
		/// fires each time a page is ready for printing. Also handles the page
		/// scaling schemes.
		/// </summary>
		/// <param name="sender">sender of this event</param>
		/// <param name="e">printing event information</param>
		private void prndoc_PrintPage(object sender, PrintPageEventArgs e)
		{
			Graphics g = e.Graphics;
			g.PageUnit = GraphicsUnit.Pixel;

			// always taking the full printable area
			RectangleF pageBounds = (RectangleF)e.PageBounds;
			// PageBounds is in hundredths of an inch; with PageUnit set to Pixel it is converted
			// to device pixels, e.g. 850 at 600 dpi gives 5100.
			pageBounds.X = (pageBounds.Left * g.DpiX) / 100F;
			pageBounds.Y = (pageBounds.Top * g.DpiY) / 100F;
			pageBounds.Width = (pageBounds.Width * g.DpiX) / 100F;
			pageBounds.Height = (pageBounds.Height * g.DpiY) / 100F;
			// Mono gives no printable area (an empty clip): the whole sheet is printable then.
			RectangleF clip = g.VisibleClipBounds.IsEmpty ? new RectangleF(PointF.Empty, pageBounds.Size) : g.VisibleClipBounds;

			// Half the difference between the full sheet and the printable clip is the hard margin
			// on each side, so drawing at minus this offset places the image at the physical sheet
			// corner.
			float x = (pageBounds.Width - clip.Width) / 2f;
			float y = (pageBounds.Height - clip.Height) / 2f;

			Rectangle rectPage = new Rectangle(
				(int)(-x),
				(int)(-y),
				(int)pageBounds.Width,
				(int)pageBounds.Height);
			Rectangle viewBounds = new Rectangle(
				0,
				0,
				(int)clip.Width,
				(int)clip.Height);
		
			Rectangle rectDraw;
			Point offset;
			// Without margins the full sheet is the target and the origin is shifted by the hard
			// margin; with margins only the printable area is used, starting at its origin.
			if (!m_bUseMargins)
			{
				rectDraw = rectPage;
				offset = new Point((int)-x, (int)-y);
			}
			else
			{
				rectDraw = viewBounds;
				offset = new Point(0, 0);
			}

			IPage curPage = (IPage)m_pages[ m_iCurPage ];
			double newHeight;
			double newWidth;
			double origWidth;
			double origHeight;

			using (new StockReadLock(m_globals.PersistentStock))
			{
				// Color image access is switched on only for the drawing below and switched off
				// again before the read lock is released.
				m_globals.PersistentStock.UseColorImage = true;
				using Bitmap bitmap = curPage.Image.Data.ToBitmap();
				// Height the image would take when stretched to the target width, keeping its
				// aspect ratio; e.g. a 1000x2000 image on a 4800-wide target gives 9600.
				newHeight = ((double)curPage.Image.Data.Height * (double)rectDraw.Width) / (double)curPage.Image.Data.Width;  // <- correct height for prop.scaling
				// Width the image would take when stretched to the target height, used when the
				// height-based fit would overflow.
				newWidth = ((double)curPage.Image.Data.Width * (double)rectDraw.Height) / (double)curPage.Image.Data.Height;
				// The image at the size its resolution gives, in printer pixels.
				Rectangle rectOriginal = new Rectangle(offset, new Size(
					(int)(curPage.Image.Data.Width * g.DpiX / curPage.Image.Data.HorizontalResolution),
					(int)(curPage.Image.Data.Height * g.DpiY / curPage.Image.Data.VerticalResolution)));

				switch (m_scaleType)
				{
					case ScalingType.Original:
						g.DrawImage(bitmap, rectOriginal);
						break;
					case ScalingType.FitLarger:
						double areaWidthInches;
						double areaHeightInches;
						if (!m_bUseMargins)
						{
							// Page size in inches: PageBounds is in hundredths of an inch, so 850
							// gives 8.5.
							areaWidthInches = ((double)e.PageBounds.Width / 100);
							areaHeightInches = ((double)e.PageBounds.Height / 100);
						}
						else
						{
							// Printable area in inches, taken as clip pixels divided by the
							// printer resolution.
							areaWidthInches = ((double)clip.Width / e.PageSettings.PrinterResolution.X);
							areaHeightInches = ((double)clip.Height / e.PageSettings.PrinterResolution.Y);
						}
						// Image size in inches from its pixel count and its own resolution,
						// compared with the paper size in inches.
						origWidth = (double)curPage.Image.Data.Width / (double)curPage.Image.Data.HorizontalResolution;
						origHeight = (double)curPage.Image.Data.Height / (double)curPage.Image.Data.VerticalResolution;
						
						// Scaling applies only when the image is wider or taller than the
						// available area; smaller images print unscaled.
						if ((areaWidthInches < origWidth) || (areaHeightInches < origHeight))
						{
							// ...fit... 
							if ((int)newHeight <= rectDraw.Height)
							{
								rectDraw.Height = (int)newHeight;
							}
							else
							{
								rectDraw.Width = (int)newWidth;
							}
							g.DrawImage(bitmap, rectDraw);
						}
						else
						{
							// ...stay on original size
							g.DrawImage(bitmap, rectOriginal);
						}
						break;
					case ScalingType.FitAll:
						// ...fit...
						if ((int)newHeight <= rectDraw.Height)
						{
							rectDraw.Height = (int)newHeight;
						}
						else
						{
							rectDraw.Width = (int)newWidth;
						}
						g.DrawImage(bitmap, rectDraw);
						break;
				}
				
				m_globals.PersistentStock.UseColorImage = false;
			}
			m_iCurPage++;

			// HasMorePages defaults to false, so printing stops after the last collected page.
			if (m_iCurPage < m_iNumPages)
			{
				e.HasMorePages = true;
			}			
		}

		/// <summary>
		/// Runs once per print job, before the first page, and rebuilds the page list from the
		/// current selection.
		/// </summary>
		private void prndoc_BeginPrint(object sender, PrintEventArgs e)
		{
			m_iCurPage = 0;
			m_pages.Clear();

			// FromPage or ToPage of zero, or a ToPage beyond the document's page count, is
			// rejected here and cancels the job before any page is collected.
			if (m_prndlg.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
			{
				// check for valid page range
				if (m_prndlg.PrinterSettings.ToPage > m_documentPageCount 
					|| m_prndlg.PrinterSettings.FromPage == 0
					|| m_prndlg.PrinterSettings.ToPage == 0)
				{
					MessageBox.Show(
					    StringTable.EnterValidPrintPageRange,
                        Caption.EnterpriseScan,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
					e.Cancel = true;
					return;
				}
			}

			GetPagesForPrinting();
			m_iNumPages = m_pages.Count;
			// An empty page list cancels the job, so PrintPage never runs with nothing to index.
			if (m_iNumPages == 0)
				e.Cancel = true;
		}

		/// <summary>
		/// Get all pages to print
		/// </summary>
		private void GetPagesForPrinting()
		{
			switch (m_printType)
			{
				case PrintType.All: // print whole stock
					using (new StockReadLock(m_globals.PersistentStock))
					{
						for (int i = 0; i < m_globals.PersistentStock.Stock.DocumentCount; i++)
						{
							IDocument doc = m_globals.PersistentStock.Stock.Documents[i];
							foreach (IPage page in doc.Pages)
							{
								m_pages.Add(page);
							}
						}
					}
					break;

				case PrintType.SelDocs: // print selected documents
					using (new StockReadLock(m_selection.PersistentStock))
					{
						foreach (IDocument doc in m_selection)
						{
							foreach (IPage page in doc.Pages)
							{
								m_pages.Add(page);
							}
						}
					}
					break;

				// Page numbers from the dialog are one-based; the loop converts them to zero-based
				// indices and includes the end page.
				case PrintType.SelPages: // print selected pages
					// get page selection
					if (m_prndlg.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.AllPages)
					{
						using (new StockReadLock(m_selection.PersistentStock))
						{
							foreach (IDocument doc in m_selection)
							{
								foreach (IPage page in m_selection.GetPageSelection(doc))
								{
									m_pages.Add(page);
								}
							}
						}
					}
					else // print pages from-to
					{
						int start = m_prndlg.PrinterSettings.FromPage;
						int end = m_prndlg.PrinterSettings.ToPage;
						using (new StockReadLock(m_selection.PersistentStock))
						{
							// A page range always refers to the first selected document only; with
							// no selection no pages are added.
							IDocument doc = m_selection.Count > 0 ? m_selection[0] : null;
							if (doc != null)
							{
								for (int i = start - 1; i < end; i++)
								{
									m_pages.Add(doc.Pages[i]);
								}
							}
						}
					}
					break;
			}
		}
		#endregion

		#region properties
		/// <summary>
		/// property for setting the document selection
		/// </summary>
		public IDocumentSelection Selection
		{
			set
			{
				m_selection = value;
			}
		}

		/// <summary>
		/// property to determine how documents should be scaled in printout
		/// </summary>
		public ScalingType ScaleType
		{
			set
			{
				m_scaleType = value;
			}
		}

		/// <summary>
		/// determines what should be printed
		/// </summary>
		public PrintType PrintRange
		{
			set
			{
				m_printType = value;
			}
		}

		/// <summary>
		/// determines if printer default margins
		/// shoud be used for printing
		/// </summary>
		public bool UseMargins
		{
			set { m_bUseMargins = value; }
		}

		/// <summary>
		/// property for page orientation 
		/// </summary>
		public bool Landscape
		{
			get 
			{ 
				return m_prndoc.DefaultPageSettings.Landscape; 
			}
			set
			{
				m_prndoc.DefaultPageSettings.Landscape = value; 
			}
		}

		/// <summary>
		/// retrieve the supported page sizes by the printer, used 
		/// for setting the paper size via property Paper
		/// </summary>
		public PrinterSettings.PaperSizeCollection PaperSizes
		{
			get 
			{
				return m_prndoc.PrinterSettings.PaperSizes;
			}
		}

		public PaperSize Paper
		{
			get 
			{ 
				return m_prndoc.DefaultPageSettings.PaperSize; 
			}
			set
			{
				m_prndoc.DefaultPageSettings.PaperSize = value; 
			}
		}

		/// <summary>
		/// returns if printer configuration is valid (if a printer is installed)
		/// </summary>
		public bool IsValid
		{
			get 
			{
				return m_prndoc.PrinterSettings.IsValid;
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// call this function to start printing. Before calling this function make sure the
		/// proper values have been set (documents to print, scaling, paper, etc.)
		/// </summary>
		public bool Print()
		{
			// Exceptions are traced and return false, so true means the dialog was confirmed and
			// printing did not fail.
			try
			{
				// AllowSomePages and the FromPage/ToPage limits must be set before ShowDialog so
				// the dialog offers the page range of the first selected document.
				if (m_printType == PrintType.SelPages)
				{
					// need to have this defined before showing print dialog
					m_prndlg.AllowSomePages = true;

					// get document for page range limit
					using (new StockReadLock(m_selection.PersistentStock))
					{
						IDocument doc = m_selection.Count > 0 ? m_selection[0] : null;
						if (doc != null)
						{
							m_prndlg.PrinterSettings.FromPage = 1;
							// The page count is kept so BeginPrint can validate the range the user
							// entered.
							m_prndlg.PrinterSettings.ToPage = m_documentPageCount = doc.PageCount;
						}
					}
				}
				else
				{
					m_prndlg.AllowSomePages = false;
					// Zero marks that no page range applies to this job.
					m_documentPageCount = 0;
				}

				// show print dialog
				if (m_prndlg.ShowDialog() != DialogResult.OK)
					return false;

				// start printing
				m_prndoc.Print();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return false;
			}

			return true;
			
		}

		#endregion
	}
}
