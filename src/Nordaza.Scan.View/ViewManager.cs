using System;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// Builds views from layouts and writes their layouts back. A layout holds the values
	/// Windows (S: the shown window ids, separated by ';', the document tree first and then
	/// the tabs in order), ActiveWindow (S: the id of the active tab, empty for none),
	/// ScaleLock (B), Zoom (S: ZoomToWindow, ZoomToWidth, ZoomToHeight or Fixed) and
	/// ZoomPercent (L: the fixed scale).
	/// </summary>
	public class ViewManager
	{
		#region Fields
		/// <summary>
		/// Manifest name of the default layout of the browse screen.
		/// </summary>
		public const string DefaultBrowseLayoutResource = "Nordaza.Scan.App.DefaultLayouts.Browse.layout";

		private const string WindowsValue = "Windows";
		private const string ActiveWindowValue = "ActiveWindow";
		private const string ScaleLockValue = "ScaleLock";
		private const string ZoomValue = "Zoom";
		private const string ZoomPercentValue = "ZoomPercent";
		private const string FixedZoom = "Fixed";
		private const char IdSeparator = ';';

		private static readonly ViewManager s_default = new ViewManager();
		#endregion

		#region Properties
		/// <summary>
		/// The view manager of the program.
		/// </summary>
		public static ViewManager Default
		{
			get { return s_default; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Builds the view the layout describes (missing values: no window, first tab active, no
		/// scale lock, fit to window at 100 %).
		/// </summary>
		public Control CreateView(ViewInitParams initParams, FileConfigNode layout)
		{
			DocumentView view = new DocumentView(initParams);

			string windows = layout.GetValue(WindowsValue) as string ?? string.Empty;
			foreach (string id in windows.Split(new char[] { IdSeparator }, StringSplitOptions.RemoveEmptyEntries))
				view.ShowWindow(id.Trim(), true);

			string active = layout.GetValue(ActiveWindowValue) as string;
			if (active != null)
				view.ActivateTab(active);

			view.InitScaleLock(layout.GetValue(ScaleLockValue) as bool? ?? false);

			string zoom = layout.GetValue(ZoomValue) as string ?? ZoomType.ZoomToWindow.ToString();
			ZoomType? fit = zoom == FixedZoom ? (ZoomType?)null : (ZoomType)Enum.Parse(typeof(ZoomType), zoom);
			view.PageImage.SetZoom(fit, (int)(layout.GetValue(ZoomPercentValue) as long? ?? 100));
			return view;
		}

		/// <summary>
		/// Writes the layout of a view CreateView built into the node.
		/// </summary>
		public void SaveView(Control view, IConfigNode config)
		{
			DocumentView documentView = (DocumentView)view;
			config.SetString(WindowsValue, string.Join(IdSeparator.ToString(), documentView.ShownWindowIds));
			config.SetString(ActiveWindowValue, documentView.ActiveTabId ?? string.Empty);
			config.SetBool(ScaleLockValue, documentView.ScaleLock);
			ZoomType? fit = documentView.PageImage.FitMode;
			config.SetString(ZoomValue, fit == null ? FixedZoom : fit.Value.ToString());
			config.SetLong(ZoomPercentValue, documentView.PageImage.ZoomPercent);
		}
		#endregion
	}
}
