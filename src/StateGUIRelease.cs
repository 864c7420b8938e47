/*
 * Runs a release of a selection through a profile's exporter and shows how many items are left.
 * The constructor loads one of two embedded layouts and, unless only progress is wanted, adds a
 * disabled view of the selection. It then starts the counters at selection.Count, sets a sync
 * point on the selection and calls ExecuteRelease with this object as the callback. Progress and
 * Finished post InternProgress and InternFinished to the UI thread. Cancellation is a flag the
 * exporter reads through Canceled, and the state leaves only through InternFinished.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.View;
using Nordaza.Scan.Areas;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Summary description for StateRelease.
	/// </summary>
	public class StateGUIRelease : StateGUI, IManualOperationCallback
	{
		public delegate void DelegateFinished();
		public delegate void DelegateProgress(int done, int total);

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Panel m_viewPanel;
		private System.Windows.Forms.PictureBox m_pictureBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label m_labelArchiverName;
		private System.Windows.Forms.Label m_labelLeftToArchive;
		private System.Windows.Forms.ProgressBar m_ProgressBarArchiving;

		private IDocumentSelection m_selection;
		private bool m_canceled;
		private int m_left;
		private int m_total;

		#region Constructor
		public StateGUIRelease(AppGlobals globals, IStateManager stateManager, IDocumentSelection selection, IProfileInfo profile, IIndexingValues indexingValues, bool bProgressOnly) : base(globals, stateManager)
		{
			InitializeComponent();
			
			// Set XP Look
			WindowsXPControl.SetXPLook(this.Controls);

			// set flat style
			label1.FlatStyle = FlatStyle.Standard;

			string layoutFilename;
			// The layout is read from the assembly's manifest resources. The progress-only variant
			// uses the empty layout, and no view is created for it.
			if (bProgressOnly == true)
			{
				layoutFilename = "Nordaza.Scan.App.DefaultLayouts.ReleaseEmpty.layout";
			}
			else
			{
				layoutFilename = "Nordaza.Scan.App.DefaultLayouts.Release.layout";
			}
			FileConfigNode layout = new FileConfigNode();
			using (System.IO.Stream s = this.GetType().Assembly.GetManifestResourceStream(layoutFilename))
			{
				layout.Load(s);
			}
			
			m_viewPanel.SuspendLayout();

			// remove children
			m_viewPanel.Controls.Clear();
			
			if (bProgressOnly == false)
			{
				Control controlView = ViewManager.Default.CreateView(
					new ViewInitParams(
						selection, 
						null, 
						null, 
						null, 
						new TextChange(StatusBarTextChange),
						new RectangularAreaSync(),
						m_globals.StaticGroups,
						m_globals.StaticBatches,
						m_globals.StaticFolders,
						m_globals.IndexSettings,
						new ThumbnailsDragnDropEventHandler(DragnDrop_EventHandler),
						new ArchivefromTree(Archive_EventHandler)
						),
					layout);
				// The view is shown disabled, so the selection can be seen but not changed while
				// the release runs.
				controlView.Enabled = false;
				controlView.Dock = DockStyle.Fill;

				m_viewPanel.Controls.Add(controlView);
			}
			
			m_viewPanel.ResumeLayout();

			// Both counters start at the selection count, and the bar's maximum uses the same
			// value, so the bar value m_total - m_left starts at 0.
			m_total = m_left = selection.Count;

			//Enable  the ProgressBar if we should be archieving more than two
			if (m_total > 2) {m_ProgressBarArchiving.Visible=true;}

			m_ProgressBarArchiving.Maximum = m_total;
			m_ProgressBarArchiving.Value = 0;
			m_labelArchiverName.Text = profile.ExporterName;
			m_labelLeftToArchive.Text = m_left.ToString();

			// Save info for selection for later
			m_selection = selection;
			m_selection.SetSynchPoint();

			// Archive
			try {
				m_stateManager.StatusBarText = Clients.CommonLibrary.StringTable.GetString("ArchivingRunning");

				// execute release
				profile.ExecuteRelease(selection, indexingValues, this.Handle, this);
			} 
			catch (Exception ex)
			{
				// A failed release is reported and pops the state once it is on the stack.
				MessageBox.Show(ex.Message, Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);
				Finished(selection);
			}

		}

		#endregion
		
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StateGUIRelease));
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.m_viewPanel = new System.Windows.Forms.Panel();
			this.m_pictureBox = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.m_labelArchiverName = new System.Windows.Forms.Label();
			this.m_labelLeftToArchive = new System.Windows.Forms.Label();
			this.m_ProgressBarArchiving = new System.Windows.Forms.ProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label1.Name = "label1";
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// m_viewPanel
			// 
			resources.ApplyResources(this.m_viewPanel, "m_viewPanel");
			this.m_viewPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_viewPanel.Name = "m_viewPanel";
			// 
			// m_pictureBox
			// 
			this.m_pictureBox.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.m_pictureBox, "m_pictureBox");
			this.m_pictureBox.Name = "m_pictureBox";
			this.m_pictureBox.TabStop = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// m_labelArchiverName
			// 
			resources.ApplyResources(this.m_labelArchiverName, "m_labelArchiverName");
			this.m_labelArchiverName.Name = "m_labelArchiverName";
			// 
			// m_labelLeftToArchive
			// 
			resources.ApplyResources(this.m_labelLeftToArchive, "m_labelLeftToArchive");
			this.m_labelLeftToArchive.Name = "m_labelLeftToArchive";
			// 
			// m_ProgressBarArchiving
			// 
			resources.ApplyResources(this.m_ProgressBarArchiving, "m_ProgressBarArchiving");
			this.m_ProgressBarArchiving.Name = "m_ProgressBarArchiving";
			// 
			// StateGUIRelease
			// 
			this.Controls.Add(this.m_ProgressBarArchiving);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_labelLeftToArchive);
			this.Controls.Add(this.m_labelArchiverName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_pictureBox);
			this.Controls.Add(this.m_viewPanel);
			this.Controls.Add(this.button1);
			this.Name = "StateGUIRelease";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region IManualOperationCallback implementation

		/// <summary>
		/// Always refuses to exit; it only raises the cancel flag and refreshes the label.
		/// </summary>
		public override bool CanExit
		{
			get
			{
				// Request cancel
				button1_Click(null, null);
				return false;
			}
		}

		/// <summary>
		/// Called from the operation when finished.
		/// Allows access from foreign thread
		/// </summary>
		public void Finished(IDocumentSelection selection)
		{
			// The selection argument is ignored; InternFinished resynchronizes the selection
			// stored in the constructor.
			this.BeginInvoke(
				new DelegateFinished(InternFinished));
		}

		public void InternFinished()
		{
			// Reset status bar
			m_stateManager.StatusBarText = "";

			// Pop this state
			m_stateManager.PopState();

			// Keep selection
			m_selection.Synchronize(true);

		}

		public bool Canceled
		{
			get
			{
				return m_canceled;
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
			this.BeginInvoke(
				new DelegateProgress(InternProgress),
				new object[]{done, total});
		}

		public void InternProgress(int done, int total)
		{
			// The status bar shows the archived count only once at least one item is done.
			if (done > 0)	
			{
				m_stateManager.StatusBarArchived = 
					string.Format(Nordaza.Scan.App.StringTable.Archived + ": {0}", done);
			}
			// A positive total from the exporter is used, otherwise the count from the
			// constructor. For example, total 0, m_total 5 and done 2 leave 3, and UpdateState
			// sets the bar to 2.
			m_left = total > 0 ? total - done : m_total - done;
			UpdateState();
		}
		#endregion
		
		#region StatusBarTextChange

		public void StatusBarTextChange(string text)
		{
			m_stateManager.StatusBarText = text;
		}
		#endregion

		#region User Interaction

		private void button1_Click(object sender, System.EventArgs e)
		{
			m_canceled = true;

			// Update left to archive
			UpdateState();
		}
		#endregion

		#region Utilitiy

		private void UpdateState()
		{
			if (m_canceled)
			{
				// After a cancel request, the stopping text is appended to the remaining count
				// until the release finishes.
				m_labelLeftToArchive.Text = m_left.ToString() + Clients.CommonLibrary.StringTable.GetString("StoppingOperation");
			}
			else
			{
				m_labelLeftToArchive.Text = m_left.ToString();
			}

			// The bar shows items done as total minus left, for example 5 minus 3 gives 2.
			m_ProgressBarArchiving.Value = m_total - m_left;
		}
		#endregion

		#region Events
		// Dragged from/to thumbnails view
		public void DragnDrop_EventHandler(object sender, 
			System.Windows.Forms.DragEventArgs d, 
			IDocument targetDoc,
			int Index)
		{

		}

		/// <summary>
		/// This handler and the drag-and-drop handler are passed to the view in the constructor;
		/// both have empty bodies.
		/// </summary>
		public void Archive_EventHandler(object sender, System.EventArgs e)
		{
			 
		}

		#endregion


		#region SilentScanOfFax
		/// <summary>
		/// Always returns false; the release never asks for a silent fax scan.
		/// </summary>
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
