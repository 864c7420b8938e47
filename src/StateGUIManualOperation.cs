/*
 * Shows a centered progress panel while an IManualOperation runs and passes the operation's
 * callbacks to the UI thread. The constructor stores the main selection, sets its sync point and
 * records the focused document and page position under a read lock. When the stock supports undo,
 * it also opens a multi-transaction. It then starts the operation with this object as the
 * callback. Progress and Finished may arrive on another thread, so they post InternProgress and
 * InternFinished through BeginInvoke. InternFinished pops the state, copies or clears the
 * selection, closes the multi-transaction and resynchronizes against the sync point.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Summary description for StateManualOperation.
	/// </summary>
	public class StateGUIManualOperation : StateGUI, IManualOperationCallback
	{
		public delegate void DelegateFinished(Nordaza.Scan.DocumentModel.IDocumentSelection selection);
		public delegate void DelegateProgress(int done, int total);

		private Label m_progressLabel;
		private Label m_labelOperationDescription;
		private PictureBox m_pictureBoxOperation;
		private System.ComponentModel.IContainer components;
		private IManualOperation m_operation;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private IManualOperationControl m_operationControl;
		private IDocumentSelection m_selection;
		private int m_DocIndex;
		private int m_PageIndex;
		private bool m_bIsSelected;
		private bool m_bShowUI;
		private System.Windows.Forms.Button m_buttonCancel;
		private System.Windows.Forms.Label m_labelOperationName;
		private System.Windows.Forms.Label m_stateLabel;
		private System.Windows.Forms.Label m_labelOperationState;
		private System.Windows.Forms.ProgressBar m_progressBar;

		#region Constructor
		public StateGUIManualOperation(Image img, AppGlobals globals, IStateManager stateManager, IDocumentSelection selection, IDocumentSelection mainSelection, IManualOperation operation) : base(globals, stateManager)
		{
			m_operation = operation;
			InitializeComponent();

			// is there enough right space to hold the label and the increment label??
			int iMinLeft = m_progressLabel.Right + 5;
			int iMinLeft2 = m_stateLabel.Right + 5;
			// If the progress bar or the state label starts less than 5 pixels right of its
			// caption label, both move to the larger of the two minimum lefts. The bar shrinks by
			// the same amount, so its right edge stays put. For example, a caption ending at 120
			// gives a minimum of 125, so a bar at left 110 and width 200 becomes left 125 and
			// width 185.
			if (m_progressBar.Left < iMinLeft || m_labelOperationState.Left < iMinLeft2)
			{
				int iLeft = iMinLeft;
				if (iMinLeft2 > iLeft)
					iLeft = iMinLeft2;

				int iDelta = iLeft - m_progressBar.Left;
				m_progressBar.Left = iLeft;
				m_progressBar.Width -= iDelta;
				m_labelOperationState.Left = iLeft;
			}

			// Set XP Look
			WindowsXPControl.SetXPLook(this.Controls);

			// set flat style
			label1.FlatStyle = FlatStyle.Standard;

			// set the text
			m_labelOperationName.Text = operation.Name;
			m_labelOperationDescription.Text = operation.Description;

			// The icon is optional: a null or empty byte array leaves the picture box blank, and
			// otherwise the data is decoded into a 48 by 48 bitmap with alpha.
			byte[] bytes = operation.Icon;
			if (bytes != null && bytes.Length > 0)
				m_pictureBoxOperation.Image = IconLoader.DataToAlphaBitmap(bytes, 48, 48);

			pictureBox1.Image = img;

			// Save info for selection for later
			m_selection = mainSelection;
			// The sync point is set before the operation changes anything, and InternFinished
			// later calls Synchronize(true) against it.
			m_selection.SetSynchPoint();

			// do we have a UI here
			m_bShowUI = true;

			// Save info for selection for later
			using (new StockReadLock(m_selection.PersistentStock))
			{
				// A missing focused document or page, a document no longer in the stock, or a page
				// no longer in its document all fall back to index 0 with the page marked as not
				// selected.
				if ( m_selection.FocusedDocument != null &&
					m_selection.FocusedPage != null	)
				{
					// is the document still part of the stock
					m_DocIndex = m_selection.PersistentStock.Stock.DocumentIndexOf(m_selection.FocusedDocument);
					if (m_DocIndex != -1) // no document -> start at 0
					{
						m_PageIndex = m_selection.FocusedDocument.PageIndexOf(m_selection.FocusedPage);
						if (m_PageIndex !=-1)//no Page -> start at 0
						{
							// remember if the focused page is part of the page selection
							m_bIsSelected = 
								(m_selection.GetPageSelection(m_selection.FocusedDocument) != null &&
								m_selection.GetPageSelection(m_selection.FocusedDocument).IsSelected(m_selection.FocusedPage));
						}
						else
						{
							m_PageIndex = 0;
							m_bIsSelected = false;
						}
					}
					else
					{
						m_DocIndex = 0;
						m_PageIndex = 0;
						m_bIsSelected = false;
					}
				}
				else
				{
					m_DocIndex = 0;
					m_PageIndex = 0;
					m_bIsSelected = false;
				}
			}	

			//MultiTransactionOpen -> Old Multiselection is allowed
			IUndoable undoStock = m_selection.PersistentStock as IUndoable;
			// The flag is set on the singleton's undo manager, not on undoStock. InternFinished
			// turns it off again under the same undo-enabled check.
			if (undoStock != null && undoStock.UndoEnabled)
			{
				PersistentStock.Singleton.UndoManager.MultiTransactionOpen = true;
			}

			// execute move
			try 
			{
				// Reading Handle creates the window handle that the operation receives. The
				// returned control is what CanExit pauses and terminates. If Execute throws,
				// InternFinished(null) runs at once, which pops this state and resynchronizes the
				// main selection unchanged.
				m_operationControl = operation.Execute(
					this.Handle,
					selection,
					this);
			} 
			catch (Exception )
			{
				InternFinished(null);
			}

		}

		/// <summary>
		/// When bShowUI is false, Progress and Finished return without posting anything to the UI
		/// thread.
		/// </summary>
		public StateGUIManualOperation(bool bShowUI)
		{
			m_bShowUI = bShowUI;
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The operation's icon was built for this state.
				m_pictureBoxOperation?.Image?.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region OnResize
		protected override void OnResize(System.EventArgs e)
		{
			Point location;
			location = new Point(0, 0);

			Size dialogSize = panel1.Size;
			// Centers panel1 by halving the spare space, so a form 800 wide with a panel 500 wide
			// gives X = 150. On any axis where the panel is at least as large as the form, that
			// coordinate stays 0.
			if (dialogSize.Width < this.Size.Width)
				location.X = (this.Size.Width - dialogSize.Width) >> 1;
			if (dialogSize.Height < this.Size.Height)
				location.Y = (this.Size.Height - dialogSize.Height) >> 1;

			panel1.Location = location;

			base.OnResize(e);
		}    
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StateGUIManualOperation));
			this.m_buttonCancel = new System.Windows.Forms.Button();
			this.m_labelOperationName = new System.Windows.Forms.Label();
			this.m_stateLabel = new System.Windows.Forms.Label();
			this.m_labelOperationState = new System.Windows.Forms.Label();
			this.m_progressLabel = new System.Windows.Forms.Label();
			this.m_progressBar = new System.Windows.Forms.ProgressBar();
			this.m_pictureBoxOperation = new System.Windows.Forms.PictureBox();
			this.m_labelOperationDescription = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxOperation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_buttonCancel
			// 
			resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
			// 
			// m_labelOperationName
			// 
			resources.ApplyResources(this.m_labelOperationName, "m_labelOperationName");
			this.m_labelOperationName.Name = "m_labelOperationName";
			// 
			// m_stateLabel
			// 
			resources.ApplyResources(this.m_stateLabel, "m_stateLabel");
			this.m_stateLabel.Name = "m_stateLabel";
			// 
			// m_labelOperationState
			// 
			resources.ApplyResources(this.m_labelOperationState, "m_labelOperationState");
			this.m_labelOperationState.Name = "m_labelOperationState";
			// 
			// m_progressLabel
			// 
			resources.ApplyResources(this.m_progressLabel, "m_progressLabel");
			this.m_progressLabel.Name = "m_progressLabel";
			// 
			// m_progressBar
			// 
			resources.ApplyResources(this.m_progressBar, "m_progressBar");
			this.m_progressBar.Name = "m_progressBar";
			// 
			// m_pictureBoxOperation
			// 
			resources.ApplyResources(this.m_pictureBoxOperation, "m_pictureBoxOperation");
			this.m_pictureBoxOperation.Name = "m_pictureBoxOperation";
			this.m_pictureBoxOperation.TabStop = false;
			// 
			// m_labelOperationDescription
			// 
			resources.ApplyResources(this.m_labelOperationDescription, "m_labelOperationDescription");
			this.m_labelOperationDescription.Name = "m_labelOperationDescription";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.m_stateLabel);
			this.panel1.Controls.Add(this.m_progressLabel);
			this.panel1.Controls.Add(this.m_progressBar);
			this.panel1.Controls.Add(this.m_labelOperationState);
			this.panel1.Controls.Add(this.m_buttonCancel);
			this.panel1.Controls.Add(this.m_pictureBoxOperation);
			this.panel1.Controls.Add(this.m_labelOperationDescription);
			this.panel1.Controls.Add(this.m_labelOperationName);
			this.panel1.Name = "panel1";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label1.Name = "label1";
			// 
			// StateGUIManualOperation
			// 
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pictureBox1);
			this.Name = "StateGUIManualOperation";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxOperation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region IManualOperationCallback implementation
		/// <summary>
		/// Returns true at once when no operation control is held. Otherwise the operation is
		/// paused while the dialog is shown and resumed in both branches. OK then terminates the
		/// operation and allows the exit. Any other answer keeps the state.
		/// </summary>
		public override bool CanExit
		{
			get
			{
				if (m_operationControl != null)
				{
					// pause operation
					m_operationControl.Pause();

					// ask whether to abort
					AbortingForm dlg = new AbortingForm();

					if (dlg.ShowDialog(this) == DialogResult.OK)
					{	// abort confirmed
						m_operationControl.Resume();
						m_operationControl.Terminate();
					}
					else
					{	// abort declined
						m_operationControl.Resume();
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Called from the operation when finished.
		/// Allows access from foreign thread
		/// </summary>
		public void Finished(IDocumentSelection selection)
		{
			if (m_bShowUI == false)
				return;

			// BeginInvoke returns immediately, so InternFinished runs later on the UI thread; it
			// needs the window handle created in the constructor.
			this.BeginInvoke(
				new DelegateFinished(InternFinished),
				new object[]{selection});
		}

		public void InternFinished(IDocumentSelection selection)
		{
			// Locks the stock of the returned selection, or the main selection's stock when none
			// was returned, while the main selection raises its property change.
			using (new StockWriteLock(selection != null ? selection.PersistentStock : m_selection.PersistentStock))
			{
				m_selection.DocumentPropertyChanged();
			}
			
			if (m_operationControl != null)
			{
				// After this, CanExit no longer prompts and simply returns true.
				m_operationControl = null;
			}

			// Pop this state
			m_stateManager.PopState();

			// Set selection
			if (selection != null)
			{
				// A returned selection with a focused document and page replaces the main
				// selection. One without focus clears it. A null selection leaves the main
				// selection as it was.
				if (selection.FocusedDocument != null &&
						selection.FocusedPage != null)
				{
					m_selection.CopyFrom(selection);
				}
				else
				{
					m_selection.Clear();
				}
			}

			//turn off MultiTransactionOpen
			IUndoable undoStock = m_selection.PersistentStock as IUndoable;
			if (undoStock != null && undoStock.UndoEnabled)
			{
				PersistentStock.Singleton.UndoManager.MultiTransactionOpen = false;
			}

			//update commands if enabled
			try
			{
				// Any exception from refreshing the undo menu is swallowed, so the final
				// Synchronize still runs.
				if (undoStock != null && undoStock.UndoEnabled)
				{
					CommandsDispatcher.Instance.UpdateUndoMenu();
				}
			}
			catch (Exception)
			{
			}
			m_selection.Synchronize(true);
		}

		/// <summary>
		/// The operation polls this value. Only the cancel button sets it, and nothing resets it.
		/// </summary>
		public bool Canceled
		{
			get
			{
				return m_bCancelRequested;
			}
		}

		public int SilentArchiveMode
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Called from the operation.
		/// Allows access from foreign thread
		/// </summary>
		public void Progress(int done, int total)
		{
			if (m_bShowUI == false)
				return;

			this.BeginInvoke(
				new DelegateProgress(InternProgress),
				new object[]{done, total});
		}

		public void InternProgress(int done, int total)
		{
			// A negative total disables the bar and its label but leaves their values alone.
			// Otherwise the range becomes 0..total, so done 3 of 10 shows 30 percent. done must
			// lie within that range, because ProgressBar.Value rejects values outside it.
			if (total >= 0)
			{
				m_progressBar.Minimum = 0;
				m_progressBar.Maximum = total;
				m_progressBar.Value = done;
				m_progressBar.Enabled = true;

				// enable the m_progressLabel to keep the user
				// from thinking the progress has 'stopped'.
				m_progressLabel.Enabled = true;
			} 
			else
			{
				m_progressBar.Enabled = false;
				m_progressLabel.Enabled = false;
			}
		}

		private void m_buttonCancel_Click(object sender, System.EventArgs e)
		{
            // Cancelling here only updates the label and raises the flag that Canceled returns;
            // the operation itself decides when to stop.
            m_labelOperationState.Text = Clients.CommonLibrary.StringTable.GetString(@"CancellingOperation");

			// Cancel anything
			m_bCancelRequested = true;
		}

		private bool m_bCancelRequested;
		#endregion

		#region IOperationCallback Members


		public bool SilentScanOfFax
		{
			get
			{
				return false;
			}
		}
		#endregion
	}
}
