using System;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;
using Nordaza.XImaging;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The image of the focused page, drawn with its resolution: at 100 % an inch of the page is
	/// an inch (96 pixels) of the screen. Zoomed in steps or fitted to the window, its width or
	/// its height; a fit is kept when the window or the page changes.
	/// </summary>
	public class ViewWindowPageImage : ScrollableControl
	{
		#region Fields
		/// <summary>
		/// The window id.
		/// </summary>
		public const string Id = "Nordaza.Scan.View.ViewWindowPageImage";

		private const float ScreenResolution = 96f;
		private static readonly int[] ZoomSteps = { 10, 25, 50, 75, 100, 150, 200, 300, 400, 800 };

		private readonly DocumentView m_view;
		private IPage m_page;
		private XImage m_image;
		private Bitmap m_bitmap;

		/// <summary>
		/// ZoomToWindow, ZoomToWidth or ZoomToHeight; null for the fixed scale m_percent.
		/// </summary>
		private ZoomType? m_fit = ZoomType.ZoomToWindow;
		private int m_percent = 100;
		#endregion

		#region Constructor
		internal ViewWindowPageImage(DocumentView view)
		{
			m_view = view;
			SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			TabStop = true;
			AutoScroll = true;
			BackColor = SystemColors.AppWorkspace;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The fit kept (ZoomToWindow, ZoomToWidth, ZoomToHeight), or null for a fixed scale.
		/// </summary>
		public ZoomType? FitMode
		{
			get { return m_fit; }
		}

		/// <summary>
		/// The fixed scale in percent (used while FitMode is null).
		/// </summary>
		public int ZoomPercent
		{
			get { return m_percent; }
		}

		/// <summary>
		/// The scale the page is drawn at (1 = 100 %).
		/// </summary>
		public float ZoomFactor
		{
			get
			{
				if (m_fit == null || m_image == null)
					return m_percent / 100f;

				float width = m_image.Width * ScreenResolution / m_image.HorizontalResolution;
				float height = m_image.Height * ScreenResolution / m_image.VerticalResolution;
				switch (m_fit.Value)
				{
					case ZoomType.ZoomToWidth:
						return (Width - SystemInformation.VerticalScrollBarWidth) / width;
					case ZoomType.ZoomToHeight:
						return (Height - SystemInformation.HorizontalScrollBarHeight) / height;
					default:
						return Math.Min(Width / width, Height / height);
				}
			}
		}

		/// <summary>
		/// The size of the drawn page.
		/// </summary>
		private Size ImageSize
		{
			get
			{
				if (m_image == null)
					return Size.Empty;
				float zoom = ZoomFactor;
				return new Size(
					Math.Max(1, (int)(m_image.Width * ScreenResolution / m_image.HorizontalResolution * zoom)),
					Math.Max(1, (int)(m_image.Height * ScreenResolution / m_image.VerticalResolution * zoom)));
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Shows the page (null: none); its image is taken again when it was replaced. Called
		/// under a read lock.
		/// </summary>
		internal void ShowPage(IPage page)
		{
			XImage image = (page != null && page.Image != null) ? page.Image.Data : null;
			if (page == m_page && image == m_image)
				return;

			if (m_bitmap != null)
				m_bitmap.Dispose();
			m_page = page;
			m_image = image;
			m_bitmap = image == null ? null : image.ToBitmap();
			ScaleChanged();
		}

		/// <summary>
		/// Zooms in or out one step, or fits the page to the window, its width or its height.
		/// </summary>
		internal void Zoom(ZoomType zoom)
		{
			int percent = (int)Math.Round(ZoomFactor * 100);
			switch (zoom)
			{
				case ZoomType.ZoomIn:
					m_fit = null;
					m_percent = ZoomSteps[ZoomSteps.Length - 1];
					for (int i = ZoomSteps.Length - 1; i >= 0 && ZoomSteps[i] > percent; i--)
						m_percent = ZoomSteps[i];
					break;
				case ZoomType.ZoomOut:
					m_fit = null;
					m_percent = ZoomSteps[0];
					for (int i = 0; i < ZoomSteps.Length && ZoomSteps[i] < percent; i++)
						m_percent = ZoomSteps[i];
					break;
				default:
					m_fit = zoom;
					break;
			}
			ScaleChanged();
		}

		/// <summary>
		/// Sets the fit (null: the fixed scale in percent), as a layout gives it.
		/// </summary>
		internal void SetZoom(ZoomType? fit, int percent)
		{
			m_fit = fit;
			m_percent = percent;
			ScaleChanged();
		}

		/// <summary>
		/// Sizes the scroll area to the drawn page, redraws and tells the scale.
		/// </summary>
		private void ScaleChanged()
		{
			AutoScrollMinSize = ImageSize;
			Invalidate();
			if (m_image != null)
			{
				m_view.ShowStatus(string.Format("{0} x {1} pixels, {2} x {3} dpi, zoom {4} %",
					m_image.Width, m_image.Height, m_image.HorizontalResolution, m_image.VerticalResolution,
					(int)Math.Round(ZoomFactor * 100)));
			}
		}
		#endregion

		#region Overrides
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (m_bitmap == null)
				return;

			// Centered while it is smaller than the window.
			Size size = ImageSize;
			int x = AutoScrollPosition.X + Math.Max(0, (ClientSize.Width - size.Width) / 2);
			int y = AutoScrollPosition.Y + Math.Max(0, (ClientSize.Height - size.Height) / 2);
			e.Graphics.DrawImage(m_bitmap, new Rectangle(x, y, size.Width, size.Height));
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (m_fit != null)
				ScaleChanged();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
		}

		/// <summary>
		/// A right click shows the page operations for the selection.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Right && m_page != null)
				m_view.ShowContextMenu(this, e.Location, false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_bitmap != null)
			{
				m_bitmap.Dispose();
				m_bitmap = null;
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
