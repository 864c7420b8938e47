using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The view of a screen: the document tree docked left (beside a splitter) and a TabbedGroups
	/// with the page image, indexing and properties windows. It follows the selection and the
	/// stock; ViewManager builds it from a layout and writes its layout back.
	/// </summary>
	public class DocumentView : UserControl, IViewWindow, IViewScaleLockInfo, IViewTabInfo
	{
		#region Fields
		/// <summary>
		/// Tag of the scale lock item of ViewMenuItems (the windows' items carry the window id).
		/// </summary>
		public const string ScaleLockTag = "Nordaza.Scan.View.ScaleLock";

		private readonly ViewInitParams m_params;
		private readonly IDocumentSelection m_selection;
		private readonly ViewWindowDocumentTree m_tree;
		private readonly Splitter m_splitter;
		private readonly TabbedGroups m_tabbedGroups;
		private readonly ViewWindowPageImage m_pageImage;
		private readonly ViewWindowIndexing m_indexing;
		private readonly ViewWindowProperties m_properties;

		/// <summary>
		/// The tab pages of the tabbed windows by window id, whether shown or not.
		/// </summary>
		private readonly Dictionary<string, Crownwood.DotNetMagic.Controls.TabPage> m_tabPages =
			new Dictionary<string, Crownwood.DotNetMagic.Controls.TabPage>();
		private readonly MenuItem[] m_viewMenuItems;
		private readonly MenuItem m_scaleLockItem;

		private Func<IDocumentSelection, MenuItem[]> m_pageOperations;
		private Func<IDocumentSelection, MenuItem[]> m_documentOperations;
		private bool m_documentHierarchyOperations = true;
		private bool m_treeShown;
		private bool m_scaleLock;
		private ContextMenu m_contextMenu;

		// Refresh requests from the events, handled on the UI thread.
		private readonly object m_refreshSync = new object();
		private bool m_refreshQueued;
		private bool m_stockChanged;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates the view with no window shown.
		/// </summary>
		public DocumentView(ViewInitParams initParams)
		{
			m_params = initParams;
			m_selection = initParams.Selection;

			m_tree = new ViewWindowDocumentTree(this, m_selection);
			m_tree.Dock = DockStyle.Left;
			m_tree.Width = 200;
			m_tree.Visible = false;
			m_splitter = new Splitter();
			m_splitter.Dock = DockStyle.Left;
			m_splitter.Visible = false;
			m_tabbedGroups = new TabbedGroups();
			m_tabbedGroups.Dock = DockStyle.Fill;
			Controls.Add(m_tabbedGroups);
			Controls.Add(m_splitter);
			Controls.Add(m_tree);

			m_pageImage = new ViewWindowPageImage(this);
			m_indexing = new ViewWindowIndexing(initParams.Indexing == null ? null : initParams.Indexing.Control);
			m_properties = new ViewWindowProperties();
			m_tabPages.Add(ViewWindowPageImage.Id, new Crownwood.DotNetMagic.Controls.TabPage("Page", m_pageImage));
			m_tabPages.Add(ViewWindowIndexing.Id, new Crownwood.DotNetMagic.Controls.TabPage("Indexing", m_indexing));
			m_tabPages.Add(ViewWindowProperties.Id, new Crownwood.DotNetMagic.Controls.TabPage("Properties", m_properties));

			m_scaleLockItem = new MenuItem("Scale lock", new EventHandler(ScaleLockItem_Click));
			m_scaleLockItem.Tag = ScaleLockTag;
			m_viewMenuItems = new MenuItem[]
			{
				CreateWindowItem("Document tree", ViewWindowDocumentTree.Id),
				CreateWindowItem("Page image", ViewWindowPageImage.Id),
				CreateWindowItem("Indexing", ViewWindowIndexing.Id),
				CreateWindowItem("Properties", ViewWindowProperties.Id),
				m_scaleLockItem
			};

			m_selection.SelectionChange += new Action<object>(Selection_Change);
			m_selection.FocusChange += new Action<object>(Selection_Change);
			m_selection.PersistentStock.StockChange += new Action<object>(PersistentStock_StockChange);
			m_selection.PersistentStock.PageChange += new Action<object, IPage[]>(PersistentStock_PageChange);

			m_stockChanged = true;
			RefreshWindows();
			KeyboardHandler.ViewActivated(this);
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Stops following the selection and the stock; the indexing handler's control is kept.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_selection.SelectionChange -= new Action<object>(Selection_Change);
				m_selection.FocusChange -= new Action<object>(Selection_Change);
				m_selection.PersistentStock.StockChange -= new Action<object>(PersistentStock_StockChange);
				m_selection.PersistentStock.PageChange -= new Action<object, IPage[]>(PersistentStock_PageChange);
				KeyboardHandler.ViewDisposed(this);

				// Windows not shown have no parent that would dispose them.
				m_pageImage.Dispose();
				m_indexing.Dispose();
				m_properties.Dispose();
				if (m_contextMenu != null)
					m_contextMenu.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region IViewWindow Members
		/// <summary>
		/// Builds the context menu items for selected pages.
		/// </summary>
		public Func<IDocumentSelection, MenuItem[]> PageOperations
		{
			set { m_pageOperations = value; }
		}

		/// <summary>
		/// Builds the context menu items for selected documents.
		/// </summary>
		public Func<IDocumentSelection, MenuItem[]> DocumentOperations
		{
			set { m_documentOperations = value; }
		}

		/// <summary>
		/// Offers the archive command on documents (on by default).
		/// </summary>
		public bool DocumentHierarchyOperations
		{
			set { m_documentHierarchyOperations = value; }
		}

		/// <summary>
		/// While locked, windows cannot be shown, hidden or resized.
		/// </summary>
		public bool LockGUI
		{
			set
			{
				foreach (MenuItem item in m_viewMenuItems)
				{
					if (item != m_scaleLockItem)
						item.Enabled = !value;
				}
				m_splitter.Enabled = !value;
			}
		}

		/// <summary>
		/// One item per window (Tag: the window id) showing or hiding it, and the scale lock item
		/// (Tag: ScaleLockTag); Checked tells the state, PerformClick toggles it.
		/// </summary>
		public MenuItem[] ViewMenuItems
		{
			get { return m_viewMenuItems; }
		}
		#endregion

		#region IViewScaleLockInfo Members
		/// <summary>
		/// While set, zoom commands leave the page image's scale alone. Changing it raises
		/// CommandsDispatcher's ScaleLockUpdatedEvent.
		/// </summary>
		public bool ScaleLock
		{
			get { return m_scaleLock; }
			set
			{
				if (m_scaleLock == value)
					return;
				InitScaleLock(value);
				CommandsDispatcher.Instance.RaiseScaleLockUpdated();
			}
		}
		#endregion

		#region IViewTabInfo Members
		/// <summary>
		/// True while the page image has the keyboard focus.
		/// </summary>
		public bool PageViewHasFocus
		{
			get { return m_pageImage.ContainsFocus; }
		}

		/// <summary>
		/// The id of the window holding the focus, else of the active tab; null when neither.
		/// </summary>
		public string ActiveTabPageId
		{
			get
			{
				if (m_tree.ContainsFocus)
					return ViewWindowDocumentTree.Id;
				return ActiveTabId;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// The page image window (shown or not).
		/// </summary>
		public ViewWindowPageImage PageImage
		{
			get { return m_pageImage; }
		}

		/// <summary>
		/// The document tree window (shown or not).
		/// </summary>
		public ViewWindowDocumentTree DocumentTree
		{
			get { return m_tree; }
		}

		/// <summary>
		/// The ids of the shown windows: the tree first, then the tabs in order.
		/// </summary>
		public string[] ShownWindowIds
		{
			get
			{
				List<string> ids = new List<string>();
				if (m_treeShown)
					ids.Add(ViewWindowDocumentTree.Id);
				foreach (Crownwood.DotNetMagic.Controls.TabPage page in m_tabbedGroups.TabPages)
					ids.Add(IdOf(page));
				return ids.ToArray();
			}
		}

		/// <summary>
		/// The id of the active tab; null when no tab is shown.
		/// </summary>
		public string ActiveTabId
		{
			get
			{
				Crownwood.DotNetMagic.Controls.TabPage page = m_tabbedGroups.ActiveTabPage;
				return page == null ? null : IdOf(page);
			}
		}

		internal ViewInitParams InitParams
		{
			get { return m_params; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Shows or hides the window with the id; a shown tab is appended. Unknown ids are ignored.
		/// </summary>
		public void ShowWindow(string id, bool show)
		{
			Crownwood.DotNetMagic.Controls.TabPage page;
			if (id == ViewWindowDocumentTree.Id)
			{
				m_treeShown = show;
				m_tree.Visible = show;
				m_splitter.Visible = show;
			}
			else if (m_tabPages.TryGetValue(id, out page))
			{
				bool shown = m_tabbedGroups.TabPages.Contains(page);
				if (show && !shown)
					m_tabbedGroups.AddTabPage(page);
				else if (!show && shown)
					m_tabbedGroups.RemoveTabPage(page);
			}
			else
			{
				return;
			}

			foreach (MenuItem item in m_viewMenuItems)
			{
				if (id.Equals(item.Tag))
					item.Checked = show;
			}
		}

		/// <summary>
		/// Makes the shown tab with the id the active one.
		/// </summary>
		public void ActivateTab(string id)
		{
			Crownwood.DotNetMagic.Controls.TabPage page;
			if (m_tabPages.TryGetValue(id, out page))
				m_tabbedGroups.ActiveTabPage = page;
		}

		/// <summary>
		/// Applies a zoom command to the page image unless the scale is locked.
		/// </summary>
		public void Zoom(ZoomType zoom)
		{
			if (!m_scaleLock)
				m_pageImage.Zoom(zoom);
		}

		/// <summary>
		/// Sets the scale lock without telling anyone (for a view being built).
		/// </summary>
		internal void InitScaleLock(bool scaleLock)
		{
			m_scaleLock = scaleLock;
			m_scaleLockItem.Checked = scaleLock;
		}

		/// <summary>
		/// Hands a status text to the screen.
		/// </summary>
		internal void ShowStatus(string text)
		{
			if (m_params.TextChange != null)
				m_params.TextChange(text);
		}

		/// <summary>
		/// Shows the context menu for the current selection: the page operations, or the document
		/// operations and the archive command.
		/// </summary>
		internal void ShowContextMenu(Control control, Point location, bool documents)
		{
			List<MenuItem> items = new List<MenuItem>();
			Func<IDocumentSelection, MenuItem[]> operations = documents ? m_documentOperations : m_pageOperations;
			if (operations != null)
				items.AddRange(operations(m_selection));
			if (documents && m_documentHierarchyOperations && m_params.Archive != null)
			{
				if (items.Count > 0)
					items.Add(new MenuItem("-"));
				items.Add(new MenuItem("Archive", new EventHandler(m_params.Archive)));
			}
			if (items.Count == 0)
				return;

			if (m_contextMenu != null)
				m_contextMenu.Dispose();
			m_contextMenu = new ContextMenu(items.ToArray());
			m_contextMenu.Show(control, location);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			KeyboardHandler.ViewActivated(this);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			bool queued;
			lock (m_refreshSync)
			{
				queued = m_refreshQueued;
			}
			if (queued)
				RefreshWindows();
		}
		#endregion

		#region Helpers
		private MenuItem CreateWindowItem(string text, string id)
		{
			MenuItem item = new MenuItem(text, new EventHandler(WindowItem_Click));
			item.Tag = id;
			return item;
		}

		private string IdOf(Crownwood.DotNetMagic.Controls.TabPage page)
		{
			foreach (KeyValuePair<string, Crownwood.DotNetMagic.Controls.TabPage> pair in m_tabPages)
			{
				if (pair.Value == page)
					return pair.Key;
			}
			return null;
		}

		/// <summary>
		/// Refreshes the windows on the UI thread, once for any number of requests meanwhile;
		/// without a handle, when it is created.
		/// </summary>
		private void RequestRefresh(bool stockChanged)
		{
			lock (m_refreshSync)
			{
				m_stockChanged |= stockChanged;
				if (m_refreshQueued)
					return;
				m_refreshQueued = true;
			}
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(RefreshWindows));
		}

		/// <summary>
		/// Shows the batch, the selection and the focused page in the windows.
		/// </summary>
		private void RefreshWindows()
		{
			bool stockChanged;
			lock (m_refreshSync)
			{
				stockChanged = m_stockChanged;
				m_stockChanged = false;
				m_refreshQueued = false;
			}
			if (IsDisposed)
				return;

			using (new StockReadLock(m_selection.PersistentStock))
			{
				if (stockChanged)
					m_tree.Rebuild(m_selection.Stock);
				m_tree.ShowSelection();
				IPage page = m_selection.FocusedPage;
				if (page != null && page.IsRemoved)
					page = null;
				m_pageImage.ShowPage(page);
				m_properties.ShowPage(page);
			}

			// The screen enables the zoom commands again on each selection change; while the
			// scale is locked, telling it the lock once more disables them again.
			if (m_scaleLock)
				CommandsDispatcher.Instance.RaiseScaleLockUpdated();
		}
		#endregion

		#region Event handlers
		private void Selection_Change(object sender)
		{
			RequestRefresh(false);
		}

		private void PersistentStock_StockChange(object sender)
		{
			RequestRefresh(true);
		}

		private void PersistentStock_PageChange(object sender, IPage[] pages)
		{
			RequestRefresh(true);
		}

		private void WindowItem_Click(object sender, EventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			ShowWindow((string)item.Tag, !item.Checked);
		}

		private void ScaleLockItem_Click(object sender, EventArgs e)
		{
			ScaleLock = !m_scaleLock;
		}
		#endregion
	}
}
