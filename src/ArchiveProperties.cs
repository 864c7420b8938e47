/*
 * Shows a read-only summary before an export and returns the user's choice as the dialog result of
 * OK or Cancel. The constructor fills the labels once from the profile, the export sub-profile and
 * the stock. The sub-profile is kept so the Details button can open a second modal dialog with its
 * server and root.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Confirms an export: the profile, its export sub-profile and the number of selected
	/// documents. Details shows the archive's server and root. OK starts the export.
	/// </summary>
	public class ArchiveProperties : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label m_labelProfile;
		private System.Windows.Forms.Label m_labelProfileName;
		private System.Windows.Forms.Label m_labelExport;
		private System.Windows.Forms.Label m_labelExportName;
		private System.Windows.Forms.Label m_labelDocuments;
		private System.Windows.Forms.Label m_labelDocumentCount;
		private System.Windows.Forms.Button m_buttonDetails;
		private System.Windows.Forms.Button m_buttonOK;
		private System.Windows.Forms.Button m_buttonCancel;

		/// <summary>
		/// Kept only for the Details button; the constructor's other arguments are read once and
		/// not kept.
		/// </summary>
		private ISubProfileInfo m_outputConfig;

		#region Constructor
		/// <summary>
		/// The documents counted are the browse screen's selection, which the stock holds as
		/// SelectedDocuments.
		/// </summary>
		public ArchiveProperties(AppGlobals globals, IProfileInfo profile, ISubProfileInfo outputConfig)
		{
			InitializeComponent();

			m_outputConfig = outputConfig;
			m_labelProfileName.Text = profile.Name;
			m_labelExportName.Text = outputConfig.Name;

			// The count is read once here, so a change to the selection while the dialog is open
			// is not shown.
			m_labelDocumentCount.Text = globals.PersistentStock.SelectedDocuments.Count.ToString();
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
			this.m_labelProfile = new System.Windows.Forms.Label();
			this.m_labelProfileName = new System.Windows.Forms.Label();
			this.m_labelExport = new System.Windows.Forms.Label();
			this.m_labelExportName = new System.Windows.Forms.Label();
			this.m_labelDocuments = new System.Windows.Forms.Label();
			this.m_labelDocumentCount = new System.Windows.Forms.Label();
			this.m_buttonDetails = new System.Windows.Forms.Button();
			this.m_buttonOK = new System.Windows.Forms.Button();
			this.m_buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_labelProfile
			// 
			this.m_labelProfile.Location = new System.Drawing.Point(12, 15);
			this.m_labelProfile.Name = "m_labelProfile";
			this.m_labelProfile.Size = new System.Drawing.Size(90, 16);
			this.m_labelProfile.TabIndex = 0;
			this.m_labelProfile.Text = "Profile:";
			// 
			// m_labelProfileName
			// 
			this.m_labelProfileName.AutoEllipsis = true;
			this.m_labelProfileName.Location = new System.Drawing.Point(108, 15);
			this.m_labelProfileName.Name = "m_labelProfileName";
			this.m_labelProfileName.Size = new System.Drawing.Size(224, 16);
			this.m_labelProfileName.TabIndex = 1;
			// 
			// m_labelExport
			// 
			this.m_labelExport.Location = new System.Drawing.Point(12, 39);
			this.m_labelExport.Name = "m_labelExport";
			this.m_labelExport.Size = new System.Drawing.Size(90, 16);
			this.m_labelExport.TabIndex = 2;
			this.m_labelExport.Text = "Export to:";
			// 
			// m_labelExportName
			// 
			this.m_labelExportName.AutoEllipsis = true;
			this.m_labelExportName.Location = new System.Drawing.Point(108, 39);
			this.m_labelExportName.Name = "m_labelExportName";
			this.m_labelExportName.Size = new System.Drawing.Size(224, 16);
			this.m_labelExportName.TabIndex = 3;
			// 
			// m_labelDocuments
			// 
			this.m_labelDocuments.Location = new System.Drawing.Point(12, 63);
			this.m_labelDocuments.Name = "m_labelDocuments";
			this.m_labelDocuments.Size = new System.Drawing.Size(90, 16);
			this.m_labelDocuments.TabIndex = 4;
			this.m_labelDocuments.Text = "Documents:";
			// 
			// m_labelDocumentCount
			// 
			this.m_labelDocumentCount.Location = new System.Drawing.Point(108, 63);
			this.m_labelDocumentCount.Name = "m_labelDocumentCount";
			this.m_labelDocumentCount.Size = new System.Drawing.Size(224, 16);
			this.m_labelDocumentCount.TabIndex = 5;
			// 
			// m_buttonDetails
			// 
			this.m_buttonDetails.Location = new System.Drawing.Point(12, 96);
			this.m_buttonDetails.Name = "m_buttonDetails";
			this.m_buttonDetails.Size = new System.Drawing.Size(90, 23);
			this.m_buttonDetails.TabIndex = 8;
			this.m_buttonDetails.Text = "Details...";
			this.m_buttonDetails.Click += new System.EventHandler(this.m_buttonDetails_Click);
			// 
			// m_buttonOK
			// 
			this.m_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_buttonOK.Location = new System.Drawing.Point(176, 96);
			this.m_buttonOK.Name = "m_buttonOK";
			this.m_buttonOK.Size = new System.Drawing.Size(75, 23);
			this.m_buttonOK.TabIndex = 6;
			this.m_buttonOK.Text = "OK";
			// 
			// m_buttonCancel
			// 
			this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_buttonCancel.Location = new System.Drawing.Point(257, 96);
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.m_buttonCancel.TabIndex = 7;
			this.m_buttonCancel.Text = "Cancel";
			// 
			// ArchiveProperties
			// 
			this.AcceptButton = this.m_buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_buttonCancel;
			this.ClientSize = new System.Drawing.Size(344, 131);
			this.Controls.Add(this.m_buttonCancel);
			this.Controls.Add(this.m_buttonOK);
			this.Controls.Add(this.m_buttonDetails);
			this.Controls.Add(this.m_labelDocumentCount);
			this.Controls.Add(this.m_labelDocuments);
			this.Controls.Add(this.m_labelExportName);
			this.Controls.Add(this.m_labelExport);
			this.Controls.Add(this.m_labelProfileName);
			this.Controls.Add(this.m_labelProfile);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ArchiveProperties";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Export";
			this.ResumeLayout(false);
		}
		#endregion

		#region User Interaction
		/// <summary>
		/// Shows the server and root of the export sub-profile.
		/// </summary>
		private void m_buttonDetails_Click(object sender, EventArgs e)
		{
			// The using block disposes the details dialog as soon as its modal ShowDialog returns.
			using (LivelinkArchiveDetails details = new LivelinkArchiveDetails())
			{
				details.m_Server = m_outputConfig.Server;
				details.m_Root = m_outputConfig.Root;
				// Both fields are assigned before setValues and ShowDialog are called, in that
				// order.
				details.setValues();
				details.ShowDialog(this);
			}
		}
		#endregion
	}
}
