#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.View;
using ToolStrips = Nordaza.Scan.App.ToolStripsState;

#endregion

namespace Nordaza.Scan.App {
    /// <summary>
    ///     Represents a state that is active when browsing documents.
    /// </summary>
    public partial class StateBrowseDocuments : StateGUI, IManualOperationCallback {
        /// <summary>
        ///     Creates page operations for scanning.
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <returns>An array of menu items.</returns>
        public MenuItem[] CreatePageOperationsForScanning(IDocumentSelection selection) {
            SelectionEventManager.Category[] categories = {
                new SelectionEventManager.Category(EManualOperationType.PageImageFilter, "PageOp_ImageFilter"),
                new SelectionEventManager.Category(EManualOperationType.PageColorDepth, "PageOp_ColorDepth"),
                new SelectionEventManager.Category(EManualOperationType.PageRotation, "PageOp_Rotation"),
                new SelectionEventManager.Category(EManualOperationType.PageMarker, "PageOp_Marker")
            };

            // Only these four page categories are offered while scanning.
            return new SelectionEventManager(selection, m_globals, this, Handle, categories).Operations;
        }

        /// <summary>
        ///     Creates document operations for scanning.
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <returns>An array of menu items.</returns>
        public MenuItem[] CreateDocumentOperationsForScanning(IDocumentSelection selection) {
            SelectionEventManager.Category[] categories = {
                new SelectionEventManager.Category(EManualOperationType.DocumentManipulator, "DocOp_Manipulator")
            };

            // During scanning, document operations are limited to manipulators, and only the
            // scanning subset the manager exposes is returned.
            return new SelectionEventManager(selection, m_globals, this, Handle, categories).ScanDocOperations;
        }

        /// <summary>
        ///     Updates the status bar.
        /// </summary>
        /// <param name="text">The status text.</param>
        public void StatusBarTextChange(string text) {
            m_stateManager.StatusBarText = text;
        }

        private void InitManualOperations() {
            // Operations are grouped by type. Each key maps to an ArrayList of the operations of
            // that type, in the order the processing core returned them.
            Hashtable enumTypeTable = new Hashtable();

            // fill hashtable
            List<IManualOperation> manualOperations = m_globals.ProcessingCore.GetManualOperations();
            foreach (IManualOperation op in manualOperations) {
                if (enumTypeTable.ContainsKey(op.Type))
                    (enumTypeTable[op.Type] as ArrayList).Add(op);
                else {
                    ArrayList recList = new ArrayList();
                    recList.Add(op);
                    enumTypeTable.Add(op.Type, recList);
                }
            }

            // handler method
            EventHandler operationPageHandler = commandPage_Update;

            // image filter
            ToolStripMenuItem operationPageImageFilter =
                new ToolStripMenuItem(Nordaza.Clients.CommonLibrary.StringTable.GetString("PageOp_ImageFilter"));
            m_menuPage.DropDownItems.Add(operationPageImageFilter);
            AddCommands(operationPageImageFilter, operationPageHandler, toolStripPage,
                enumTypeTable, EManualOperationType.PageImageFilter);

            // color depth
            ToolStripMenuItem operationPageColorDepth = new ToolStripMenuItem(Nordaza.Clients.CommonLibrary.StringTable.GetString("PageOp_ColorDepth"));
            AddCommands(operationPageColorDepth, operationPageHandler, toolStripPage,
                enumTypeTable, EManualOperationType.PageColorDepth);
            m_menuPage.DropDownItems.Add(operationPageColorDepth);

            // commands without submenu
            AddCommands(m_menuPage, operationPageHandler, toolStripPage,
                enumTypeTable, EManualOperationType.PageRotation);

            AddCommands(m_menuPage, operationPageHandler, toolStripPage,
                enumTypeTable, EManualOperationType.PageImageEnhancement);

            AddCommands(m_menuPage, operationPageHandler, toolStripPage,
                enumTypeTable, EManualOperationType.PageMarker);

            // handler method
            EventHandler operationDocumentHandler = commandDocument_Update;

            // separation
            ToolStripMenuItem operationDocumentSeparation =
                new ToolStripMenuItem(Nordaza.Clients.CommonLibrary.StringTable.GetString("DocOp_Separation"));
            AddCommands(operationDocumentSeparation, operationDocumentHandler, toolStripDocument,
                enumTypeTable, EManualOperationType.DocumentSeperator);
            // The separation and classification submenus and a separator are inserted at positions
            // 0, 1 and 2. This keeps them above the items already in the Document menu, in this
            // order.
            m_menuDocument.DropDownItems.Insert(0, operationDocumentSeparation);

            // classification
            ToolStripMenuItem operationDocumentClassification =
                new ToolStripMenuItem(Nordaza.Clients.CommonLibrary.StringTable.GetString("DocOp_Classification"));
            AddCommands(operationDocumentClassification, operationDocumentHandler, toolStripDocument,
                enumTypeTable, EManualOperationType.DocumentClassification);
            m_menuDocument.DropDownItems.Insert(1, operationDocumentClassification);

            // Separator
            m_menuDocument.DropDownItems.Insert(2, new ToolStripSeparator());

            // commands without submenu
            AddCommands(m_menuDocument, operationDocumentHandler, toolStripDocument,
                enumTypeTable, EManualOperationType.DocumentManipulator);

            // output
            ToolStripMenuItem operationMainOutput = new ToolStripMenuItem(m_menuFile.Text);
            // When output operations are removed, the temporary output menu stays empty, so
            // nothing is moved into the File menu.
            if (!m_RemoveOutputManualOperations) {
                AddCommands(operationMainOutput, operationDocumentHandler, toolStripMain,
                    enumTypeTable, EManualOperationType.Output);
            }

            // collect the output commands
            List<ToolStripMenuItem> outputCommands = new List<ToolStripMenuItem>();
            // The items are copied out first because adding a ToolStripItem to another menu
            // removes it from its current owner. Moving them while enumerating
            // operationMainOutput.DropDownItems would change that collection during the loop.
            foreach (ToolStripMenuItem commandMenu in operationMainOutput.DropDownItems)
                outputCommands.Add(commandMenu);

            // The output commands go in just above the last two existing File menu items, so those
            // two stay at the bottom. Each insert is placed before them, so the commands keep
            // their sorted order.
            foreach (ToolStripMenuItem outputCommand in outputCommands)
                m_menuFile.DropDownItems.Insert(m_menuFile.DropDownItems.Count - 2, outputCommand);


            // recognition
            AddCommands(m_menuDocument, operationDocumentHandler, null,
                enumTypeTable, EManualOperationType.Recognition);
        }

        /// <summary>
        ///     Adds the commands.
        /// </summary>
        /// <param name="menuCommand">The menu command.</param>
        /// <param name="updateHandler">The update handler.</param>
        /// <param name="strip">The strip.</param>
        /// <param name="typeTable">The type table.</param>
        /// <param name="type">The type.</param>
        private void AddCommands(ToolStripMenuItem menuCommand, EventHandler updateHandler, ToolStrip strip,
            Hashtable typeTable, EManualOperationType type) {
            // A type with no registered operations adds nothing, not even a separator.
            if (!typeTable.ContainsKey(type))
                return;

            // sort
            ArrayList recList = typeTable[type] as ArrayList;
            if (recList == null) {
                Trace.WriteLine("StateBrowseDocuments.AddCommands_NullReferenceError: x1 variable value is null.",
                    "2.LOGSEV");
                return;
            }

            IManualOperation[] ops = new IManualOperation[recList.Count];
            for (int i = 0; i < recList.Count; i++)
                ops[i] = recList[i] as IManualOperation;
            // Commands are sorted with ManualOpsComparer, so menu and toolbar order do not depend
            // on the order the core returned them.
            Array.Sort(ops, new ManualOpsComparer());

            // A separator sets this group apart from items already in the menu. An empty menu gets
            // none.
            if (menuCommand.DropDownItems.Count > 0)
                menuCommand.DropDownItems.Add(new ToolStripSeparator());

            // A strip gets a separator before the new buttons unless it is empty or holds only a
            // single label.
            if (strip != null && strip.Items.Count != 0) {
                if (strip.Items.Count > 1 ||
                    typeof(ToolStripLabel) != strip.Items[0].GetType())
                    strip.Items.Add(new ToolStripSeparator());
            }

            foreach (IManualOperation manualOp in ops) {
                string uid = manualOp.UID;
                Image icon16 = IconLoader.GetCachedIcon(uid, manualOp.Icon);

                string opName = manualOp.Name;

                ToolStripMenuItem command = new ToolStripMenuItem(opName);
                command.Click += m_menuOperation_Click;
                // Handlers are detached when the item is disposed, so the item does not keep
                // references to this state.
                command.Disposed += delegate { command.Click -= m_menuOperation_Click; };
                command.ToolTipText = manualOp.Description;
                command.Tag = manualOp;
                command.Image = icon16;
                // The operation's shortcut value is used directly as a Keys combination.
                command.ShortcutKeys = (Keys)manualOp.Shortcut;
                command.MouseLeave += m_menu_DeSelected;
                command.Disposed += delegate { command.MouseLeave -= m_menu_DeSelected; };
                menuCommand.DropDownItems.Add(command);
                // Only operations with a small icon get a toolbar button. Icon-less operations are
                // menu-only.
                if (strip != null && icon16 != null) {
                    ToolStripButtonTwoImages tsButton = new ToolStripButtonTwoImages(uid, opName,
                        manualOp.Description, icon16, IconLoader.GetCachedLargeIcon(uid, manualOp.Icon));
                    tsButton.Command = manualOp;
                    tsButton.Click += toolStripItemClick;
                    tsButton.Disposed += delegate { tsButton.Click -= toolStripItemClick; };
                    strip.Items.Add(tsButton);
                }

                // Each command is registered for keyboard customization under its UID and grouped
                // by the parent menu's text.
                KeyboardCustomizer.AddItem(menuCommand.Text, command, uid);
            }
        }

        /// <summary>
        ///     Checks if ManualOperation is allowed during Scanning session.
        ///     Only limited Operations are allowed during Scanning.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>Operation Allowed yes/no.</returns>
        private bool ManualOperationAllowed(IManualOperation command) {
            EManualOperationType opType = command.Type;

            // When no background scan is running, every operation is allowed. The rest of this
            // method only narrows the set during a scan.
            if (!isBackGroundScanning) {
                return true;
            }

            // Page-level image operations are always allowed during a scan.
            if (opType == EManualOperationType.PageColorDepth ||
                opType == EManualOperationType.PageMarker ||
                opType == EManualOperationType.PageImageFilter ||
                opType == EManualOperationType.PageRotation)
                return true;

            if (isBackGroundScanning && opType == EManualOperationType.DocumentManipulator) {
                // Only these document manipulators are allowed during a scan. They are matched by
                // their exact UID strings, so a renamed UID is rejected.
                switch (command.UID) {
                    case "AGG_MN7 - ChangeIndex":
                    case "AGG_MN9 - MoveToBatch":
                    case "AGG_MN10 - MoveToFolder":
                    case "AGG_MN6 - MoveToGroup":
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Menu eventhandler; starts execution of given operation on given items.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuOperation_Click(object sender, EventArgs e) {
            ToolStripMenuItem menu = (ToolStripMenuItem)sender;
            IManualOperation op = menu.Tag as IManualOperation;
            if (op != null) {
                Trace.WriteLine("m_menuOperation_Click: " + op.Name, "7.LOGSEV");

                if (ManualOperationAllowed(op))
                    ExecuteManualOperation(m_selection, op);
            }
            else {
                Trace.WriteLine("StateBrowseDocuments.m_menuOperation_Click_NullReferenceError: op value is null.",
                    "2.LOGSEV");
            }
        }

        /// <summary>
        ///     Menu eventhandler; exit the application.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuFileExit_Click(object sender, EventArgs e) {
            Trace.WriteLine("Received application shutdown request.", "7.LOGSEV");
            m_stateManager.ExitApplication();
        }

        /// <summary>
        ///     Requests the application shutdown.
        /// </summary>
        private void RequestApplicationShutdown() {
            Trace.WriteLine("Received application shutdown request.", "7.LOGSEV");
            m_stateManager.ExitApplication();
        }

        #region Toolbar

        /// <summary>
        ///     Loads the toolbar state.
        /// </summary>
        private void LoadToolbarState() {
            IConfigNode stateNode = m_globals.MachineConfig.GetSubNode("BrowseState");

            string layout = null;
            // A missing saved layout leaves layout null, and LoadState then works from the
            // embedded default state.
            try {
                layout = stateNode.GetString(rebarStateId);
            }
            catch (MissingValueException) {
            }

            string defaultState = null;
            using (Stream stream =
                   GetType().Assembly.GetManifestResourceStream("Nordaza.Scan.App.DefaultToolbarState.xml")) {
                StreamReader reader = new StreamReader(stream);
                try {
                    defaultState = reader.ReadToEnd();
                }
                finally {
                    reader.Close();
                }
            }

            // These IDs must match the ones used in Save, or saved positions would not be found on
            // load.
            Dictionary<string, ToolStrip> allToolStrips = new Dictionary<string, ToolStrip>();
            allToolStrips.Add(rebarBandMainId, toolStripMain);
            allToolStrips.Add(rebarBandGlobalId, toolStripGlobal);
            allToolStrips.Add(rebarBandPageId, toolStripPage);
            allToolStrips.Add(rebarBandDocumentId, toolStripDocument);
            allToolStrips.Add(rebarBandNavigationId, toolStripNavigation);

            ToolStrips.LoadState(defaultState, layout, allToolStrips, toolStripContainer1);
            ToolStrips.toolStripsDockLeft(toolStripContainer1);
            // If no LockGUI value is stored, the current m_lockGUI is kept.
            try {
                m_lockGUI = stateNode.GetBool("LockGUI");
            }
            catch (MissingValueException) {
                Trace.WriteLine("Clients.ConfigManager.MissingValueException");
            }
        }

        /// <summary>
        ///     Saves the current machine configuration
        /// </summary>
        public override void Save() {
            ViewManager.Default.SaveView(m_view, m_viewConfig);

            IConfigNode stateNode = m_globals.MachineConfig.GetSubNode("BrowseState");

            Dictionary<ToolStrip, string> stripsAndId = new Dictionary<ToolStrip, string>();
            stripsAndId.Add(toolStripMain, rebarBandMainId);
            stripsAndId.Add(toolStripGlobal, rebarBandGlobalId);
            stripsAndId.Add(toolStripPage, rebarBandPageId);
            stripsAndId.Add(toolStripDocument, rebarBandDocumentId);
            stripsAndId.Add(toolStripNavigation, rebarBandNavigationId);

            // The layout is saved under the same key LoadToolbarState reads.
            stateNode.SetString(rebarStateId, ToolStrips.SaveState(toolStripContainer1, stripsAndId));

            stateNode.SetBool("LockGUI", m_lockGUI);
        }

        #endregion

        #region Properties

        /// <summary>
        ///     CanExit
        /// </summary>
        public override bool CanExit {
            get {
                // While a background scan is running, closing is refused, and the progress form is
                // asked to stop the scan so a later close can succeed.
                if (isBackGroundScanning) {
                    if (m_inputProgressForm != null)
                        m_inputProgressForm.buttonStop_Click(null, null);

                    Trace.WriteLine("ClosingDenied - background scanning in progress", "4.LOGSEV");
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        ///     Gets the selection.
        /// </summary>
        public IDocumentSelection Selection {
            get => m_selection;
        }

        #endregion

        /// <summary>
        ///     Main method for the execution of manual operations
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <param name="op">The manual operation.</param>
        internal void ExecuteManualOperation(IDocumentSelection selection, IManualOperation op) {
            Trace.WriteLine("ExecuteManualOperation START", "7.LOGSEV");

            // An empty selection does nothing: it is not configured, executed or logged further.
            if (selection.Count == 0)
                return;

            // Export and send are refused when any selected page carries color data. The message
            // shows a one-based document number, so doc.Index 0 is reported as "1".
            if (op.UID == "AGG_O1 - Export" || op.UID == "AGG_O2 - Send") {
                if (SelectionIncludesDualstream(ref selection, out int docIndex)) {
                    string message;
                    if (op.UID == "AGG_O1 - Export") {
                        message =
                            string.Format(StringTable.UnsupportedExport, (docIndex + 1).ToString());
                    }
                    else {
                        message =
                            string.Format(StringTable.UnsupportedSend, (docIndex + 1).ToString());
                    }

                    MessageBox.Show(this, message, Caption.EnterpriseScan, MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    return;
                }
            }

            if (op.Configure(Handle, selection)) {
                // A marker operation on a selection of exactly one page runs directly on this
                // thread. Every other operation is pushed as its own state, which carries a
                // snapshot of the window.
                if (op.Type == EManualOperationType.PageMarker && 1 == m_selection.TotalPageCount) {
                    Trace.WriteLine("Single Image Excecute Manual MARKER Operation START", "7.LOGSEV");
                    op.Execute(Handle, selection, new StateGUIManualOperation(false));
                    Trace.WriteLine("Single Image Excecute Manual MARKER Operation END", "7.LOGSEV");

                } else {
                    // workaround. Since menu does not get disabled while a manual operation is running, we did
                    // this (clean) work around. The call to execute blocks, but the main ui thread redraws the window. due
                    // to the push event, the thread sees a state change and stops the ui refresh. So redraw
                    // the complete windows to get a clean screen without error display.
                    m_stateManager.EnableMenuAndKeyboard(false);
                    // Menu, keyboard and the top toolbar panel are turned off and the window is
                    // redrawn before the state is pushed. Otherwise commands could be started
                    // again while the operation runs, and a stale partial paint would be captured
                    // in GetWindowAsImage.
                    toolStripContainer1.TopToolStripPanel.Enabled = false;
                    Refresh();

                    m_stateManager.PushState(typeof(StateGUIManualOperation),
                        GetWindowAsImage(), m_globals, m_stateManager, selection, m_selection, op);

                    Trace.WriteLine("Excecute Manual Operation END", "7.LOGSEV");
                }
            }

            // While background scanning is running, this clears the flag that pauses automatic
            // selection of the last page, so selection follows incoming pages again after the
            // operation.
            if (selection.PersistentStock != null &&
                m_selection.PersistentStock.BackGroundScanning) {
                m_selection.PersistentStock.PauseLastPageSelection = false;
            }
        }

        /// <summary>
        ///     Returns true if any of the selected documents contains mixed color data.
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="docIndex"></param>
        /// <returns></returns>
        private bool SelectionIncludesDualstream(ref IDocumentSelection selection, out int docIndex) {
            docIndex = -1;
            // The stock is read-locked while pages are enumerated, so the documents cannot change
            // during the check.
            using (new StockReadLock(m_globals.PersistentStock)) {
                foreach (IDocument doc in selection) {
                    IPageSelection pageSelection = selection.GetPageSelection(doc);
                    foreach (IPage page in pageSelection) {
                        if (page.Image.ColorDataAvailable) {
                            docIndex = doc.Index;
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        ///     Menu eventhandler; undo last change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuEditUndo_Click(object sender, EventArgs e) {
            IUndoable undoable = m_globals.PersistentStock as IUndoable;
            if (undoable != null && undoable.CanUndo) {
                // Undo changes the stock, so it runs under a write lock. The selection is told
                // about the change afterwards so it can adjust to pages that moved or disappeared.
                using (new StockWriteLock(m_globals.PersistentStock)) {
                    undoable.Undo();
                }

                m_selection.UndoRedoChanged();
            }

            // The toolbar buttons are refreshed even when nothing was undone.
            UpdateToolBarButtons(m_selection);
        }

        /// <summary>
        ///     Enables or disables the "undo edit" menu item according to the current status.
        /// </summary>
        private void UpdateMenuEditUndo() {
            IUndoable undoable = null;
            if (m_globals != null)
                undoable = m_globals.PersistentStock as IUndoable;

            SetToolStripItemEnable(m_menuEditUndo, undoable != null && undoable.CanUndo);
            // The toolbar Undo button copies the menu item's state, so it must be updated after
            // the menu item.
            SetToolStripItemEnable(toolStripMain.Items["Undo"], m_menuEditUndo.Enabled);
        }

        /// <summary>
        ///     Menu eventhandler; redo last change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuEditRedo_Click(object sender, EventArgs e) {
            IUndoable undoable = m_globals.PersistentStock as IUndoable;
            if (undoable != null && undoable.CanRedo) {
                // Redo takes the same write lock and sends the same selection notification as
                // undo.
                using (new StockWriteLock(m_globals.PersistentStock)) {
                    undoable.Redo();
                }

                m_selection.UndoRedoChanged();
            }

            UpdateToolBarButtons(m_selection);
        }

        /// <summary>
        ///     Enables or disables the "redo edit" menu item according to the current status.
        /// </summary>
        private void UpdateMenuEditRedo() {
            IUndoable undoable = null;
            if (m_globals != null)
                undoable = m_globals.PersistentStock as IUndoable;

            SetToolStripItemEnable(m_menuEditRedo, undoable != null && undoable.CanRedo);
        }

        /// <summary>
        ///     Menu eventhandler; saves the current view layout to a file.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuViewSaveLayout_Click(object sender, EventArgs e) {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = "layout";
            dialog.AddExtension = true;
            dialog.CheckFileExists = false;
            // The layout file is written only when the dialog is confirmed. The file does not need
            // to exist beforehand.
            if (dialog.ShowDialog(this) == DialogResult.OK) {
                FileConfigNode node = new FileConfigNode();
                ViewManager.Default.SaveView(m_view, node);
                node.Save(dialog.FileName);
            }
        }

        /// <summary>
        ///     menu eventhandler; resets layout
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuViewResetLayout_Click(object sender, EventArgs e) {
            // The default configuration must be loaded before the view is rebuilt from it.
            LoadDefaultViewConfig();
            ReCreateView();
        }

        /// <summary>
        ///     Menu eventhandler; toggles view of Maintool.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuViewMainToolbar_Click(object sender, EventArgs e) {
            ToggleToolbar(toolStripMain);
            m_menuViewMainToolbar.Checked = toolStripMain.Visible;
        }

        /// <summary>
        ///     Menu eventhandler; toggles view of Pagetool.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuViewPageToolbar_Click(object sender, EventArgs e) {
            ToggleToolbar(toolStripPage);
            m_menuViewPageToolbar.Checked = toolStripPage.Visible;
        }

        /// <summary>
        ///     Menu eventhandler; toggles view of DocumentToolbar.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuViewDocumentToolbar_Click(object sender, EventArgs e) {
            ToggleToolbar(toolStripDocument);
            m_menuViewDocumentToolbar.Checked = toolStripDocument.Visible;
        }

        /// <summary>
        ///     Menu eventhandler; toggles view of ApplicationToolbar .
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuViewApplicationToolbar_Click(object sender, EventArgs e) {
            ToggleToolbar(toolStripGlobal);
            m_menuViewApplicationToolbar.Checked = toolStripGlobal.Visible;
        }

        /// <summary>
        ///     Menu eventhandler; toggles view of NavBar.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuViewNavigationToolbar_Click(object sender, EventArgs e) {
            ToggleToolbar(toolStripNavigation);
            m_menuViewNavigationToolbar.Checked = toolStripNavigation.Visible;
        }

        /// <summary>
        ///     Toggles view of toolstrips on or off
        /// </summary>
        /// <param name="strip">The strip.</param>
        private void ToggleToolbar(ToolStrip strip) {
            if (!strip.Visible) {
                // The row order is captured before the strip becomes visible and is then restored.
                // This puts the reappearing strip back in its row position instead of wherever
                // showing it would place it.
                List<ToolStrips.ToolStripPlusXLocation> stripsList =
                    ToolStrips.GetSortedRowStrips(toolStripContainer1);
                strip.Visible = true;
                ToolStrips.SetSortedRowStrips(toolStripContainer1, stripsList);
            }
            else
                strip.Visible = false;

            // The strips are packed to the left after every toggle, so no gap is left where a
            // strip was hidden.
            ToolStrips.toolStripsDockLeft(toolStripContainer1);
        }

        /// <summary>
        ///     Update state of Maintoolbar according to data
        /// </summary>
        private void UpdateMenuViewMainToolbar() {
            m_menuViewMainToolbar.Checked = toolStripMain.Visible;
        }

        /// <summary>
        ///     Update state of Pagetoolbar according to data
        /// </summary>
        private void UpdateMenuViewPageToolbar() {
            m_menuViewPageToolbar.Checked = toolStripPage.Visible;
        }

        /// <summary>
        ///     Update state of Documenttoolbar according to data
        /// </summary>
        private void UpdateMenuViewDocumentToolbar() {
            m_menuViewDocumentToolbar.Checked = toolStripDocument.Visible;
        }

        /// <summary>
        ///     Update state of Appliactiontoolbar according to data
        /// </summary>
        private void UpdateMenuViewApplicationToolbar() {
            m_menuViewApplicationToolbar.Checked = toolStripGlobal.Visible;
        }

        /// <summary>
        ///     Update state of Navbar according to data
        /// </summary>
        private void UpdateMenuViewNavigationToolbar() {
            m_menuViewNavigationToolbar.Checked = toolStripNavigation.Visible;
        }

        /// <summary>
        ///     Disables the menu if the specified flag is true.
        /// </summary>
        /// <param name="isScanning">if set to <c>true</c> [is scanning].</param>
        private void SetMenuStateForScanning(bool isScanning) {
            AllowPaste = !isScanning;

            IViewWindow currentView = m_view as IViewWindow;

            // The menu and toolbar may only be changed on the thread that owns them. A call from
            // another thread is marshalled through Invoke and then runs the first branch.
            if (!m_menu.InvokeRequired) {
                m_stateManager.EnableMenu((!isScanning));
                m_menu.Enabled = !isScanning;
                toolStripContainer1.TopToolStripPanel.Enabled = !isScanning;
                // This flag is what ManualOperationAllowed and CanExit read, so it switches
                // together with the menu state.
                isBackGroundScanning = isScanning;

                if (currentView != null) {
                    // During a scan, the context menus are replaced with the reduced scanning sets
                    // and hierarchy operations are turned off.
                    if (isScanning) {
                        // Set custom page and document menus.
                        currentView.PageOperations = CreatePageOperationsForScanning;
                        currentView.DocumentOperations = CreateDocumentOperationsForScanning;
                        currentView.DocumentHierarchyOperations = false;
                        KeyboardCustomizer.SetEnabled(false);
                    }
                    else {
                        // Restore default menus.
                        currentView.PageOperations = CreatePageOperations;
                        currentView.DocumentOperations = CreateDocumentOperations;
                        currentView.DocumentHierarchyOperations = true;
                        KeyboardCustomizer.SetEnabled(true);
                        UpdateToolBarButtons(m_selection);
                    }
                }
                else {
                    Trace.WriteLine(
                        "StateBrowseDocuments.SetMenuStateForScanning_NullReferenceError: m_view is not of View.IViewWindow type.");
                }
            }
            else {
                if (currentView != null) {
                    // Hierarchy operations are turned back on here before the marshalled call sets
                    // the final state.
                    currentView.DocumentHierarchyOperations = true;

                    SetMenuStateForScanningCallback setMenuStateForScanningDelegate =
                        SetMenuStateForScanning;
                    m_menu.Invoke(setMenuStateForScanningDelegate, isScanning);
                }
                else {
                    Trace.WriteLine(
                        "StateBrowseDocuments.SetMenuStateForScanning_NullReferenceError: m_view is not of View.IViewWindow type.");
                }
            }
        }

        #region Clipboard

        /// <summary>
        ///     Allow paste operation
        /// </summary>
        private bool AllowPaste {
            get => m_pasteAllowed;
            set => m_pasteAllowed = value;
        }

        #endregion

        #region Processing

        /// <summary>
        ///     Menu eventhandler; Executes scan from given input module.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuFileScan_Click(object sender, EventArgs e) {
            // A toolbar button sends a mouse-leave message to its strip first, so the button does
            // not stay drawn as hovered while the scan takes over the window. Menu items skip
            // this.
            if (typeof (ToolStripButtonTwoImages) == sender.GetType()) {
                ToolStripButton btn = sender as ToolStripButton;
                SendMessage(btn.GetCurrentParent().Handle, WM_MOUSELEAVE, 0, 0);
                Trace.WriteLine("m_menuFileScan_Click: SendMessage WM_MOUSELEAVE", "7.LOGSEV");
            }

            DoScan(EInputMode.InputClassic);
        }

        private void m_menuFileConfigureScanner_Click(object sender, EventArgs e) {
            // The scan starts only when the configuration dialog returns All.
            if (m_profile.ConfigureScanner(Handle) == ConfigureScannerAction.All)
                m_menuFileScan_Click(sender, e);
        }

        /// <summary>
        ///     Records the page count of every existing document under a read lock before an
        ///     input starts, so that Finished can tell the pages added later apart.
        /// </summary>
        private void RecordOldDocs() {
            using (new StockReadLock(m_globals.PersistentStock)) {
                foreach (IDocument doc in m_globals.PersistentStock.Stock.Documents) {
                    m_oldDocs.Add(doc, doc.PageCount);
                }
            }
        }

        /// <summary>
        ///     Executes a scan from the current input module.
        ///     The scan results will be inserted into the document stock.
        ///     Creates and initializes a new progress dialog useing a thread.
        /// </summary>
        /// <param name="eMode">The mode.</param>
        private void DoScan(EInputMode eMode) {
            bool background = (eMode != EInputMode.InputClassic);

            // In the progress view, scanning runs alongside a progress form on this screen.
            // Otherwise a dedicated scan or rescan state is pushed, and the menu and keyboard are
            // hidden.
            if (ScanningSettings.ScanningViewType.Progress.Equals(m_globals.ScanningSettings.ScanningView)) {
                // At most one progress form exists at a time, so a second scan request while one
                // is showing does nothing.
                if (m_inputProgressForm == null) {
                    SetMenuStateForScanning(true);
                    m_stateManager.StatusBarScanned = "\t";
                    m_inputProgressForm = new InputProgressForm(m_profile.ScannerName,
                        m_globals.PersistentStock, background);
                    m_inputProgressForm.Show(this);

                    int updateIntervall = m_globals.ScanningSettings.UpdateInterval;
                    // An update interval of 0 blocks document selection changes for the duration
                    // of the scan.
                    if (updateIntervall == 0)
                        m_globals.PersistentStock.AllowDocSelChange = false;

                    // Only a classic scan sets how often the stock notifies about added pages.
                    if (!background)
                        m_globals.PersistentStock.StockChangeNotificationOnAddInterval = updateIntervall;

                    RecordOldDocs();

                    if (!background) {
                        m_profile.ExecuteInput(m_globals.PersistentStock, Handle, this);
                    } else {
                        if (eMode == EInputMode.InputRescan) {
                            Trace.WriteLine("InputRescan (background)", "7.LOGSEV");
                            m_profile.ExecuteSelectedInput(m_selection, Handle, this);
                        }

                        if (eMode == EInputMode.InputInsert) {
                            Trace.WriteLine("InputInsert (background)", "7.LOGSEV");
                            int insertPosition = 0;
                            using (new StockReadLock(m_globals.PersistentStock)) {
                                // Inserted pages go to the position of the first selected page in
                                // the first selected document. For example, if page 3 of that
                                // document is selected first, the value is its zero-based index,
                                // 2.
                                insertPosition =
                                    m_selection[0].PageIndexOf(
                                        m_selection.GetPageSelection(m_selection[0])[0]);
                            }

                            m_profile.ExecuteInputInsert(m_globals.PersistentStock,
                                m_selection[0], Handle, this, insertPosition);
                        }
                    }
                }
            }
            else {
                StateGUI topState = m_stateManager.TopState;
                if (background) {
                    // scan in background
                    m_newSelection = null;
                    if (eMode == EInputMode.InputRescan) {
                        Trace.WriteLine("InputRescan (foreground)", "7.LOGSEV");
                    }

                    if (eMode == EInputMode.InputInsert) {
                        Trace.WriteLine("InputInsert (foreground)", "7.LOGSEV");
                    }

                    // only push rescan state or normal scan state to state stack
                    if (topState == null || (topState as StateGUIRescan) == null) {
                        m_stateManager.PushState(typeof(StateGUIRescan),
                            m_globals, m_stateManager, m_profile, m_selection, m_oldSelection, eMode);
                    }
                } else {
                    // prevent another push of scan state to state stack
                    // if user occasionally pressed the toolbar shortcut more than once.
                    if (topState == null || (topState as StateGUIScan) == null) {
                        m_stateManager.PushState(typeof(StateGUIScan),
                            m_globals, m_stateManager, m_profile, m_selection);
                    }
                }

                m_stateManager.VisibleMenu(false);
                KeyboardCustomizer.SetEnabled(false);

                if (m_indexing != null) {
                    m_indexing.HideAllErrors();
                }
            }
        }

        /// <summary>
        ///     Menu eventhandler;
        ///     Executes scan from given input module and inserts the new scan results after the scans
        ///     the user has previously selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuFileRescan_Click(object sender, EventArgs e) {
            m_oldSelection = null;
            m_newSelection = null;
            // The profile is in rescan mode only while the scanner is configured and the scan is
            // started. The flag is reset afterwards whatever the dialog returned.
            m_profile.Rescan = true;
            ConfigureScannerAction action = m_profile.ConfigureScanner(Handle);
            // Either a full configuration or a settings-only confirmation starts the rescan. Any
            // other result cancels it.
            if (action == ConfigureScannerAction.All || action == ConfigureScannerAction.ScanSettingsOnly) {
                IsReScan = true;
                DoScan(EInputMode.InputRescan);
            }

            m_profile.Rescan = false;
        }

        /// <summary>
        ///     Menu eventhandler;
        ///     Executes scan from given input module and inserts the new scan results before the scans
        ///     the user has previously selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuFileRescanInsert_Click(object sender, EventArgs e) {
            // The old selection is cleared and then inverted, which leaves it holding everything
            // in the stock. The new scan results are placed relative to it.
            m_oldSelection = new DocumentSelection(m_globals.PersistentStock);
            m_newSelection = new DocumentSelection(m_globals.PersistentStock);
            m_oldSelection.Clear();

            // inverts the selection:
            // the scan results are inserted from top at the currently selected position
            SelectionOperation.InvertSelection(m_oldSelection);
            IsReScan = true;
            DoScan(EInputMode.InputInsert);
        }

        #endregion

        #region Print

        /// <summary>
        ///     Menu eventhandler; executes printing on selected pages/documents.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuFilePrint_Click(object sender, EventArgs e) {
            if (CreatePrintObject())
                m_printOperation.Print();
        }

        /// <summary>
        ///     Menu eventhandler; shows the printconfiguration.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void m_menuFilePrintSetup_Click(object sender, EventArgs e) {
            if (CreatePrintObject()) {
                m_prnConfigDlg.ShowDialog();
            }
        }

        /// <summary>
        ///     Creates the print object if it does not exist.
        /// </summary>
        /// <returns>true if print object is successfully created.</returns>
        private bool CreatePrintObject() {
            // A missing or invalid print operation is rebuilt on each request. If the rebuilt one
            // is still invalid, the user is told there is no printer and nothing prints.
            if (m_printOperation == null || !m_printOperation.IsValid) {
                m_printOperation = new PrintOperation(m_globals);
                if (!m_printOperation.IsValid) {
                    Trace.WriteLine("Printer not configured", "3.LOGSEV");
                    MessageBox.Show(this, StringTable.NoPrinter, Caption.EnterpriseScan, MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return false;
                }
            }

            // The configuration dialog is created only once and keeps the print operation it was
            // given.
            if (m_prnConfigDlg == null) {
                m_prnConfigDlg = new PrintConfigForm(m_printOperation,
                    m_globals.PrintConfigurationSettings);
            }

            // The current selection is assigned on every call, so printing always uses what is
            // selected now.
            m_printOperation.Selection = m_selection;
            return true;
        }

        /// <summary>
        ///     Returns true if the stock does not contain any document.
        /// </summary>
        /// <returns></returns>
        private bool StockIsEmpty() {
            using (new StockReadLock(m_globals.PersistentStock)) {
                // A document count of zero or less counts as empty. The count is read under a read
                // lock.
                return m_globals.PersistentStock.Stock.DocumentCount <= 0;
            }
        }

        /// <summary>
        ///     Returns true if the selection does not contain any document.
        /// </summary>
        /// <returns></returns>
        private bool SelectionIsEmpty() {
            return m_selection.Count <= 0;
        }

        #endregion
    } // StateBrowseDocuments
} // Nordaza.Scan.App
