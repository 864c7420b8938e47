// Part of the scanner stand-in (stubs/scanner): the settings dialog of the feeder folder.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Settings dialog of the scanner input: the document feeder folder. Scan stores the settings
	/// and scans, Apply only stores them.
	/// </summary>
	public class ScannerSettingsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label m_labelFeederFolder;
		private System.Windows.Forms.TextBox m_textBoxFeederFolder;
		private System.Windows.Forms.Button m_buttonBrowse;
		private System.Windows.Forms.Button m_buttonScan;
		private System.Windows.Forms.Button m_buttonApply;
		private System.Windows.Forms.Button m_buttonCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// This starts as Cancel, so the Cancel button, Escape or the title-bar close all leave
		/// Action at Cancel; only the Scan and Apply handlers change it.
		/// </summary>
		private ConfigureScannerAction m_action = ConfigureScannerAction.Cancel;

		public ScannerSettingsForm()
		{
			InitializeComponent();
		}

		#region Properties

		/// <summary>
		/// The feeder folder shown and edited.
		/// </summary>
		public string FeederFolder
		{
			// The getter returns the raw text box content, which may be empty or not name an
			// existing folder.
			get { return m_textBoxFeederFolder.Text; }
			set { m_textBoxFeederFolder.Text = value; }
		}

		/// <summary>
		/// The button that closed the dialog: All (Scan), ScanSettingsOnly (Apply) or Cancel.
		/// </summary>
		public ConfigureScannerAction Action
		{
			get { return m_action; }
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.m_labelFeederFolder = new System.Windows.Forms.Label();
			this.m_textBoxFeederFolder = new System.Windows.Forms.TextBox();
			this.m_buttonBrowse = new System.Windows.Forms.Button();
			this.m_buttonScan = new System.Windows.Forms.Button();
			this.m_buttonApply = new System.Windows.Forms.Button();
			this.m_buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_labelFeederFolder
			// 
			this.m_labelFeederFolder.AutoSize = true;
			this.m_labelFeederFolder.Location = new System.Drawing.Point(12, 15);
			this.m_labelFeederFolder.Name = "m_labelFeederFolder";
			this.m_labelFeederFolder.Text = "Document feeder folder:";
			// 
			// m_textBoxFeederFolder
			// 
			this.m_textBoxFeederFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_textBoxFeederFolder.Location = new System.Drawing.Point(12, 38);
			this.m_textBoxFeederFolder.Name = "m_textBoxFeederFolder";
			this.m_textBoxFeederFolder.Size = new System.Drawing.Size(372, 20);
			this.m_textBoxFeederFolder.TabIndex = 0;
			// 
			// m_buttonBrowse
			// 
			this.m_buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_buttonBrowse.Location = new System.Drawing.Point(392, 36);
			this.m_buttonBrowse.Name = "m_buttonBrowse";
			this.m_buttonBrowse.Size = new System.Drawing.Size(80, 24);
			this.m_buttonBrowse.TabIndex = 1;
			this.m_buttonBrowse.Text = "Browse...";
			this.m_buttonBrowse.Click += new System.EventHandler(this.m_buttonBrowse_Click);
			// 
			// m_buttonScan
			// 
			this.m_buttonScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_buttonScan.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_buttonScan.Location = new System.Drawing.Point(224, 80);
			this.m_buttonScan.Name = "m_buttonScan";
			this.m_buttonScan.Size = new System.Drawing.Size(80, 24);
			this.m_buttonScan.TabIndex = 2;
			this.m_buttonScan.Text = "Scan";
			this.m_buttonScan.Click += new System.EventHandler(this.m_buttonScan_Click);
			// 
			// m_buttonApply
			// 
			this.m_buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_buttonApply.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_buttonApply.Location = new System.Drawing.Point(308, 80);
			this.m_buttonApply.Name = "m_buttonApply";
			this.m_buttonApply.Size = new System.Drawing.Size(80, 24);
			this.m_buttonApply.TabIndex = 3;
			this.m_buttonApply.Text = "Apply";
			this.m_buttonApply.Click += new System.EventHandler(this.m_buttonApply_Click);
			// 
			// m_buttonCancel
			// 
			this.m_buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_buttonCancel.Location = new System.Drawing.Point(392, 80);
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.m_buttonCancel.TabIndex = 4;
			this.m_buttonCancel.Text = "Cancel";
			// 
			// ScannerSettingsForm
			// 
			this.AcceptButton = this.m_buttonScan;
			this.CancelButton = this.m_buttonCancel;
			this.ClientSize = new System.Drawing.Size(484, 116);
			this.Controls.Add(this.m_labelFeederFolder);
			this.Controls.Add(this.m_textBoxFeederFolder);
			this.Controls.Add(this.m_buttonBrowse);
			this.Controls.Add(this.m_buttonScan);
			this.Controls.Add(this.m_buttonApply);
			this.Controls.Add(this.m_buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScannerSettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Scanner settings";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Event handlers

		private void m_buttonBrowse_Click(object sender, System.EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				// The browser opens at the current text, and the text box is only changed when the
				// browser returns OK.
				dialog.SelectedPath = m_textBoxFeederFolder.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					m_textBoxFeederFolder.Text = dialog.SelectedPath;
				}
			}
		}

		private void m_buttonScan_Click(object sender, System.EventArgs e)
		{
			// Scan and Apply both close with DialogResult.OK, so callers must read Action to tell
			// them apart. AcceptButton is Scan, so Enter also lands here.
			m_action = ConfigureScannerAction.All;
		}

		private void m_buttonApply_Click(object sender, System.EventArgs e)
		{
			// The handler runs before ShowDialog returns, so Action is set by the time the caller
			// reads it.
			m_action = ConfigureScannerAction.ScanSettingsOnly;
		}

		#endregion
	}
}
