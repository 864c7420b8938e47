/*
 * Handles exporting the selected documents, or all documents, from the document-browsing state,
 * and keeps menus, tool strips and the status bar in step with the selection and the stock. An
 * export request goes through StartExportSelection. It checks preconditions, may show the
 * archive-properties dialog, claims the archiving flags under archivingLock, refreshes m_selection
 * and validates index fields. StartExport then pushes one of two release states.
 * UpdateToolBarButtons walks the document, main, page and navigation strips and their menu
 * entries, and hands per-item rules to UpdateMenuItem. The selection, focus and stock handlers
 * recompute the status-bar counters and use BeginInvoke to move UI work onto the form's thread.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

using System.Xml.Serialization;

using Nordaza.Scan.App;
using Nordaza.Scan.Security;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.ScanIndexing;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.App
{
	#region State Browse Documents Implementation

	public partial class StateBrowseDocuments : StateGUI, IManualOperationCallback
	{
		/// <summary>
		/// Builds a selection of every document and every page in the persistent stock. The
		/// enumeration runs under a stock read lock so the document and page lists cannot change
		/// midway. The caller gets the built copy, not m_selection itself.
		/// </summary>
		private DocumentSelection SelectAll()
		{
			using (new WaitCursorHelper(this))
			{
				DocumentSelection selection = new DocumentSelection(m_globals.PersistentStock);

				using (new StockReadLock(m_globals.PersistentStock))
				{
					foreach (IDocument doc in m_globals.PersistentStock.Stock.Documents)
					{
						selection.AddDocument(doc);
						IPageSelection s = selection.GetPageSelection(doc);
						foreach (IPage page in doc.Pages)
						{
							s.AddPage(page);
						}
					}
				}

				// The previous focus is kept so selecting everything does not move the view; the
				// result then replaces m_selection's content in a single CopyFrom.
				selection.SetFocus(m_selection.FocusedDocument, m_selection.FocusedPage);
				m_selection.CopyFrom(selection);

				return selection;
			}
		}
		
		/// <summary>
		/// Builds a new DocumentSelection with the same documents and pages as m_selection, without
		/// taking a stock lock. Focus is not carried over; StartExportSelection sets it before
		/// copying the result back.
		/// </summary>
		private DocumentSelection SelectAgain()
		{
			DocumentSelection selection = new DocumentSelection(m_globals.PersistentStock);

			foreach (IDocument doc in m_selection)
			{
				selection.AddDocument(doc);
				IPageSelection s = selection.GetPageSelection(doc);
				foreach (IPage page in m_selection.GetPageSelection(doc))
				{
					s.AddPage(page);
				}
			}

			return selection;
		}

		private void m_menuFileExportAll_Click(object sender, EventArgs e)
		{
			// The clone lets the user's selection be restored if the export does not start.
			IDocumentSelection oldSelection = m_selection.Clone() as IDocumentSelection;

			try
			{
				// ArchivingStarted stays raised while everything is selected; the finally clears
				// it even if SelectAll or the export throws.
				if (m_indexing != null)
					m_indexing.ArchivingStarted = true;

				SelectAll();

				// False means the export was refused (no selection, background scanning, empty
				// selection, dialog cancelled or an export already starting). The old selection
				// then comes back with the current focus.
				if (!StartExportSelection())
				{
					if (m_selection != null && m_selection.Count > 0)
					{
						oldSelection.SetFocus(m_selection.FocusedDocument, m_selection.FocusedPage);
						m_selection.CopyFrom(oldSelection);
					}
				}
			}
			finally
			{
				if (m_indexing != null)
					m_indexing.ArchivingStarted = false;
			}
		}

		private void m_menuExportSelected_Click(object sender, EventArgs e)
		{
			StartExportSelection();
		}

		#region Archiving

		/// <summary>
		/// Static flag guarded by archivingLock. StartExportSelection and both export menu updates
		/// check it together with isArchivingStarted to refuse or disable a new export.
		/// </summary>
		public static bool IsArchiving
		{
			get
			{
				lock (archivingLock)
				{
					return isArchiving;
				}
			}
			set
			{
				lock (archivingLock)
				{
					isArchiving = value;
				}
			}
		}

		/// <summary>
		/// Returns false only when the export is refused before the archiving flag is claimed. Once
		/// the flag is claimed it returns true, even when index validation fails or StartExport
		/// declines, so the export-all handler keeps the full selection.
		/// </summary>
		private bool StartExportSelection()
		{
			try
			{
				if (m_selection == null)
					return false;

				// No export while a background scan is still filling the stock.
				if (m_selection.PersistentStock.BackGroundScanning)
					return false;

				if (SelectionIsEmpty())
					return false;

				ISubProfileInfo outputConfig = m_globals.ProcessingCore.GetSubProfileInfo(ESubProfileType.SPT_Export, m_profile.ExportID);

				ArchiveProperties archiveProperties = new ArchiveProperties(m_globals, m_profile, outputConfig);

				// With SkipArchiveConfirmationDialog set, the dialog is skipped; otherwise any
				// result but OK cancels.
				bool needsQuickArchiving = m_globals.GeneralSettings.SkipArchiveConfirmationDialog;
				if (!needsQuickArchiving
					&& (archiveProperties.ShowDialog() != DialogResult.OK))
					return false;

				// Test and set happen under one lock, so two requests cannot both pass: the second
				// sees isArchivingStarted true and returns false. Both export entries are disabled
				// while it holds.
				lock (archivingLock)
				{
					if (isArchivingStarted || isArchiving)
						return false;

					isArchivingStarted = true;

					if (m_indexing != null)
						m_indexing.ArchivingStarted = true;

					SetToolStripItemEnable(m_menuFileExportSelected, false);
					SetToolStripItemEnable(m_menuFileExportAll, false);
				}

				// m_selection is refreshed from a rebuilt copy; an empty copy clears m_selection
				// instead.
				DocumentSelection docSelection = SelectAgain();

				try
				{
					using (new WaitCursorHelper(this))
					{
						// RunInitScript is set only for the copy, validation and export start; the
						// inner finally clears it on every exit.
						m_selection.RunInitScript = true;
						if (docSelection.Count <= 0)
						{
							m_selection.Clear();
						}
						else
						{
							docSelection.SetFocus(m_selection.FocusedDocument, m_selection.FocusedPage, false);
							m_selection.CopyFrom(docSelection);
						}

						// ValidateFields(true) failing stops the export after flags and tool
						// strips are reset, and the method still reports true.
						if (m_indexing != null && !m_indexing.ValidateFields(true))
						{
							isArchivingStarted = false;
							UpdateToolBarButtons(m_selection);

							m_indexing.ArchivingStarted = false;

							return true;
						}

						// StartExport returns false when an input progress form is open; the
						// selection is then synchronized instead.
						if (!StartExport(m_selection))
							m_selection.Synchronize();
					}
				}
				finally
				{
					m_selection.RunInitScript = false;
				}
			}
			finally
			{
				// Runs on every exit from the outer try, including the early returns, so
				// isArchivingStarted never stays set after this method.
				lock (archivingLock)
				{
					isArchivingStarted = false;
				}

				if (m_indexing != null)
					m_indexing.ArchivingStarted = false;
			}

			return true;
		}

		private bool StartExport(IDocumentSelection selection)
		{
			using (new WaitCursorHelper(this))
			{

				// An open input progress form blocks any release state from being pushed.
				if (m_inputProgressForm != null)
				{
					return false;
				}

				// Next State depending on the appearance chosen in the configuration
				if (selection.Count == 1 || m_globals.ReleaseSettings.ReleaseView == ReleaseSettings.ReleaseViewType.RVT_Normem)
				{
					// This branch runs when exactly one document is selected or the view is
					// RVT_Normem. StateGUIReleaseSimple gets a snapshot image of the window; index
					// values are null without an indexing control.
					m_stateManager.SetWaitCursor(true);
					m_stateManager.EnableMenuAndKeyboard(false);

					m_stateManager.PushState(typeof(StateGUIReleaseSimple), new object[]{ 
															 													m_globals, 
																												GetWindowAsImage(), 
																												m_stateManager, 
																												selection,
                                                                                                                m_profile, 
                                                                                                                new IndexingValues((m_indexing != null) ? m_indexing.IndexValues : null, m_selection)});
				}
				else
				{
					// Otherwise StateGUIRelease gets !previewEnabled as its last argument: false
					// for RVT_Preview and true for any other view. For example, three documents in
					// preview view pass false.
					bool previewEnabled = false;
					if (m_globals.ReleaseSettings.ReleaseView == ReleaseSettings.ReleaseViewType.RVT_Preview)
						previewEnabled = true;

					m_stateManager.VisibleMenu(false);
					m_stateManager.EnableMenuAndKeyboard(false);
					m_stateManager.PushState(typeof(StateGUIRelease), new object[]{ 
														 															m_globals, 
																													m_stateManager, 
																													selection,
																													m_profile, 
                                                                                                                    new IndexingValues((m_indexing != null) ? m_indexing.IndexValues : null, m_selection),
                                                                                                                    !previewEnabled});
				}

				return true;
			}
		}

		//This method returns the string that marks an invalid unique id i.e "(NULL)"

		private string GetAppGlobalsInvalidUID()
		{
			return AppGlobals.InvalidUID;
		}

		#endregion // Archiving


		/// <summary>
		/// Scan is offered only when the profile's input id differs from the invalid-id marker.
		/// </summary>
		private void UpdateMenuFileScan()
		{
			SetToolStripItemEnable(m_menuFileScan, 
				m_profile.InputID != GetAppGlobalsInvalidUID());
		}

		/// <summary>
		/// Both rescan entries share one rule: a valid input id, at least one selected document and
		/// a positive page count.
		/// </summary>
		private void UpdateMenuFileRescan(int totalPageCount)
		{
			SetToolStripItemEnable(m_menuFileRescan, 
				m_profile.InputID != GetAppGlobalsInvalidUID() &&
				this.m_selection.Count != 0 && totalPageCount > 0);
			SetToolStripItemEnable(m_menuFileRescanInsert,
				m_profile.InputID != GetAppGlobalsInvalidUID() &&
				this.m_selection.Count != 0 && totalPageCount > 0);
		}

		private void UpdateMenuFileConfigureScanner()
		{
			// Needs both a valid input id and the configure-scanner right; with no m_globals the
			// right counts as missing.
			bool profileInputIDvalid = (m_profile.InputID != GetAppGlobalsInvalidUID());
			bool hasRightToConfigureScanner = false;
			if (m_globals != null)
			{
				hasRightToConfigureScanner = m_globals.Rights.IsPermitted(UserRight.URC_MN4_ConfigureScanner, false);
			}

			SetToolStripItemEnable(m_menuFileConfigureScanner, profileInputIDvalid && hasRightToConfigureScanner);
		}

		private void UpdateMenuFileExportAll()
		{
			// While an export is running or starting, the entry is disabled and the other checks
			// are skipped.
			lock (archivingLock)
			{
				if (isArchiving || isArchivingStarted)
				{
					SetToolStripItemEnable(m_menuFileExportAll, false);
					return;
				}
			}

			SetToolStripItemEnable(m_menuFileExportAll, 
				m_profile.ExportID != GetAppGlobalsInvalidUID());

			// The export-id result is overridden when the stock holds no documents; the count is
			// read under a read lock.
			if (m_globals != null)
			{
				using (new StockReadLock(m_globals.PersistentStock))
				{
					if (m_globals.PersistentStock.Stock.DocumentCount == 0)
					{
						SetToolStripItemEnable(m_menuFileExportAll, false);
					}
				}
			}
		}

		private void UpdateMenuFileExportSelected()
		{
			// Same archiving guard as export-all; otherwise it needs a valid export id and at
			// least one selected document.
			lock (archivingLock)
			{
				if (isArchiving || isArchivingStarted)
				{
					SetToolStripItemEnable(m_menuFileExportSelected, false);
					return;
				}
			}

			SetToolStripItemEnable(m_menuFileExportSelected, 
				m_profile.ExportID != GetAppGlobalsInvalidUID() &&
				this.m_selection.Count != 0);
		}

		private void UpdateUndoButtons()
		{
			UpdateMenuEditUndo();
		}

		public void UpdateToolBarButtons()
		{
			this.UpdateToolBarButtons(m_selection);
		}

		#region Internals
		/// <summary>
		/// Updates the toolbar and menu items for the given selection.
		/// </summary>
		/// <param name="selection">Selection of documents to update.</param>
		internal void UpdateToolBarButtons(IDocumentSelection selection)
		{
			bool pagesSelected = (selection.TotalPageCount != 0);
			bool selectedDocsCountGreaterThanZero = (selection.Count != 0);
			bool totalPagesGreaterThanZero = (selection.TotalPageCount > 0);

			// The page and navigation strips are refreshed only when the has-pages state flips, or
			// when no document is selected. The comparison uses m_pagesSelected stored at the end
			// of the previous call.
			if (m_pagesSelected != pagesSelected || selection.Count == 0)
				UpdateToolBarButtonsPageSelectionChanged(pagesSelected);

			// Update toolbar buttons
			foreach (ToolStripItem item in this.toolStripDocument.Items)
			{
				// A document-strip button is enabled when its operation allows m_selection (not
				// the selection argument) and a document is selected. A button without an
				// operation counts as allowed.
				ToolStripButtonTwoImages button = item as ToolStripButtonTwoImages;
				if (button != null)
				{
					bool itemEnabled = true;
					IManualOperation command = button.Command as IManualOperation;
					if (command != null)
					{
						itemEnabled = command.IsEnabled(m_selection);
					}
					SetToolStripItemEnable(item, itemEnabled & selectedDocsCountGreaterThanZero);

					// The Document-menu entry with the same operation UID then follows the
					// button's final state.
					if (command != null)
						UpdateToolBarButtonsDropDownItems(totalPagesGreaterThanZero, item.Enabled, command);
				}
			}

			foreach (ToolStripItem item in this.m_menuDocument.DropDownItems)
			{
				if (item.GetType() == typeof(ToolStripMenuItem))
				{
					IManualOperation command = item.Tag as IManualOperation;
					if (command != null)
					{
						string uid = command.UID;
						// These three operations depend only on the selection having pages, which
						// overrides whatever the loop above set for them.
						if (uid ==  "AGG_MN9 - MoveToBatch"
							|| uid == "AGG_MN10 - MoveToFolder"
							|| uid == "AGG_MN6 - MoveToGroup"
							)
						{
							SetToolStripItemEnable(item, totalPagesGreaterThanZero);
						}
					}
				}
			}

			this.m_docsSelected = selectedDocsCountGreaterThanZero;
			this.m_pagesSelected = pagesSelected;

			// Update toolbar page buttons
			foreach (ToolStripItem item in this.toolStripMain.Items)
			{
				// Main-strip buttons bound to a menu item copy its state after UpdateMenuItem
				// recomputes it. Buttons bound to an operation follow the document-strip rule and
				// pass their result to the File-menu entry with the same UID. Any other button
				// follows pagesSelected.
				if (typeof(ToolStripSeparator) == item.GetType())
				{
					continue;
				}

				ToolStripButtonTwoImages button = item as ToolStripButtonTwoImages;
				ToolStripMenuItem menu = button.Command as ToolStripMenuItem;
				IManualOperation command = button.Command as IManualOperation;
                
				if (menu != null)
				{
					UpdateMenuItem(menu, m_selection);
					if (item.Enabled != menu.Enabled)
					{
						SetToolStripItemEnable(item, menu.Enabled);
					}
				}
				else
				{
					if (command != null)
					{
						SetToolStripItemEnable(item, 
							command.IsEnabled(m_selection) & selectedDocsCountGreaterThanZero);

						// In the File-Menu must get the same buttons updated
						string uid = command.UID;
						foreach (ToolStripItem eltFile in m_menuFile.DropDownItems)
						{
							if (eltFile.GetType() == typeof(ToolStripMenuItem))
							{
								IManualOperation curOp = eltFile.Tag as IManualOperation;
								if ((curOp != null) && (curOp.UID == uid))
								{
									SetToolStripItemEnable(eltFile, item.Enabled);
									break;
								}
							}
						}
					}
					else
					{
						SetToolStripItemEnable(item, pagesSelected);
					}
				}
			}
		}

		/// <summary>
		/// Walks the Document menu. A tagged item with a matching UID takes itemEnabled and ends
		/// the walk. An untagged item with subitems is searched one level down. An untagged leaf
		/// gets bMenuEnabled, the page-count test. Items after the match are not visited.
		/// </summary>
		private void UpdateToolBarButtonsDropDownItems(bool bMenuEnabled, bool itemEnabled, IManualOperation command)
		{
			string opUid = command.UID;
			foreach ( ToolStripItem item in this.m_menuDocument.DropDownItems )
			{
				ToolStripMenuItem menuItem = item as ToolStripMenuItem;
				if (menuItem != null)
				{
					IManualOperation curOp = item.Tag as IManualOperation;
					if (curOp == null)
					{
						// go 1 more menu level deep
						if (menuItem.DropDownItems.Count > 0)
							UpdateToolBarButtonsMenuSubitem(menuItem, opUid, itemEnabled);
						else
							SetToolStripItemEnable(item, bMenuEnabled);
					}
					else
					{
						if (curOp.UID == opUid)
						{
							SetToolStripItemEnable(item, itemEnabled);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks only at direct children and updates the first one whose operation UID matches.
		/// </summary>
		private void UpdateToolBarButtonsMenuSubitem(ToolStripMenuItem toolStripMenuItem, string itemUid, bool itemEnabled)
		{
			foreach ( ToolStripItem item in toolStripMenuItem.DropDownItems )
			{
				IManualOperation curOp = item.Tag as IManualOperation;
				if (curOp != null)
				{
					if (curOp.UID == itemUid)
					{
						SetToolStripItemEnable(item, itemEnabled);
						break;
					}
				}
			}
		}

		private void UpdateToolBarButtonsPageSelectionChanged(bool pagesSelected)
		{
			// Update toolbar page buttons
			foreach (ToolStripItem item in this.toolStripPage.Items)
			{
				// Every non-separator page-strip item simply follows pagesSelected.
				if (typeof(ToolStripSeparator) == item.GetType())
				{
					continue;
				}
                
				SetToolStripItemEnable(item, pagesSelected);
			}

			// Update toolbar navigation buttons
			foreach (ToolStripItem item in this.toolStripNavigation.Items)
			{
				// Navigation items (separators and labels excluded) first follow pagesSelected. A
				// button bound to a menu item then runs UpdateMenuItem, which sets that menu
				// item's own state.
				if (typeof(ToolStripSeparator) == item.GetType()
					|| typeof(ToolStripLabel) == item.GetType())
				{
					continue;
				}
                
				SetToolStripItemEnable(item, pagesSelected);

				// With 6.0 the single navigation items are on ToolStripButtonTwoImages items directly,
				// these are now not running over the menu-items in the correct way, we simulate this
				if (item as ToolStripButtonTwoImages != null)
				{
					ToolStripMenuItem mItem = (item as ToolStripButtonTwoImages).Command as ToolStripMenuItem;
					if (mItem != null)
					{
						UpdateMenuItem(mItem, m_selection);
					}
				}
				else
				{
					Trace.WriteLine("StateBrowseDocuments.UpdateToolBarButtonsPageSelectionChanged_NullReferenceError: " +
						"item is not of ToolStripButtonTwoImages type.", "2.LOGSEV");
				}
			}
		}

		/// <summary>
		/// Matches the item by reference. Entries with their own update method return before the
		/// page count is read. A null item or one matching no branch is left unchanged.
		/// </summary>
		private void UpdateMenuItem(ToolStripMenuItem item, IDocumentSelection selection)
		{
			if (item == null)
			{
				return;
			}

			if (item == m_menuFileScan)
			{
				UpdateMenuFileScan();
				return;
			}
			else if (item == m_menuFileConfigureScanner)
			{
				UpdateMenuFileConfigureScanner();
				return;
			}
			else if (item == m_menuFileExportAll)
			{
				UpdateMenuFileExportAll();
				return;
			}
			else if (item == m_menuFileExportSelected)
			{
				UpdateMenuFileExportSelected();
				return;
			}
			else if (item == m_menuFileImport)
			{
				SetToolStripItemEnable(m_menuFileImport, true);
				return;
			}
			else if (item == m_menuEditUndo)
			{
				UpdateMenuEditUndo();
				return;
			}
			else if (item == m_menuEditRedo)
			{
				UpdateMenuEditRedo();
				return;
			}
			else if (item == m_menuViewMainToolbar)
			{
				UpdateMenuViewMainToolbar();
				return;
			}
			else if (item == m_menuViewPageToolbar)
			{
				UpdateMenuViewPageToolbar();
				return;
			}
			else if (item == m_menuViewDocumentToolbar)
			{
				UpdateMenuViewDocumentToolbar();
				return;
			}
			else if (item == m_menuViewApplicationToolbar)
			{
				UpdateMenuViewApplicationToolbar();
				return;
			}
			else if (item == m_menuViewNavigationToolbar)
			{
				UpdateMenuViewNavigationToolbar();
				return;
			}
			else if (item == m_menuEditPaste)
			{
				UpdateMenuEditPaste();
				return;
			}

			// Saving default-values in local Variablen

			int totalPageCount = selection.TotalPageCount;
			// The remaining entries, apart from the rescan pair, are enabled exactly when the
			// selection has at least one page.
			bool totalPagesGreaterThanZero = (totalPageCount > 0);

			// Either rescan item refreshes both, because UpdateMenuFileRescan sets them together.
			if (item == m_menuFileRescan || item == m_menuFileRescanInsert)
			{
				UpdateMenuFileRescan(totalPageCount);
			}
			else if (item == m_menuEditCut)
			{
				SetToolStripItemEnable(m_menuEditCut, totalPagesGreaterThanZero);
			}
			else if (item == m_menuEditCopy)
			{
				SetToolStripItemEnable(m_menuEditCopy, totalPagesGreaterThanZero);
			}
			else if (item == m_menuViewFitToHeight)
			{
				SetToolStripItemEnable(m_menuViewFitToHeight, totalPagesGreaterThanZero);
			}
			else if (item == m_menuViewFitToWidth)
			{
				SetToolStripItemEnable(m_menuViewFitToWidth, totalPagesGreaterThanZero);
			}
			else if (item == m_menuViewFitToWindow)
			{
				SetToolStripItemEnable(m_menuViewFitToWindow, totalPagesGreaterThanZero);
			}
			else if (item == m_menuZoomIn)
			{
				SetToolStripItemEnable(m_menuZoomIn, totalPagesGreaterThanZero);
			}
			else if (item == m_menuZoomOut)
			{
				SetToolStripItemEnable(m_menuZoomOut, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationPrevPageWrap)
			{
				SetToolStripItemEnable(m_menuNavigationPrevPageWrap, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationNextPageWrap)
			{
				SetToolStripItemEnable(m_menuNavigationNextPageWrap, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationFirstPage)
			{
				SetToolStripItemEnable(m_menuNavigationFirstPage, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationPrevPage)
			{
				SetToolStripItemEnable(m_menuNavigationPrevPage, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationNextPage)
			{
				SetToolStripItemEnable(m_menuNavigationNextPage, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationLastPage)
			{
				SetToolStripItemEnable(m_menuNavigationLastPage, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationFirstDoc)
			{
				SetToolStripItemEnable(m_menuNavigationFirstDoc, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationPrevDoc1StPage)
			{
				SetToolStripItemEnable(m_menuNavigationPrevDoc1StPage, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationNextDoc1StPage)
			{
				SetToolStripItemEnable(m_menuNavigationNextDoc1StPage, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationLastDoc)
			{
				SetToolStripItemEnable(m_menuNavigationLastDoc, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationPrevBookmark)
			{
				SetToolStripItemEnable(m_menuNavigationPrevBookmark, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationNextBookmark)
			{
				SetToolStripItemEnable(m_menuNavigationNextBookmark, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationPrevDeleteMarker)
			{
				SetToolStripItemEnable(m_menuNavigationPrevDeleteMarker, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationNextDeleteMarker)
			{
				SetToolStripItemEnable(m_menuNavigationNextDeleteMarker, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationPrevQualityMarker)
			{
				SetToolStripItemEnable(m_menuNavigationPrevQualityMarker, totalPagesGreaterThanZero);
			}
			else if (item == m_menuNavigationNextQualityMarker)
			{
				SetToolStripItemEnable(m_menuNavigationNextQualityMarker, totalPagesGreaterThanZero);
			}
		}
		#endregion // Internals

		#region Delegates and private methods

		private void m_selection_SelectionChange(object sender)
		{
			// Off the UI thread the handler re-posts itself with BeginInvoke and returns at once,
			// so the update happens later on the form's thread.
			if (this.InvokeRequired == true)
			{
				UpdateSimple update = new UpdateSimple(m_selection_SelectionChange);
				this.BeginInvoke(update, new object[]{sender});
			}
			else
			{
				// Shows documents and pages selected; two documents with seven pages give the
				// Selected text followed by ": 2/7".
				m_stateManager.StatusBarSelected = string.Format(Nordaza.Scan.App.StringTable.Selected + ": {0}/{1}", m_selection.Count, m_selection.TotalPageCount);
				UpdateToolBarButtons(m_selection);
			}
		}
		
		private void UpdateStatusDocPage()
		{
			// Uses the same re-posting pattern as the selection handler and shows the counters as
			// they are when it finally runs.
			if(this.InvokeRequired == true)
			{
				UpdateDocstatus update = new UpdateDocstatus(UpdateStatusDocPage);
				this.BeginInvoke(update);
			}
			else
			{
				// Update Statusleiste
				m_stateManager.StatusBarDocs = string.Format(Nordaza.Scan.App.StringTable.Doc + ": {0}/{1}", m_selectedDocumentIndex, m_documentsCount);
				m_stateManager.StatusBarPages = string.Format(Nordaza.Scan.App.StringTable.Page + ": {0}/{1}", m_selectedPageIndex, m_selectedDocumentPageCount);
				m_stateManager.StatusBarSelected = string.Format(Nordaza.Scan.App.StringTable.Selected + ": {0}/{1}", m_selection.Count, m_selection.TotalPageCount);
				m_stateManager.StatusBarTotalPages = string.Format(Nordaza.Scan.App.StringTable.TotalPages + ": {0}", m_selectedTotalPages);

				// A page id appears only when it is non-negative and the focused document has
				// pages; otherwise a tab character fills the field.
				if (m_selectedPageId >= 0 && m_selectedDocumentPageCount > 0)
				{
					m_stateManager.StatusBarPageId = string.Format(Nordaza.Scan.App.StringTable.Page + " ID: {0}", m_selectedPageId);
				}
				else
				{
					m_stateManager.StatusBarPageId = "\t";
				}
			}
		}

		/// <summary>
		/// Needs both a focused document and a focused page, and skips documents whose DocState is
		/// 1. Without focus it only refreshes the tool strips. Exceptions are logged and swallowed.
		/// </summary>
		private void m_selection_FocusChange(object sender)
		{
			try
			{
				if (m_selection.FocusedDocument != null && m_selection.FocusedPage != null)
				{
					if (m_selection.FocusedDocument.DocState != 1)
					{
						using (new StockReadLock(m_selection.PersistentStock))
						{
							// Positions are 1-based: an IndexOf of -1 shows as 0, index 2 shows as
							// 3.
							m_selectedDocumentIndex = m_selection.Stock.DocumentIndexOf(m_selection.FocusedDocument) + 1;
							m_selectedPageIndex = m_selection.FocusedDocument.PageIndexOf(m_selection.FocusedPage) + 1;
							m_selectedDocumentPageCount = m_selection.FocusedDocument.PageCount;
							// A removed focused page returns before its id is stored and before
							// the status bar is refreshed.
							if (m_selection.FocusedPage.IsRemoved)
								return;
							m_selectedPageId = m_selection.FocusedPage.ScanPageId;
						}

						UpdateStatusDocPage();
					}
				}
				else
				{
					UpdateToolBarButtons(m_selection);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.StackTrace, "3.LOGSEV");
			}
		}

		/// <summary>
		/// Lazily initialised nullable flag. The first read defaults it to false, then reads a
		/// registry value; only the value 1 turns it on. Any exception while reading leaves it
		/// false, and the result stays cached in the static field.
		/// </summary>
		private static bool ResetGlobalFieldsWhenEmpty
		{
			get
			{
				if (resetGlobalFieldsWhenEmpty == null)
				{
					resetGlobalFieldsWhenEmpty = false;
					// default: change this in global configuration
					try
					{
						IConfigNode root = new RegistryConfigNode(RegistryRoot.LocalMachine, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan");
						long lResetGlobalFieldsWhenEmpty = root.GetLong("ResetGlobalFieldsWhenEmpty");

						if (lResetGlobalFieldsWhenEmpty == 1)
						{
							resetGlobalFieldsWhenEmpty = true;
							Trace.WriteLine("Registry ResetGlobalFieldsWhenEmpty is set", "4.LOGSEV");
						}
					}
					catch (Exception) // key not found
					{ }
				}
				return (bool)resetGlobalFieldsWhenEmpty;
			}
		}


		/// <summary>
		/// Recomputes document and page totals under a read lock. An empty stock zeroes the
		/// counters, and the page total is summed over each document's PageCount.
		/// </summary>
		private void PersistentStock_StockChange(object sender)
		{
			try
			{
				bool callResetGlobalFields = false;
				
				using (new StockReadLock(m_selection.PersistentStock))
				{
					if ((m_documentsCount = m_selection.Stock.DocumentCount) == 0)
					{
						m_selectedDocumentIndex = 0;
						m_selectedPageIndex = 0;
						m_selectedDocumentPageCount = 0;
						// count pages differently (PageCount only)
						if (m_selectedTotalPages > 0)
							callResetGlobalFields = true;
						// The reset is requested only when the stock becomes empty after holding
						// pages; for example, a previous total of 5 followed by an empty stock
						// sets it.
						m_selectedTotalPages = 0;
					}
					else
					{
						// PageCount doesn't return valid values with FC855 # #10132
						// --- START ---
						int totalPagesTemp = 0;
						foreach (IDocument doc in m_globals.PersistentStock.Stock.Documents)
						{
							totalPagesTemp += doc.PageCount;
						}
						m_selectedTotalPages = totalPagesTemp;
						// --- END ---
					}
				}

				// The global-field reset runs after the read lock is released, and only when
				// enabled in the registry and an indexing control exists.
				if (callResetGlobalFields && ResetGlobalFieldsWhenEmpty && m_indexing != null)
				{
					m_indexing.ExecuteGlobalFieldsReset();
				}

				// Off the UI thread only the status bar is refreshed. On it, the full focus
				// handler runs, which also updates the tool strips when nothing is focused.
				if (this.InvokeRequired == true)
				{
					this.BeginInvoke(new SimpleMethod(UpdateStatusDocPage));
				}
				else
				{
					// update Statusleiste
					m_selection_FocusChange(null);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex, "3.LOGSEV");
			}
		}

		/// <summary>
		/// Acts only during a rescan. The last page of the changed array is the target, and its
		/// owner is the first selected document that contains it.
		/// </summary>
		private void PersistentStock_PageChange(object sender, IPage[] pages)
		{
			if (!IsReScan)
			{
				return;
			}

			IPage interestingPage = pages[pages.Length-1];
			IDocument doc = null;

			using (new StockReadLock(m_globals.PersistentStock))
			{
				foreach (IDocument documentOfPage in m_selection)
				{
					if (documentOfPage.PageIndexOf(interestingPage) >= 0)
					{
						doc = documentOfPage;
						break;
					}
				}
			}

			if (doc != null  && interestingPage != null)
			{
				// With m_oldSelection set, the page is added to m_newSelection, which becomes the
				// selection and gets focus; otherwise only the focus moves to that page.
				if (m_oldSelection != null)
				{
					if (m_newSelection != null)
					{
						m_newSelection.AddDocument(doc);
						m_newSelection.GetPageSelection(doc).AddPage(interestingPage);
						m_newSelection.SetFocus(doc, interestingPage);
						m_selection.CopyFrom(m_newSelection);
					}
					else
					{
						Trace.WriteLine("newSelection is null", "2.LOGSEV");
					}
				}
				else
				{
					m_selection.SetFocus(doc, interestingPage);
				}
			}
			else
			{
				Trace.WriteLine("unable to find the recently changed page", "2.LOGSEV");
			}
		}

		/// <summary>
		/// When the document count is unchanged, the focus handler does all the work. Otherwise the
		/// counters are zeroed if the stock is empty, the focused document's page count is re-read
		/// unless its DocState is 1, and the status bar is redrawn.
		/// </summary>
		private void UpdateDocumentsCount()
		{
			// Update Statusleiste
			try
			{
				using (new StockReadLock(m_selection.PersistentStock))
				{
					if (m_documentsCount == m_selection.Stock.DocumentCount)
					{
						m_selection_FocusChange(null);
					}
					else
					{
						if ((m_documentsCount = m_selection.Stock.DocumentCount) == 0)
						{
							m_selectedDocumentIndex = 0;
							m_selectedPageIndex = 0;
							m_selectedDocumentPageCount = 0;
							// Diese Zeilen frisch hinzugefuegt, damit in dem Fall 0/"verbleibenden Seiten zuruekgesetzt wird"
							m_selectedTotalPages = 0;			// "Total Pages"
						}
						if (m_selection.FocusedDocument != null && m_selection.FocusedDocument.DocState != 1)
						{
							try
							{
								m_selectedDocumentPageCount = m_selection.FocusedDocument.PageCount;
							}
							catch (Exception ex)
							{
								Trace.WriteLine(ex.StackTrace, "3.LOGSEV");
							}							
						}
						UpdateStatusDocPage();
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message, "3.LOGSEV");
			}
		}

		#endregion

		// Update our menu if a command context changes state
		private void commandPage_Update(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = sender as ToolStripMenuItem;
			if (mi != null && mi.Tag is IManualOperation)
			{
				// Page commands need the operation's approval and at least one selected page.
				bool itemEnabled = (mi.Tag as IManualOperation).IsEnabled(m_selection);
				SetToolStripItemEnable(mi, itemEnabled && m_selection.TotalPageCount != 0);
			}
			else
			{
				Trace.WriteLine("StateBrowseDocuments.commandDocument_Update_NullReferenceError: " +
					"item.Tag is not of ScanProcessing.IManualOperation type.", "2.LOGSEV");
			}
		}

		// Update our menu if a command context changes state
		private void commandDocument_Update(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = sender as ToolStripMenuItem;
			if (mi != null && mi.Tag is IManualOperation)
			{
				// Document commands need the operation's approval and at least one selected
				// document.
				bool itemEnabled = (mi.Tag as IManualOperation).IsEnabled(m_selection);
				SetToolStripItemEnable(mi, itemEnabled && m_selection.Count != 0);
			}
			else
			{
				Trace.WriteLine("StateBrowseDocuments.commandDocument_Update_NullReferenceError: " +
					"item.Tag is not of ScanProcessing.IManualOperation type.", "2.LOGSEV");
			}
		}

		private void m_menuEditSelectAll_Click(object sender, EventArgs e)
		{
			SelectAll();
		}

		private void m_menuEditInvert_Click(object sender, EventArgs e)
		{
			// Inverts a copy and restores the focus, so m_selection changes in one CopyFrom.
			DocumentSelection newSelection = new DocumentSelection(m_globals.PersistentStock);
			newSelection.CopyFrom(this.m_selection);
			SelectionOperation.InvertSelection(newSelection);
			newSelection.SetFocus(this.m_selection.FocusedDocument, this.m_selection.FocusedPage);
			this.m_selection.CopyFrom(newSelection);
		}

		private void m_menuEditCut_Click(object sender, EventArgs e)
		{
			// Cutting is refused while a background scan is running.
			if (this.m_selection != null && this.m_selection.PersistentStock.BackGroundScanning)
				return;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// The synchronization point is set before the pages are copied to the clipboard
				// and deleted; Synchronize(true) follows the deletion.
				m_selection.SetSynchPoint();

				CopyToClipboard();

				DeletePageCommand deletePages = new DeletePageCommand(m_selection, true);
				IDocumentSelection result = deletePages.Process();
				// The delete result is adopted only if it still has a focused document and page.
				if (result.FocusedDocument != null && result.FocusedPage != null)
				{
					m_selection.CopyFrom(result);
				}
				m_selection.Synchronize(true);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace, "2.LOGSEV");
				MessageBox.Show(this, StringTable.CopyPagesFailed, Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				// release things, which were not properly deleted by windows forms
				GC.Collect();
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}

			// Runs after both success and a handled failure; only the background-scan check skips
			// it.
			UpdateToolBarButtons(m_selection);
		}
	}

	#endregion
}
