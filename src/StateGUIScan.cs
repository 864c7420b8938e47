using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The scan screen: runs the profile's input once it is shown, shows the scanner, the pages
	/// scanned and a Stop button. When the input has finished it pops itself and hands Finished
	/// to the browse screen below, which takes the scanned pages into its selection.
	/// </summary>
	public class StateGUIScan : StateGUI, IManualOperationCallback
	{
		/// <summary>
		/// The input calls back on its own thread; these post the work to the UI thread.
		/// </summary>
		public delegate void DelegateFinished(IDocumentSelection selection);
		public delegate void DelegateProgress(int done, int total);

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel m_panel;
		private System.Windows.Forms.Label m_labelCaption;
		private System.Windows.Forms.Label m_labelScanner;
		private System.Windows.Forms.Label m_labelScannerName;
		private System.Windows.Forms.Label m_labelScanned;
		private System.Windows.Forms.ProgressBar m_progressBar;
		private System.Windows.Forms.Button m_buttonStop;

		protected IProfileInfo m_profile;
		protected IDocumentSelection m_selection;

		/// <summary>
		/// The browse screen that pushed this screen; it gets Progress and Finished.
		/// </summary>
		private IManualOperationCallback m_browseState;
		private volatile bool m_canceled;
		private bool m_running;

		#region Constructor
		/// <summary>
		/// Created by the state manager before it is pushed, so the top state is still the
		/// browse screen.
		/// </summary>
		public StateGUIScan(AppGlobals globals, IStateManager stateManager, IProfileInfo profile, IDocumentSelection selection)
			: base(globals, stateManager)
		{
			InitializeComponent();

			m_profile = profile;
			m_selection = selection;
			m_browseState = (IManualOperationCallback)stateManager.TopState;
			m_labelScannerName.Text = profile.ScannerName;
			m_labelScanned.Text = string.Format(StringTable.Scanned + ": {0}", 0);
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_panel = new System.Windows.Forms.Panel();
			this.m_labelCaption = new System.Windows.Forms.Label();
			this.m_labelScanner = new System.Windows.Forms.Label();
			this.m_labelScannerName = new System.Windows.Forms.Label();
			this.m_labelScanned = new System.Windows.Forms.Label();
			this.m_progressBar = new System.Windows.Forms.ProgressBar();
			this.m_buttonStop = new System.Windows.Forms.Button();
			this.m_panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_panel
			// 
			this.m_panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_panel.Controls.Add(this.m_labelCaption);
			this.m_panel.Controls.Add(this.m_labelScanner);
			this.m_panel.Controls.Add(this.m_labelScannerName);
			this.m_panel.Controls.Add(this.m_labelScanned);
			this.m_panel.Controls.Add(this.m_progressBar);
			this.m_panel.Controls.Add(this.m_buttonStop);
			this.m_panel.Location = new System.Drawing.Point(0, 0);
			this.m_panel.Name = "m_panel";
			this.m_panel.Size = new System.Drawing.Size(380, 150);
			this.m_panel.TabIndex = 0;
			// 
			// m_labelCaption
			// 
			this.m_labelCaption.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.m_labelCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_labelCaption.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.m_labelCaption.Name = "m_labelCaption";
			this.m_labelCaption.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.m_labelCaption.Size = new System.Drawing.Size(378, 22);
			this.m_labelCaption.TabIndex = 0;
			this.m_labelCaption.Text = "Scanning";
			this.m_labelCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_labelScanner
			// 
			this.m_labelScanner.Location = new System.Drawing.Point(12, 36);
			this.m_labelScanner.Name = "m_labelScanner";
			this.m_labelScanner.Size = new System.Drawing.Size(80, 16);
			this.m_labelScanner.TabIndex = 1;
			this.m_labelScanner.Text = "Scanner:";
			// 
			// m_labelScannerName
			// 
			this.m_labelScannerName.AutoEllipsis = true;
			this.m_labelScannerName.Location = new System.Drawing.Point(98, 36);
			this.m_labelScannerName.Name = "m_labelScannerName";
			this.m_labelScannerName.Size = new System.Drawing.Size(268, 16);
			this.m_labelScannerName.TabIndex = 2;
			// 
			// m_labelScanned
			// 
			this.m_labelScanned.Location = new System.Drawing.Point(12, 60);
			this.m_labelScanned.Name = "m_labelScanned";
			this.m_labelScanned.Size = new System.Drawing.Size(354, 16);
			this.m_labelScanned.TabIndex = 3;
			// 
			// m_progressBar
			// 
			this.m_progressBar.Location = new System.Drawing.Point(12, 84);
			this.m_progressBar.Name = "m_progressBar";
			this.m_progressBar.Size = new System.Drawing.Size(354, 18);
			this.m_progressBar.TabIndex = 4;
			// 
			// m_buttonStop
			// 
			this.m_buttonStop.Location = new System.Drawing.Point(291, 114);
			this.m_buttonStop.Name = "m_buttonStop";
			this.m_buttonStop.Size = new System.Drawing.Size(75, 23);
			this.m_buttonStop.TabIndex = 5;
			this.m_buttonStop.Text = "Stop";
			this.m_buttonStop.Click += new System.EventHandler(this.m_buttonStop_Click);
			// 
			// StateGUIScan
			// 
			this.Controls.Add(this.m_panel);
			this.Name = "StateGUIScan";
			this.Size = new System.Drawing.Size(640, 480);
			this.m_panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Input
		/// <summary>
		/// The input starts the first time the screen is shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			m_running = true;
			// The batch follows the scanned pages (the browse screen's last Finished turned this off).
			m_globals.PersistentStock.AllowDocSelChange = true;
			StartInput();
		}

		/// <summary>
		/// Scans new pages into the batch.
		/// </summary>
		protected virtual void StartInput()
		{
			m_profile.ExecuteInput(m_globals.PersistentStock, Handle, this);
		}

		/// <summary>
		/// Keeps the panel centred, like the operation screen.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			Point location = new Point(0, 0);
			if (m_panel.Width < Width)
				location.X = (Width - m_panel.Width) >> 1;
			if (m_panel.Height < Height)
				location.Y = (Height - m_panel.Height) >> 1;
			m_panel.Location = location;

			base.OnResize(e);
		}
		#endregion

		#region IManualOperationCallback implementation
		/// <summary>
		/// Leaving is refused while the input runs; the input is asked to stop instead.
		/// </summary>
		public override bool CanExit
		{
			get
			{
				if (!m_running)
					return true;

				m_buttonStop_Click(null, null);
				return false;
			}
		}

		/// <summary>
		/// Called from the input when finished; may come from its thread.
		/// </summary>
		public void Finished(IDocumentSelection selection)
		{
			BeginInvoke(new DelegateFinished(InternFinished), new object[] { selection });
		}

		/// <summary>
		/// Pops this screen (which shows menu and keyboard again) and lets the browse screen
		/// finish the scan (selection, quality warning, "Scanned: N").
		/// </summary>
		public void InternFinished(IDocumentSelection selection)
		{
			m_running = false;
			m_stateManager.PopState();
			m_browseState.Finished(selection);
		}

		/// <summary>
		/// Called from the input; may come from its thread.
		/// </summary>
		public void Progress(int done, int total)
		{
			BeginInvoke(new DelegateProgress(InternProgress), new object[] { done, total });
		}

		public void InternProgress(int done, int total)
		{
			m_labelScanned.Text = string.Format(StringTable.Scanned + ": {0}", done);
			if (total > 0)
			{
				m_progressBar.Maximum = total;
				m_progressBar.Value = Math.Min(done, total);
			}
			m_browseState.Progress(done, total);
		}

		/// <summary>
		/// Polled by the input; set by Stop and never reset.
		/// </summary>
		public bool Canceled
		{
			get { return m_canceled; }
		}

		public int SilentArchiveMode
		{
			get { return 0; }
		}

		public bool SilentScanOfFax
		{
			get { return false; }
		}
		#endregion

		#region User Interaction
		private void m_buttonStop_Click(object sender, EventArgs e)
		{
			m_canceled = true;
			m_buttonStop.Enabled = false;
		}
		#endregion
	}
}
