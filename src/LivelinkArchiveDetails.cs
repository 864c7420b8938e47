/*
 * Shows a read-only dialog with two text boxes filled from the public fields m_Root and m_Server.
 * Callers set those fields and then call setValues before showing it, because the constructor
 * leaves the boxes empty. The Help button and the form's own help request (for example F1) both
 * open the same help topic.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Nordaza.Scan.App
{
	public class LivelinkArchiveDetails : System.Windows.Forms.Form
	{
		public string m_Root;
		public string m_Server;

		/// <summary>
		/// Topic id that btnHelp_Click passes to the help wrapper.
		/// </summary>
		private const uint HELP_OPENARCHIVE = 199004;

		#region Windows Form Designer generated code

		// Contructors
		public LivelinkArchiveDetails()
		{
			//
			// Erforderlich für die Unterstützung des Windows Forms-Designers
			//
			InitializeComponent();
		}

		/// <summary>
		/// Copies the fields into the text boxes. Later changes to the fields do not show until
		/// this is called again.
		/// </summary>
		public void setValues()
		{
			txtRoot.Text = m_Root;
			txtServer.Text = m_Server;
		}

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            Nordaza.Clients.CommonLibrary.HtmlHelpWrapper.Help(this, HELP_OPENARCHIVE);
        }

        private void LivelinkArchiveDetails_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            btnHelp_Click(sender, hlpevent);
            // Marks the request as handled so the default help processing does not run after the
            // topic opens.
            hlpevent.Handled = true;
        }

        #endregion
        #region Dispose

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);

		}
		#endregion
		#region Implementation

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LivelinkArchiveDetails));
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbServer = new System.Windows.Forms.Label();
            this.txtServer = new System.Windows.Forms.TextBox();
            this.lbRoot = new System.Windows.Forms.Label();
            this.txtRoot = new System.Windows.Forms.TextBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbServer);
            this.groupBox1.Controls.Add(this.txtServer);
            this.groupBox1.Controls.Add(this.lbRoot);
            this.groupBox1.Controls.Add(this.txtRoot);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // lbServer
            // 
            resources.ApplyResources(this.lbServer, "lbServer");
            this.lbServer.Name = "lbServer";
            // 
            // txtServer
            // 
            resources.ApplyResources(this.txtServer, "txtServer");
            this.txtServer.Name = "txtServer";
            this.txtServer.ReadOnly = true;
            // 
            // lbRoot
            // 
            resources.ApplyResources(this.lbRoot, "lbRoot");
            this.lbRoot.Name = "lbRoot";
            // 
            // txtRoot
            // 
            resources.ApplyResources(this.txtRoot, "txtRoot");
            this.txtRoot.Name = "txtRoot";
            this.txtRoot.ReadOnly = true;
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // LivelinkArchiveDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LivelinkArchiveDetails";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.LivelinkArchiveDetails_HelpRequested);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null; 
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lbServer;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.Label lbRoot;
		private System.Windows.Forms.TextBox txtRoot;
        private System.Windows.Forms.Button btnHelp;



		#endregion
	}
}
