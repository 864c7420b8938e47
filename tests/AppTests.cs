/*
 * Runs the program's jobs end to end through its own windows. Each test sets configuration and
 * stock through AppFixture, starts the browse screen and answers the expected dialogs in advance
 * with m_app.Answer. It then fires menu items, toolbar buttons, window messages or private methods
 * (by reflection through Field and Call), and pumps messages until the background work has
 * arrived. Pages are identified by image width: AddDocument and Feed make one page per number with
 * that width, and Widths or SelectedWidths read them back. A negative number in Feed gives a page
 * of that absolute width which the scan marks for quality. The fixture is disposed after every
 * test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.View;
using Xunit;
using static Nordaza.Scan.Tests.AppFixture;

namespace Nordaza.Scan.Tests
{
	/// <summary>
	/// The jobs of the program (DESIGN.md "The jobs"), each through the menus, toolbars and
	/// dialogs of the program joined as Program.Main joins it, and the branches they rest on.
	/// </summary>
	public class AppTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance of the class for each test, so every test gets a fresh
		/// fixture, and Dispose releases it afterwards.
		/// </summary>
		private readonly AppFixture m_app = new AppFixture();

		public void Dispose()
		{
			m_app.Dispose();
		}

		/// <summary>
		/// Read anew on each use, so values set here before Start are the ones the program finds.
		/// </summary>
		private IConfigNode Setting
		{
			get { return m_app.Config.GetSubNode("ConfigurationSetting"); }
		}

		/// <summary>
		/// Skips the archive confirmation and makes CustomerNumber optional, so an export archives
		/// at once. This must be set before Start.
		/// </summary>
		private StateBrowseDocuments StartWithExportWithoutQuestions()
		{
			Setting.SetBool("SkipArchiveConfirmationDialog", true);
			m_app.Config.GetSubNode("DocumentIndex").GetSubNode("CustomerNumber").SetBool("Required", false);
			return m_app.Start();
		}

		/// <summary>
		/// Presses the keys in the browse screen as the window's key handling does.
		/// </summary>
		private bool Shortcut(Keys keys)
		{
			// Builds a message for the browse window and calls its ProcessCmdKey by reflection.
			// The result is true when the screen handled the keys.
			object[] args = { Message.Create(m_app.Browse.Handle, 0x100, IntPtr.Zero, IntPtr.Zero), keys };
			return (bool)Call(m_app.Browse, "ProcessCmdKey", args);
		}

		private static void Send(Control control, int msg, IntPtr wparam, IntPtr lparam)
		{
			// Delivers the message straight to the control's WndProc, without going through the
			// message queue.
			Call(control, "WndProc", System.Windows.Forms.Message.Create(control.Handle, msg, wparam, lparam));
		}

		private bool Scanning
		{
			// Scanning counts as running while the browse screen holds a progress form, and as
			// ended once it clears that field.
			get { return Field<Form>(m_app.Browse, "m_inputProgressForm") != null; }
		}

		/// <summary>
		/// Waits until the input has told the browse screen its end (the status of the pages
		/// scanned comes after the menus and shortcuts are back, a rescan ends last).
		/// </summary>
		private void WaitForInput()
		{
			// All three conditions must hold: the progress form is gone, the status shows a scan
			// count, and IsReScan is false again.
			PumpUntil(() => !Scanning && m_app.Status("m_statusScanned").StartsWith("Scanned") && !Field<bool>(m_app.Browse, "IsReScan"), "the input");
		}

		private string SaveImage(string name, ImageFormat format, int width)
		{
			string path = Path.Combine(m_app.Temp, name);
			// The sheet width becomes the page width, which the assertions use to recognise the
			// page later.
			using (Bitmap sheet = Sheet(width))
			{
				sheet.Save(path, format);
			}
			return path;
		}

		[Fact]
		public void StartShowsTheBrowseScreenWithTheBatchOfTheLastSession()
		{
			// Documents added before Start form the stored batch that the screen restores.
			IDocument first = AddDocument(10, 11);
			AddDocument(12);
			StateBrowseDocuments browse = m_app.Start();

			Assert.Equal(new[] { "&File", "&Edit", "&View", "&Page", "&Document", "&Configuration", "&Help" },
				Field<MenuStrip>(browse, "m_menu").Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
			ToolStripPanel top = Field<ToolStripContainer>(browse, "toolStripContainer1").TopToolStripPanel;
			// All five toolbars of the shipped layout are visible.
			Assert.Equal(5, top.Controls.OfType<ToolStrip>().Count(s => s.Visible));
			DocumentView view = Assert.IsType<DocumentView>(Field<Control>(browse, "m_view"));
			Assert.Equal(new[] { ViewWindowDocumentTree.Id, ViewWindowPageImage.Id, ViewWindowIndexing.Id, ViewWindowProperties.Id }, view.ShownWindowIds);
			Assert.Same(first, browse.Selection.FocusedDocument);
			// Only the first page of the first document is selected, not the whole document.
			Assert.Equal(new[] { 10 }, m_app.SelectedWidths());
			Assert.Equal("Document: 1/2", m_app.Status("m_statusDocs"));
		}

		[Fact]
		public void ScanOnTheScanScreenMakesADocumentAndWarnsOfTheBlankPage()
		{
			// "Scan" as the scanning view makes scanning run on its own screen instead of the
			// browse screen.
			Setting.SetString("ScanningView", "Scan");
			m_app.Feed(30, -31, 32);
			m_app.Start();
			m_app.Answer("MessageBoxForm", Close(DialogResult.OK));

			m_app.Click("Scan");
			Assert.IsType<StateGUIScan>(m_app.Manager.TopState);
			// The test waits both for the return to the browse screen and for the one warning
			// about the blank page.
			PumpUntil(() => m_app.Manager.TopState is StateBrowseDocuments && m_app.Answered.Count == 1, "the scan");

			IDocument doc = Doc(0);
			Assert.Equal(new[] { 30, 31, 32 }, Widths(doc));
			Assert.Equal(new[] { false, true, false }, doc.Pages.Select(p => p.IsInGroup("marker:quality")).ToArray());
			Assert.Equal("MessageBoxForm: Image quality", m_app.Answered[0]);
			Assert.Equal("Scanned: 3", m_app.Status("m_statusScanned"));
		}

		[Fact]
		public void ConfigureScannerNeedsItsRightAndItsScanAnswerScansFromTheChosenFeeder()
		{
			// Without the right, the menu item is disabled, and the toolbar button bound to it is
			// disabled as well.
			m_app.Config.GetSubNode("UserRights").SetBool("URC_MN4_ConfigureScanner", false);
			m_app.Start();
			Assert.False(Field<ToolStripItem>(m_app.Browse, "m_menuFileConfigureScanner").Enabled);
			Assert.False(Field<ToolStripItem>(m_app.Browse, "ConfigScanner").Enabled);

			m_app.Config.GetSubNode("UserRights").SetBool("URC_MN4_ConfigureScanner", true);
			// The right is read at start, so the screen is restarted for it to take effect.
			m_app.Restart();
			string feeder = Directory.CreateDirectory(Path.Combine(m_app.Temp, "other")).FullName;
			SaveImage(@"other/a.png", ImageFormat.Png, 44);
			// The settings dialog is pointed at the other folder and its Scan button is pressed,
			// so the scan runs from the dialog.
			m_app.Answer("ScannerSettingsForm", form =>
			{
				Field<TextBox>(form, "m_textBoxFeederFolder").Text = feeder;
				Press("m_buttonScan")(form);
			});
			m_app.Click("ConfigScanner");
			WaitForInput();

			Assert.Equal(new[] { 44 }, Widths(Doc(0)));
			// The folder chosen in the dialog is stored in the profile's scanner settings.
			Assert.Equal(feeder, m_app.Subprofile("Input", "scanner").GetString("FeederFolder"));
		}

		[Fact]
		public void RescanReplacesTheSelectedPageAndInsertPutsNewPagesBeforeTheSelectionAndSelectsThem()
		{
			IDocument doc = AddDocument(10, 11, 12);
			m_app.Start();
			m_app.Feed(30);
			// Page index 1 has width 11, so the rescan replaces 11 with 30: 10, 11, 12 becomes 10,
			// 30, 12.
			m_app.Select(doc, 1);
			m_app.Answer("ScannerSettingsForm", Press("m_buttonApply"));
			m_app.Click("m_menuFileRescan");
			WaitForInput();
			Assert.Equal(new[] { 10, 30, 12 }, Widths(doc));

			m_app.Feed(40, 41);
			// Index 2 is now page 12, so the two new pages go in before it: 10, 30, 40, 41, 12.
			m_app.Select(doc, 2);
			m_app.Click("ScanInsert");
			WaitForInput();

			Assert.Equal(new[] { 10, 30, 40, 41, 12 }, Widths(doc));
			Assert.Equal(new[] { 40, 41 }, m_app.SelectedWidths());
		}

		[Fact]
		public void ImportMakesANewDocumentOfTheChosenFilesAndSelectsIt()
		{
			// The first document carries a quality marker, yet the file dialog stays the only
			// answered dialog, so the marker raises no message during the import.
			AddDocument(10).PageAt(0).AddToGroup("marker:quality");
			m_app.Start();
			string jpeg = SaveImage("a.jpg", ImageFormat.Jpeg, 50);
			string bmp = SaveImage("b.bmp", ImageFormat.Bmp, 51);
			// The file name box receives both paths, each in quotes and separated by a space.
			m_app.Answer("DialogForm", ChooseFile("\"" + jpeg + "\" \"" + bmp + "\""));

			m_app.Click("Import");
			WaitForInput();

			Assert.Equal(new[] { 50, 51 }, Widths(Doc(1)));
			Assert.Equal(new[] { 50, 51 }, m_app.SelectedWidths());
			Assert.Single(m_app.Answered);
		}

		// Files dropped on the view go where they were dropped and are selected
		[Fact]
		public void DroppedFilesBecomePagesAtTheDropPositionAndAreSelected()
		{
			IDocument doc = AddDocument(10, 11);
			StateBrowseDocuments browse = m_app.Start();
			string[] files = { SaveImage("a.jpg", ImageFormat.Jpeg, 50), SaveImage("b.bmp", ImageFormat.Bmp, 51) };
			DataObject data = new DataObject(DataFormats.FileDrop, files);

			// Calls the drop handler directly, for a drop on the document at page index 1, so the
			// files land between pages 10 and 11.
			browse.DragnDrop_EventHandler(null, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy), doc, 1);
			WaitForInput();

			Assert.Equal(new[] { 10, 50, 51, 11 }, Widths(doc));
			Assert.Equal(new[] { 50, 51 }, m_app.SelectedWidths());
			// The focus moves to the first dropped page.
			Assert.Equal(50, browse.Selection.FocusedPage.Image.Data.Width);
		}

		[Fact]
		public void UndoAndRedoTakeBackAndRepeatAChangeOfTheBatch()
		{
			IDocument doc = AddDocument(10, 11);
			m_app.Start();
			m_app.Select(doc, 0);
			// The cut takes page 10 out and enables Undo. Undo puts it back, and Redo cuts it
			// again.
			m_app.Click("m_menuEditCut");
			Assert.Equal(new[] { 11 }, Widths(doc));
			Assert.True(Field<ToolStripItem>(m_app.Browse, "Undo").Enabled);

			m_app.Click("Undo");
			Assert.Equal(new[] { 10, 11 }, Widths(doc));
			m_app.Click("m_menuEditRedo");
			Assert.Equal(new[] { 11 }, Widths(doc));
		}

		[Fact]
		public void CopiedAndCutPagesArePastedAfterTheFocusedPage()
		{
			IDocument a = AddDocument(10, 11, 12);
			IDocument b = AddDocument(20);
			m_app.Start();
			m_app.Select(a, 1);
			m_app.Click("Copy");
			m_app.Select(b, 0);
			// Paste puts the copy after the focused page 20, and document a keeps its page 11.
			m_app.Click("Paste");
			Assert.Equal(new[] { 20, 11 }, Widths(b));

			m_app.Select(a, 0);
			// After the cut, a has 11, 12 left, and the paste puts 10 after 20 in b. The following
			// Undo reverts only the paste.
			m_app.Click("m_menuEditCut");
			m_app.Select(b, 0);
			m_app.Click("m_menuEditPaste");
			Assert.Equal(new[] { 11, 12 }, Widths(a));
			Assert.Equal(new[] { 20, 10, 11 }, Widths(b));
			m_app.Click("Undo");
			Assert.Equal(new[] { 20, 11 }, Widths(b));
		}

		[Fact]
		public void SelectAllInvertAndSelectMarked()
		{
			IDocument a = AddDocument(10, 11);
			AddDocument(20);
			a.PageAt(1).AddToGroup("marker:delete");
			m_app.Start();
			m_app.Select(a, 0);

			// Starting from page 10 alone, Invert selects every other page: 11 and 20.
			m_app.Click("m_menuEditInvert");
			Assert.Equal(new[] { 11, 20 }, m_app.SelectedWidths());
			m_app.Click("m_menuEditSelectAll");
			Assert.Equal(new[] { 10, 11, 20 }, m_app.SelectedWidths());
			TreeView tree = ((DocumentView)Field<Control>(m_app.Browse, "m_view")).DocumentTree;
			Rectangle bounds = tree.SelectedNode.Bounds;
			// A left click on the tree's selected node, sent through OnMouseDown, narrows the
			// selection back to page 10.
			Call(tree, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 1, bounds.Y + 1, 0));
			Assert.Equal(new[] { 10 }, m_app.SelectedWidths());
			m_app.Click("m_menuEditSelectAll");
			// Choosing the deleted marker selects only the marked page 11, even after Select All.
			m_app.Answer("MarkerSelectionForm", form =>
			{
				Field<RadioButton>(form, "m_radioButtonDeleted").Checked = true;
				Press("m_buttonOK")(form);
			});
			m_app.Click("m_menuEditSelectMarked");
			Assert.Equal(new[] { 11 }, m_app.SelectedWidths());
		}

		[Fact]
		public void NavigationMovesBetweenPagesDocumentsAndMarkers()
		{
			IDocument a = AddDocument(10, 11, 12);
			AddDocument(20, 21);
			a.PageAt(2).AddToGroup("marker:quality");
			StateBrowseDocuments browse = m_app.Start();
			Func<int> focused = () => browse.Selection.FocusedPage.Image.Data.Width;

			// The focus starts on page 10. Next page goes to 11, next document to 20, last page to
			// 21, and the previous quality marker goes back across documents to 12, which becomes
			// the only selected page.
			m_app.Click("NavigationNextPage");
			Assert.Equal(11, focused());
			m_app.Click("m_menuNavigationNextDoc1StPage");
			Assert.Equal(20, focused());
			m_app.Click("NavigationLastPage");
			Assert.Equal(21, focused());
			m_app.Click("m_menuNavigationPrevQualityMarker");
			Assert.Equal(12, focused());
			Assert.Equal(new[] { 12 }, m_app.SelectedWidths());
		}

		[Fact]
		public void ZoomCommandsScaleThePageUntilTheScaleIsLocked()
		{
			AddDocument(10);
			StateBrowseDocuments browse = m_app.Start();
			ViewWindowPageImage image = ((DocumentView)Field<Control>(browse, "m_view")).PageImage;
			// Fit to width sets the fit mode, and a zoom step clears it.
			m_app.Click("ZoomToWidth");
			Assert.Equal(ZoomType.ZoomToWidth, image.FitMode);
			m_app.Click("m_menuZoomIn");
			Assert.Null(image.FitMode);
			int percent = image.ZoomPercent;

			// Once the scale is locked, the zoom commands are disabled, and clicking zoom-in
			// leaves the percent unchanged.
			m_app.MenuItem("m_menuView", "Scale lock").PerformClick();
			Assert.False(Field<ToolStripItem>(browse, "m_menuZoomIn").Enabled);
			Assert.False(Field<ToolStripItem>(browse, "ZoomToWindow").Enabled);
			m_app.Click("m_menuZoomIn");
			Assert.Equal(percent, image.ZoomPercent);
		}

		[Fact]
		public void ToolbarsAndLayoutAreSavedAtExitAndBackAtTheNextStart()
		{
			StateBrowseDocuments browse = m_app.Start();
			// Hides the Page toolbar, locks the GUI, then shows the Page toolbar again.
			m_app.Click("m_menuViewPageToolbar");
			m_app.Click("m_menuViewLockGUI");
			// Shown again while the GUI is locked, the Page toolbar is back before the Document one.
			m_app.Click("m_menuViewPageToolbar");
			AssertShippedToolbarRows(browse);
			m_app.Click("m_menuViewPageToolbar");
			// The document tree is hidden, and the customize dialog unchecks its first item,
			// NavigationPrevPageWrap. Both choices must survive the exit below.
			m_app.MenuItem("m_menuView", "Document tree").PerformClick();
			ToolStrip navigation = Field<ToolStrip>(m_app.Browse, "toolStripNavigation");
			ContextMenuStrip customize = Field<ContextMenuStrip>(m_app.Browse, "contextMenuStripCustomize");
			m_app.Answer("CustomizeToolStripForm", form =>
			{
				Field<CheckedListBox>(form, "m_listItems").SetItemChecked(0, false);
				Press("m_buttonOK")(form);
			});
			// A right click on the toolbar, then a click on Customize...
			Send(navigation, 0x7B, IntPtr.Zero, (IntPtr)(-1));
			Rectangle item = Field<ToolStripItem>(m_app.Browse, "customizeToolStripMenuItem").Bounds;
			// The message packs y into the high 16 bits and x into the low ones. For an item at
			// Left 10, Width 100, Top 4 and Height 20, x is 60, y is 14, and the value is (14 <<
			// 16) | 60.
			IntPtr at = (IntPtr)((item.Top + item.Height / 2) << 16 | (item.Left + item.Width / 2));
			Send(customize, 0x201, (IntPtr)1, at);
			Send(customize, 0x202, IntPtr.Zero, at);
			// The customize dialog is the only dialog answered, so the click reached the item.
			Assert.Single(m_app.Answered);
			Assert.False(Field<ToolStripItem>(m_app.Browse, "NavigationPrevPageWrap").Available);

			m_app.Click("m_menuFileExit");
			// After the exit, the second start restores the hidden Page toolbar, the lock, the
			// hidden button and the missing document tree.
			browse = m_app.Start();

			Assert.False(Field<ToolStrip>(browse, "toolStripPage").Visible);
			Assert.False(Field<ToolStripMenuItem>(browse, "m_menuViewPageToolbar").Checked);
			Assert.True(Field<ToolStripMenuItem>(browse, "m_menuViewLockGUI").Checked);
			Assert.False(Field<ToolStripItem>(browse, "NavigationPrevPageWrap").Available);
			Assert.True(Field<ToolStripItem>(browse, "NavigationNextPageWrap").Available);
			Assert.DoesNotContain(ViewWindowDocumentTree.Id, ((DocumentView)Field<Control>(browse, "m_view")).ShownWindowIds);

			// Shown again, the Page toolbar is back in its place: the shipped rows and order, no overlap.
			m_app.Click("m_menuViewPageToolbar");
			AssertShippedToolbarRows(browse);

			// Hidden at exit, the Main toolbar leaves the others short enough for one line: at the next
			// start the second row still lies inside the top panel.
			m_app.Click("m_menuViewMainToolbar");
			m_app.Click("m_menuFileExit");
			AssertShippedToolbarRows(m_app.Start());
		}

		private static void AssertShippedToolbarRows(StateBrowseDocuments browse)
		{
			// Pumps first, so the layout deferred to the first idle moment has run.
			Pump();
			ToolStripPanel panel = Field<ToolStripContainer>(browse, "toolStripContainer1").TopToolStripPanel;
			ToolStrip[] strips = panel.Controls.OfType<ToolStrip>().Where(s => s.Visible)
				.OrderBy(s => s.Top).ThenBy(s => s.Left).ToArray();
			// Each distinct top is one row, and its index in this array is the row number.
			int[] tops = strips.Select(s => s.Top).Distinct().ToArray();
			string[] shipped = { "toolStripMain 0", "toolStripGlobal 0", "toolStripPage 1", "toolStripDocument 1", "toolStripNavigation 1" };
			// Only the visible strips are compared with the shipped order. With Main hidden, the
			// expectation is "toolStripGlobal 0", "toolStripPage 1", "toolStripDocument 1",
			// "toolStripNavigation 1".
			Assert.Equal(shipped.Where(n => strips.Any(s => n.StartsWith(s.Name + " "))),
				strips.Select(s => s.Name + " " + Array.IndexOf(tops, s.Top)));
			// No two strips may overlap, and each must lie fully inside the panel.
			Assert.DoesNotContain(strips, a => strips.Any(b => a != b && a.Bounds.IntersectsWith(b.Bounds)));
			Assert.All(strips, s => Assert.True(panel.ClientRectangle.Contains(s.Bounds), s.Name));
		}

		[Fact]
		public void LayoutIsSavedToAFileAndResetToTheShippedOne()
		{
			StateBrowseDocuments browse = m_app.Start();
			// With the tree hidden, the saved file lacks the tree in "Windows". Reset brings back
			// the shipped layout with the tree and its checked menu item.
			m_app.MenuItem("m_menuView", "Document tree").PerformClick();
			string file = Path.Combine(m_app.Temp, "view.layout");
			m_app.Answer("DialogForm", ChooseFile(file));
			m_app.Click("m_menuViewSaveLayout");
			FileConfigNode saved = new FileConfigNode();
			saved.Load(file);
			Assert.DoesNotContain(ViewWindowDocumentTree.Id, saved.GetString("Windows"));

			m_app.Click("m_menuViewResetLayout");
			Assert.Contains(ViewWindowDocumentTree.Id, ((DocumentView)Field<Control>(browse, "m_view")).ShownWindowIds);
			Assert.True(m_app.MenuItem("m_menuView", "Document tree").Checked);
		}

		[Fact]
		public void PageOperationRunsOnItsScreenAndLeavingAsksFirst()
		{
			IDocument doc = AddDocument(10, 11);
			m_app.Start();
			m_app.Select(doc, 0, 1);
			m_app.Answer("AbortingForm", Press("m_buttonNo"));
			// The test holds the stock's read lock, so the operation screen has to wait.
			// ExitApplication meanwhile asks via AbortingForm, which answers No.
			using (new StockReadLock(Stock))
			{
				// The operation waits for the batch while the user tries to leave.
				m_app.MenuItem("m_menuPage", "Rotate right").PerformClick();
				Assert.IsType<StateGUIManualOperation>(m_app.Manager.TopState);
				m_app.Manager.ExitApplication();
			}
			Assert.Single(m_app.Answered);
			PumpUntil(() => m_app.Manager.TopState is StateBrowseDocuments, "the operation");

			Assert.True(m_app.Manager.Visible);
			// The program stays visible, and after the rotation both pages take the sheet height
			// as width, which is 40 here.
			Assert.Equal(new[] { 40, 40 }, Widths(doc));
		}

		[Fact]
		public void DocumentOperationOfTheContextMenuSplitsTheDocument()
		{
			IDocument doc = AddDocument(10, 11, 12);
			StateBrowseDocuments browse = m_app.Start();
			m_app.Select(doc, 1);
			// Finds "Split document" among the sub-items of the document operations. Splitting at
			// the focused page 1 gives 10 and 11, 12.
			MenuItem split = browse.CreateDocumentOperations(browse.Selection)
				.SelectMany(m => m.MenuItems.Cast<MenuItem>()).Single(i => i.Text == "Split document");
			split.PerformClick();
			PumpUntil(() => m_app.Manager.TopState == browse, "the operation");

			Assert.Equal(new[] { 10 }, Widths(Doc(0)));
			Assert.Equal(new[] { 11, 12 }, Widths(Doc(1)));
		}

		// A marker operation on one page runs at once, without its screen
		[Fact]
		public void MarkerOnASinglePageIsSetWithoutTheOperationScreen()
		{
			IDocument doc = AddDocument(10, 11);
			StateBrowseDocuments browse = m_app.Start();
			m_app.Select(doc, 1);
			m_app.Answer("MarkerSelectionForm", form =>
			{
				Field<RadioButton>(form, "m_radioButtonBadQuality").Checked = true;
				Press("m_buttonOK")(form);
			});
			m_app.MenuItem("m_menuPage", "Set marker...").PerformClick();

			// With a single page, the marker is set while the browse screen stays on top.
			Assert.Same(browse, m_app.Manager.TopState);
			PumpUntil(() => doc.PageAt(1).IsInGroup("marker:quality"), "the marker");
			Assert.False(doc.PageAt(0).IsInGroup("marker:quality"));
		}

		[Fact]
		public void ExportWaitsForTheRequiredIndexValueAndArchivesTheValuesTyped()
		{
			Setting.SetBool("SkipArchiveConfirmationDialog", true);
			IDocument doc = AddDocument(10);
			StateBrowseDocuments browse = m_app.Start();
			// Without the required customer number nothing is archived, and the indexing tab is
			// brought to the front.
			m_app.Click("Export");
			Assert.False(Directory.Exists(m_app.Archive));
			Assert.Equal(1, Stock.Stock.DocumentCount);
			Assert.Equal(ViewWindowIndexing.Id, ((DocumentView)Field<Control>(browse, "m_view")).ActiveTabId);

			Control panel = Field<IndexingHandler>(browse, "m_indexing").Control;
			panel.Controls.OfType<TextBox>().Single(b => b.Name.Equals("CustomerNumber", StringComparison.OrdinalIgnoreCase)).Text = "4711";
			panel.Controls["Batch"].Text = "B-7";

			// The values are the document's: a new browse screen shows them and the global one.
			browse = m_app.Restart();
			IndexingHandler indexing = Field<IndexingHandler>(browse, "m_indexing");
			Assert.Equal("4711", indexing.Control.Controls["CustomerNumber"].Text);
			IDocument added = AddDocument(11);
			Assert.Equal(new[] { "B-7" }, ((Dictionary<IDocument, Dictionary<string, string>>)indexing.IndexValues)[added].Values);
			m_app.Select(doc, 0);
			m_app.Click("Export");
			// The export is done when the screen is back and only the other document is left.
			PumpUntil(() => m_app.Manager.TopState == browse && Stock.Stock.DocumentCount == 1, "the export");

			string index = File.ReadAllText(Directory.GetFiles(m_app.Archive, "index.xml", SearchOption.AllDirectories).Single());
			Assert.Contains(">4711</Field>", index);
		}

		[Fact]
		public void ExportAllIsConfirmedRunsOnTheReleaseScreenAndArchivesEveryDocument()
		{
			// The progress release view makes Export All run on StateGUIRelease. The details
			// dialog records the archive root it was given.
			Setting.SetString("ReleaseView", "RVT_Progress");
			m_app.Config.GetSubNode("DocumentIndex").GetSubNode("CustomerNumber").SetBool("Required", false);
			AddDocument(10);
			AddDocument(20, 21);
			StateBrowseDocuments browse = m_app.Start();
			string root = null;
			m_app.Answer("LivelinkArchiveDetails", form =>
			{
				root = ((LivelinkArchiveDetails)form).m_Root;
				form.DialogResult = DialogResult.OK;
			});
			m_app.Answer("ArchiveProperties", form =>
			{
				Press("m_buttonDetails")(form);
				Press("m_buttonOK")(form);
			});

			m_app.Click("ExportAll");
			Assert.IsType<StateGUIRelease>(m_app.Manager.TopState);
			PumpUntil(() => m_app.Manager.TopState == browse, "the export");

			Assert.Equal(m_app.Archive, root);
			Assert.Equal(0, Stock.Stock.DocumentCount);
			Assert.Equal(2, Directory.GetDirectories(m_app.Archive).Length);
			Assert.Equal("Archived: 2", m_app.Status("m_statusArchived"));
		}

		// No export while a scan runs or while an export runs
		[Fact]
		public void ExportIsRefusedWhileScanningAndWhileAnExportRunsAndReportsAnArchiveItCannotReach()
		{
			IDocument a = AddDocument(10, 11);
			AddDocument(20);
			StateBrowseDocuments browse = StartWithExportWithoutQuestions();
			m_app.Feed(30);
			m_app.Select(a, 1);
			// The export clicked during the insert scan is refused, so no archive folder exists
			// yet.
			m_app.Click("m_menuFileRescanInsert");
			m_app.Click("m_menuFileExportSelected");
			Assert.False(Directory.Exists(m_app.Archive));
			WaitForInput();

			m_app.Select(a, 0);
			m_app.Click("m_menuFileExportSelected");
			Assert.IsType<StateGUIReleaseSimple>(m_app.Manager.TopState);
			// Export All clicked while an export already runs is refused, so only one document is
			// archived.
			Field<ToolStripItem>(browse, "m_menuFileExportAll").PerformClick();
			PumpUntil(() => m_app.Manager.TopState == browse, "the export");

			Assert.Single(Directory.GetDirectories(m_app.Archive));
			Assert.Equal(new[] { 20 }, Widths(Doc(0)));

			// An archive folder that cannot be made is reported, and the batch stays on the browse screen.
			m_app.Subprofile("Archiving", "archive").SetString("Root", Path.Combine(Directory.GetFiles(m_app.Archive, "index.xml", SearchOption.AllDirectories).Single(), "x"));
			m_app.Answer("MessageBoxForm", Close(DialogResult.OK));
			m_app.Select(Doc(0), 0);
			m_app.Click("m_menuFileExportSelected");
			PumpUntil(() => m_app.Manager.TopState == browse, "the failed export");
			Assert.Single(m_app.Answered);
			Assert.Equal(new[] { 20 }, Widths(Doc(0)));
		}

		[Fact]
		public void PrintSetupKeepsItsChoicesOrPrintSaysThereIsNoPrinter()
		{
			AddDocument(10);
			m_app.Start();
			// On a machine without printers, Print shows one message, and the rest is skipped.
			if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
			{
				m_app.Answer("MessageBoxForm", Close(DialogResult.OK));
				m_app.Click("Print");
				Assert.Single(m_app.Answered);
				return;
			}
			m_app.Answer("PrintConfigForm", form =>
			{
				Field<RadioButton>(form, "m_radioFitAll").Checked = true;
				Field<CheckBox>(form, "m_checkMargins").Checked = true;
				Press("m_buttonOK")(form);
			});
			m_app.Click("m_menuFilePrintSetup");

			Assert.True(m_app.Globals.PrintConfigurationSettings.UsePrinterMargins);
			Assert.True(m_app.Config.GetSubNode("PrinterSettings").GetValueNames().Length > 0);
		}

		[Fact]
		public void SharedConfigurationIsWrittenForAllUsersAndANewerOneIsTakenAtStart()
		{
			StateBrowseDocuments browse = m_app.Start();
			// Presses whichever share button is visible.
			m_app.Answer("MakeSharedForm", form => Press(Field<Button>(form, "buttonShare").Visible ? "buttonShare" : "buttonShareElevated")(form));
			m_app.Answer("MessageBoxForm", Close(DialogResult.OK));
			Field<ToolStripItem>(m_app.Manager, "m_menuConfigurationShare").PerformClick();
			PumpUntil(() => m_app.Manager.TopState != browse, "the new browse screen");
			// The shared configuration is read from the local machine key.
			IConfigNode shared = new RegistryConfigNode(RegistryRoot.LocalMachine, SharedKey);
			Assert.Contains("default", shared.GetSubNode("Configuration").GetSubNode("Profiles").GetSubNodeNames());
			long stamp = shared.GetLong("TimeStamp");

			ConfigNodeOperations.Copy(shared.GetSubNode("Configuration").GetSubNode("Profiles").GetSubNode("second"),
				m_app.Config.GetSubNode("Configuration").GetSubNode("Profiles").GetSubNode("default"));
			shared.GetSubNode("ConfigurationSetting").SetBool("AskBeforeUpdate", false);
			// A newer stamp, together with AskBeforeUpdate set to false, makes the next start take
			// the shared profiles without asking, so two profiles result.
			shared.SetLong("TimeStamp", stamp + 1);
			m_app.Restart();
			Assert.Equal(2, m_app.Globals.ProcessingCore.GetProfiles().Count);
		}

		[Fact]
		public void ConfigurationExportedToAFileIsImportedBack()
		{
			m_app.Config.GetSubNode("Configuration").GetSubNode("Profiles").GetSubNode("second").SetString("Contents", "Scanner2|||");
			m_app.Subprofile("Input", "scanner2").SetString("FeederFolder", m_app.Temp);
			StateBrowseDocuments browse = m_app.Start();
			string file = Path.Combine(m_app.Temp, "config.xml");
			m_app.Answer("ExportConfigForm", Press("m_buttonOK"));
			m_app.Answer("DialogForm", ChooseFile(file));
			Field<ToolStripItem>(m_app.Manager, "m_menuConfigurationExport").PerformClick();
			Assert.Contains("\"scanner2\"", File.ReadAllText(file).ToLowerInvariant());

			// The group is deleted after the export; an import with Replace brings it back.
			m_app.Config.GetSubNode("Groups").DeleteSubNode("Invoices");
			m_app.Answer("DialogForm", ChooseFile(file));
			m_app.Answer("ImportConfigForm", form =>
			{
				Field<RadioButton>(form, "m_radioButtonReplace").Checked = true;
				Press("m_buttonOK")(form);
			});
			Field<ToolStripItem>(m_app.Manager, "m_menuConfigurationImport").PerformClick();
			PumpUntil(() => m_app.Manager.TopState != browse, "the new browse screen");

			Assert.Contains("invoices", m_app.Config.GetSubNode("Groups").GetSubNodeNames().Select(n => n.ToLowerInvariant()));
		}

		[Fact]
		public void ChosenProfileDrivesScanAndExport()
		{
			IConfigNode profiles = m_app.Config.GetSubNode("Configuration").GetSubNode("Profiles");
			// The second profile uses scanner2 for input and archive2 for export, which the scan
			// from feeder2 and the export into archive2 confirm below.
			profiles.GetSubNode("second").SetString("Contents", "scanner2|||archive2");
			string feeder = Directory.CreateDirectory(Path.Combine(m_app.Temp, "feeder2")).FullName;
			SaveImage(@"feeder2/a.png", ImageFormat.Png, 60);
			string archive = Path.Combine(m_app.Temp, "archive2");
			m_app.Subprofile("Input", "scanner2").SetString("FeederFolder", feeder);
			m_app.Subprofile("Archiving", "archive2").SetString("Root", archive);
			StateBrowseDocuments browse = StartWithExportWithoutQuestions();

			// Switches the profile through the split button on the global toolbar, selects
			// "second" in the list and confirms with Return.
			Field<ToolStrip>(browse, "toolStripGlobal").Items.OfType<ToolStripSplitButtonTwoImages>().Single().PerformButtonClick();
			ListBoxForm list = Field<ListBoxForm>(m_app.Manager, "m_profileList");
			ListBox box = Field<ListBox>(list, "listBox1");
			box.SelectedIndex = box.Items.IndexOf("second");
			Call(list, "listBox1_KeyDown", box, new KeyEventArgs(Keys.Return));
			PumpUntil(() => m_app.Manager.TopState != browse, "the browse screen of the profile");
			Assert.Equal("second", m_app.Globals.GeneralSettings.CurrentProfile);

			m_app.Click("Scan");
			WaitForInput();
			Assert.Equal(new[] { 60 }, Widths(Doc(0)));
			m_app.Click("Export");
			PumpUntil(() => Stock.Stock.DocumentCount == 0 && m_app.Manager.TopState is StateBrowseDocuments, "the export");
			Assert.Single(Directory.GetDirectories(archive));
			// Deleting the current profile makes the default one current again.
			profiles.DeleteSubNode("second");
			Assert.Equal("default", m_app.Globals.GeneralSettings.CurrentProfile);
		}

		[Fact]
		public void ClosingTheWindowSavesBatchViewToolbarsAndSettings()
		{
			AddDocument(10, 11);
			m_app.Start();
			// Closing the window stores the batch, the toolbar state, the view layout and a backup
			// of the profile under the current user.
			m_app.Manager.Close();
			PumpUntil(() => m_app.Manager.IsDisposed, "the window to close");

			Assert.Equal(2, new PersistentStock(m_app.Cache).Stock.DocumentAt(0).PageCount);
			Assert.NotNull(m_app.Config.GetSubNode("BrowseState").GetValue("RebarState"));
			Assert.NotEmpty(m_app.Config.GetSubNode("ViewLayouts").GetSubNode("default").GetValueNames());
			using (RegistryKey backup = Registry.CurrentUser.OpenSubKey(Key + @"\GroupConfig\Default\HKLM\Configuration\Profiles\default"))
			{
				Assert.NotNull(backup);
			}
		}

		// No exit while a background scan runs
		[Fact]
		public void ExitIsRefusedWhileABackgroundScanRunsAndStopsIt()
		{
			m_app.Feed(30, 31, 32);
			m_app.Start();
			m_app.Click("Scan");
			Assert.True(Scanning);
			// Exit during the scan keeps the window open and cancels the input. Once the input has
			// ended, exit closes it.
			m_app.Click("m_menuFileExit");
			Assert.False(m_app.Manager.IsDisposed);
			Assert.True(Field<InputProgressForm>(m_app.Browse, "m_inputProgressForm").isCancelled());

			WaitForInput();
			m_app.Click("m_menuFileExit");
			Assert.True(m_app.Manager.IsDisposed);
		}

		[Fact]
		public void MenuShortcutsWorkAndAreOffWhileScanning()
		{
			IDocument doc = AddDocument(10, 11);
			m_app.Start();
			m_app.Select(doc, 0);
			// Ctrl+A selects all pages. F5 starts a scan, during which shortcuts are refused.
			// Afterwards Ctrl+Z takes the scanned document back out, leaving one document.
			Assert.True(Shortcut(Keys.Control | Keys.A));
			Assert.Equal(new[] { 10, 11 }, m_app.SelectedWidths());

			m_app.Feed(30);
			Assert.True(Shortcut(Keys.F5));
			Assert.True(Scanning);
			Assert.False(Shortcut(Keys.Control | Keys.A));
			WaitForInput();
			Assert.True(Shortcut(Keys.Control | Keys.Z));
			Assert.Equal(1, Stock.Stock.DocumentCount);
		}
	}
}
