namespace Nordaza.Scan.App
{
	public partial class StateBrowseDocuments
	{
		/// <summary>
		/// Builds the browse window; one Click handler serves each toolbar button and its matching
		/// menu item.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Nordaza.Scan.App.StateBrowseDocuments));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolStripMain = new System.Windows.Forms.ToolStrip();
			this.contextMenuStripCustomize = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.customizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.Scan = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.ScanInsert = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.Rescan = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.ConfigScanner = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.Print = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.Export = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.ExportAll = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.Import = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.Copy = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.Paste = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.Undo = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.Redo = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.ZoomIn = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.ZoomOut = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.ZoomToWindow = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.ZoomToWidth = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.ZoomToHeight = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripGlobal = new System.Windows.Forms.ToolStrip();
			this.toolStripPage = new System.Windows.Forms.ToolStrip();
			this.toolStripLabelNamePage = new System.Windows.Forms.ToolStripLabel();
			this.toolStripDocument = new System.Windows.Forms.ToolStrip();
			this.toolStripLabelNameDocument = new System.Windows.Forms.ToolStripLabel();
			this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
			this.toolStripLabelNameNavigation = new System.Windows.Forms.ToolStripLabel();
			this.NavigationPrevPageWrap = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationNextPageWrap = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.NavigationFirstPage = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationPrevPage = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationNextPage = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationLastPage = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.NavigationFirstDoc = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationPrevDoc1StPage = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationNextDoc1StPage = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationLastDoc = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.NavigationPrevBookmark = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationNextBookmark = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationPrevDeleteMarker = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationNextDeleteMarker = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationPrevQualityMarker = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.NavigationNextQualityMarker = new Nordaza.Scan.App.ToolStripButtonTwoImages();
			this.toolStripLabelNameGlobal = new System.Windows.Forms.ToolStripLabel();
			this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.m_menu = new System.Windows.Forms.MenuStrip();
			this.m_menuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuFileScan = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuFileConfigureScanner = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuFileRescanMain = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuFileRescan = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuFileRescanInsert = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuFilePrintSetup = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuFilePrint = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuFileSepBeforeImport = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuFileImport = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuFileExit = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEditUndo = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEditRedo = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEditSepBeforeCut = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuEditCut = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEditPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEditSepBeforeSelect = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuEditSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEditInvert = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEditSelectMarked = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuEditSepBeforeGoTo = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuGoTo = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationPrevPageWrap = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationNextPageWrap = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuGoToSepBeforePages = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuNavigationFirstPage = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationPrevPage = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationNextPage = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationLastPage = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuGoToSepBeforeDocuments = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuNavigationFirstDoc = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationPrevDoc1StPage = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationNextDoc1StPage = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationLastDoc = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuGoToSepBeforeMarkers = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuNavigationPrevBookmark = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationNextBookmark = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationPrevDeleteMarker = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationNextDeleteMarker = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationPrevQualityMarker = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigationNextQualityMarker = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuView = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewMainToolbar = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewPageToolbar = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewDocumentToolbar = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewApplicationToolbar = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewNavigationToolbar = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewSepAfterViewItems = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuViewSepBeforeLockGUI = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuViewLockGUI = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewResetLayout = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewSepBeforeZoom = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuZoomIn = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuZoomOut = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewSepBeforeFit = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuViewFitToWindow = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewFitToWidth = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewFitToHeight = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuViewSaveLayout = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuPage = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuDocument = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuFileExportAll = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuFileExportSelected = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuNavigation = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.toolStripMain.SuspendLayout();
			this.contextMenuStripCustomize.SuspendLayout();
			this.toolStripPage.SuspendLayout();
			this.toolStripDocument.SuspendLayout();
			this.toolStripNavigation.SuspendLayout();
			this.m_menu.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			this.toolStripContainer1.BottomToolStripPanelVisible = false;
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.Controls.Add(this.panel1);
			resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
			resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
			this.toolStripContainer1.LeftToolStripPanelVisible = false;
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.RightToolStripPanelVisible = false;
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripMain);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripGlobal);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripPage);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripDocument);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripNavigation);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// toolStripMain
			// 
			this.toolStripMain.ContextMenuStrip = this.contextMenuStripCustomize;
			resources.ApplyResources(this.toolStripMain, "toolStripMain");
			this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Scan,
            this.ScanInsert,
            this.Rescan,
            this.ConfigScanner,
            this.toolStripSeparator5,
            this.Print,
            this.toolStripSeparator6,
            this.Export,
            this.ExportAll,
            this.toolStripSeparator7,
            this.Import,
            this.toolStripSeparator11,
            this.Copy,
            this.Paste,
            this.toolStripSeparator8,
            this.Undo,
            this.Redo,
            this.toolStripSeparator9,
            this.ZoomIn,
            this.ZoomOut,
            this.toolStripSeparator10,
            this.ZoomToWindow,
            this.ZoomToWidth,
            this.ZoomToHeight});
			this.toolStripMain.Name = "toolStripMain";
			this.toolStripMain.EndDrag += new System.EventHandler(this.toolStrip_EndDrag);
			// 
			// contextMenuStripCustomize
			// 
			this.contextMenuStripCustomize.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.customizeToolStripMenuItem});
			this.contextMenuStripCustomize.Name = "contextMenuStripCustomize";
			resources.ApplyResources(this.contextMenuStripCustomize, "contextMenuStripCustomize");
			this.contextMenuStripCustomize.Click += new System.EventHandler(this.contextMenuStripCustomize_Click);
			// 
			// customizeToolStripMenuItem
			// 
			this.customizeToolStripMenuItem.Name = "customizeToolStripMenuItem";
			resources.ApplyResources(this.customizeToolStripMenuItem, "customizeToolStripMenuItem");
			// 
			// Scan
			// 
			this.Scan.ActualInStrip = true;
			this.Scan.Command = null;
			this.Scan.Image = Nordaza.Scan.App.ButtonImages.Scan_Image;
			this.Scan.ImageLarge = Nordaza.Scan.App.ButtonImages.Scan_LargeImage;
			resources.ApplyResources(this.Scan, "Scan");
			this.Scan.ImageSmall = Nordaza.Scan.App.ButtonImages.Scan_Image;
			this.Scan.Name = "Scan";
			this.Scan.TextVisible = true;
			this.Scan.Click += new System.EventHandler(this.m_menuFileScan_Click);
			// 
			// ScanInsert
			// 
			this.ScanInsert.ActualInStrip = true;
			this.ScanInsert.Command = null;
			this.ScanInsert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ScanInsert.Image = Nordaza.Scan.App.ButtonImages.ScanInsert_Image;
			this.ScanInsert.ImageLarge = Nordaza.Scan.App.ButtonImages.ScanInsert_LargeImage;
			resources.ApplyResources(this.ScanInsert, "ScanInsert");
			this.ScanInsert.ImageSmall = Nordaza.Scan.App.ButtonImages.ScanInsert_Image;
			this.ScanInsert.Name = "ScanInsert";
			this.ScanInsert.TextVisible = false;
			this.ScanInsert.Click += new System.EventHandler(this.m_menuFileRescanInsert_Click);
			// 
			// Rescan
			// 
			this.Rescan.ActualInStrip = true;
			this.Rescan.Command = null;
			this.Rescan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Rescan.Image = Nordaza.Scan.App.ButtonImages.Rescan_Image;
			this.Rescan.ImageLarge = Nordaza.Scan.App.ButtonImages.Rescan_LargeImage;
			resources.ApplyResources(this.Rescan, "Rescan");
			this.Rescan.ImageSmall = Nordaza.Scan.App.ButtonImages.Rescan_Image;
			this.Rescan.Name = "Rescan";
			this.Rescan.TextVisible = false;
			this.Rescan.Click += new System.EventHandler(this.m_menuFileRescan_Click);
			// 
			// ConfigScanner
			// 
			this.ConfigScanner.ActualInStrip = true;
			this.ConfigScanner.Command = null;
			this.ConfigScanner.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ConfigScanner.Image = Nordaza.Scan.App.ButtonImages.ConfigScanner_Image;
			this.ConfigScanner.ImageLarge = Nordaza.Scan.App.ButtonImages.ConfigScanner_LargeImage;
			resources.ApplyResources(this.ConfigScanner, "ConfigScanner");
			this.ConfigScanner.ImageSmall = Nordaza.Scan.App.ButtonImages.ConfigScanner_Image;
			this.ConfigScanner.Name = "ConfigScanner";
			this.ConfigScanner.TextVisible = false;
			this.ConfigScanner.Click += new System.EventHandler(this.m_menuFileConfigureScanner_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// Print
			// 
			this.Print.ActualInStrip = true;
			this.Print.Command = null;
			this.Print.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Print.Image = Nordaza.Scan.App.ButtonImages.Print_Image;
			this.Print.ImageLarge = Nordaza.Scan.App.ButtonImages.Print_LargeImage;
			resources.ApplyResources(this.Print, "Print");
			this.Print.ImageSmall = Nordaza.Scan.App.ButtonImages.Print_Image;
			this.Print.Name = "Print";
			this.Print.TextVisible = false;
			this.Print.Click += new System.EventHandler(this.m_menuFilePrint_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// Export
			// 
			this.Export.ActualInStrip = true;
			this.Export.Command = null;
			this.Export.Image = Nordaza.Scan.App.ButtonImages.Archive_Image;
			this.Export.ImageLarge = Nordaza.Scan.App.ButtonImages.Archive_LargeImage;
			resources.ApplyResources(this.Export, "Export");
			this.Export.ImageSmall = Nordaza.Scan.App.ButtonImages.Archive_Image;
			this.Export.Name = "Export";
			this.Export.TextVisible = true;
			this.Export.Click += new System.EventHandler(this.toolStripItemClick);
			// 
			// ExportAll
			// 
			this.ExportAll.ActualInStrip = true;
			this.ExportAll.Command = null;
			this.ExportAll.Image = Nordaza.Scan.App.ButtonImages.ArchiveAll_Image;
			this.ExportAll.ImageLarge = Nordaza.Scan.App.ButtonImages.ArchiveAll_LargeImage;
			resources.ApplyResources(this.ExportAll, "ExportAll");
			this.ExportAll.ImageSmall = Nordaza.Scan.App.ButtonImages.ArchiveAll_Image;
			this.ExportAll.Name = "ExportAll";
			this.ExportAll.TextVisible = true;
			this.ExportAll.Click += new System.EventHandler(this.toolStripItemClick);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// Import
			// 
			this.Import.ActualInStrip = true;
			this.Import.Command = null;
			this.Import.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Import.Image = Nordaza.Scan.App.ButtonImages.import_shadow_16_trueColor;
			this.Import.ImageLarge = Nordaza.Scan.App.ButtonImages.import_shadow_24_trueColor;
			resources.ApplyResources(this.Import, "Import");
			this.Import.ImageSmall = Nordaza.Scan.App.ButtonImages.import_shadow_16_trueColor;
			this.Import.Name = "Import";
			this.Import.TextVisible = false;
			this.Import.Click += new System.EventHandler(this.m_menuFileImport_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
			// 
			// Copy
			// 
			this.Copy.ActualInStrip = true;
			this.Copy.Command = null;
			this.Copy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Copy.Image = Nordaza.Scan.App.ButtonImages.Copy_Image;
			this.Copy.ImageLarge = Nordaza.Scan.App.ButtonImages.Copy_LargeImage;
			resources.ApplyResources(this.Copy, "Copy");
			this.Copy.ImageSmall = Nordaza.Scan.App.ButtonImages.Copy_Image;
			this.Copy.Name = "Copy";
			this.Copy.TextVisible = false;
			this.Copy.Click += new System.EventHandler(this.m_menuEditCopy_Click);
			// 
			// Paste
			// 
			this.Paste.ActualInStrip = true;
			this.Paste.Command = null;
			this.Paste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Paste.Image = Nordaza.Scan.App.ButtonImages.Paste_Image;
			this.Paste.ImageLarge = Nordaza.Scan.App.ButtonImages.Paste_LargeImage;
			resources.ApplyResources(this.Paste, "Paste");
			this.Paste.ImageSmall = Nordaza.Scan.App.ButtonImages.Paste_Image;
			this.Paste.Name = "Paste";
			this.Paste.TextVisible = false;
			this.Paste.Click += new System.EventHandler(this.m_menuEditPaste_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
			// 
			// Undo
			// 
			this.Undo.ActualInStrip = true;
			this.Undo.Command = null;
			this.Undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Undo.Image = Nordaza.Scan.App.ButtonImages.Undo_Image;
			this.Undo.ImageLarge = Nordaza.Scan.App.ButtonImages.Undo_LargeImage;
			resources.ApplyResources(this.Undo, "Undo");
			this.Undo.ImageSmall = Nordaza.Scan.App.ButtonImages.Undo_Image;
			this.Undo.Name = "Undo";
			this.Undo.TextVisible = false;
			this.Undo.Click += new System.EventHandler(this.m_menuEditUndo_Click);
			// 
			// Redo
			// 
			this.Redo.ActualInStrip = true;
			this.Redo.Command = null;
			this.Redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Redo.Image = Nordaza.Scan.App.ButtonImages.Redo_Image;
			this.Redo.ImageLarge = Nordaza.Scan.App.ButtonImages.Redo_LargeImage;
			resources.ApplyResources(this.Redo, "Redo");
			this.Redo.ImageSmall = Nordaza.Scan.App.ButtonImages.Redo_Image;
			this.Redo.Name = "Redo";
			this.Redo.TextVisible = false;
			this.Redo.Click += new System.EventHandler(this.m_menuEditRedo_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
			// 
			// ZoomIn
			// 
			this.ZoomIn.ActualInStrip = true;
			this.ZoomIn.Command = null;
			this.ZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ZoomIn.Image = Nordaza.Scan.App.ButtonImages.ZoomIn_Image;
			this.ZoomIn.ImageLarge = Nordaza.Scan.App.ButtonImages.ZoomIn_LargeImage;
			resources.ApplyResources(this.ZoomIn, "ZoomIn");
			this.ZoomIn.ImageSmall = Nordaza.Scan.App.ButtonImages.ZoomIn_Image;
			this.ZoomIn.Name = "ZoomIn";
			this.ZoomIn.TextVisible = false;
			this.ZoomIn.Click += new System.EventHandler(this.m_menuZoomIn_Click);
			// 
			// ZoomOut
			// 
			this.ZoomOut.ActualInStrip = true;
			this.ZoomOut.Command = null;
			this.ZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ZoomOut.Image = Nordaza.Scan.App.ButtonImages.ZoomOut_Image;
			this.ZoomOut.ImageLarge = Nordaza.Scan.App.ButtonImages.ZoomOut_LargeImage;
			resources.ApplyResources(this.ZoomOut, "ZoomOut");
			this.ZoomOut.ImageSmall = Nordaza.Scan.App.ButtonImages.ZoomOut_Image;
			this.ZoomOut.Name = "ZoomOut";
			this.ZoomOut.TextVisible = false;
			this.ZoomOut.Click += new System.EventHandler(this.m_menuZoomOut_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
			// 
			// ZoomToWindow
			// 
			this.ZoomToWindow.ActualInStrip = true;
			this.ZoomToWindow.Command = null;
			this.ZoomToWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ZoomToWindow.Image = Nordaza.Scan.App.ButtonImages.FitWindow_Image;
			this.ZoomToWindow.ImageLarge = Nordaza.Scan.App.ButtonImages.FitWindow_LargeImage;
			resources.ApplyResources(this.ZoomToWindow, "ZoomToWindow");
			this.ZoomToWindow.ImageSmall = Nordaza.Scan.App.ButtonImages.FitWindow_Image;
			this.ZoomToWindow.Name = "ZoomToWindow";
			this.ZoomToWindow.TextVisible = false;
			this.ZoomToWindow.Click += new System.EventHandler(this.m_menuViewFitToWindow_Click);
			// 
			// ZoomToWidth
			// 
			this.ZoomToWidth.ActualInStrip = true;
			this.ZoomToWidth.Command = null;
			this.ZoomToWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ZoomToWidth.Image = Nordaza.Scan.App.ButtonImages.FitWidth_Image;
			this.ZoomToWidth.ImageLarge = Nordaza.Scan.App.ButtonImages.FitWidth_LargeImage;
			resources.ApplyResources(this.ZoomToWidth, "ZoomToWidth");
			this.ZoomToWidth.ImageSmall = Nordaza.Scan.App.ButtonImages.FitWidth_Image;
			this.ZoomToWidth.Name = "ZoomToWidth";
			this.ZoomToWidth.TextVisible = false;
			this.ZoomToWidth.Click += new System.EventHandler(this.m_menuViewFitToWidth_Click);
			// 
			// ZoomToHeight
			// 
			this.ZoomToHeight.ActualInStrip = true;
			this.ZoomToHeight.Command = null;
			this.ZoomToHeight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ZoomToHeight.Image = Nordaza.Scan.App.ButtonImages.FitHeight_Image;
			this.ZoomToHeight.ImageLarge = Nordaza.Scan.App.ButtonImages.FitHeight_LargeImage;
			resources.ApplyResources(this.ZoomToHeight, "ZoomToHeight");
			this.ZoomToHeight.ImageSmall = Nordaza.Scan.App.ButtonImages.FitHeight_Image;
			this.ZoomToHeight.Name = "ZoomToHeight";
			this.ZoomToHeight.TextVisible = false;
			this.ZoomToHeight.Click += new System.EventHandler(this.m_menuViewFitToHeight_Click);
			// 
			// toolStripGlobal
			// 
			this.toolStripGlobal.ContextMenuStrip = this.contextMenuStripCustomize;
			resources.ApplyResources(this.toolStripGlobal, "toolStripGlobal");
			this.toolStripGlobal.Name = "toolStripGlobal";
			this.toolStripGlobal.EndDrag += new System.EventHandler(this.toolStrip_EndDrag);
			// 
			// toolStripPage
			// 
			this.toolStripPage.ContextMenuStrip = this.contextMenuStripCustomize;
			resources.ApplyResources(this.toolStripPage, "toolStripPage");
			this.toolStripPage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelNamePage});
			this.toolStripPage.Name = "toolStripPage";
			this.toolStripPage.EndDrag += new System.EventHandler(this.toolStrip_EndDrag);
			// 
			// toolStripLabelNamePage
			// 
			this.toolStripLabelNamePage.Name = "toolStripLabelNamePage";
			resources.ApplyResources(this.toolStripLabelNamePage, "toolStripLabelNamePage");
			// 
			// toolStripDocument
			// 
			this.toolStripDocument.ContextMenuStrip = this.contextMenuStripCustomize;
			resources.ApplyResources(this.toolStripDocument, "toolStripDocument");
			this.toolStripDocument.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelNameDocument});
			this.toolStripDocument.Name = "toolStripDocument";
			this.toolStripDocument.EndDrag += new System.EventHandler(this.toolStrip_EndDrag);
			// 
			// toolStripLabelNameDocument
			// 
			this.toolStripLabelNameDocument.Name = "toolStripLabelNameDocument";
			resources.ApplyResources(this.toolStripLabelNameDocument, "toolStripLabelNameDocument");
			// 
			// toolStripNavigation
			// 
			this.toolStripNavigation.ContextMenuStrip = this.contextMenuStripCustomize;
			resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
			this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelNameNavigation,
            this.NavigationPrevPageWrap,
            this.NavigationNextPageWrap,
            this.toolStripSeparator2,
            this.NavigationFirstPage,
            this.NavigationPrevPage,
            this.NavigationNextPage,
            this.NavigationLastPage,
            this.toolStripSeparator3,
            this.NavigationFirstDoc,
            this.NavigationPrevDoc1StPage,
            this.NavigationNextDoc1StPage,
            this.NavigationLastDoc,
            this.toolStripSeparator4,
            this.NavigationPrevBookmark,
            this.NavigationNextBookmark,
            this.NavigationPrevDeleteMarker,
            this.NavigationNextDeleteMarker,
            this.NavigationPrevQualityMarker,
            this.NavigationNextQualityMarker});
			this.toolStripNavigation.Name = "toolStripNavigation";
			this.toolStripNavigation.EndDrag += new System.EventHandler(this.toolStrip_EndDrag);
			// 
			// toolStripLabelNameNavigation
			// 
			this.toolStripLabelNameNavigation.ForeColor = System.Drawing.SystemColors.ControlText;
			this.toolStripLabelNameNavigation.Name = "toolStripLabelNameNavigation";
			resources.ApplyResources(this.toolStripLabelNameNavigation, "toolStripLabelNameNavigation");
			// 
			// NavigationPrevPageWrap
			// 
			this.NavigationPrevPageWrap.ActualInStrip = true;
			this.NavigationPrevPageWrap.Command = null;
			this.NavigationPrevPageWrap.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationPrevPageWrap.Image = Nordaza.Scan.App.ButtonImages.PrevPage_Image;
			this.NavigationPrevPageWrap.ImageLarge = Nordaza.Scan.App.ButtonImages.PrevPage_LargeImage;
			resources.ApplyResources(this.NavigationPrevPageWrap, "NavigationPrevPageWrap");
			this.NavigationPrevPageWrap.ImageSmall = Nordaza.Scan.App.ButtonImages.PrevPage_Image;
			this.NavigationPrevPageWrap.Name = "NavigationPrevPageWrap";
			this.NavigationPrevPageWrap.TextVisible = false;
			this.NavigationPrevPageWrap.Click += new System.EventHandler(this.m_menuNavigationPrevPageWrap_Click);
			// 
			// NavigationNextPageWrap
			// 
			this.NavigationNextPageWrap.ActualInStrip = true;
			this.NavigationNextPageWrap.Command = null;
			this.NavigationNextPageWrap.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationNextPageWrap.Image = Nordaza.Scan.App.ButtonImages.NextPage_Image;
			this.NavigationNextPageWrap.ImageLarge = Nordaza.Scan.App.ButtonImages.NextPage_LargeImage;
			resources.ApplyResources(this.NavigationNextPageWrap, "NavigationNextPageWrap");
			this.NavigationNextPageWrap.ImageSmall = Nordaza.Scan.App.ButtonImages.NextPage_Image;
			this.NavigationNextPageWrap.Name = "NavigationNextPageWrap";
			this.NavigationNextPageWrap.TextVisible = false;
			this.NavigationNextPageWrap.Click += new System.EventHandler(this.m_menuNavigationNextPageWrap_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// NavigationFirstPage
			// 
			this.NavigationFirstPage.ActualInStrip = true;
			this.NavigationFirstPage.Command = null;
			this.NavigationFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationFirstPage.Image = Nordaza.Scan.App.ButtonImages.DocFirstPage_Image;
			this.NavigationFirstPage.ImageLarge = Nordaza.Scan.App.ButtonImages.DocFirstPage_LargeImage;
			resources.ApplyResources(this.NavigationFirstPage, "NavigationFirstPage");
			this.NavigationFirstPage.ImageSmall = Nordaza.Scan.App.ButtonImages.DocFirstPage_Image;
			this.NavigationFirstPage.Name = "NavigationFirstPage";
			this.NavigationFirstPage.TextVisible = false;
			this.NavigationFirstPage.Click += new System.EventHandler(this.m_menuNavigationFirstPage_Click);
			// 
			// NavigationPrevPage
			// 
			this.NavigationPrevPage.ActualInStrip = true;
			this.NavigationPrevPage.Command = null;
			this.NavigationPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationPrevPage.Image = Nordaza.Scan.App.ButtonImages.DocPrevPage_Image;
			this.NavigationPrevPage.ImageLarge = Nordaza.Scan.App.ButtonImages.DocPrevPage_LargeImage;
			resources.ApplyResources(this.NavigationPrevPage, "NavigationPrevPage");
			this.NavigationPrevPage.ImageSmall = Nordaza.Scan.App.ButtonImages.DocPrevPage_Image;
			this.NavigationPrevPage.Name = "NavigationPrevPage";
			this.NavigationPrevPage.TextVisible = false;
			this.NavigationPrevPage.Click += new System.EventHandler(this.m_menuNavigationPrevPage_Click);
			// 
			// NavigationNextPage
			// 
			this.NavigationNextPage.ActualInStrip = true;
			this.NavigationNextPage.Command = null;
			this.NavigationNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationNextPage.Image = Nordaza.Scan.App.ButtonImages.DocNextPage_Image;
			this.NavigationNextPage.ImageLarge = Nordaza.Scan.App.ButtonImages.DocNextPage_LargeImage;
			resources.ApplyResources(this.NavigationNextPage, "NavigationNextPage");
			this.NavigationNextPage.ImageSmall = Nordaza.Scan.App.ButtonImages.DocNextPage_Image;
			this.NavigationNextPage.Name = "NavigationNextPage";
			this.NavigationNextPage.TextVisible = false;
			this.NavigationNextPage.Click += new System.EventHandler(this.m_menuNavigationNextPage_Click);
			// 
			// NavigationLastPage
			// 
			this.NavigationLastPage.ActualInStrip = true;
			this.NavigationLastPage.Command = null;
			this.NavigationLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationLastPage.Image = Nordaza.Scan.App.ButtonImages.DocLastPage_Image;
			this.NavigationLastPage.ImageLarge = Nordaza.Scan.App.ButtonImages.DocLastPage_LargeImage;
			resources.ApplyResources(this.NavigationLastPage, "NavigationLastPage");
			this.NavigationLastPage.ImageSmall = Nordaza.Scan.App.ButtonImages.DocLastPage_Image;
			this.NavigationLastPage.Name = "NavigationLastPage";
			this.NavigationLastPage.TextVisible = false;
			this.NavigationLastPage.Click += new System.EventHandler(this.m_menuNavigationLastPage_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// NavigationFirstDoc
			// 
			this.NavigationFirstDoc.ActualInStrip = true;
			this.NavigationFirstDoc.Command = null;
			this.NavigationFirstDoc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationFirstDoc.Image = Nordaza.Scan.App.ButtonImages.FirstDoc1stPage_Image;
			this.NavigationFirstDoc.ImageLarge = Nordaza.Scan.App.ButtonImages.FirstDoc1stPage_LargeImage;
			resources.ApplyResources(this.NavigationFirstDoc, "NavigationFirstDoc");
			this.NavigationFirstDoc.ImageSmall = Nordaza.Scan.App.ButtonImages.FirstDoc1stPage_Image;
			this.NavigationFirstDoc.Name = "NavigationFirstDoc";
			this.NavigationFirstDoc.TextVisible = false;
			this.NavigationFirstDoc.Click += new System.EventHandler(this.m_menuNavigationFirstDoc_Click);
			// 
			// NavigationPrevDoc1StPage
			// 
			this.NavigationPrevDoc1StPage.ActualInStrip = true;
			this.NavigationPrevDoc1StPage.Command = null;
			this.NavigationPrevDoc1StPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationPrevDoc1StPage.Image = Nordaza.Scan.App.ButtonImages.PrevDoc1stPage_Image;
			this.NavigationPrevDoc1StPage.ImageLarge = Nordaza.Scan.App.ButtonImages.PrevDoc1stPage_LargeImage;
			resources.ApplyResources(this.NavigationPrevDoc1StPage, "NavigationPrevDoc1StPage");
			this.NavigationPrevDoc1StPage.ImageSmall = Nordaza.Scan.App.ButtonImages.PrevDoc1stPage_Image;
			this.NavigationPrevDoc1StPage.Name = "NavigationPrevDoc1StPage";
			this.NavigationPrevDoc1StPage.TextVisible = false;
			this.NavigationPrevDoc1StPage.Click += new System.EventHandler(this.m_menuNavigationPrevDoc1StPage_Click);
			// 
			// NavigationNextDoc1StPage
			// 
			this.NavigationNextDoc1StPage.ActualInStrip = true;
			this.NavigationNextDoc1StPage.Command = null;
			this.NavigationNextDoc1StPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationNextDoc1StPage.Image = Nordaza.Scan.App.ButtonImages.NextDoc1stPage_Image;
			this.NavigationNextDoc1StPage.ImageLarge = Nordaza.Scan.App.ButtonImages.NextDoc1stPage_LargeImage;
			resources.ApplyResources(this.NavigationNextDoc1StPage, "NavigationNextDoc1StPage");
			this.NavigationNextDoc1StPage.ImageSmall = Nordaza.Scan.App.ButtonImages.NextDoc1stPage_Image;
			this.NavigationNextDoc1StPage.Name = "NavigationNextDoc1StPage";
			this.NavigationNextDoc1StPage.TextVisible = false;
			this.NavigationNextDoc1StPage.Click += new System.EventHandler(this.m_menuNavigationNextDoc1StPage_Click);
			// 
			// NavigationLastDoc
			// 
			this.NavigationLastDoc.ActualInStrip = true;
			this.NavigationLastDoc.Command = null;
			this.NavigationLastDoc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationLastDoc.Image = Nordaza.Scan.App.ButtonImages.LastDoc1stPage_Image;
			this.NavigationLastDoc.ImageLarge = Nordaza.Scan.App.ButtonImages.LastDoc1stPage_LargeImage;
			resources.ApplyResources(this.NavigationLastDoc, "NavigationLastDoc");
			this.NavigationLastDoc.ImageSmall = Nordaza.Scan.App.ButtonImages.LastDoc1stPage_Image;
			this.NavigationLastDoc.Name = "NavigationLastDoc";
			this.NavigationLastDoc.TextVisible = false;
			this.NavigationLastDoc.Click += new System.EventHandler(this.m_menuNavigationLastDoc_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// NavigationPrevBookmark
			// 
			this.NavigationPrevBookmark.ActualInStrip = true;
			this.NavigationPrevBookmark.Command = null;
			this.NavigationPrevBookmark.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationPrevBookmark.Image = Nordaza.Scan.App.ButtonImages.PrevBookmark_Image;
			this.NavigationPrevBookmark.ImageLarge = Nordaza.Scan.App.ButtonImages.PrevBookmark_LargeImage;
			resources.ApplyResources(this.NavigationPrevBookmark, "NavigationPrevBookmark");
			this.NavigationPrevBookmark.ImageSmall = Nordaza.Scan.App.ButtonImages.PrevBookmark_Image;
			this.NavigationPrevBookmark.Name = "NavigationPrevBookmark";
			this.NavigationPrevBookmark.TextVisible = false;
			this.NavigationPrevBookmark.Click += new System.EventHandler(this.m_menuNavigationPrevBookmark_Click);
			// 
			// NavigationNextBookmark
			// 
			this.NavigationNextBookmark.ActualInStrip = true;
			this.NavigationNextBookmark.Command = null;
			this.NavigationNextBookmark.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationNextBookmark.Image = Nordaza.Scan.App.ButtonImages.NextBookmark_Image;
			this.NavigationNextBookmark.ImageLarge = Nordaza.Scan.App.ButtonImages.NextBookmark_LargeImage;
			resources.ApplyResources(this.NavigationNextBookmark, "NavigationNextBookmark");
			this.NavigationNextBookmark.ImageSmall = Nordaza.Scan.App.ButtonImages.NextBookmark_Image;
			this.NavigationNextBookmark.Name = "NavigationNextBookmark";
			this.NavigationNextBookmark.TextVisible = false;
			this.NavigationNextBookmark.Click += new System.EventHandler(this.m_menuNavigationNextBookmark_Click);
			// 
			// NavigationPrevDeleteMarker
			// 
			this.NavigationPrevDeleteMarker.ActualInStrip = true;
			this.NavigationPrevDeleteMarker.Command = null;
			this.NavigationPrevDeleteMarker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationPrevDeleteMarker.Image = Nordaza.Scan.App.ButtonImages.PrevDeleteMarker_Image;
			this.NavigationPrevDeleteMarker.ImageLarge = Nordaza.Scan.App.ButtonImages.PrevDeleteMarker_LargeImage;
			resources.ApplyResources(this.NavigationPrevDeleteMarker, "NavigationPrevDeleteMarker");
			this.NavigationPrevDeleteMarker.ImageSmall = Nordaza.Scan.App.ButtonImages.PrevDeleteMarker_Image;
			this.NavigationPrevDeleteMarker.Name = "NavigationPrevDeleteMarker";
			this.NavigationPrevDeleteMarker.TextVisible = false;
			this.NavigationPrevDeleteMarker.Click += new System.EventHandler(this.m_menuNavigationPrevDeleteMarker_Click);
			// 
			// NavigationNextDeleteMarker
			// 
			this.NavigationNextDeleteMarker.ActualInStrip = true;
			this.NavigationNextDeleteMarker.Command = null;
			this.NavigationNextDeleteMarker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationNextDeleteMarker.Image = Nordaza.Scan.App.ButtonImages.NextDeleteMarker_Image;
			this.NavigationNextDeleteMarker.ImageLarge = Nordaza.Scan.App.ButtonImages.NextDeleteMarker_LargeImage;
			resources.ApplyResources(this.NavigationNextDeleteMarker, "NavigationNextDeleteMarker");
			this.NavigationNextDeleteMarker.ImageSmall = Nordaza.Scan.App.ButtonImages.NextDeleteMarker_Image;
			this.NavigationNextDeleteMarker.Name = "NavigationNextDeleteMarker";
			this.NavigationNextDeleteMarker.TextVisible = false;
			this.NavigationNextDeleteMarker.Click += new System.EventHandler(this.m_menuNavigationNextDeleteMarker_Click);
			// 
			// NavigationPrevQualityMarker
			// 
			this.NavigationPrevQualityMarker.ActualInStrip = true;
			this.NavigationPrevQualityMarker.Command = null;
			this.NavigationPrevQualityMarker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationPrevQualityMarker.Image = Nordaza.Scan.App.ButtonImages.PrevQualityMarker_Image;
			this.NavigationPrevQualityMarker.ImageLarge = Nordaza.Scan.App.ButtonImages.PrevQualityMarker_LargeImage;
			resources.ApplyResources(this.NavigationPrevQualityMarker, "NavigationPrevQualityMarker");
			this.NavigationPrevQualityMarker.ImageSmall = Nordaza.Scan.App.ButtonImages.PrevQualityMarker_Image;
			this.NavigationPrevQualityMarker.Name = "NavigationPrevQualityMarker";
			this.NavigationPrevQualityMarker.TextVisible = false;
			this.NavigationPrevQualityMarker.Click += new System.EventHandler(this.m_menuNavigationPrevQualityMarker_Click);
			// 
			// NavigationNextQualityMarker
			// 
			this.NavigationNextQualityMarker.ActualInStrip = true;
			this.NavigationNextQualityMarker.Command = null;
			this.NavigationNextQualityMarker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NavigationNextQualityMarker.Image = Nordaza.Scan.App.ButtonImages.NextQualityMarker_Image;
			this.NavigationNextQualityMarker.ImageLarge = Nordaza.Scan.App.ButtonImages.NextQualityMarker_LargeImage;
			resources.ApplyResources(this.NavigationNextQualityMarker, "NavigationNextQualityMarker");
			this.NavigationNextQualityMarker.ImageSmall = Nordaza.Scan.App.ButtonImages.NextQualityMarker_Image;
			this.NavigationNextQualityMarker.Name = "NavigationNextQualityMarker";
			this.NavigationNextQualityMarker.TextVisible = false;
			this.NavigationNextQualityMarker.Click += new System.EventHandler(this.m_menuNavigationNextQualityMarker_Click);
			// 
			// toolStripLabelNameGlobal
			// 
			this.toolStripLabelNameGlobal.Name = "toolStripLabelNameGlobal";
			resources.ApplyResources(this.toolStripLabelNameGlobal, "toolStripLabelNameGlobal");
			// 
			// m_toolTip
			// 
			this.m_toolTip.AutoPopDelay = 5000;
			this.m_toolTip.InitialDelay = 500;
			this.m_toolTip.ReshowDelay = 0;
			// 
			// m_menu
			// 
			resources.ApplyResources(this.m_menu, "m_menu");
			this.m_menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuFile,
            this.m_menuEdit,
            this.m_menuView,
            this.m_menuPage,
            this.m_menuDocument});
			this.m_menu.Name = "m_menu";
			// 
			// m_menuFile
			// 
			this.m_menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuFileScan,
            this.m_menuFileConfigureScanner,
            this.m_menuFileRescanMain,
            this.toolStripSeparator1,
            this.m_menuFilePrintSetup,
            this.m_menuFilePrint,
            this.m_menuFileSepBeforeImport,
            this.m_menuFileImport,
            this.toolStripSeparator12,
            this.m_menuFileExit});
			this.m_menuFile.Name = "m_menuFile";
			resources.ApplyResources(this.m_menuFile, "m_menuFile");
			this.m_menuFile.DropDownClosed += new System.EventHandler(this.m_MainMenuClosed);
			// 
			// m_menuFileScan
			// 
			resources.ApplyResources(this.m_menuFileScan, "m_menuFileScan");
			this.m_menuFileScan.Name = "m_menuFileScan";
			this.m_menuFileScan.Click += new System.EventHandler(this.m_menuFileScan_Click);
			this.m_menuFileScan.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuFileConfigureScanner
			// 
			resources.ApplyResources(this.m_menuFileConfigureScanner, "m_menuFileConfigureScanner");
			this.m_menuFileConfigureScanner.Name = "m_menuFileConfigureScanner";
			this.m_menuFileConfigureScanner.Click += new System.EventHandler(this.m_menuFileConfigureScanner_Click);
			this.m_menuFileConfigureScanner.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuFileRescanMain
			// 
			this.m_menuFileRescanMain.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuFileRescan,
            this.m_menuFileRescanInsert});
			resources.ApplyResources(this.m_menuFileRescanMain, "m_menuFileRescanMain");
			this.m_menuFileRescanMain.Name = "m_menuFileRescanMain";
			this.m_menuFileRescanMain.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuFileRescan
			// 
			this.m_menuFileRescan.Name = "m_menuFileRescan";
			resources.ApplyResources(this.m_menuFileRescan, "m_menuFileRescan");
			this.m_menuFileRescan.Click += new System.EventHandler(this.m_menuFileRescan_Click);
			// 
			// m_menuFileRescanInsert
			// 
			this.m_menuFileRescanInsert.Name = "m_menuFileRescanInsert";
			resources.ApplyResources(this.m_menuFileRescanInsert, "m_menuFileRescanInsert");
			this.m_menuFileRescanInsert.Click += new System.EventHandler(this.m_menuFileRescanInsert_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// m_menuFilePrintSetup
			// 
			this.m_menuFilePrintSetup.Name = "m_menuFilePrintSetup";
			resources.ApplyResources(this.m_menuFilePrintSetup, "m_menuFilePrintSetup");
			this.m_menuFilePrintSetup.Click += new System.EventHandler(this.m_menuFilePrintSetup_Click);
			this.m_menuFilePrintSetup.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuFilePrint
			// 
			resources.ApplyResources(this.m_menuFilePrint, "m_menuFilePrint");
			this.m_menuFilePrint.Name = "m_menuFilePrint";
			this.m_menuFilePrint.Click += new System.EventHandler(this.m_menuFilePrint_Click);
			this.m_menuFilePrint.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuFileSepBeforeImport
			// 
			this.m_menuFileSepBeforeImport.Name = "m_menuFileSepBeforeImport";
			resources.ApplyResources(this.m_menuFileSepBeforeImport, "m_menuFileSepBeforeImport");
			// 
			// m_menuFileImport
			// 
			this.m_menuFileImport.Image = Nordaza.Scan.App.ButtonImages.import_shadow_16_trueColor;
			this.m_menuFileImport.Name = "m_menuFileImport";
			resources.ApplyResources(this.m_menuFileImport, "m_menuFileImport");
			this.m_menuFileImport.Click += new System.EventHandler(this.m_menuFileImport_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
			// 
			// m_menuFileExit
			// 
			resources.ApplyResources(this.m_menuFileExit, "m_menuFileExit");
			this.m_menuFileExit.Name = "m_menuFileExit";
			this.m_menuFileExit.Click += new System.EventHandler(this.m_menuFileExit_Click);
			this.m_menuFileExit.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuEdit
			// 
			this.m_menuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuEditUndo,
            this.m_menuEditRedo,
            this.m_menuEditSepBeforeCut,
            this.m_menuEditCut,
            this.m_menuEditCopy,
            this.m_menuEditPaste,
            this.m_menuEditSepBeforeSelect,
            this.m_menuEditSelectAll,
            this.m_menuEditInvert,
            this.m_menuEditSelectMarked,
            this.m_menuEditSepBeforeGoTo,
            this.m_menuGoTo});
			this.m_menuEdit.Name = "m_menuEdit";
			resources.ApplyResources(this.m_menuEdit, "m_menuEdit");
			this.m_menuEdit.DropDownClosed += new System.EventHandler(this.m_MainMenuClosed);
			// 
			// m_menuEditUndo
			// 
			resources.ApplyResources(this.m_menuEditUndo, "m_menuEditUndo");
			this.m_menuEditUndo.Name = "m_menuEditUndo";
			this.m_menuEditUndo.Click += new System.EventHandler(this.m_menuEditUndo_Click);
			this.m_menuEditUndo.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuEditRedo
			// 
			resources.ApplyResources(this.m_menuEditRedo, "m_menuEditRedo");
			this.m_menuEditRedo.Name = "m_menuEditRedo";
			this.m_menuEditRedo.Click += new System.EventHandler(this.m_menuEditRedo_Click);
			this.m_menuEditRedo.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuEditSepBeforeCut
			// 
			this.m_menuEditSepBeforeCut.Name = "m_menuEditSepBeforeCut";
			resources.ApplyResources(this.m_menuEditSepBeforeCut, "m_menuEditSepBeforeCut");
			// 
			// m_menuEditCut
			// 
			this.m_menuEditCut.Name = "m_menuEditCut";
			resources.ApplyResources(this.m_menuEditCut, "m_menuEditCut");
			this.m_menuEditCut.Click += new System.EventHandler(this.m_menuEditCut_Click);
			this.m_menuEditCut.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuEditCopy
			// 
			resources.ApplyResources(this.m_menuEditCopy, "m_menuEditCopy");
			this.m_menuEditCopy.Name = "m_menuEditCopy";
			this.m_menuEditCopy.Click += new System.EventHandler(this.m_menuEditCopy_Click);
			this.m_menuEditCopy.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuEditPaste
			// 
			resources.ApplyResources(this.m_menuEditPaste, "m_menuEditPaste");
			this.m_menuEditPaste.Name = "m_menuEditPaste";
			this.m_menuEditPaste.Click += new System.EventHandler(this.m_menuEditPaste_Click);
			this.m_menuEditPaste.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuEditSepBeforeSelect
			// 
			this.m_menuEditSepBeforeSelect.Name = "m_menuEditSepBeforeSelect";
			resources.ApplyResources(this.m_menuEditSepBeforeSelect, "m_menuEditSepBeforeSelect");
			// 
			// m_menuEditSelectAll
			// 
			this.m_menuEditSelectAll.Name = "m_menuEditSelectAll";
			resources.ApplyResources(this.m_menuEditSelectAll, "m_menuEditSelectAll");
			this.m_menuEditSelectAll.Click += new System.EventHandler(this.m_menuEditSelectAll_Click);
			this.m_menuEditSelectAll.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuEditInvert
			// 
			this.m_menuEditInvert.Name = "m_menuEditInvert";
			resources.ApplyResources(this.m_menuEditInvert, "m_menuEditInvert");
			this.m_menuEditInvert.Click += new System.EventHandler(this.m_menuEditInvert_Click);
			this.m_menuEditInvert.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuEditSelectMarked
			// 
			this.m_menuEditSelectMarked.Name = "m_menuEditSelectMarked";
			resources.ApplyResources(this.m_menuEditSelectMarked, "m_menuEditSelectMarked");
			this.m_menuEditSelectMarked.Click += new System.EventHandler(this.m_menuEditSelectMarked_Click);
			this.m_menuEditSelectMarked.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuEditSepBeforeGoTo
			// 
			this.m_menuEditSepBeforeGoTo.Name = "m_menuEditSepBeforeGoTo";
			resources.ApplyResources(this.m_menuEditSepBeforeGoTo, "m_menuEditSepBeforeGoTo");
			// 
			// m_menuGoTo
			// 
			this.m_menuGoTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuNavigationPrevPageWrap,
            this.m_menuNavigationNextPageWrap,
            this.m_menuGoToSepBeforePages,
            this.m_menuNavigationFirstPage,
            this.m_menuNavigationPrevPage,
            this.m_menuNavigationNextPage,
            this.m_menuNavigationLastPage,
            this.m_menuGoToSepBeforeDocuments,
            this.m_menuNavigationFirstDoc,
            this.m_menuNavigationPrevDoc1StPage,
            this.m_menuNavigationNextDoc1StPage,
            this.m_menuNavigationLastDoc,
            this.m_menuGoToSepBeforeMarkers,
            this.m_menuNavigationPrevBookmark,
            this.m_menuNavigationNextBookmark,
            this.m_menuNavigationPrevDeleteMarker,
            this.m_menuNavigationNextDeleteMarker,
            this.m_menuNavigationPrevQualityMarker,
            this.m_menuNavigationNextQualityMarker});
			this.m_menuGoTo.Name = "m_menuGoTo";
			resources.ApplyResources(this.m_menuGoTo, "m_menuGoTo");
			this.m_menuGoTo.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationPrevPageWrap
			// 
			resources.ApplyResources(this.m_menuNavigationPrevPageWrap, "m_menuNavigationPrevPageWrap");
			this.m_menuNavigationPrevPageWrap.Name = "m_menuNavigationPrevPageWrap";
			this.m_menuNavigationPrevPageWrap.Click += new System.EventHandler(this.m_menuNavigationPrevPageWrap_Click);
			this.m_menuNavigationPrevPageWrap.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationNextPageWrap
			// 
			resources.ApplyResources(this.m_menuNavigationNextPageWrap, "m_menuNavigationNextPageWrap");
			this.m_menuNavigationNextPageWrap.Name = "m_menuNavigationNextPageWrap";
			this.m_menuNavigationNextPageWrap.Click += new System.EventHandler(this.m_menuNavigationNextPageWrap_Click);
			this.m_menuNavigationNextPageWrap.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuGoToSepBeforePages
			// 
			this.m_menuGoToSepBeforePages.Name = "m_menuGoToSepBeforePages";
			resources.ApplyResources(this.m_menuGoToSepBeforePages, "m_menuGoToSepBeforePages");
			// 
			// m_menuNavigationFirstPage
			// 
			resources.ApplyResources(this.m_menuNavigationFirstPage, "m_menuNavigationFirstPage");
			this.m_menuNavigationFirstPage.Name = "m_menuNavigationFirstPage";
			this.m_menuNavigationFirstPage.Click += new System.EventHandler(this.m_menuNavigationFirstPage_Click);
			this.m_menuNavigationFirstPage.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationPrevPage
			// 
			resources.ApplyResources(this.m_menuNavigationPrevPage, "m_menuNavigationPrevPage");
			this.m_menuNavigationPrevPage.Name = "m_menuNavigationPrevPage";
			this.m_menuNavigationPrevPage.Click += new System.EventHandler(this.m_menuNavigationPrevPage_Click);
			this.m_menuNavigationPrevPage.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationNextPage
			// 
			resources.ApplyResources(this.m_menuNavigationNextPage, "m_menuNavigationNextPage");
			this.m_menuNavigationNextPage.Name = "m_menuNavigationNextPage";
			this.m_menuNavigationNextPage.Click += new System.EventHandler(this.m_menuNavigationNextPage_Click);
			this.m_menuNavigationNextPage.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationLastPage
			// 
			resources.ApplyResources(this.m_menuNavigationLastPage, "m_menuNavigationLastPage");
			this.m_menuNavigationLastPage.Name = "m_menuNavigationLastPage";
			this.m_menuNavigationLastPage.Click += new System.EventHandler(this.m_menuNavigationLastPage_Click);
			this.m_menuNavigationLastPage.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuGoToSepBeforeDocuments
			// 
			this.m_menuGoToSepBeforeDocuments.Name = "m_menuGoToSepBeforeDocuments";
			resources.ApplyResources(this.m_menuGoToSepBeforeDocuments, "m_menuGoToSepBeforeDocuments");
			// 
			// m_menuNavigationFirstDoc
			// 
			resources.ApplyResources(this.m_menuNavigationFirstDoc, "m_menuNavigationFirstDoc");
			this.m_menuNavigationFirstDoc.Name = "m_menuNavigationFirstDoc";
			this.m_menuNavigationFirstDoc.Click += new System.EventHandler(this.m_menuNavigationFirstDoc_Click);
			this.m_menuNavigationFirstDoc.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationPrevDoc1StPage
			// 
			resources.ApplyResources(this.m_menuNavigationPrevDoc1StPage, "m_menuNavigationPrevDoc1StPage");
			this.m_menuNavigationPrevDoc1StPage.Name = "m_menuNavigationPrevDoc1StPage";
			this.m_menuNavigationPrevDoc1StPage.Click += new System.EventHandler(this.m_menuNavigationPrevDoc1StPage_Click);
			this.m_menuNavigationPrevDoc1StPage.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationNextDoc1StPage
			// 
			resources.ApplyResources(this.m_menuNavigationNextDoc1StPage, "m_menuNavigationNextDoc1StPage");
			this.m_menuNavigationNextDoc1StPage.Name = "m_menuNavigationNextDoc1StPage";
			this.m_menuNavigationNextDoc1StPage.Click += new System.EventHandler(this.m_menuNavigationNextDoc1StPage_Click);
			this.m_menuNavigationNextDoc1StPage.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationLastDoc
			// 
			resources.ApplyResources(this.m_menuNavigationLastDoc, "m_menuNavigationLastDoc");
			this.m_menuNavigationLastDoc.Name = "m_menuNavigationLastDoc";
			this.m_menuNavigationLastDoc.Click += new System.EventHandler(this.m_menuNavigationLastDoc_Click);
			this.m_menuNavigationLastDoc.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuGoToSepBeforeMarkers
			// 
			this.m_menuGoToSepBeforeMarkers.Name = "m_menuGoToSepBeforeMarkers";
			resources.ApplyResources(this.m_menuGoToSepBeforeMarkers, "m_menuGoToSepBeforeMarkers");
			// 
			// m_menuNavigationPrevBookmark
			// 
			resources.ApplyResources(this.m_menuNavigationPrevBookmark, "m_menuNavigationPrevBookmark");
			this.m_menuNavigationPrevBookmark.Name = "m_menuNavigationPrevBookmark";
			this.m_menuNavigationPrevBookmark.Click += new System.EventHandler(this.m_menuNavigationPrevBookmark_Click);
			this.m_menuNavigationPrevBookmark.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationNextBookmark
			// 
			resources.ApplyResources(this.m_menuNavigationNextBookmark, "m_menuNavigationNextBookmark");
			this.m_menuNavigationNextBookmark.Name = "m_menuNavigationNextBookmark";
			this.m_menuNavigationNextBookmark.Click += new System.EventHandler(this.m_menuNavigationNextBookmark_Click);
			this.m_menuNavigationNextBookmark.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationPrevDeleteMarker
			// 
			resources.ApplyResources(this.m_menuNavigationPrevDeleteMarker, "m_menuNavigationPrevDeleteMarker");
			this.m_menuNavigationPrevDeleteMarker.Name = "m_menuNavigationPrevDeleteMarker";
			this.m_menuNavigationPrevDeleteMarker.Click += new System.EventHandler(this.m_menuNavigationPrevDeleteMarker_Click);
			this.m_menuNavigationPrevDeleteMarker.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationNextDeleteMarker
			// 
			resources.ApplyResources(this.m_menuNavigationNextDeleteMarker, "m_menuNavigationNextDeleteMarker");
			this.m_menuNavigationNextDeleteMarker.Name = "m_menuNavigationNextDeleteMarker";
			this.m_menuNavigationNextDeleteMarker.Click += new System.EventHandler(this.m_menuNavigationNextDeleteMarker_Click);
			this.m_menuNavigationNextDeleteMarker.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationPrevQualityMarker
			// 
			resources.ApplyResources(this.m_menuNavigationPrevQualityMarker, "m_menuNavigationPrevQualityMarker");
			this.m_menuNavigationPrevQualityMarker.Name = "m_menuNavigationPrevQualityMarker";
			this.m_menuNavigationPrevQualityMarker.Click += new System.EventHandler(this.m_menuNavigationPrevQualityMarker_Click);
			this.m_menuNavigationPrevQualityMarker.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigationNextQualityMarker
			// 
			resources.ApplyResources(this.m_menuNavigationNextQualityMarker, "m_menuNavigationNextQualityMarker");
			this.m_menuNavigationNextQualityMarker.Name = "m_menuNavigationNextQualityMarker";
			this.m_menuNavigationNextQualityMarker.Click += new System.EventHandler(this.m_menuNavigationNextQualityMarker_Click);
			this.m_menuNavigationNextQualityMarker.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuView
			// 
			this.m_menuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuViewMainToolbar,
            this.m_menuViewPageToolbar,
            this.m_menuViewDocumentToolbar,
            this.m_menuViewApplicationToolbar,
            this.m_menuViewNavigationToolbar,
            this.m_menuViewSepAfterViewItems,
            this.m_menuViewSepBeforeLockGUI,
            this.m_menuViewLockGUI,
            this.m_menuViewResetLayout,
            this.m_menuViewSepBeforeZoom,
            this.m_menuZoomIn,
            this.m_menuZoomOut,
            this.m_menuViewSepBeforeFit,
            this.m_menuViewFitToWindow,
            this.m_menuViewFitToWidth,
            this.m_menuViewFitToHeight,
            this.m_menuViewSaveLayout});
			this.m_menuView.Name = "m_menuView";
			resources.ApplyResources(this.m_menuView, "m_menuView");
			this.m_menuView.DropDownClosed += new System.EventHandler(this.m_MainMenuClosed);
			this.m_menuView.DropDownOpening += new System.EventHandler(this.m_menuView_DropDownOpening);
			// 
			// m_menuViewMainToolbar
			// 
			this.m_menuViewMainToolbar.Name = "m_menuViewMainToolbar";
			resources.ApplyResources(this.m_menuViewMainToolbar, "m_menuViewMainToolbar");
			this.m_menuViewMainToolbar.Click += new System.EventHandler(this.m_menuViewMainToolbar_Click);
			this.m_menuViewMainToolbar.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewPageToolbar
			// 
			this.m_menuViewPageToolbar.Name = "m_menuViewPageToolbar";
			resources.ApplyResources(this.m_menuViewPageToolbar, "m_menuViewPageToolbar");
			this.m_menuViewPageToolbar.Click += new System.EventHandler(this.m_menuViewPageToolbar_Click);
			this.m_menuViewPageToolbar.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewDocumentToolbar
			// 
			this.m_menuViewDocumentToolbar.Name = "m_menuViewDocumentToolbar";
			resources.ApplyResources(this.m_menuViewDocumentToolbar, "m_menuViewDocumentToolbar");
			this.m_menuViewDocumentToolbar.Click += new System.EventHandler(this.m_menuViewDocumentToolbar_Click);
			this.m_menuViewDocumentToolbar.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewApplicationToolbar
			// 
			this.m_menuViewApplicationToolbar.Name = "m_menuViewApplicationToolbar";
			resources.ApplyResources(this.m_menuViewApplicationToolbar, "m_menuViewApplicationToolbar");
			this.m_menuViewApplicationToolbar.Click += new System.EventHandler(this.m_menuViewApplicationToolbar_Click);
			this.m_menuViewApplicationToolbar.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewNavigationToolbar
			// 
			this.m_menuViewNavigationToolbar.Name = "m_menuViewNavigationToolbar";
			resources.ApplyResources(this.m_menuViewNavigationToolbar, "m_menuViewNavigationToolbar");
			this.m_menuViewNavigationToolbar.Click += new System.EventHandler(this.m_menuViewNavigationToolbar_Click);
			this.m_menuViewNavigationToolbar.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewSepAfterViewItems
			// 
			this.m_menuViewSepAfterViewItems.Name = "m_menuViewSepAfterViewItems";
			resources.ApplyResources(this.m_menuViewSepAfterViewItems, "m_menuViewSepAfterViewItems");
			// 
			// m_menuViewSepBeforeLockGUI
			// 
			this.m_menuViewSepBeforeLockGUI.Name = "m_menuViewSepBeforeLockGUI";
			resources.ApplyResources(this.m_menuViewSepBeforeLockGUI, "m_menuViewSepBeforeLockGUI");
			// 
			// m_menuViewLockGUI
			// 
			this.m_menuViewLockGUI.Name = "m_menuViewLockGUI";
			resources.ApplyResources(this.m_menuViewLockGUI, "m_menuViewLockGUI");
			this.m_menuViewLockGUI.Click += new System.EventHandler(this.m_menuViewLockGUI_Click);
			this.m_menuViewLockGUI.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewResetLayout
			// 
			this.m_menuViewResetLayout.Name = "m_menuViewResetLayout";
			resources.ApplyResources(this.m_menuViewResetLayout, "m_menuViewResetLayout");
			this.m_menuViewResetLayout.Click += new System.EventHandler(this.m_menuViewResetLayout_Click);
			this.m_menuViewResetLayout.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewSepBeforeZoom
			// 
			this.m_menuViewSepBeforeZoom.Name = "m_menuViewSepBeforeZoom";
			resources.ApplyResources(this.m_menuViewSepBeforeZoom, "m_menuViewSepBeforeZoom");
			// 
			// m_menuZoomIn
			// 
			resources.ApplyResources(this.m_menuZoomIn, "m_menuZoomIn");
			this.m_menuZoomIn.Name = "m_menuZoomIn";
			this.m_menuZoomIn.Click += new System.EventHandler(this.m_menuZoomIn_Click);
			this.m_menuZoomIn.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuZoomOut
			// 
			resources.ApplyResources(this.m_menuZoomOut, "m_menuZoomOut");
			this.m_menuZoomOut.Name = "m_menuZoomOut";
			this.m_menuZoomOut.Click += new System.EventHandler(this.m_menuZoomOut_Click);
			this.m_menuZoomOut.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewSepBeforeFit
			// 
			this.m_menuViewSepBeforeFit.Name = "m_menuViewSepBeforeFit";
			resources.ApplyResources(this.m_menuViewSepBeforeFit, "m_menuViewSepBeforeFit");
			// 
			// m_menuViewFitToWindow
			// 
			resources.ApplyResources(this.m_menuViewFitToWindow, "m_menuViewFitToWindow");
			this.m_menuViewFitToWindow.Name = "m_menuViewFitToWindow";
			this.m_menuViewFitToWindow.Click += new System.EventHandler(this.m_menuViewFitToWindow_Click);
			this.m_menuViewFitToWindow.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewFitToWidth
			// 
			resources.ApplyResources(this.m_menuViewFitToWidth, "m_menuViewFitToWidth");
			this.m_menuViewFitToWidth.Name = "m_menuViewFitToWidth";
			this.m_menuViewFitToWidth.Click += new System.EventHandler(this.m_menuViewFitToWidth_Click);
			this.m_menuViewFitToWidth.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewFitToHeight
			// 
			resources.ApplyResources(this.m_menuViewFitToHeight, "m_menuViewFitToHeight");
			this.m_menuViewFitToHeight.Name = "m_menuViewFitToHeight";
			this.m_menuViewFitToHeight.Click += new System.EventHandler(this.m_menuViewFitToHeight_Click);
			this.m_menuViewFitToHeight.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuViewSaveLayout
			// 
			this.m_menuViewSaveLayout.Name = "m_menuViewSaveLayout";
			resources.ApplyResources(this.m_menuViewSaveLayout, "m_menuViewSaveLayout");
			this.m_menuViewSaveLayout.Click += new System.EventHandler(this.m_menuViewSaveLayout_Click);
			this.m_menuViewSaveLayout.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuPage
			// 
			this.m_menuPage.Name = "m_menuPage";
			resources.ApplyResources(this.m_menuPage, "m_menuPage");
			this.m_menuPage.DropDownClosed += new System.EventHandler(this.m_MainMenuClosed);
			this.m_menuPage.DropDownOpening += new System.EventHandler(this.m_menuPage_DropDownOpening);
			// 
			// m_menuDocument
			// 
			this.m_menuDocument.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuFileExportAll,
            this.m_menuFileExportSelected});
			this.m_menuDocument.Name = "m_menuDocument";
			resources.ApplyResources(this.m_menuDocument, "m_menuDocument");
			this.m_menuDocument.DropDownClosed += new System.EventHandler(this.m_MainMenuClosed);
			// 
			// m_menuFileExportAll
			// 
			resources.ApplyResources(this.m_menuFileExportAll, "m_menuFileExportAll");
			this.m_menuFileExportAll.Name = "m_menuFileExportAll";
			this.m_menuFileExportAll.Click += new System.EventHandler(this.m_menuFileExportAll_Click);
			this.m_menuFileExportAll.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuFileExportSelected
			// 
			resources.ApplyResources(this.m_menuFileExportSelected, "m_menuFileExportSelected");
			this.m_menuFileExportSelected.Name = "m_menuFileExportSelected";
			this.m_menuFileExportSelected.Click += new System.EventHandler(this.m_menuExportSelected_Click);
			this.m_menuFileExportSelected.MouseLeave += new System.EventHandler(this.m_menu_DeSelected);
			// 
			// m_menuNavigation
			// 
			this.m_menuNavigation.Name = "m_menuNavigation";
			resources.ApplyResources(this.m_menuNavigation, "m_menuNavigation");
			// 
			// StateBrowseDocuments
			// 
			this.Controls.Add(this.toolStripContainer1);
			this.Controls.Add(this.m_menu);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Name = "StateBrowseDocuments";
			resources.ApplyResources(this, "$this");
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.ContentPanel.PerformLayout();
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.toolStripMain.ResumeLayout(false);
			this.toolStripMain.PerformLayout();
			this.contextMenuStripCustomize.ResumeLayout(false);
			this.toolStripPage.ResumeLayout(false);
			this.toolStripPage.PerformLayout();
			this.toolStripDocument.ResumeLayout(false);
			this.toolStripDocument.PerformLayout();
			this.toolStripNavigation.ResumeLayout(false);
			this.toolStripNavigation.PerformLayout();
			this.m_menu.ResumeLayout(false);
			this.m_menu.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
