/*
 * Handles the Edit, View, Navigation and Zoom menus, keyboard shortcuts, clipboard copy and paste,
 * and drag-and-drop import for the document browsing state. Copy turns the selected pages into a
 * PageSerializationHelper array on the clipboard and stops if the page file shrinks too far. Paste
 * either rebuilds pages from that array and moves them into place as one MoveCommand under a write
 * lock, or sends bitmap clipboard data through the import profile's drag-and-drop input. Paste,
 * drop and the IManualOperationCallback members share m_dropDoc, m_dragndrop, m_dndFilecount and
 * m_dropPageIndex. Canceled counts up while an import runs, and Finished closes the progress form,
 * which triggers setSelection, then counts quality markers on pages added since RecordOldDocs.
 * Navigation and zoom items pass their command to KeyboardHandler.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Diagnostics;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.View;

using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.Indexing;

namespace Nordaza.Scan.App
	{
    public partial class StateBrowseDocuments : StateGUI, IManualOperationCallback
        {
        #region Menu: Edit
		/// <summary>
		/// Copies the selected pages through CopyToClipboard. Any exception is logged and shown as
		/// the copy-failed message box, including the OutOfMemoryException that CopyToClipboard
		/// raises itself. The wait cursor is reset in finally either way.
		/// </summary>
		private void m_menuEditCopy_Click(object sender, EventArgs e)
			{
			// While the selection's stock is scanning in the background the copy is ignored. When
			// m_selection is null this check is skipped and the copy is attempted.
			if (m_selection != null && m_selection.PersistentStock.BackGroundScanning)
				{
                return;
				}
			try
                {
                Cursor.Current = Cursors.WaitCursor;

                CopyToClipboard();
				}
			catch (Exception ex)
				{
                Trace.WriteLine(ex.Message + System.Environment.NewLine + ex.StackTrace, LOGSEV.Error);
                MessageBox.Show(this, StringTable.CopyPagesFailed, Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.GC.Collect(); // hopefully free some memory in case of an OutOfMemoryException
				}
            finally
                {
                Cursor.Current = Cursors.Default;
                }
            // This is outside the try block, so the toolbar is refreshed after both a successful
            // and a failed copy.
            UpdateToolBarButtons(m_selection);
			}

        /// <summary>
        /// Get the page file currently available on the system
        /// </summary>
        /// <returns>The available page file in kBs</returns>
        private long GetCurrentAvailablePageFile()
            {
            MemoryStatusEx statInfo = new MemoryStatusEx();
            // GlobalMemoryStatusEx requires the structure's length field to hold its marshalled
            // size before the call fills in the other fields.
            statInfo.Length = Marshal.SizeOf(typeof(MemoryStatusEx));
            GlobalMemoryStatusEx(ref statInfo);

            return statInfo.AvailPageFile;
            }

        /// <summary>
        /// Checks whether
        ///    current/initial &lt;= 2/3
        /// </summary>
        /// <param name="initialAvailable">The available page file on program start</param>
        /// <returns>Well, see above!</returns>
        private bool EnoughMemAvailableForCopy(long initialAvailable)
            {
            bool enough = true;
            // Integer form of the two-thirds test. Example: initial 900000 and current 600000
            // gives 1800000 <= 1800000, so exactly two thirds left already counts as not enough,
            // while current 600001 passes. With an initial value of zero nothing is divided, and
            // the test fails only when current is zero or below.
            long currentAvailable = GetCurrentAvailablePageFile();

            // current/initial &lt;= 2/3  <=>  3*current &lt;= 2*initial
            if (3 * currentAvailable <= 2 * initialAvailable)
                {
                // These values are logged only on the failing path, so the trace shows how far the
                // page file dropped from the baseline.
                Trace.WriteLine("initialAvailable: " + initialAvailable.ToString());
                Trace.WriteLine("currentAvailable: " + currentAvailable.ToString());
                Trace.WriteLine("Ratio: " + ((Double)currentAvailable / (Double)initialAvailable).ToString());
                enough = false;
                }
            return enough;
            }

        /// <summary>
        /// Copies the currently selected pages their image data and attributes to the clipboard in the internal XML format
        /// </summary>
        private void CopyToClipboard()
            {
            ArrayList pages = new ArrayList();  
                                                // PageSelection does not work here since we need pages in ORIGINAL order,
                                                // but 'PageSelection' sorts the IEnumerator output by position in the document
                                                // so we cannot get the pages in the original order
            DataObject dataObject = new DataObject();

            // Try to free as much virtual memory as possible
            GC.Collect();
            // The baseline is taken right after a collection, and every later check compares
            // against it. The guard therefore measures how much page file the copy itself
            // consumes.
            long initialPageFile = GetCurrentAvailablePageFile();
            
            // loop over all pages
            foreach (IDocument doc in m_selection)
                {
                // Pages are taken document by document, in the order the page selection yields
                // them. Paste later reads back each helper's Image, RawBytes, Attributes and
                // Bookmarks.
                foreach (IPage page in m_selection.GetPageSelection(doc))
                    {
                    // page stuff
                    PageSerializationHelper psh = new PageSerializationHelper(m_selection.PersistentStock, page);
                    // The check runs after every page. The copy aborts at the first page that
                    // leaves two thirds of the baseline or less, unless the extra collection below
                    // frees enough.
                    pages.Add(psh);

                    // Memory-Guesser
                    // Check if enough memory available
                    if (!EnoughMemAvailableForCopy(initialPageFile))
                        {
                        // clean output
                        Trace.WriteLine(MemoryInfo.GetInfo(), LOGSEV.Debug);
                        Trace.WriteLine(MemoryInfo.GetManagedInfo(), LOGSEV.Debug);

                        // if not do another GC.Collect()
                        GC.Collect();

                        // check again
                        if (!EnoughMemAvailableForCopy(initialPageFile))
                            {
                            // maybe we're still fine, but it's comming close
                            Trace.WriteLine("Memory load is too high to proceed", LOGSEV.Error);

                            // Ends the whole copy; m_menuEditCopy_Click catches this and shows the
                            // failure message. Clipboard data already set for earlier documents in
                            // this loop stays in place.
                            throw new OutOfMemoryException("Memory load is too high to proceed");
                            }
                        }
                    }

                // write current pages to clipboard
                if (pages.Count != 0)
                    {
                    // This runs once per document. Because pages is never cleared, each pass
                    // replaces the clipboard with every page collected so far. Example: two
                    // documents with 2 and 3 selected pages first set 2 entries, then 5. The data
                    // is stored under the array type, which is the format paste asks for first.
                    dataObject.SetData(pages.ToArray(typeof(PageSerializationHelper)));

                    // The first collected page's image is also offered as a standard bitmap, so
                    // other applications can paste a picture.
                    dataObject.SetData(DataFormats.Bitmap, (pages[0] as PageSerializationHelper).Image);

                    Clipboard.SetDataObject(dataObject);
                    }
                }
            }

        /// <summary>
        /// Pastes either pages copied by CopyToClipboard or bitmap data from other programs. It has
        /// the same background-scanning guard and error handling as copy.
        /// </summary>
        private void m_menuEditPaste_Click(object sender, EventArgs e)
            {
			if (m_selection != null && m_selection.PersistentStock.BackGroundScanning)
				{
                return;
				}
			try
                {
                // When AllowPaste is false the method returns from inside try. Finally still
                // resets the cursor, but the toolbar update at the end is skipped.
                if (!AllowPaste)
                    {
                    Trace.WriteLine("Paste operation not allowed.", LOGSEV.Debug);

                    return;
                    }

                Cursor.Current = Cursors.WaitCursor;

                // check for internal xml pages to paste
                PageSerializationHelper[] pages = Clipboard.GetDataObject().GetData(typeof(PageSerializationHelper[])) as PageSerializationHelper[];
                // If the clipboard holds no internal page array, the paste falls back to
                // device-independent bitmap data and imports it the same way as dropped files.
                if (pages == null)
                    { // internal pages to paste could not be found... 

                    // ...try to find files/images to paste
                    object o = Clipboard.GetData(DataFormats.Dib);
                    if (o != null)
                        {
                        // Paste files in DIB Format in clipboard
                        m_dropDoc = m_selection.FocusedDocument;

                        // Index 0 is used when no document has focus. Example: with focus on the
                        // third page (index 2), imported pages start at index 3.
                        int drop_target_index = 0;
                        using (new StockReadLock(m_selection.PersistentStock))
                            {
                            // Imported pages go directly after the focused page; without a
                            // focused document the input makes a new one.
                            if (m_dropDoc != null)
                                drop_target_index = m_dropDoc.PageIndexOf(m_selection.FocusedPage) + 1;
                            }

                        // These fields are shared with the drag-and-drop path. Canceled increments
                        // m_dndFilecount while m_dragndrop is set, and CloseInputProgressForm then
                        // calls setSelection, which selects m_dndFilecount pages starting at
                        // m_dropPageIndex.
                        m_dragndrop = true;
                        m_dndFilecount = 0;
                        m_dropPageIndex = drop_target_index;
                        IProfileInfo ip = m_globals.ProcessingCore.GetProfileInfo(ProcessingCore.ImportProfileUID);
                        if (m_dropDoc == null)
                            {
                            m_dropDoc = m_selection.FocusedDocument;
                            }
                        // Finished compares current page counts against the m_oldDocs recorded
                        // here, so that it counts quality markers only on pages added by this
                        // import.
                        RecordOldDocs();
                        // This form is passed as the callback, so the import reports back through
                        // Progress, Canceled and Finished.
                        ip.ExecuteDragnDropInput(m_globals.PersistentStock, m_dropDoc, Handle, this, Nordaza.Scan.ScanProcessing.ThreadPrio.Normal, drop_target_index);
                        }
                    else
                        {
                        Trace.WriteLine("Paste Failed! empty or unknown format in clipboard.", LOGSEV.Error);
                        }

                    // paste oparation completed
                    return;
                    }

                // for internal pages: get the target page and target doc
                IDocument targetDoc = m_selection.FocusedDocument;
                // Focus is captured before the write lock is taken; targetPage decides the insert
                // position computed below.
                IPage    targetPage = m_selection.FocusedPage;

                // Declared outside the lock so that m_selection is updated only after the write
                // lock has been released.
                MoveCommand cmd = null;
                IDocumentSelection moved = null;
                // The write lock covers creating the document and pages and running the command,
                // so that the paste is one undo step.
                using (new StockWriteLock(m_globals.PersistentStock))
                    {
                    // With no focused document, a new document is appended to the stock and
                    // receives every pasted page.
                    if (targetDoc == null)
                        {
                        // maybe there are documents, but we have no selection.
                        targetDoc = m_selection.Stock.DocumentCreateAndAppend();
                        }
                    
                    // cmd needs a selection as source and a target
                    // as source create a new selection of the pages read from the clipboard
                    DocumentSelection ds = (DocumentSelection) m_selection.Clone();
                    // Cloning m_selection and then clearing it gives an empty selection on the
                    // same stock. It becomes the move source and holds only the newly created
                    // pages.
                    ds.Clear();
                    ds.AddDocument(targetDoc);
                    IPageSelection ps = ds.GetPageSelection(targetDoc);

                    // create the pages in target doc
                    foreach (PageSerializationHelper pso in pages)
                        {
                        // Every page is first appended at the end of the target document; the
                        // MoveCommand later relocates the whole set to the insert position.
                        IPage insertPage = targetDoc.PageCreateAndAppend();
                            
						// Each new page gets a fresh image attribute created by the stock before
						// raw bytes and image data are assigned to it.
						insertPage.Image = m_selection.PersistentStock.CreateObject(typeof(Nordaza.Scan.DocumentModel.AttrImage)) as IAttrImage;

                        // When RawBytes is null only the decoded image below is stored.
                        if (pso.RawBytes != null)
                            {
                            // don't autoconvert to fax format - we want an exact copy
                            insertPage.Image.SetRawBytes(pso.RawBytes);
                            }
                        // IXImage' constructor sets IsModified on page to true, must do this after setting raw bytes!
                        insertPage.Image.Data = new XImaging.XImage(pso.Image);

                        // The serialized attribute blob is restored into a new binary attribute
                        // stored under the ATTRIBUTES key.
                        insertPage["ATTRIBUTES"] = ds.PersistentStock.CreateObject(typeof(AttrBinary)) as IAttrBinary;
                        ((IAttrBinary)insertPage["ATTRIBUTES"]).Data = pso.Attributes;

                        // groups
                        foreach (string s in pso.Bookmarks)
                            { // Add the previously found groups
                            // Group memberships copied with the page, such as the "marker:" groups
                            // used by the marker navigation, are restored by name.
                            insertPage.AddToGroup(s);
                            }

                        // create selection/documentView for Undo/Redo operation
                        ps.AddPage(insertPage);
                        // Focus moves to each new page in turn and ends on the last pasted page.
                        ds.SetFocus(targetDoc, insertPage);
                        }

                    // Create the target...
                    IMoveTarget target = new PageTarget(targetDoc, (targetPage == null) ? 0 : (1 + targetDoc.PageIndexOf(targetPage)));
                    // The target index is 0 when no page has focus, otherwise one past the focused
                    // page. Example: focus on index 1 of a 4-page document gives target 2, so the
                    // pasted pages move from the end to positions 2 onward. Appending does not
                    // change the focused page's index.
                    cmd = new MoveCommand(ds, target);
                    // Process returns the selection of the moved pages, which is copied into
                    // m_selection after the lock is released.
                    moved = cmd.Process();
                    }
                // select the moved pages
                if (cmd != null)
                    {
                    // The UI in Form StateGUI reads from m_selection. So it 
                    // deserves the changed selection from cmd by calling CopyFrom.
                    // the cmd is untouched by all this.
                    m_selection.CopyFrom(moved);
                    }
                }
            catch (Exception ex)
                {
                // Same handling as copy. Pages created before the failure stay in the target
                // document.
                Trace.WriteLine(ex.Message + System.Environment.NewLine + ex.StackTrace, LOGSEV.Error);
                MessageBox.Show(this, StringTable.CopyPagesFailed, Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.GC.Collect(); // hopefully free some memory in case of an OutOfMemoryException
                }
            finally
                {
                Cursor.Current = Cursors.Default;
                }

            UpdateToolBarButtons(m_selection);
            }

        /// <summary>
        /// The paste item is always enabled. The paste handler decides at run time whether the
        /// clipboard holds anything usable.
        /// </summary>
        private void UpdateMenuEditPaste()
            {
            // someone maybe copied something in another application. We can only hope there
            // is something pastable and leave the work to paste. 
            // end user may install some Clipboard spy to find out whats really inside
            SetToolStripItemEnable(m_menuEditPaste, true);
            }

        #region Select marked...
		/// <summary>
		/// Selects every page in every document that belongs to the "marker:" group chosen in the
		/// dialog. If the dialog is cancelled, the selection is unchanged.
		/// </summary>
		private void m_menuEditSelectMarked_Click(object sender, EventArgs e)
            {
            MarkerSelectionForm markerDialog = new MarkerSelectionForm();

            if (markerDialog.ShowDialog(this) == DialogResult.OK)
                {
                string markerType = "marker:" + markerDialog.MarkerType;

                // Build Selection
                ArrayList documents = new ArrayList();

                // The read lock is held only while enumerating; ReplaceSelection runs after it has
                // been released.
                using (new StockReadLock(m_globals.PersistentStock))
                    {
                    foreach (IDocument doc in m_globals.PersistentStock.Stock.Documents)
                        {
                        ArrayList pages = new ArrayList();

                        foreach (IPage page in doc.Pages)
                            {
                            if (page.IsInGroup(markerType))
                                {
                                pages.Add(page);
                                }
                            }
                        // Documents without a matching page are left out of the new selection.
                        // Matching pages keep their document order.
                        if (pages.Count > 0)
                            {
                            documents.Add(new DocWithPages(doc, pages));
                            }
                        }
                    }

                // Set Selection to found pages
                m_selection.ReplaceSelection(documents);
                }
            }
        #endregion

        /// <summary>
        /// Update UI: Sets the checkboxes of the Lock GUI items in the context-
        ///            menu and the toolbar according to our internal flags and
        ///            set the grip style of all toolbars.
        /// </summary>
        private void UpdateLockedStatus()
            {
            // Only toolbars in the top panel get their grip hidden or shown.
            foreach (System.Windows.Forms.ToolStrip ts in toolStripContainer1.TopToolStripPanel.Controls)
                {
                if (m_lockGUI)
                    {
                    ts.GripStyle = ToolStripGripStyle.Hidden;
                    }
                else
                    {
                    ts.GripStyle = ToolStripGripStyle.Visible;
                    }
                }

            // A view that does not implement IViewWindow is left untouched; only the grips and the
            // menu checkbox follow m_lockGUI then.
            IViewWindow viewWindow = m_view as IViewWindow;
            if (viewWindow != null)
                {
                viewWindow.LockGUI = m_lockGUI;
                }

            m_menuViewLockGUI.Checked = m_lockGUI;
            }
        #endregion

        #region Menu: View
		private void m_menuViewLockGUI_Click(object sender, EventArgs e)
            {
            // Toggles the lock and applies it at once to the grips, the view and the checkbox.
            m_lockGUI = !m_lockGUI;

            UpdateLockedStatus();
            }

        private void m_menuViewCustomize_Click(object sender, EventArgs e)
            {
            }
        #endregion

        #region State Suspend/Resume
        /// <summary>
		/// Overrides default suspend method.
		/// </summary>
		public override void Suspend()
            {
            // find active view tab control to remember it
            foreach(Control c in m_view.Controls)
                {
                // Remembers the active tab page so Resume can give it focus again. If several
                // tabbed groups exist, the last one found wins.
                if (c is Crownwood.DotNetMagic.Controls.TabbedGroups) 
                    {
                    Crownwood.DotNetMagic.Controls.TabbedGroups tabbedGroups = c as Crownwood.DotNetMagic.Controls.TabbedGroups;
				    m_ActiveTabPage = tabbedGroups.ActiveTabPage;
                    }
				}
            // The state's form is disabled while it is suspended; Resume enables it again.
            Enabled = false;
            }

        /// <summary>
		/// Overrides default resume method.
		/// </summary>
		public override void Resume()
            {
            Enabled = true;
            // The top toolbars stay disabled while isBackGroundScanning is set.
            toolStripContainer1.TopToolStripPanel.Enabled = !isBackGroundScanning;

            // Restores keyboard focus to the tab page remembered by Suspend, if it and its control
            // still exist.
            if ((m_ActiveTabPage != null) && (m_ActiveTabPage.Control != null))
                m_ActiveTabPage.Control.Focus();

            UpdateUndoButtons();
            UpdateToolBarButtons(m_selection);
            }

        /// <summary>
        /// Index settings can change which toolbar actions are available, so the buttons are
        /// recalculated.
        /// </summary>
        public void IndexSettingsChanged (object sender, EventArgs e)
            {
            UpdateToolBarButtons(m_selection);
            }

        #endregion

        #region Menu: Navigation
		/// <summary>
		/// Each navigation item passes a KeyboardHandler.ScrollCommand together with m_selection to
		/// HandleScrollCommand. Only the command value differs between these handlers.
		/// </summary>
		private void m_menuNavigationPrevPageWrap_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.PageWrapBack, m_selection);
            }

        private void m_menuNavigationNextPageWrap_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.PageWrapForward, m_selection);
            }
        private void m_menuNavigationPrevPage_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.PagePrev, m_selection);
            }
        private void m_menuNavigationNextPage_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.PageNext, m_selection);
            }
        private void m_menuNavigationFirstPage_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.PageFirst, m_selection);
            }
        private void m_menuNavigationLastPage_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.PageLast, m_selection);
            }

        private void m_menuNavigationPrevDoc1StPage_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.DocPrev1stPage, m_selection);
            }
        private void m_menuNavigationNextDoc1StPage_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.DocNext1stPage, m_selection);
            }
        private void m_menuNavigationFirstDoc_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.DocFirst, m_selection);
            }
        private void m_menuNavigationLastDoc_Click(object sender, System.EventArgs e)
            {
            Nordaza.Scan.View.KeyboardHandler.HandleScrollCommand(KeyboardHandler.ScrollCommand.DocLast, m_selection);
            }

        #region Navigation Markers
		/// <summary>
		/// The marker handlers pass a "marker:" group name to JumpToMarker. The third argument is
		/// true for the previous-marker items and false for the next-marker items.
		/// </summary>
		private void m_menuNavigationPrevBookmark_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.JumpToMarker("marker:default", m_selection, true);
            }
		private void m_menuNavigationNextBookmark_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.JumpToMarker("marker:default", m_selection, false);
            }
		private void m_menuNavigationPrevDeleteMarker_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.JumpToMarker("marker:delete", m_selection, true);
            }
		private void m_menuNavigationNextDeleteMarker_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.JumpToMarker("marker:delete", m_selection, false);
            }
		private void m_menuNavigationPrevQualityMarker_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.JumpToMarker("marker:quality", m_selection, true);
            }
		private void m_menuNavigationNextQualityMarker_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.JumpToMarker("marker:quality", m_selection, false);
            }
        #endregion

        #endregion
        
        #region Menu: Zoom
		/// <summary>
		/// Zoom items pass only a ZoomType to KeyboardHandler; no selection is given.
		/// </summary>
		private void m_menuZoomOut_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.HandleZoomCommand(ZoomType.ZoomOut);
            }
		private void m_menuZoomIn_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.HandleZoomCommand(ZoomType.ZoomIn);
            }
		private void m_menuViewFitToHeight_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.HandleZoomCommand(ZoomType.ZoomToHeight);
            }
		private void m_menuViewFitToWidth_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.HandleZoomCommand(ZoomType.ZoomToWidth);
            }
		private void m_menuViewFitToWindow_Click(object sender, System.EventArgs e)
            {
			Nordaza.Scan.View.KeyboardHandler.HandleZoomCommand(ZoomType.ZoomToWindow);
            }

        /// <summary>
        /// When the application is activated, toolbar state and zoom enablement are both
        /// recalculated.
        /// </summary>
        private void AppActivated()
        {
            UpdateToolBarButtons(m_selection);
            ScaleLockModifiedEvent();
        }

        /// <summary>
        /// When the view reports a scale lock, every zoom and fit menu item and toolbar button is
        /// disabled; otherwise they are enabled. With no view, or no pages in the selection, the
        /// items keep their current state.
        /// </summary>
        private void ScaleLockModifiedEvent()
        {
            if (this.m_view != null && m_selection.TotalPageCount > 0)
            {
                bool newState;
                // This requires m_view to implement IViewScaleLockInfo; otherwise the cast throws
                // InvalidCastException.
                IViewScaleLockInfo vscaleLockInfo = (IViewScaleLockInfo)this.m_view;
                newState = !vscaleLockInfo.ScaleLock;

                m_menuViewFitToHeight.Enabled = 
                    m_menuViewFitToWidth.Enabled = 
                    m_menuViewFitToWindow.Enabled =
                    m_menuZoomIn.Enabled =
                    m_menuZoomOut.Enabled = newState;

                // Toolbar buttons are looked up by item name, so these names must match the items
                // in toolStripMain.
                toolStripMain.Items["ZoomIn"].Enabled = newState; 
                toolStripMain.Items["ZoomOut"].Enabled = newState; 
                toolStripMain.Items["ZoomToWindow"].Enabled = newState; 
                toolStripMain.Items["ZoomToWidth"].Enabled = newState; 
                toolStripMain.Items["ZoomToHeight"].Enabled = newState; 
            }
        }


        #endregion
        #region Update Dialogs and States
        #region Update Menu Dialogs and States

		#region View
		/// <summary>
		/// Mirrors the current visibility of each toolbar into its View menu checkbox.
		/// </summary>
		private void UpdateMenuViewCheckboxes()
            {
            m_menuViewApplicationToolbar.Checked    = toolStripGlobal.Visible;
            m_menuViewDocumentToolbar.Checked       = toolStripDocument.Visible;
            m_menuViewMainToolbar.Checked           = toolStripMain.Visible;
            m_menuViewNavigationToolbar.Checked     = toolStripNavigation.Visible;
            m_menuViewPageToolbar.Checked           = toolStripPage.Visible;
            }
        #endregion
        #endregion
        #endregion

        #region DragNDrop Stuff
        void IManualOperationCallback.Progress(int done, int total)
            {
            // The count of done items is always stored, and Finished later shows it in the status
            // bar. The progress form is updated only when it exists and is visible.
            m_NumberOfPagesScanned = done;
            if ((m_inputProgressForm != null) && m_inputProgressForm.Visible)
                {
                m_inputProgressForm.setScanned(done);
                m_inputProgressForm.setTotal(total);
                }
            }

        bool IManualOperationCallback.Canceled
            {
            get
                {
                // During drag-and-drop or bitmap paste the import is never cancelled. Each read
                // increments m_dndFilecount, which setSelection uses as the number of pages to
                // select.
                if (m_dragndrop)
                    {
                    m_dndFilecount++;
                    return false;
                    }

                // Outside drag-and-drop, a missing progress form counts as cancelled; otherwise
                // the form's own cancel flag decides.
                return (m_inputProgressForm == null) || m_inputProgressForm.isCancelled();
                }
            }

		/// <summary>
		/// If the cursor lies within the Scan item's bounds (edges inclusive), a mouse-enter is
		/// raised and the item is selected and repainted. Otherwise nothing happens.
		/// </summary>
		private void UpdateScanToolbarItem ()
			{
            Point mp = Cursor.Position;
            Point cp = this.PointToClient(mp);
			bool InBounds = true;

			if ((Scan.Bounds.Left > cp.X) || (Scan.Bounds.Right < cp.X))
				InBounds = false;
			if ((Scan.Bounds.Top > cp.Y) || (Scan.Bounds.Bottom < cp.Y))
				InBounds = false;

			if (InBounds)
				{
				MouseEventArgs mea = new MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, cp.X, cp.Y, 0);
				this.OnMouseEnter(mea);
				this.Scan.Select();
				this.Scan.Invalidate();
				}
			}


        void IManualOperationCallback.Finished(Nordaza.Scan.DocumentModel.IDocumentSelection selection)
            {
            // Closing the form comes first. For drag-and-drop it also runs setSelection, which
            // selects the imported pages before the rest of this method.
            CloseInputProgressForm();

            m_globals.PersistentStock.AllowDocSelChange = true;
            int notificationInterval = m_globals.PersistentStock.StockChangeNotificationOnAddInterval;
            IDocumentSelection resultingSelection = null;
            bool selectScannedDoc = m_globals.GeneralSettings.SelectScannedDoc;
            // A default selection is built only in two cases. With SelectScannedDoc on and a
            // positive notification interval, it uses the last document. With SelectScannedDoc off
            // and an empty m_selection, it uses the first document. In every other case
            // resultingSelection stays null.
            if (notificationInterval > 0 || (!selectScannedDoc))
                {
                using (new StockReadLock(m_globals.PersistentStock))
                    {
                    if ((m_selection.Count < 1) | selectScannedDoc)
                        {
                        if (m_globals.PersistentStock.Stock.DocumentCount > 0)
                            {
                            // Example: with 4 documents and SelectScannedDoc on, DocPos is 3, the
                            // last document; with it off, DocPos is 0.
                            int DocPos = selectScannedDoc ? m_globals.PersistentStock.Stock.DocumentCount - 1 : 0;
                            resultingSelection = new DocumentSelection(m_globals.PersistentStock);
                            IDocument doc = m_globals.PersistentStock.Stock.DocumentAt(DocPos);
                            resultingSelection.AddDocument(doc);
                            // All pages of the chosen document are selected and focus goes to its
                            // first page. A document without pages is added with no page focus
                            // set.
                            if (doc.PageCount > 0)
                                {
                                IPageSelection ps = resultingSelection.GetPageSelection(doc);
                                foreach (IPage p in doc.Pages)
                                    {
                                    ps.AddPage(p);
                                    }
                                resultingSelection.SetFocus(doc, doc.PageAt(0));
                                }
                            }
                        }
                    }
                }

            // For a normal scan the add-notification interval is reset to 0. While that happens,
            // PauseLastPageSelection is forced on only if a selection was built, and then restored
            // to its prior value.
            if (!IsReScan)
                {
                bool lastSel = m_selection.PersistentStock.PauseLastPageSelection;
                if (resultingSelection != null)
                    {
                    m_selection.PersistentStock.PauseLastPageSelection = true;
                    }
                m_globals.PersistentStock.StockChangeNotificationOnAddInterval = 0;
                if (resultingSelection != null)
                    {
                    m_selection.PersistentStock.PauseLastPageSelection = lastSel;
                    }
                }

            // Now count the quality markers
            int qualityMarkerCount = 0;
            // m_oldDocs maps each document to its page count before the input. Unchanged documents
            // are skipped, documents that grew are checked from the old count on, and unknown
            // documents are checked fully. Example: a document with 5 pages that now has 8 is
            // checked at indices 5 to 7.
            using (new StockReadLock(m_globals.PersistentStock))
                {
                foreach (IDocument doc in m_globals.PersistentStock.Stock.Documents)
                    {
                    int startIndex = 0;
                    if (m_oldDocs.Contains(doc))
                        {
                        int oldDocPageCount = (int)m_oldDocs[doc];
                        if (doc.PageCount == oldDocPageCount)
                            continue;
                        else
                            startIndex = oldDocPageCount;
                        }

                    for (int i = startIndex, pageCount = doc.PageCount; i < pageCount; i++)
                        {
                        if (doc.PageAt(i).IsInGroup("marker:quality"))
                            {
                            qualityMarkerCount++;
                            }
                        }
                    }
                }
            if (qualityMarkerCount > 0)
                {
                // Display a messagebox
                string qualityMessageBoxCaption = Nordaza.Clients.CommonLibrary.StringTable.GetString("QualityIndicatorCaption");
                string qualityMessageBoxText = Nordaza.Clients.CommonLibrary.StringTable.GetString("QualityIndicatorMessage");
                // The message text is a format string that receives the number of new
                // quality-marked pages.
                MessageBox.Show(this, String.Format(qualityMessageBoxText, qualityMarkerCount), qualityMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

            if (m_oldDocs != null && m_oldDocs.Count > 0)
                {
                // Cleared so the next input records its own baseline through RecordOldDocs.
                m_oldDocs.Clear();
                }

            if (resultingSelection != null)
                {
                // Applied after the marker count, so the new selection takes effect once the stock
                // is no longer locked.
                m_selection.CopyFrom(resultingSelection);
                }

            resultingSelection = null;

            // Document selection changes are allowed only while Finished runs, and background
            // scanning ends here.
            m_globals.PersistentStock.AllowDocSelChange = false;
            m_globals.PersistentStock.BackGroundScanning = false;
            
            SetMenuStateForScanning(false);
            // Shows the last done count reported by Progress, then resets it for the next run.
            m_stateManager.StatusBarScanned = string.Format(StringTable.Scanned + ": {0}", m_NumberOfPagesScanned);
            m_NumberOfPagesScanned = 0;

            if (IsReScan)
                {
                if (m_oldSelection != null)
                    {
                    // For a rescan, the old selection is inverted and takes the current focus
                    // before it replaces m_selection.
                    SelectionOperation.InvertSelection(m_oldSelection);
                    m_oldSelection.SetFocus(m_selection.FocusedDocument, m_selection.FocusedPage);
                    m_selection.CopyFrom(m_oldSelection);
                    }

                m_oldSelection = null;
                m_newSelection = null;
                }

            if (IsReScan)
                {
                // Kept as a separate block so IsReScan is cleared only after both rescan steps
                // have read it.
                m_profile.RestoreInputSubProfile();
                IsReScan = false;
                }

			UpdateScanToolbarItemCallback usic = new UpdateScanToolbarItemCallback(UpdateScanToolbarItem);
			// Invoke runs UpdateScanToolbarItem on the form's thread and waits for it to finish.
			this.Invoke(usic);
            }

        int IManualOperationCallback.SilentArchiveMode
            {
            // Always 0 for this callback.
            get { return 0; }
            }

        private void CloseInputProgressForm()
            {
            // When called from another thread, the method re-runs itself on the progress form's
            // thread. With no form, it runs directly on the calling thread.
            if ((m_inputProgressForm != null) && m_inputProgressForm.InvokeRequired)
                {
                m_inputProgressForm.Invoke(new MethodInvoker(CloseInputProgressForm));
                return;
                }

            if (m_inputProgressForm != null)
                {
                m_inputProgressForm.Close();
                m_inputProgressForm.Dispose();
                }
            m_inputProgressForm = null;
            // m_dragndrop is cleared before setSelection, so the dropped pages are selected once
            // per import, and Canceled stops counting afterwards.
            if (m_dragndrop)
                {
                m_dragndrop = false;
                setSelection();
                }
            }

        public void DragnDrop_EventHandler(object sender, System.Windows.Forms.DragEventArgs e, IDocument targetDoc, int Index)
            {
            try
                {
                // Sets the same shared fields as the bitmap paste path. Index is where the dropped
                // pages start in targetDoc.
                m_dropDoc = targetDoc;
                m_dragndrop = true;
                m_dndFilecount = 0;
                m_dropPageIndex = Index;
                IProfileInfo ip = m_globals.ProcessingCore.GetProfileInfo(ProcessingCore.ImportProfileUID);

                // The dropped file list is placed on the clipboard in FileDrop format before the
                // import starts.
                Clipboard.SetData(System.Windows.Forms.DataFormats.FileDrop, e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop));

              
                RecordOldDocs();
                ip.ExecuteDragnDropInput(m_globals.PersistentStock, m_dropDoc, Handle, this, Nordaza.Scan.ScanProcessing.ThreadPrio.Normal, Index);
                }
            catch (Exception ex)
                {
                // Failures are only logged as warnings; no message is shown to the user.
                Trace.WriteLine(ex, LOGSEV.Warning);
                }
            }

        public void setSelection()
            { // Dragging and dropping is performed in a separate thread. State BrowseDocuments is instructed to set
            // the selection via a System.Windows.Forms.Timer.
            if (m_dropDoc == null && m_dndFilecount > 0)
                {
                try
                    { // No Document was is assigned to receive dropped Pages.
                    using (new StockReadLock(m_globals.PersistentStock))
                        {
                        // With no target document, the last document in the stock is used as the
                        // one that received the pages.
                        int doccount = m_globals.PersistentStock.Stock.DocumentCount;
                        if (doccount > 0)
                            {
                            m_dropDoc = m_globals.PersistentStock.Stock.DocumentAt(doccount - 1);
                            }
                        }
                    }
                catch (Exception ex)
                    {
                    Trace.WriteLine(ex, LOGSEV.Warning);
                    return;
                    }
                }

            if (m_dropDoc == null)
                {
                return;
                }

            // Create a selection of the dropped pages.
            ArrayList docs = new ArrayList();
            ArrayList pages = new ArrayList();
            // The pages from m_dropPageIndex onward, m_dndFilecount in number, are selected, and
            // focus goes to the first of them. Example: index 3 and count 2 select pages 3 and 4
            // and focus page 3.
            int iter = m_dropPageIndex;
            try
                {
                IPage firstPage;
                using (new StockReadLock(m_globals.PersistentStock))
                    {
                    for (int i = 1; i <= m_dndFilecount; i++)
                        {
                        pages.Add(m_dropDoc.PageAt(iter++));
                        }
                    docs.Add(new DocWithPages(m_dropDoc, pages));
                    firstPage = m_dropDoc.PageAt(m_dropPageIndex);
                    }
                m_selection.SetFocus(m_dropDoc, firstPage);
                m_selection.ReplaceSelection(docs);
                }
            catch (Exception ex)
                {
                // An index beyond the document's pages ends up here and is logged; the selection
                // is then left unchanged.
                Trace.WriteLine(ex, LOGSEV.Warning);
                }
            finally
                {
                // Reset in every case, so the next import starts counting from zero.
                m_dndFilecount = 0;
                }
            }

        #endregion

        #region Archive
        public void Archive_EventHandler(object sender, System.EventArgs e)
            {
            // Archiving exports the current selection.
            StartExportSelection();
            }
        #endregion
       
        #region Keyboard Handling
        protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
            {
            // With the page view focused, Tab is handled as a dialog key so focus can move on
            // between controls.
            if (((IViewTabInfo)m_view).PageViewHasFocus && (keyData == Keys.Tab))
                {
                return ProcessDialogKey(keyData);
                }

            if (((IViewTabInfo)m_view).ActiveTabPageId == "Nordaza.Scan.View.ViewWindowIndexing" ||
                ((IViewTabInfo)m_view).ActiveTabPageId == "Nordaza.Scan.View.ViewWindowProperties")
                {
                // On the indexing and properties tabs, Delete and Ctrl+C/V/X return false. They
                // are not handled as form shortcuts and reach the focused field.
                switch (keyData)
                    {
                    case Keys.Delete:
                    case Keys.C | Keys.Control:
                    case Keys.V | Keys.Control:
                    case Keys.X | Keys.Control:
                        return false;
                    }
                }

            // Ctrl+Q during background scanning brings the input progress form to the front and
            // consumes the key.
            if ((keyData == (Keys.Q | Keys.Control)) && m_selection.PersistentStock.BackGroundScanning)
                {
                m_inputProgressForm.Activate();
                return true;
                }

            // A key bound to a manual operation that is not currently allowed returns false and
            // skips base processing, so its shortcut does not fire. Other keys get normal
            // processing.
            IManualOperation io = KeyboardCustomizer.IsShortcutOfManualOperation( keyData );
            if ( null == io )
                {
                return base.ProcessCmdKey( ref msg, keyData );
                }

            if ( !this.ManualOperationAllowed(io) )
                {
                return false;
                }
            return base.ProcessCmdKey( ref msg, keyData );
            }
        #endregion

        #region menu enabling
        private void m_menuPage_DropDownOpening(object sender, System.EventArgs e)
            {
            // Items of the Page menu are enabled only when the selection contains at least one
            // page.
            bool pageInDocument = m_selection.TotalPageCount > 0;

            foreach (System.Windows.Forms.ToolStripItem tsi in m_menuPage.DropDownItems)
                {
                // Only items of exactly type ToolStripMenuItem are changed. For a submenu its
                // children are toggled and the parent item stays as it is.
                if (tsi.GetType() == typeof(ToolStripMenuItem))
                    {
                    ToolStripMenuItem tsmi = (ToolStripMenuItem)tsi;
                    if (tsmi.DropDownItems.Count > 0)
                        {
                        foreach (System.Windows.Forms.ToolStripItem tsi2 in tsmi.DropDownItems)
                            {
                            tsi2.Enabled = pageInDocument;
                            }
                        }
                    else
                        {
                        tsi.Enabled = pageInDocument;
                        }
                    }
                }
            }

        private void m_menuView_DropDownOpening(object sender, System.EventArgs e)
            {
            // Items named by the view are enabled only while the GUI is unlocked.
            bool enabled = !m_lockGUI;

            if (m_view is IViewWindow)
                {
                MenuItem[] menuItems = ((IViewWindow)m_view).ViewMenuItems;
                foreach (System.Windows.Forms.ToolStripItem tsi in m_menuView.DropDownItems)
                    {
                    if (tsi.GetType() == typeof(ToolStripMenuItem))
                        {
                        ToolStripMenuItem m = (ToolStripMenuItem)tsi;
                        foreach (MenuItem v in menuItems)
                            {
                            // Tag is compared with == on object, which is reference equality. A
                            // menu item matches only when it carries the same tag object as the
                            // view's item.
                            if (v.Tag == m.Tag)
                                {
                                m.Enabled = enabled;
                                break;
                                }
                            }
                        }
                    }
                }
            else
                {
                Trace.WriteLine("StateBrowseDocuments.m_menuView_DropDownOpening_NullReferenceError: m_view is not of View.IViewWindow type.", LOGSEV.Error);
                }
            // Reset Layout follows the lock in every case, even when the view is not an
            // IViewWindow.
            m_menuViewResetLayout.Enabled = enabled;
            }
        #endregion

        #region Event Handlers

        private void m_menu_DeSelected(object sender, EventArgs e)
            {
            // Leaving a menu item clears its text from the status bar.
            m_stateManager.StatusBarText = string.Empty;
            }
        #endregion
        }
    }
