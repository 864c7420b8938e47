/*
 * Lets the user share the scan configuration or remove the shared one. This happens either
 * in-process through the ConfigurationManipulator or, for non-administrators, by launching the
 * administration tool elevated. The constructor reads a machine-wide registry key to decide
 * whether removal is offered, then decides which pair of buttons is visible. It also equalises the
 * button widths and lines up the labels beside them. The plain buttons close the dialog with OK
 * after the manipulator call returns; the elevated ones wait for the tool to exit and close with
 * Cancel.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;
using Nordaza.Scan.Security;
using Nordaza.Scan.Processing.Config;


namespace Nordaza.Scan.App
{
	public class MakeSharedForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// May be null; in that case the constructor takes the administrator branch and shows the
        /// in-process buttons.
        /// </summary>
        private UserRights m_userRights;
        /// <summary>
        /// Receives the share and remove calls from the plain buttons; it is not null-checked here.
        /// </summary>
        private ConfigurationManipulator m_Manipulator;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonShare;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonShareElevated;
        private System.Windows.Forms.Button buttonRemoveElevated;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Label labelShare;
        private System.Windows.Forms.Label labelRemove;

        /// <summary>
        /// Opened read-only under HKEY_LOCAL_MACHINE. The remove controls stay enabled only if this
        /// key exists and holds an "L:TimeStamp" value.
        /// </summary>
        private const string sharedConfigKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";

        /// <summary>
        /// Passed as the category of every Trace.WriteLine in this form.
        /// </summary>
        private const string LOGSEV_INFO = "6.LOGSEV";

        public MakeSharedForm( UserRights userRights, ConfigurationManipulator manipulator )
		{
            m_userRights = userRights;
            m_Manipulator = manipulator;

            InitializeComponent();
            try
            {
                // Becomes true when the key or its timestamp value is missing. An exception while
                // reading skips the disabling, so the remove controls stay enabled.
                bool disableRemove = false;
                RegistryKey key = Registry.LocalMachine.OpenSubKey( sharedConfigKey );
                if (key == null)
                {
                    disableRemove = true;
                }
                else
                {
                    if (key.GetValue("L:TimeStamp") == null)
                    {
                        disableRemove = true;
                    }
                    key.Close();
                }
                if (disableRemove)
                {
                    this.buttonRemove.Enabled = false;
                    this.buttonRemoveElevated.Enabled = false;
                    this.labelRemove.Enabled = false;
                }
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( "Shared configuration registry key does not exist: " + ex.Message, LOGSEV_INFO );
            }

            // Reading Handle here creates the window handle early, so SendMessage can set the
            // shield icon before the form is shown.
            if ( m_userRights != null && !m_userRights.IsUserAdministrator(false) )
            {
                // if no administrator, then run elevated sharing process
                SendMessage( this.buttonShareElevated.Handle, NORDAZA_BCM_SETSHIELD, 0, (IntPtr)(1) );
                this.buttonShareElevated.Visible = true;
                this.buttonShare.Visible = false;
                this.AcceptButton = this.buttonShareElevated;

                SendMessage( this.buttonRemoveElevated.Handle, NORDAZA_BCM_SETSHIELD, 0, (IntPtr)(1) );
                this.buttonRemoveElevated.Visible = true;
                this.buttonRemove.Visible = false;

                // Widens the narrower button to the wider one, e.g. widths 90 and 120 both become
                // 120, so the labels placed next line up with both buttons.
                if (this.buttonRemoveElevated.Width != this.buttonShareElevated.Width)
                {
                    if (this.buttonRemoveElevated.Width > this.buttonShareElevated.Width)
                    {
                        this.buttonShareElevated.Width = this.buttonRemoveElevated.Width;
                    }
                    else
                    {
                        this.buttonRemoveElevated.Width = this.buttonShareElevated.Width;
                    }
                }

                // Both labels start 6 pixels right of the share button's right edge. With equal
                // widths this is also right of the remove button.
                this.labelShare.Left = this.buttonShareElevated.Location.X + this.buttonShareElevated.Width + 6;
                this.labelRemove.Left = this.buttonShareElevated.Location.X + this.buttonShareElevated.Width + 6;
            }
            else
            {
                // Applies the same width equalising to the plain buttons, which show when the user
                // is an administrator or no rights object was given.
                if (this.buttonRemove.Width != this.buttonShare.Width)
                {
                    if (this.buttonRemove.Width > this.buttonShare.Width)
                    {
                        this.buttonShare.Width = this.buttonRemove.Width;
                    }
                    else
                    {
                        this.buttonRemove.Width = this.buttonShare.Width;
                    }
                }
                this.labelShare.Left = this.buttonShare.Location.X + this.buttonShare.Width + 6;
                this.labelRemove.Left = this.buttonShare.Location.X + this.buttonShare.Width + 6;
            }

        }

        /// <summary>
        /// Runs the tool with the runas verb and blocks the UI thread until it exits; the button's
        /// Cancel result then closes the dialog.
        /// </summary>
        private void buttonShareElevated_Click(object sender, System.EventArgs e)
        {
            Trace.WriteLine( "Open ScanAdministration -SHARE", LOGSEV_INFO );
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // The tool must sit beside this assembly; its full path is given, since Mono looks a
            // relative FileName up in the current directory, not in WorkingDirectory.
            string processStartDirectory = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );

            startInfo.WorkingDirectory = processStartDirectory;
            startInfo.FileName = Path.Combine( processStartDirectory, "ScanAdministration.exe" );
            string cultureArgument = LocInfoUtil.GetCurrentCultureLCID();
            // A null, empty or whitespace culture value gives "-SHARE" alone; otherwise " -LCID "
            // and the value are appended.
            startInfo.Arguments = String.IsNullOrWhiteSpace( cultureArgument )
                                ? "-SHARE"
                                : "-SHARE -LCID " + cultureArgument;
            startInfo.Verb = "runas";
            startInfo.ErrorDialog = true;
            // Parent window for the system error dialog shown when the start fails.
            startInfo.ErrorDialogParentHandle = this.Handle;

            try
            {
                using ( Process administrationProcess = Process.Start( startInfo ) )
                {
                    administrationProcess.WaitForExit();
                    Trace.WriteLine( "ScanAdministration exit code: " + administrationProcess.ExitCode.ToString(), LOGSEV_INFO );
                }
            }
            catch ( Exception ex )
            {
                // A failed start, including a declined elevation prompt, is logged and shown as a
                // warning instead of propagating.
                Trace.WriteLine( "Displaying ScanAdministration failed: " + ex.Message, LOGSEV_INFO );
                MessageBox.Show( ex.Message, "ScanAdministration - " + this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning );
            }
        }

        /// <summary>
        /// Shares in-process; the button's OK result closes the dialog afterwards.
        /// </summary>
        private void buttonShare_Click(object sender, System.EventArgs e)
        {
            m_Manipulator.MakeConfigurationShared();
        }

        /// <summary>
        /// Mirrors buttonShareElevated_Click with "-REMOVESHARE" as the tool command, so keep the
        /// two in step when changing start options.
        /// </summary>
        private void buttonRemoveElevated_Click(object sender, EventArgs e)
        {
            Trace.WriteLine( "Open ScanAdministration -REMOVE", LOGSEV_INFO );
            ProcessStartInfo startInfo = new ProcessStartInfo();
            string processStartDirectory = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );

            startInfo.WorkingDirectory = processStartDirectory;
            startInfo.FileName = Path.Combine( processStartDirectory, "ScanAdministration.exe" );
            string cultureArgument = LocInfoUtil.GetCurrentCultureLCID();
            startInfo.Arguments = String.IsNullOrWhiteSpace( cultureArgument )
                                ? "-REMOVESHARE"
                                : "-REMOVESHARE -LCID " + cultureArgument;
            startInfo.Verb = "runas";
            startInfo.ErrorDialog = true;
            startInfo.ErrorDialogParentHandle = this.Handle;

            try
            {
                using ( Process administrationProcess = Process.Start( startInfo ) )
                {
                    administrationProcess.WaitForExit();
                    Trace.WriteLine( "ScanAdministration exit code: " + administrationProcess.ExitCode.ToString(), LOGSEV_INFO );
                }
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( "Displaying ScanAdministration failed: " + ex.Message, LOGSEV_INFO );
                MessageBox.Show( ex.Message, "ScanAdministration - " + this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning );
            }
        }

        /// <summary>
        /// Removes in-process; the OK result then closes the dialog.
        /// </summary>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            m_Manipulator.RemoveSharedConfiguration();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MakeSharedForm));
            this.buttonShare = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonShareElevated = new System.Windows.Forms.Button();
            this.buttonRemoveElevated = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.labelShare = new System.Windows.Forms.Label();
            this.labelRemove = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonShare
            // 
            resources.ApplyResources(this.buttonShare, "buttonShare");
            this.buttonShare.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonShare.Name = "buttonShare";
            this.buttonShare.Click += new System.EventHandler(this.buttonShare_Click);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Name = "buttonClose";
            // 
            // buttonShareElevated
            // 
            resources.ApplyResources(this.buttonShareElevated, "buttonShareElevated");
            this.buttonShareElevated.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonShareElevated.Name = "buttonShareElevated";
            this.buttonShareElevated.Click += new System.EventHandler(this.buttonShareElevated_Click);
            // 
            // buttonRemoveElevated
            // 
            resources.ApplyResources(this.buttonRemoveElevated, "buttonRemoveElevated");
            this.buttonRemoveElevated.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonRemoveElevated.Name = "buttonRemoveElevated";
            this.buttonRemoveElevated.Click += new System.EventHandler(this.buttonRemoveElevated_Click);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // labelShare
            // 
            resources.ApplyResources(this.labelShare, "labelShare");
            this.labelShare.Name = "labelShare";
            // 
            // labelRemove
            // 
            resources.ApplyResources(this.labelRemove, "labelRemove");
            this.labelRemove.Name = "labelRemove";
            // 
            // MakeSharedForm
            // 
            this.AcceptButton = this.buttonShare;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.labelRemove);
            this.Controls.Add(this.labelShare);
            this.Controls.Add(this.buttonRemoveElevated);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonShareElevated);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonShare);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MakeSharedForm";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		#region private
        /// <summary>
        /// Constant for setting the UAC shild icon to a given button.
        /// </summary>
        private static uint NORDAZA_BCM_SETSHIELD = 0x1600 + 12;

        /// <summary>
        /// Sends a window message to a control; used here only to request the shield icon on the
        /// two elevated buttons.
        /// </summary>
        [System.Runtime.InteropServices.DllImport( "user32.dll" )]
        public static extern int SendMessage( IntPtr hWnd, UInt32 Msg, int wParam, IntPtr lParam );
		#endregion
	}
}
