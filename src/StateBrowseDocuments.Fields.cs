/*
 * Sets up the browse screen and keeps its view, menus and toolbars joined. The constructor creates
 * one selection and hands it to the persistent stock, the indexing handler and the view, so all
 * three work on the same instance. It then builds the view from the profile's layout node and
 * binds every toolbar button to the menu item that carries its command. Next it wires the
 * toolbars' click and hover handlers, loads the saved toolbar layout and subscribes to selection,
 * stock, index-setting and dispatcher events. Last, it restores the first document of the stored
 * batch as the selection. ReCreateView can rebuild the view at any time from m_viewConfig, and the
 * view calls back into CreatePageOperations and CreateDocumentOperations to fill its context
 * menus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Areas;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.View;

namespace Nordaza.Scan.App
{
    /// <summary>
    /// Fields, constructor and view set-up of the browse screen.
    /// </summary>
    public partial class StateBrowseDocuments
    {
        #region Designer fields

        private System.ComponentModel.IContainer components;
        private ToolStripContainer toolStripContainer1;
        private Panel panel1;
        private ToolStrip toolStripMain;
        private ContextMenuStrip contextMenuStripCustomize;
        private ToolStripMenuItem customizeToolStripMenuItem;
        /// <summary>
        /// Buttons of the Main toolbar. Through Command, each follows one File, Edit or View menu
        /// item, so enabling or running a command goes through the menu item and not through the
        /// button.
        /// </summary>
        private ToolStripButtonTwoImages Scan;
        private ToolStripButtonTwoImages ScanInsert;
        private ToolStripButtonTwoImages Rescan;
        private ToolStripButtonTwoImages ConfigScanner;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButtonTwoImages Print;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButtonTwoImages Export;
        private ToolStripButtonTwoImages ExportAll;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButtonTwoImages Import;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripButtonTwoImages Copy;
        private ToolStripButtonTwoImages Paste;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButtonTwoImages Undo;
        private ToolStripButtonTwoImages Redo;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripButtonTwoImages ZoomIn;
        private ToolStripButtonTwoImages ZoomOut;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripButtonTwoImages ZoomToWindow;
        private ToolStripButtonTwoImages ZoomToWidth;
        private ToolStripButtonTwoImages ZoomToHeight;
        /// <summary>
        /// Receives the buttons the state manager adds for the whole application. It is also one of
        /// the five strips that get the shared renderer and hover handlers.
        /// </summary>
        private ToolStrip toolStripGlobal;
        private ToolStrip toolStripPage;
        private ToolStripLabel toolStripLabelNamePage;
        private ToolStrip toolStripDocument;
        private ToolStripLabel toolStripLabelNameDocument;
        private ToolStrip toolStripNavigation;
        private ToolStripLabel toolStripLabelNameNavigation;
        /// <summary>
        /// Buttons of the Navigation toolbar. Each is bound to the m_menuNavigation item of the
        /// same name in the constructor.
        /// </summary>
        private ToolStripButtonTwoImages NavigationPrevPageWrap;
        private ToolStripButtonTwoImages NavigationNextPageWrap;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButtonTwoImages NavigationFirstPage;
        private ToolStripButtonTwoImages NavigationPrevPage;
        private ToolStripButtonTwoImages NavigationNextPage;
        private ToolStripButtonTwoImages NavigationLastPage;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButtonTwoImages NavigationFirstDoc;
        private ToolStripButtonTwoImages NavigationPrevDoc1StPage;
        private ToolStripButtonTwoImages NavigationNextDoc1StPage;
        private ToolStripButtonTwoImages NavigationLastDoc;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButtonTwoImages NavigationPrevBookmark;
        private ToolStripButtonTwoImages NavigationNextBookmark;
        private ToolStripButtonTwoImages NavigationPrevDeleteMarker;
        private ToolStripButtonTwoImages NavigationNextDeleteMarker;
        private ToolStripButtonTwoImages NavigationPrevQualityMarker;
        private ToolStripButtonTwoImages NavigationNextQualityMarker;
        private ToolStripLabel toolStripLabelNameGlobal;
        private ToolTip m_toolTip;
        /// <summary>
        /// Main menu of the screen. Besides the designer items, the state manager appends its
        /// global commands to it.
        /// </summary>
        private MenuStrip m_menu;
        private ToolStripMenuItem m_menuFile;
        private ToolStripMenuItem m_menuFileScan;
        private ToolStripMenuItem m_menuFileConfigureScanner;
        private ToolStripMenuItem m_menuFileRescanMain;
        private ToolStripMenuItem m_menuFileRescan;
        private ToolStripMenuItem m_menuFileRescanInsert;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem m_menuFilePrintSetup;
        private ToolStripMenuItem m_menuFilePrint;
        private ToolStripSeparator m_menuFileSepBeforeImport;
        private ToolStripMenuItem m_menuFileImport;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem m_menuFileExit;
        private ToolStripMenuItem m_menuEdit;
        private ToolStripMenuItem m_menuEditUndo;
        private ToolStripMenuItem m_menuEditRedo;
        private ToolStripSeparator m_menuEditSepBeforeCut;
        private ToolStripMenuItem m_menuEditCut;
        private ToolStripMenuItem m_menuEditCopy;
        private ToolStripMenuItem m_menuEditPaste;
        private ToolStripSeparator m_menuEditSepBeforeSelect;
        private ToolStripMenuItem m_menuEditSelectAll;
        private ToolStripMenuItem m_menuEditInvert;
        private ToolStripMenuItem m_menuEditSelectMarked;
        private ToolStripSeparator m_menuEditSepBeforeGoTo;
        private ToolStripMenuItem m_menuGoTo;
        private ToolStripMenuItem m_menuNavigationPrevPageWrap;
        private ToolStripMenuItem m_menuNavigationNextPageWrap;
        private ToolStripSeparator m_menuGoToSepBeforePages;
        private ToolStripMenuItem m_menuNavigationFirstPage;
        private ToolStripMenuItem m_menuNavigationPrevPage;
        private ToolStripMenuItem m_menuNavigationNextPage;
        private ToolStripMenuItem m_menuNavigationLastPage;
        private ToolStripSeparator m_menuGoToSepBeforeDocuments;
        private ToolStripMenuItem m_menuNavigationFirstDoc;
        private ToolStripMenuItem m_menuNavigationPrevDoc1StPage;
        private ToolStripMenuItem m_menuNavigationNextDoc1StPage;
        private ToolStripMenuItem m_menuNavigationLastDoc;
        private ToolStripSeparator m_menuGoToSepBeforeMarkers;
        private ToolStripMenuItem m_menuNavigationPrevBookmark;
        private ToolStripMenuItem m_menuNavigationNextBookmark;
        private ToolStripMenuItem m_menuNavigationPrevDeleteMarker;
        private ToolStripMenuItem m_menuNavigationNextDeleteMarker;
        private ToolStripMenuItem m_menuNavigationPrevQualityMarker;
        private ToolStripMenuItem m_menuNavigationNextQualityMarker;
        private ToolStripMenuItem m_menuView;
        private ToolStripMenuItem m_menuViewMainToolbar;
        private ToolStripMenuItem m_menuViewPageToolbar;
        private ToolStripMenuItem m_menuViewDocumentToolbar;
        private ToolStripMenuItem m_menuViewApplicationToolbar;
        private ToolStripMenuItem m_menuViewNavigationToolbar;
        /// <summary>
        /// Anchor for the view's own menu items: ReCreateView inserts them directly above this
        /// separator and removes them again on the next rebuild.
        /// </summary>
        private ToolStripSeparator m_menuViewSepAfterViewItems;
        private ToolStripSeparator m_menuViewSepBeforeLockGUI;
        private ToolStripMenuItem m_menuViewLockGUI;
        private ToolStripMenuItem m_menuViewResetLayout;
        private ToolStripSeparator m_menuViewSepBeforeZoom;
        private ToolStripMenuItem m_menuZoomIn;
        private ToolStripMenuItem m_menuZoomOut;
        private ToolStripSeparator m_menuViewSepBeforeFit;
        private ToolStripMenuItem m_menuViewFitToWindow;
        private ToolStripMenuItem m_menuViewFitToWidth;
        private ToolStripMenuItem m_menuViewFitToHeight;
        private ToolStripMenuItem m_menuViewSaveLayout;
        private ToolStripMenuItem m_menuPage;
        private ToolStripMenuItem m_menuDocument;
        private ToolStripMenuItem m_menuFileExportAll;
        private ToolStripMenuItem m_menuFileExportSelected;
        private ToolStripMenuItem m_menuNavigation;

        #endregion

        #region Constants

        /// <summary>
        /// Value name of the toolbar layout under the machine configuration node "BrowseState".
        /// </summary>
        private const string rebarStateId = "RebarState";

        // Band names of the five toolbars; they match the Band names of DefaultToolbarState.xml.
        private const string rebarBandMainId = "Main";
        private const string rebarBandGlobalId = "Application";
        private const string rebarBandPageId = "Page";
        private const string rebarBandDocumentId = "Document";
        private const string rebarBandNavigationId = "Navigation";

        private const int WM_MOUSELEAVE = 0x02A3;

        #endregion

        #region State fields

        /// <summary>
        /// The selection of this screen. It is created once, so the stock, the indexing handler,
        /// the view and the event handlers below always share one object, and later changes replace
        /// its contents (CopyFrom) instead of the object.
        /// </summary>
        private IDocumentSelection m_selection;
        private DocumentSelection m_oldSelection;
        private DocumentSelection m_newSelection;
        /// <summary>
        /// Profile that was current when the screen was built. Its UID names the layout node under
        /// "ViewLayouts".
        /// </summary>
        private IProfileInfo m_profile;
        /// <summary>
        /// The control built by ReCreateView. It is null only until the first build, and every
        /// rebuild disposes the old one and replaces it.
        /// </summary>
        private Control m_view;
        /// <summary>
        /// Live configuration node holding the profile's view layout. ReCreateView gives the view a
        /// detached copy of it, never the node itself.
        /// </summary>
        private IConfigNode m_viewConfig;
        /// <summary>
        /// Created once per screen. Its Control is moved out of each old view before that view is
        /// disposed, so the same indexing panel serves every rebuilt view.
        /// </summary>
        private IndexingHandler m_indexing;
        private InputProgressForm m_inputProgressForm;
        private PrintOperation m_printOperation;
        private PrintConfigForm m_prnConfigDlg;

        /// <summary>
        /// Page count of each document before an input starts (document to int).
        /// </summary>
        private Hashtable m_oldDocs;

        /// <summary>
        /// The View menu items made from the view's ViewMenuItems.
        /// </summary>
        private readonly List<ToolStripMenuItem> m_viewMenuItems = new List<ToolStripMenuItem>();

        /// <summary>
        /// Copied into the view's LockGUI on every rebuild, so a rebuilt view keeps the current
        /// lock.
        /// </summary>
        private bool m_lockGUI;
        private bool m_pasteAllowed = true;
        private bool m_RemoveOutputManualOperations;
        private bool IsReScan;
        private int m_NumberOfPagesScanned;

        private bool m_dragndrop;
        private IDocument m_dropDoc;
        private int m_dropPageIndex;

        private bool m_docsSelected;
        private bool m_pagesSelected;
        private int m_selectedDocumentIndex;
        private int m_selectedPageIndex;
        private int m_selectedDocumentPageCount;
        private int m_documentsCount;
        private int m_selectedTotalPages;
        private int m_selectedPageId;

        private static bool? resetGlobalFieldsWhenEmpty;

        private Crownwood.DotNetMagic.Controls.TabPage m_ActiveTabPage;

        #endregion

        #region Native methods

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the browse screen for the current profile. The state manager creates it by
        /// reflection with these arguments.
        /// </summary>
        /// <param name="globals">The application globals.</param>
        /// <param name="stateManager">The state manager hosting this state.</param>
        public StateBrowseDocuments(AppGlobals globals, IStateManager stateManager)
            : base(globals, stateManager)
        {
            // Must run first, because every designer field used below is null until it has run.
            InitializeComponent();

            m_oldDocs = new Hashtable();
            // The selection reads the persistent stock and is registered back on it as
            // SelectedDocuments. This happens before the indexing handler and the view receive it,
            // so all of them see the same object.
            m_selection = new DocumentSelection(m_globals.PersistentStock);
            m_globals.PersistentStock.SelectedDocuments = m_selection;
            // Looks the profile up by the name stored as the current profile. Its UID is needed on
            // the next line.
            m_profile = m_globals.ProcessingCore.GetProfileInfo(m_globals.GeneralSettings.CurrentProfile);
            m_indexing = new IndexingHandler(m_globals.IndexSettings, m_selection);

            // The view layout of the profile; a profile without one gets the shipped default.
            m_viewConfig = m_globals.MachineConfig.GetSubNode("ViewLayouts").GetSubNode(m_profile.UID);
            // The node counts as empty only when it has neither subnodes nor values. A layout with
            // even one stored value is kept as it is.
            if (m_viewConfig.GetSubNodeNames().Length == 0 && m_viewConfig.GetValueNames().Length == 0)
                LoadDefaultViewConfig();
            // Needs m_selection, m_indexing and m_viewConfig, which is why it comes after all
            // three are set.
            ReCreateView();

            // The option must be known before the output operations are added.
            SetOutputManualOperationsOption();
            InitManualOperations();
            InitKeyboard();

            // These buttons run and are enabled through their menu items (toolStripItemClick,
            // UpdateToolBarButtons).
            Scan.Command = m_menuFileScan;
            ScanInsert.Command = m_menuFileRescanInsert;
            Rescan.Command = m_menuFileRescan;
            ConfigScanner.Command = m_menuFileConfigureScanner;
            Print.Command = m_menuFilePrint;
            Export.Command = m_menuFileExportSelected;
            ExportAll.Command = m_menuFileExportAll;
            Import.Command = m_menuFileImport;
            Copy.Command = m_menuEditCopy;
            Paste.Command = m_menuEditPaste;
            Undo.Command = m_menuEditUndo;
            Redo.Command = m_menuEditRedo;
            ZoomIn.Command = m_menuZoomIn;
            ZoomOut.Command = m_menuZoomOut;
            ZoomToWindow.Command = m_menuViewFitToWindow;
            ZoomToWidth.Command = m_menuViewFitToWidth;
            ZoomToHeight.Command = m_menuViewFitToHeight;
            NavigationPrevPageWrap.Command = m_menuNavigationPrevPageWrap;
            NavigationNextPageWrap.Command = m_menuNavigationNextPageWrap;
            NavigationFirstPage.Command = m_menuNavigationFirstPage;
            NavigationPrevPage.Command = m_menuNavigationPrevPage;
            NavigationNextPage.Command = m_menuNavigationNextPage;
            NavigationLastPage.Command = m_menuNavigationLastPage;
            NavigationFirstDoc.Command = m_menuNavigationFirstDoc;
            NavigationPrevDoc1StPage.Command = m_menuNavigationPrevDoc1StPage;
            NavigationNextDoc1StPage.Command = m_menuNavigationNextDoc1StPage;
            NavigationLastDoc.Command = m_menuNavigationLastDoc;
            NavigationPrevBookmark.Command = m_menuNavigationPrevBookmark;
            NavigationNextBookmark.Command = m_menuNavigationNextBookmark;
            NavigationPrevDeleteMarker.Command = m_menuNavigationPrevDeleteMarker;
            NavigationNextDeleteMarker.Command = m_menuNavigationNextDeleteMarker;
            NavigationPrevQualityMarker.Command = m_menuNavigationPrevQualityMarker;
            NavigationNextQualityMarker.Command = m_menuNavigationNextQualityMarker;

            // The global commands land in m_menu and toolStripGlobal. Adding them here, before the
            // loop below, lets those buttons get the hover handlers too.
            m_stateManager.AddGlobalMenuCommands(m_menu);
            m_stateManager.AddGlobalToolbarButtons(toolStripGlobal);

            // Every toolbar, including the buttons added above, shows its tooltips in the status
            // bar; DisposeToolStrip removes these handlers again.
            MyToolStripRenderer renderer = new MyToolStripRenderer();
            // One renderer instance is shared by the top panel and all five strips.
            toolStripContainer1.TopToolStripPanel.Renderer = renderer;
            foreach (ToolStrip strip in new ToolStrip[] { toolStripMain, toolStripGlobal, toolStripPage, toolStripDocument, toolStripNavigation })
            {
                strip.Renderer = renderer;
                // All clicks of a strip, including clicks on the global buttons, go to
                // toolStrip_ItemClicked.
                strip.ItemClicked += toolStrip_ItemClicked;
                foreach (ToolStripItem item in strip.Items)
                {
                    // Separators and labels get no hover handlers; every other item on the strip
                    // does.
                    if (item is ToolStripSeparator || item is ToolStripLabel)
                        continue;
                    item.MouseEnter += toolStrip_Item_MouseEnter;
                    item.MouseLeave += toolStrip_Item_MouseLeave;
                }
            }
            customizeToolStripMenuItem.Click += m_menuViewCustomize_Click;

            // The toolbars need all their items before their saved layout is applied.
            LoadToolbarState();
            UpdateLockedStatus();
            UpdateMenuViewCheckboxes();

            // These subscriptions come before the stored selection is copied in at the end of the
            // constructor, so any change event that copy raises already reaches the handlers.
            m_selection.SelectionChange += m_selection_SelectionChange;
            m_selection.FocusChange += m_selection_FocusChange;
            m_globals.PersistentStock.StockChange += PersistentStock_StockChange;
            m_globals.PersistentStock.PageChange += PersistentStock_PageChange;
            m_globals.IndexSettings.Changed += IndexSettingsChanged;
            CommandsDispatcher.Instance.AppActivatedEvent += AppActivated;
            CommandsDispatcher.Instance.AppShutdownRequestedEvent += RequestApplicationShutdown;
            CommandsDispatcher.Instance.ScaleLockUpdatedEvent += ScaleLockModifiedEvent;
            CommandsDispatcher.Instance.UnDoMenuUpdateEvent += UnDoMenuUpdateEvent;

            // The batch of the last session comes back with its first document selected.
            if (!StockIsEmpty())
            {
                // The restored selection is built on its own and copied into m_selection in one
                // step. For a batch whose first document has pages 10 and 11, the result is that
                // document, its page 10 selected, and the focus on page 10. If the first document
                // has no pages, only the document is selected and no focus is set.
                DocumentSelection first = new DocumentSelection(m_globals.PersistentStock);
                // The stock is read under its read lock, and the lock is released before CopyFrom
                // runs.
                using (new StockReadLock(m_globals.PersistentStock))
                {
                    IDocument doc = m_globals.PersistentStock.Stock.DocumentAt(0);
                    first.AddDocument(doc);
                    if (doc.PageCount > 0)
                    {
                        first.GetPageSelection(doc).AddPage(doc.PageAt(0));
                        first.SetFocus(doc, doc.PageAt(0));
                    }
                }
                m_selection.CopyFrom(first);
            }

            // Called directly once so the screen reflects the stock as it is now, just as after a
            // real change of the stock.
            PersistentStock_StockChange(m_globals.PersistentStock);
            UpdateDocumentsCount();
            // Sets the buttons' state for the restored selection, or for an empty one when the
            // stock is empty.
            UpdateToolBarButtons(m_selection);
        }

        #endregion

        #region View

        /// <summary>
        /// Packs the toolbars once more when the first messages after showing are handled: only
        /// then does the top panel know its rows and the toolbars their widths (Mono lays the
        /// panel out late and moves the toolbars back to where they were created).
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Application.Idle fires after the pending messages of the first show have been
            // handled.
            Application.Idle += DockToolbarsWhenIdle;
        }

        private void DockToolbarsWhenIdle(object sender, EventArgs e)
        {
            // Unsubscribes first, so the packing runs only on the first idle after loading.
            Application.Idle -= DockToolbarsWhenIdle;
            // The screen may already be disposed by the time the application goes idle, for
            // example after a switch of state.
            if (!IsDisposed)
                ToolStripsState.toolStripsDockLeft(toolStripContainer1);
        }

        /// <summary>
        /// Replaces the view layout of the profile with the layout shipped with the program.
        /// </summary>
        private void LoadDefaultViewConfig()
        {
            FileConfigNode layout = new FileConfigNode();
            // The layout comes from a resource embedded in the assembly, named by
            // ViewManager.DefaultBrowseLayoutResource.
            using (Stream stream = GetType().Assembly.GetManifestResourceStream(ViewManager.DefaultBrowseLayoutResource))
            {
                layout.Load(stream);
            }

            // Clearing first means that nothing of the old node survives next to the shipped
            // layout. Copy takes the target first and the source second.
            ConfigNodeOperations.Clear(m_viewConfig);
            ConfigNodeOperations.Copy(m_viewConfig, layout);
        }

        /// <summary>
        /// Builds the view from m_viewConfig into panel1, replacing the previous view and its View
        /// menu items.
        /// </summary>
        private void ReCreateView()
        {
            // Pairs with ResumeLayout below, so removing the old view and adding the new one
            // happen in a single layout pass.
            panel1.SuspendLayout();
            if (m_view != null)
            {
                // The view's menu items belong to the old view: they are taken out of the View
                // menu and disposed, and the list is cleared for the new set.
                foreach (ToolStripMenuItem item in m_viewMenuItems)
                {
                    m_menuView.DropDownItems.Remove(item);
                    item.Dispose();
                }
                m_viewMenuItems.Clear();

                // The indexing panel outlives the view: take it out before the view is disposed.
                Control indexingControl = m_indexing.Control;
                // The panel is detached only when it has a parent, which is the case when an old
                // view hosted it.
                if (indexingControl != null && indexingControl.Parent != null)
                    indexingControl.Parent.Controls.Remove(indexingControl);

                // The view is removed from panel1 before it is disposed.
                panel1.Controls.Remove(m_view);
                m_view.Dispose();
            }

            FileConfigNode layout = new FileConfigNode();
            // Here Copy fills the detached node from m_viewConfig, so the view works on a copy and
            // never writes to the profile's node directly.
            ConfigNodeOperations.Copy(layout, m_viewConfig);
            // Through these parameters, the view reports status text to StatusBarTextChange, drops
            // to DragnDrop_EventHandler and archive requests from the tree to
            // Archive_EventHandler.
            m_view = ViewManager.Default.CreateView(
                new ViewInitParams(
                    m_selection,
                    m_indexing,
                    null,
                    null,
                    new TextChange(StatusBarTextChange),
                    new RectangularAreaSync(),
                    m_globals.StaticGroups,
                    m_globals.StaticBatches,
                    m_globals.StaticFolders,
                    m_globals.IndexSettings,
                    new ThumbnailsDragnDropEventHandler(DragnDrop_EventHandler),
                    new ArchivefromTree(Archive_EventHandler)),
                layout);
            m_view.Dock = DockStyle.Fill;
            panel1.Controls.Add(m_view);
            panel1.ResumeLayout();

            // Only a view that implements IViewWindow gets context operations, the lock flag and
            // View menu items; any other control is just shown.
            IViewWindow viewWindow = m_view as IViewWindow;
            if (viewWindow != null)
            {
                // Method groups are handed to the view, which calls them with its selection
                // whenever it needs its context menus.
                viewWindow.PageOperations = CreatePageOperations;
                viewWindow.DocumentOperations = CreateDocumentOperations;
                viewWindow.DocumentHierarchyOperations = true;
                viewWindow.LockGUI = m_lockGUI;

                // The view's own items go above m_menuViewSepAfterViewItems, each with the Tag of
                // its view item (m_menuView_DropDownOpening matches them by Tag).
                int index = m_menuView.DropDownItems.IndexOf(m_menuViewSepAfterViewItems);
                foreach (MenuItem source in viewWindow.ViewMenuItems)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(source.Text);
                    item.Tag = source.Tag;
                    item.Checked = source.Checked;
                    // Clicks are passed on to the view's item, and its Checked state is then
                    // copied back, because the click may toggle it.
                    item.Click += delegate
                    {
                        source.PerformClick();
                        item.Checked = source.Checked;
                    };
                    m_menuView.DropDownItems.Insert(index++, item);
                    m_viewMenuItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Snapshot of the screen as it shows now (copied from the screen, so that the toolbars and
        /// the view are on it), shown by the operation and release screens while they run.
        /// </summary>
        private Image GetWindowAsImage()
        {
            // A zero width or height would make the Bitmap constructor throw, so each size is at
            // least 1.
            Bitmap image = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
            using (Graphics graphics = Graphics.FromImage(image))
            {
                // Copies whatever lies on the screen at that spot, starting at the client origin,
                // including any window that covers it. The caller owns the returned bitmap.
                graphics.CopyFromScreen(PointToScreen(Point.Empty), Point.Empty, image.Size);
            }
            return image;
        }

        #endregion

        #region Operations of the view's context menus

        /// <summary>
        /// Creates the page operations for the view's context menu.
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <returns>An array of menu items.</returns>
        public MenuItem[] CreatePageOperations(IDocumentSelection selection)
        {
            // Each category pairs an operation type with the name key of its menu group. A new
            // SelectionEventManager is built on every call, so the items always act on the
            // selection passed in.
            SelectionEventManager.Category[] categories = {
                new SelectionEventManager.Category(EManualOperationType.PageImageFilter, "PageOp_ImageFilter"),
                new SelectionEventManager.Category(EManualOperationType.PageColorDepth, "PageOp_ColorDepth"),
                new SelectionEventManager.Category(EManualOperationType.PageRotation, "PageOp_Rotation"),
                new SelectionEventManager.Category(EManualOperationType.PageImageEnhancement, "PageOp_ImageEnhancement"),
                new SelectionEventManager.Category(EManualOperationType.PageMarker, "PageOp_Marker")
            };

            // Handle gives the manager this window's handle.
            return new SelectionEventManager(selection, m_globals, this, Handle, categories).Operations;
        }

        /// <summary>
        /// Creates the document operations for the view's context menu.
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <returns>An array of menu items.</returns>
        public MenuItem[] CreateDocumentOperations(IDocumentSelection selection)
        {
            // The document categories differ from the page ones; the enum name DocumentSeperator
            // is used as it stands.
            SelectionEventManager.Category[] categories = {
                new SelectionEventManager.Category(EManualOperationType.DocumentSeperator, "DocOp_Separation"),
                new SelectionEventManager.Category(EManualOperationType.DocumentClassification, "DocOp_Classification"),
                new SelectionEventManager.Category(EManualOperationType.DocumentManipulator, "DocOp_Manipulator")
            };

            return new SelectionEventManager(selection, m_globals, this, Handle, categories).Operations;
        }

        #endregion
    }
}
