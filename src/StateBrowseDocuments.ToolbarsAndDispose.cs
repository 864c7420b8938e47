/*
 * Handles the toolbar, menu and shutdown side of the page-browsing state. Two-image toolbar
 * buttons pass their click on to a menu item or to a manual operation, and hovered items show
 * their tooltip in the status bar. Toolstrips re-dock to the left after a drag or a customization,
 * and chosen files are imported through the drag-and-drop input path. A registry option and the
 * keyboard shortcut IDs are set up here too. Dispose saves the selection, then detaches every
 * handler from the selection, the dispatcher, the toolstrips and the menus, and only after that
 * disposes the toolstrip-related fields it finds by reflection.
 */
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.View;
using Microsoft.Win32;
using Nordaza.Scan.Security;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Nordaza.Scan.App
{
    /// <summary>
    /// This state represents the page browsing, annotion and modifying state.
    /// </summary>
    public partial class StateBrowseDocuments : StateGUI, Nordaza.Scan.ScanCore.Operations.IManualOperationCallback
    {
        /// <summary>
        /// Hooked to DropDownClosed of the File, Edit, View, Page and Document menus, as Dispose
        /// shows. Clearing the text here keeps hover text shown while a menu was open from staying
        /// after the menu closes.
        /// </summary>
        private void m_MainMenuClosed(object sender, System.EventArgs e)
        {
            m_stateManager.StatusBarText = string.Empty;
        }

        /// <summary>
        /// When Undo/Redo Operation Complete executed from same profile then only be triggered
        /// </summary>
        public void UnDoMenuUpdateEvent()
        {
            // Subscribed to CommandsDispatcher.UnDoMenuUpdateEvent and removed again in Dispose.
            // Every raise of that event refreshes the Undo item through UpdateMenuEditUndo.
            UpdateMenuEditUndo();
        }

        /// <summary>
        /// Checks if should scanning should run silently from fax
        /// </summary>
        public bool SilentScanOfFax
        {
            // A constant: this state always answers false, so silent fax scanning is never
            // requested through it.
            get { return false; }
        }

        // event handler for all command items of the menu
        private void toolStripItemClick(object sender, System.EventArgs e)
        {
            // get command object stored with the menu item
            System.Windows.Forms.ToolStripItem item = sender as System.Windows.Forms.ToolStripItem;

            // Only a ToolStripButtonTwoImages acts here, and the exact-type comparison means a
            // subclass of it does nothing. Dispose shows this handler on Export, ExportAll and
            // every two-image button of a strip.
            if (typeof(ToolStripButtonTwoImages) == item.GetType())
            {
                ToolStripButtonTwoImages twoImageButton = (item as ToolStripButtonTwoImages);

                // A button's Command holds either a menu item or a manual operation. A menu item
                // wins: PerformClick runs that item's own Click handlers, so toolbar and menu
                // share one code path, and the return skips the operation branch.
                System.Windows.Forms.ToolStripMenuItem mi = twoImageButton.Command as System.Windows.Forms.ToolStripMenuItem;
                if (mi != null)
                {
                    mi.PerformClick();
                    return;
                }
                // Otherwise Command is cast to IManualOperation and run against the current
                // m_selection. A Command of any other type makes this cast throw
                // InvalidCastException.
                this.ExecuteManualOperation(m_selection, (IManualOperation)twoImageButton.Command);
            }
        }

        /// <summary>
        /// Paired with toolStrip_Item_MouseLeave, which writes an empty string. Together they show
        /// an item's tooltip in the status bar only while the mouse is over it. DisposeToolStrip
        /// shows them hooked on strip items other than separators and labels.
        /// </summary>
        private void toolStrip_Item_MouseEnter(object sender, System.EventArgs e)
        {
            // get command object stored with the toolstrip item
            System.Windows.Forms.ToolStripItem cmd = sender as System.Windows.Forms.ToolStripItem;
            StatusBarTextChange(cmd.ToolTipText);
        }

        private void toolStrip_Item_MouseLeave(object sender, System.EventArgs e)
        {
            StatusBarTextChange(string.Empty);
        }

        /// <summary>
        /// The sender is the customize context menu, and its SourceControl is the toolstrip it was
        /// opened on. That strip is the one handed to the dialog, so one context menu serves every
        /// strip.
        /// </summary>
        private void contextMenuStripCustomize_Click(object sender, System.EventArgs e)
        {
            // Get the ContextMenu-sender control
            System.Windows.Forms.ContextMenuStrip menu = sender as System.Windows.Forms.ContextMenuStrip;
            System.Windows.Forms.ToolStrip toolStrip = menu.SourceControl as System.Windows.Forms.ToolStrip;

            try
            {
                using (CustomizeToolStripForm csf = new CustomizeToolStripForm(toolStrip))
                {
                    System.Windows.Forms.DialogResult rv = csf.ShowDialog();
                    // Re-docking runs right after the dialog closes, before the result is checked.
                    // The strips are therefore re-laid to the left after OK and after Cancel
                    // alike.
                    ToolStripsState.toolStripsDockLeft(this.toolStripContainer1);
                    if (rv == System.Windows.Forms.DialogResult.Cancel)
                        return;
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in the dialog is traced with its message and swallowed, so
                // the window keeps running with the strip as it was left.
                Trace.WriteLine("contextMenuStripCustomize_Click: " + ex.Message, "2.LOGSEV");
            }
        }

        /// <summary>
        /// Hooked to EndDrag on the main, global, page, document and navigation strips. After the
        /// user drops a strip it is docked back to the left through the same helper used after
        /// customization.
        /// </summary>
        private void toolStrip_EndDrag(object sender, System.EventArgs e)
        {
            ToolStripsState.toolStripsDockLeft(this.toolStripContainer1);
        }

        // In order to avoid call invoke method recursively on counter thread
        // Generic solution: used before every access of control
        private void SetToolStripItemEnable(System.Windows.Forms.ToolStripItem menuItem, Boolean enable)
        {
            // Called off the UI thread, the method marshals itself through Invoke. Invoke blocks
            // until the UI thread runs it, and on that second pass InvokeRequired is false, so
            // Enabled is set directly. Either way the property is only written on the thread that
            // owns the control.
            if (this.InvokeRequired)
            {
                SetToolStripItemEnableCallback callback = new SetToolStripItemEnableCallback(SetToolStripItemEnable);
                this.Invoke(callback, new Object[] { menuItem, enable });
            }
            else
                menuItem.Enabled = enable;
        }

        private void toolStrip_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            // A sender that is not a ToolStrip is traced and ignored. For a real strip, mouse
            // capture is released after every item click.
            System.Windows.Forms.ToolStrip tb = sender as System.Windows.Forms.ToolStrip;
            if (tb == null)
            {
                Trace.WriteLine("toolStrip_ItemClicked: no toolstrip object", "7.LOGSEV");
                return;
            }

            // Reset default um nach Klick wieder auf Mausnavigation zu kommen
            tb.Capture = false;
        }

        /// <summary>
        /// Imports the chosen files as new documents through the drag-and-drop input path, as if
        /// the files had been dropped on the window. Errors are traced and give the menus back, and
        /// the cursor saved here is always restored in finally.
        /// </summary>
        private void m_menuFileImport_Click(object sender, System.EventArgs e)
        {
            Cursor cursor = Cursor.Current;

            try
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    // FilterIndex is 1-based. Each filter is a description|pattern pair, so the
                    // index 2 set below selects the second pair, "All supported files", as the
                    // default; index 1 would be "All files".
                    openFileDialog.Filter = @"All files (*.*)|*.*|All supported files (*.bmp;*.jpg;*.pdf;*.tif)|*.bmp;*.jpg;*.pdf;*.tif|"
                                           + @"TIFF files (*.tif)|*.tif|JPEG files (*.jpg)|*.jpg|Bitmaps (*.bmp)|*.bmp|PDF files (*.pdf)|*.pdf";

                    openFileDialog.FilterIndex = 2;
                    // With multiselect on, FileNames can hold several paths, and all of them go
                    // onto the clipboard in one FileDrop entry.
                    openFileDialog.Multiselect = true;

                    // Show the dialog and get result.
                    if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // info to user
                        SetMenuStateForScanning(true);

                        // set hourglass
                        Cursor.Current = Cursors.WaitCursor;

                        // get operation
                        IProfileInfo currentProfile = m_globals.ProcessingCore.GetProfileInfo(
                            ProcessingCore.ImportProfileUID);

                        // The drag-and-drop fields are reset before every import. A null m_dropDoc
                        // asks for a new document rather than adding to an existing one, and the
                        // file and page counters start from zero for this run.
                        m_dropDoc = null;
                        m_dragndrop = true;
                        m_dndFilecount = 0;
                        m_dropPageIndex = 0;

                        // Create drag and drop data format with file names
                        // This file names are used in NORDAZA filter driver
                        // Files will be taken from clipboard and imported to NORDAZA Archive
                        Clipboard.SetData(System.Windows.Forms.DataFormats.FileDrop, openFileDialog.FileNames);
                        // Called after the clipboard holds the file list and before
                        // ExecuteDragnDropInput, so whatever it records reflects the stock before
                        // this import adds anything.
                        RecordOldDocs();
                    
                        // The file names reach the import only through the clipboard entry set
                        // above, so that entry must be in place before this call. This window's
                        // handle and this object are passed so the profile can call back into this
                        // state.
                        currentProfile.ExecuteDragnDropInput(m_globals.PersistentStock,
                            m_dropDoc,                                  // If null will create new document in persisten stock
                            this.Handle,                                // needed for callbacks
                            this,                                       // this is called for callback on DocumentFinished event
                            ThreadPrio.NotSet,
                            0);                                         // Is not seleted document, so -1 is not needed
                    }
                }
            }
            catch (Exception ex)
            {
                // Menus are given back only when an exception is thrown. When the import starts
                // normally, SetMenuStateForScanning(false) is not called here, and the menus stay
                // in the scanning state.
                Trace.WriteLine(ex, "3.LOGSEV");
                // an import that did not start gives the menus back
                SetMenuStateForScanning(false);
            }
            finally
            {
                Cursor.Current = cursor;
            }
        }

        /// <summary>
        /// Sets m_RemoveOutputManualOperations when the string value "B:RemoveOutputOps" equals
        /// "true", ignoring case. The machine-wide key is read first, and the per-user key only
        /// while the flag is still false. Any other value, or an empty one, leaves the flag as it
        /// was, and so does a missing key.
        /// </summary>
        private void SetOutputManualOperationsOption()
        {
            try
            {
                string removeOutputOps;
                // The ?. turns a missing key into a null value. A value stored as a non-string
                // type makes the (string) cast throw, and the catch below then leaves the flag as
                // it was.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(
                    "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan"))
                    removeOutputOps = (string)key?.GetValue("B:RemoveOutputOps");

                // The check ignores case and culture, so "True" or "TRUE" set the flag, while "1"
                // or "yes" do not.
                if (!string.IsNullOrEmpty(removeOutputOps) &&
                    removeOutputOps.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                {
                    System.Diagnostics.Trace.WriteLine("RemoveOutputOps key is set to true at HKLM", "6.LOGSEV");
                    this.m_RemoveOutputManualOperations = true;
                }

                // The flag is only ever set to true here, never back to false. If it is already
                // true, from this machine key or from an earlier call, the per-user key is not
                // read at all.
                if (!this.m_RemoveOutputManualOperations)
                {
                    // The per-user path is the machine path with two more subkeys added, and the
                    // same value name is read from it.
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(
                        "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings"))
                        removeOutputOps = (string)key?.GetValue("B:RemoveOutputOps");

                    if (!string.IsNullOrEmpty(removeOutputOps) &&
                        removeOutputOps.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                    {
                        System.Diagnostics.Trace.WriteLine("RemoveOutputOps key is set to true at HKCU", "6.LOGSEV");
                        this.m_RemoveOutputManualOperations = true;
                    }
                }
            }
            catch
            {
                // One catch covers both reads. If the machine-key read throws, the per-user key is
                // never tried, and the flag keeps its value from before the call.
                System.Diagnostics.Trace.WriteLine("Exception while reading reg key - B:RemoveOutputOps", "2.LOGSEV");
            }
        }

        /// <summary>
        /// Registers menu items with KeyboardCustomizer under the display text of their top-level
        /// menu, each with a fixed numeric ID. The IDs are grouped by menu: File uses 1xx, Edit
        /// 2xx, Document 4xx, View 5xx and GoTo 9xx. An item is identified by its number, so keep
        /// each item's number fixed when items are added or reordered.
        /// </summary>
        private void InitKeyboard()
        {
            System.Windows.Forms.ToolStripMenuItem menu = m_menuFile;
            KeyboardCustomizer.AddItem(menu.Text, m_menuFileScan, 101);
            KeyboardCustomizer.AddItem(menu.Text, m_menuFileConfigureScanner, 102);
            KeyboardCustomizer.AddItem(menu.Text, m_menuFileExit, 103);

            KeyboardCustomizer.AddItem(menu.Text, m_menuFileRescan, 104);
            KeyboardCustomizer.AddItem(menu.Text, m_menuFilePrint, 105);
            KeyboardCustomizer.AddItem(menu.Text, m_menuFilePrintSetup, 106);
            KeyboardCustomizer.AddItem(menu.Text, m_menuFileImport, 107);
            KeyboardCustomizer.AddItem(menu.Text, m_menuFileRescanInsert, 108);

            // Before each group, menu is switched to the top-level menu so its Text becomes the
            // group name for the items that follow.
            menu = m_menuEdit;
            KeyboardCustomizer.AddItem(menu.Text, m_menuEditUndo, 201);
            KeyboardCustomizer.AddItem(menu.Text, m_menuEditRedo, 202);
            KeyboardCustomizer.AddItem(menu.Text, m_menuEditCut, 203);

            KeyboardCustomizer.AddItem(menu.Text, m_menuEditCopy, 204);
            KeyboardCustomizer.AddItem(menu.Text, m_menuEditPaste, 205);
            KeyboardCustomizer.AddItem(menu.Text, m_menuEditSelectAll, 206);
            KeyboardCustomizer.AddItem(menu.Text, m_menuEditInvert, 207);
            KeyboardCustomizer.AddItem(menu.Text, m_menuEditSelectMarked, 208);

            //&View
            menu = m_menuView;
            // The View group skips 507 and goes straight from 506 to 508.
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewResetLayout, 501);
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewMainToolbar, 502);
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewPageToolbar, 503);
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewDocumentToolbar, 504);
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewApplicationToolbar, 505);
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewNavigationToolbar, 506);
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewLockGUI, 508);
            // function: Fit-to[Window/Width/Heigth]
            KeyboardCustomizer.AddItem(menu.Text, m_menuZoomIn, 509);
            KeyboardCustomizer.AddItem(menu.Text, m_menuZoomOut, 510);
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewFitToWindow, 511);
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewFitToWidth, 512);
            KeyboardCustomizer.AddItem(menu.Text, m_menuViewFitToHeight, 513);

            //&GoTo
            menu = m_menuGoTo;
            // The wrapping previous/next page commands take the first two GoTo IDs, ahead of the
            // plain page, document, bookmark and marker navigation.
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationPrevPageWrap, 901);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationNextPageWrap, 902);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationPrevPage, 903);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationNextPage, 904);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationFirstPage, 905);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationLastPage, 906);

            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationPrevDoc1StPage, 907);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationNextDoc1StPage, 908);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationFirstDoc, 909);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationLastDoc, 910);

            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationPrevBookmark, 911);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationNextBookmark, 912);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationPrevDeleteMarker, 913);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationNextDeleteMarker, 914);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationPrevQualityMarker, 915);
            KeyboardCustomizer.AddItem(menu.Text, m_menuNavigationNextQualityMarker, 916);

            //&Document
            menu = m_menuDocument;
            // Both export items are grouped under the Document menu's text, with IDs 401 and 402.
            KeyboardCustomizer.AddItem(menu.Text, m_menuFileExportAll, 401);
            KeyboardCustomizer.AddItem(menu.Text, m_menuFileExportSelected, 402);
        }

        /// <summary>
        /// Teardown runs in a fixed order. The selection is saved first, then components and global
        /// menu commands are released. Event subscriptions on longer-lived objects come next, then
        /// toolbar and menu handlers, and the toolstrip fields are disposed last. Everything except
        /// base.Dispose runs only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // workaround for scanning with PreXSP: if user doesn't close the window
                // before shutdown we have to save the selection here to get valid values
                if (m_globals != null)
                {
                    // This runs before the selection's own handlers are removed below, so
                    // m_selection is still the live selection when it is handed to the persistent
                    // stock.
                    m_globals.PersistentStock.SelectedDocuments = m_selection;
                }

                if (components != null)
                {
                    components.Dispose();
                }

                // The state manager gets its global menu commands removed while this state still
                // exists.
                if (m_stateManager != null)
                    m_stateManager.RemoveGlobalMenuCommands();


                // Detaches from IndexSettings.Changed, so later settings changes no longer call
                // into this disposed state.
                if (m_globals != null)
                    m_globals.IndexSettings.Changed -= this.IndexSettingsChanged;

                // m_selection was just stored in the persistent stock, so it can outlive this
                // window. Leaving these handlers attached would keep this object reachable and let
                // it receive selection, focus and stock events after disposal.
                if (m_selection != null)
                {
                    m_selection.SelectionChange -= m_selection_SelectionChange;
                    m_selection.FocusChange -= m_selection_FocusChange;
                    if (m_selection.PersistentStock != null)
                    {
                        m_selection.PersistentStock.StockChange -= PersistentStock_StockChange;
                    }

                }

                // CommandsDispatcher.Instance is a single shared object, and its events hold
                // references to their handlers. All four subscriptions are removed so the
                // dispatcher drops its references to this state.
                CommandsDispatcher.Instance.AppActivatedEvent -= AppActivated;
                CommandsDispatcher.Instance.AppShutdownRequestedEvent -= RequestApplicationShutdown;
                CommandsDispatcher.Instance.ScaleLockUpdatedEvent -= ScaleLockModifiedEvent;
                CommandsDispatcher.Instance.UnDoMenuUpdateEvent -= UnDoMenuUpdateEvent;


                // Releases the profile reference together with the other per-state objects.
                m_profile = null;

                if (m_indexing != null)
                {
                    // Disposed and then set to null, so a second Dispose call skips this block
                    // instead of disposing indexing again.
                    m_indexing.Dispose();
                    m_indexing = null;
                }

                // Removing a handler that was never added is a no-op for C# events, so each
                // removal below is harmless even if that handler was not attached.
                toolStripMain.EndDrag -= toolStrip_EndDrag;

                contextMenuStripCustomize.Click -= contextMenuStripCustomize_Click;

                // Toolbar buttons are detached from the same handlers their matching menu items
                // use, for example Scan and m_menuFileScan both from m_menuFileScan_Click.
                this.Scan.Click -= m_menuFileScan_Click;
                ScanInsert.Click -= m_menuFileRescanInsert_Click;
                Rescan.Click -= m_menuFileRescan_Click;
                ConfigScanner.Click -= m_menuFileConfigureScanner_Click;
                Print.Click -= m_menuFilePrint_Click;
                Export.Click -= toolStripItemClick;
                ExportAll.Click -= toolStripItemClick;
                Copy.Click -= m_menuEditCopy_Click;
                Paste.Click -= m_menuEditPaste_Click;
                Undo.Click -= m_menuEditUndo_Click;
                Redo.Click -= m_menuEditRedo_Click;
                ZoomIn.Click -= m_menuZoomIn_Click;
                ZoomOut.Click -= m_menuZoomOut_Click;
                ZoomToWindow.Click -= m_menuViewFitToWindow_Click;
                ZoomToWidth.Click -= m_menuViewFitToWidth_Click;
                ZoomToHeight.Click -= m_menuViewFitToHeight_Click;

                // The remaining strips lose their EndDrag re-docking handler, as toolStripMain did
                // above.
                toolStripGlobal.EndDrag -= toolStrip_EndDrag;
                toolStripPage.EndDrag -= toolStrip_EndDrag;
                toolStripDocument.EndDrag -= toolStrip_EndDrag;
                toolStripNavigation.EndDrag -= toolStrip_EndDrag;

                NavigationPrevPageWrap.Click -= m_menuNavigationPrevPageWrap_Click;
                NavigationNextPageWrap.Click -= m_menuNavigationNextPageWrap_Click;
                NavigationFirstPage.Click -= m_menuNavigationFirstPage_Click;
                NavigationPrevPage.Click -= m_menuNavigationPrevPage_Click;
                NavigationNextPage.Click -= m_menuNavigationNextPage_Click;
                NavigationLastPage.Click -= m_menuNavigationLastPage_Click;
                NavigationFirstDoc.Click -= m_menuNavigationFirstDoc_Click;
                NavigationPrevDoc1StPage.Click -= m_menuNavigationPrevDoc1StPage_Click;
                NavigationNextDoc1StPage.Click -= m_menuNavigationNextDoc1StPage_Click;
                NavigationLastDoc.Click -= m_menuNavigationLastDoc_Click;
                NavigationPrevBookmark.Click -= m_menuNavigationPrevBookmark_Click;
                NavigationNextBookmark.Click -= m_menuNavigationNextBookmark_Click;
                NavigationPrevDeleteMarker.Click -= m_menuNavigationPrevDeleteMarker_Click;
                NavigationNextDeleteMarker.Click -= m_menuNavigationNextDeleteMarker_Click;
                NavigationPrevQualityMarker.Click -= m_menuNavigationPrevQualityMarker_Click;
                NavigationNextQualityMarker.Click -= m_menuNavigationNextQualityMarker_Click;

                // From here each main menu loses DropDownClosed, and each of its items loses Click
                // and the shared m_menu_DeSelected MouseLeave handler.
                m_menuFile.DropDownClosed -= m_MainMenuClosed;
                m_menuFileScan.Click -= m_menuFileScan_Click;
                m_menuFileScan.MouseLeave -= m_menu_DeSelected;
                m_menuFileConfigureScanner.Click -= m_menuFileConfigureScanner_Click;
                m_menuFileConfigureScanner.MouseLeave -= m_menu_DeSelected;
                m_menuFileRescanMain.MouseLeave -= m_menu_DeSelected;
                m_menuFilePrintSetup.Click -= m_menuFilePrintSetup_Click;
                m_menuFilePrintSetup.MouseLeave -= m_menu_DeSelected;
                m_menuFilePrint.Click -= m_menuFilePrint_Click;
                m_menuFilePrint.MouseLeave -= m_menu_DeSelected;
                m_menuFileExit.Click -= m_menuFileExit_Click;
                m_menuFileExit.MouseLeave -= m_menu_DeSelected;

                m_menuEdit.DropDownClosed -= m_MainMenuClosed;
                m_menuEditUndo.Click -= m_menuEditUndo_Click;
                m_menuEditUndo.MouseLeave -= m_menu_DeSelected;
                m_menuEditRedo.Click -= m_menuEditRedo_Click;
                m_menuEditRedo.MouseLeave -= m_menu_DeSelected;
                m_menuEditCut.Click -= m_menuEditCut_Click;
                m_menuEditCut.MouseLeave -= m_menu_DeSelected;
                m_menuEditCopy.Click -= m_menuEditCopy_Click;
                m_menuEditCopy.MouseLeave -= m_menu_DeSelected;
                m_menuEditPaste.Click -= m_menuEditPaste_Click;
                m_menuEditPaste.MouseLeave -= m_menu_DeSelected;
                m_menuEditSelectAll.Click -= m_menuEditSelectAll_Click;
                m_menuEditSelectAll.MouseLeave -= m_menu_DeSelected;
                m_menuEditInvert.Click -= m_menuEditInvert_Click;
                m_menuEditInvert.MouseLeave -= m_menu_DeSelected;
                m_menuEditSelectMarked.Click -= m_menuEditSelectMarked_Click;
                m_menuEditSelectMarked.MouseLeave -= m_menu_DeSelected;

                m_menuGoTo.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationPrevPageWrap.Click -= m_menuNavigationPrevPageWrap_Click;
                m_menuNavigationPrevPageWrap.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationNextPageWrap.Click -= m_menuNavigationNextPageWrap_Click;
                m_menuNavigationNextPageWrap.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationFirstPage.Click -= m_menuNavigationFirstPage_Click;
                m_menuNavigationFirstPage.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationPrevPage.Click -= m_menuNavigationPrevPage_Click;
                m_menuNavigationPrevPage.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationNextPage.Click -= m_menuNavigationNextPage_Click;
                m_menuNavigationNextPage.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationLastPage.Click -= m_menuNavigationLastPage_Click;
                m_menuNavigationLastPage.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationFirstDoc.Click -= m_menuNavigationFirstDoc_Click;
                m_menuNavigationFirstDoc.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationPrevDoc1StPage.Click -= m_menuNavigationPrevDoc1StPage_Click;
                m_menuNavigationPrevDoc1StPage.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationNextDoc1StPage.Click -= m_menuNavigationNextDoc1StPage_Click;
                m_menuNavigationNextDoc1StPage.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationLastDoc.Click -= m_menuNavigationLastDoc_Click;
                m_menuNavigationLastDoc.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationPrevBookmark.Click -= m_menuNavigationPrevBookmark_Click;
                m_menuNavigationPrevBookmark.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationNextBookmark.Click -= m_menuNavigationNextBookmark_Click;
                m_menuNavigationNextBookmark.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationPrevDeleteMarker.Click -= m_menuNavigationPrevDeleteMarker_Click;
                m_menuNavigationPrevDeleteMarker.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationNextDeleteMarker.Click -= m_menuNavigationNextDeleteMarker_Click;
                m_menuNavigationNextDeleteMarker.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationPrevQualityMarker.Click -= m_menuNavigationPrevQualityMarker_Click;
                m_menuNavigationPrevQualityMarker.MouseLeave -= m_menu_DeSelected;
                m_menuNavigationNextQualityMarker.Click -= m_menuNavigationNextQualityMarker_Click;
                m_menuNavigationNextQualityMarker.MouseLeave -= m_menu_DeSelected;

                m_menuView.DropDownClosed -= m_MainMenuClosed;
                // View and Page also drop DropDownOpening, since those menus react when they open.
                m_menuView.DropDownOpening -= m_menuView_DropDownOpening;
                m_menuViewMainToolbar.Click -= m_menuViewMainToolbar_Click;
                m_menuViewMainToolbar.MouseLeave -= m_menu_DeSelected;
                m_menuViewPageToolbar.Click -= m_menuViewPageToolbar_Click;
                m_menuViewPageToolbar.MouseLeave -= m_menu_DeSelected;
                m_menuViewDocumentToolbar.Click -= m_menuViewDocumentToolbar_Click;
                m_menuViewDocumentToolbar.MouseLeave -= m_menu_DeSelected;
                m_menuViewApplicationToolbar.Click -= m_menuViewApplicationToolbar_Click;
                m_menuViewApplicationToolbar.MouseLeave -= m_menu_DeSelected;
                m_menuViewNavigationToolbar.Click -= m_menuViewNavigationToolbar_Click;
                m_menuViewNavigationToolbar.MouseLeave -= m_menu_DeSelected;
                m_menuViewLockGUI.Click -= m_menuViewLockGUI_Click;
                m_menuViewLockGUI.MouseLeave -= m_menu_DeSelected;
                m_menuViewResetLayout.Click -= m_menuViewResetLayout_Click;
                m_menuViewResetLayout.MouseLeave -= m_menu_DeSelected;
                m_menuZoomIn.Click -= m_menuZoomIn_Click;
                m_menuZoomIn.MouseLeave -= m_menu_DeSelected;
                m_menuZoomOut.Click -= m_menuZoomOut_Click;
                m_menuZoomOut.MouseLeave -= m_menu_DeSelected;
                m_menuViewFitToWindow.Click -= m_menuViewFitToWindow_Click;
                m_menuViewFitToWindow.MouseLeave -= m_menu_DeSelected;
                m_menuViewFitToWidth.Click -= m_menuViewFitToWidth_Click;
                m_menuViewFitToWidth.MouseLeave -= m_menu_DeSelected;
                m_menuViewFitToHeight.Click -= m_menuViewFitToHeight_Click;
                m_menuViewFitToHeight.MouseLeave -= m_menu_DeSelected;
                // menu for operations
                m_menuViewSaveLayout.Click -= m_menuViewSaveLayout_Click;
                m_menuViewSaveLayout.MouseLeave -= m_menu_DeSelected;

                m_menuPage.DropDownClosed -= m_MainMenuClosed;
                m_menuPage.DropDownOpening -= m_menuPage_DropDownOpening;

                m_menuDocument.DropDownClosed -= m_MainMenuClosed;
                m_menuFileExportAll.Click -= m_menuFileExportAll_Click;
                m_menuFileExportAll.MouseLeave -= m_menu_DeSelected;
                m_menuFileExportSelected.Click -= m_menuExportSelected_Click;
                m_menuFileExportSelected.MouseLeave -= m_menu_DeSelected;

                // Items and strips are disposed only after every handler above has been removed.
                DisposeToolStripsAndMenuItems();
            }
            // Called in every case, including when disposing is false and nothing above has run.
            base.Dispose(disposing);
        }

        private void DisposeToolStripsAndMenuItems()
        {
            // GetType() returns the runtime type. Private fields declared on base classes are not
            // returned by GetFields, so only this type's own instance fields are examined.
            System.Reflection.FieldInfo[] fieldInfos = this.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            for (int i = 0; i < fieldInfos.Length; i++)
            {
                // Fields are matched by their exact declared type, not by the object they hold. A
                // field declared as ToolStripButtonTwoImages or another subclass falls through
                // every branch. The separator, label and panel branches dispose their field
                // directly.
                if (fieldInfos[i].FieldType.Equals(typeof(System.Windows.Forms.ToolStripMenuItem)))
                {
                    System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = fieldInfos[i].GetValue(this) as System.Windows.Forms.ToolStripMenuItem;
                    if (toolStripMenuItem != null)
                    {
                        toolStripMenuItem.Dispose();
                    }
                }
                else if (fieldInfos[i].FieldType.Equals(typeof(System.Windows.Forms.ToolStrip)))
                {
                    // Strips go through DisposeToolStrip rather than straight to Dispose, so each
                    // item's handlers are removed first.
                    DisposeToolStrip(fieldInfos[i].GetValue(this) as System.Windows.Forms.ToolStrip);
                }
                else if (fieldInfos[i].FieldType.Equals(typeof(System.Windows.Forms.ToolStripSeparator)))
                {
                    (fieldInfos[i].GetValue(this) as System.Windows.Forms.ToolStripSeparator).Dispose();
                }
                else if (fieldInfos[i].FieldType.Equals(typeof(System.Windows.Forms.ToolStripLabel)))
                {
                    (fieldInfos[i].GetValue(this) as System.Windows.Forms.ToolStripLabel).Dispose();
                }
                else if (fieldInfos[i].FieldType.Equals(typeof(System.Windows.Forms.Panel)))
                {
                    (fieldInfos[i].GetValue(this) as System.Windows.Forms.Panel).Dispose();
                }
            }
        }

        private void DisposeToolStrip(System.Windows.Forms.ToolStrip strip)
        {
            // A null strip field is skipped.
            if (strip == null)
                return;
            foreach (System.Windows.Forms.ToolStripItem item in strip.Items)
            {
                // A two-image button first loses its click forwarding. The menu item stored as its
                // Command then loses the operation and hover handlers and is disposed along with
                // the strip.
                ToolStripButtonTwoImages button2Img = item as ToolStripButtonTwoImages;
                if (button2Img != null)
                {
                    button2Img.Click -= toolStripItemClick;
                    System.Windows.Forms.ToolStripMenuItem menuItem = button2Img.Command as System.Windows.Forms.ToolStripMenuItem;
                    if (menuItem != null)
                    {
                        menuItem.Click -= m_menuOperation_Click;
                        menuItem.MouseLeave -= m_menu_DeSelected;
                        menuItem.Dispose();
                    }
                }

                // Hover handlers are removed from every item other than separators and labels, the
                // same set the status-bar mouse handlers apply to.
                if (!(item is System.Windows.Forms.ToolStripSeparator
                    || item is System.Windows.Forms.ToolStripLabel))
                {
                    item.MouseEnter -= toolStrip_Item_MouseEnter;
                    item.MouseLeave -= toolStrip_Item_MouseLeave;
                }
            }
            // ItemClicked is detached before Dispose, and disposing a ToolStrip also disposes the
            // items in its Items collection.
            strip.ItemClicked -= toolStrip_ItemClicked;
            strip.Dispose();
        }

    }
}
