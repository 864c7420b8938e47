/*
 * Offers the marker types as radio buttons, plus free text for a custom marker. The last choice is
 * kept in static fields, so each new instance of the dialog starts where the previous one was
 * left. The constructor restores the choice from those fields, and reading MarkerType both returns
 * the result and saves it back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;



namespace Nordaza.Scan.App
{
	/// <summary>
	/// This dialog is used to select the type of marker that is inserted
	/// into a batch, when used with a special marker input driver.
	/// </summary>
	public class MarkerSelectionForm : System.Windows.Forms.Form
	{
        private const string MARKER_DEFAULT		= "default";
        private const string MARKER_DELETED		= "delete";
        private const string MARKER_BADQUALITY	= "quality";
		private const string MARKER_CUSTOM		= "custom";

        private System.Windows.Forms.RadioButton m_radioButtonDeleted;
        private System.Windows.Forms.RadioButton m_radioButtonDefault;
		private System.Windows.Forms.RadioButton m_radioButtonBadQuality;
		private System.Windows.Forms.RadioButton m_radioButtonCustom;
		private System.Windows.Forms.TextBox     m_textBoxCustom;
		private System.Windows.Forms.Button      m_buttonOK;
		private System.Windows.Forms.Button      m_buttonCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;


        /// <summary>
		/// Used to remember the last setting, so the next time we open the dialog
		/// we can initialize it with the form the user previously selected.
		/// </summary>
		private static string s_markerType = MARKER_DEFAULT;
		/// <summary>
		/// Last text of the custom box, kept across instances together with s_markerType.
		/// </summary>
		private static string s_customMarker = "";

		public MarkerSelectionForm()
		{
			InitializeComponent();
			//
			// set initial control states
			//
			WindowsXPControl.SetXPLook(this.Controls);
			m_textBoxCustom.Text				 = s_customMarker;
			// s_markerType only ever holds one of the four constants, so exactly one button ends
			// up checked.
			m_radioButtonDefault.Checked		 = (s_markerType == MARKER_DEFAULT   );
			m_radioButtonDeleted.Checked		 = (s_markerType == MARKER_DELETED   );
			m_radioButtonBadQuality.Checked		 = (s_markerType == MARKER_BADQUALITY);
			m_radioButtonCustom.Checked			 = (s_markerType == MARKER_CUSTOM    );
			// Called directly because setting Checked to its current value raises no event, and
			// this keeps the text box disabled when custom is not restored. The handler ignores
			// its arguments, so passing nulls is fine.
			m_radioButtonCustom_CheckedChanged(null,null);
		}

		//
		// Property MarkerType
		//
        // The type of the marker as string
        //

		public string MarkerType
		{
			get 
			{
				// Saved on every read, even when another type is chosen, so custom text survives
				// switching away and back.
				s_customMarker = m_textBoxCustom.Text;
				if (m_radioButtonCustom.Checked)
				{
					s_markerType = MARKER_CUSTOM;
					// For a custom marker the typed text is returned, not the "custom" constant;
					// empty text yields an empty string.
					return s_customMarker;
				}
				if (m_radioButtonDefault.Checked)
				{
					s_markerType = MARKER_DEFAULT;
				}
				else if (m_radioButtonDeleted.Checked)
				{
					s_markerType = MARKER_DELETED;
				}
				else
				{
					// Reached whenever neither of the first two buttons is checked.
					s_markerType = MARKER_BADQUALITY;
				}
				return s_markerType;
			}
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MarkerSelectionForm));
            this.m_radioButtonDefault = new System.Windows.Forms.RadioButton();
            this.m_radioButtonDeleted = new System.Windows.Forms.RadioButton();
            this.m_radioButtonBadQuality = new System.Windows.Forms.RadioButton();
            this.m_radioButtonCustom = new System.Windows.Forms.RadioButton();
            this.m_textBoxCustom = new System.Windows.Forms.TextBox();
            this.m_buttonOK = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_radioButtonDefault
            // 
            resources.ApplyResources(this.m_radioButtonDefault, "m_radioButtonDefault");
            this.m_radioButtonDefault.Name = "m_radioButtonDefault";
            // 
            // m_radioButtonDeleted
            // 
            resources.ApplyResources(this.m_radioButtonDeleted, "m_radioButtonDeleted");
            this.m_radioButtonDeleted.Name = "m_radioButtonDeleted";
            // 
            // m_radioButtonBadQuality
            // 
            resources.ApplyResources(this.m_radioButtonBadQuality, "m_radioButtonBadQuality");
            this.m_radioButtonBadQuality.Name = "m_radioButtonBadQuality";
            // 
            // m_radioButtonCustom
            // 
            resources.ApplyResources(this.m_radioButtonCustom, "m_radioButtonCustom");
            this.m_radioButtonCustom.Name = "m_radioButtonCustom";
            this.m_radioButtonCustom.CheckedChanged += new System.EventHandler(this.m_radioButtonCustom_CheckedChanged);
            // 
            // m_textBoxCustom
            // 
            resources.ApplyResources(this.m_textBoxCustom, "m_textBoxCustom");
            this.m_textBoxCustom.Name = "m_textBoxCustom";
            // 
            // m_buttonOK
            // 
            this.m_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.m_buttonOK, "m_buttonOK");
            this.m_buttonOK.Name = "m_buttonOK";
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
            this.m_buttonCancel.Name = "m_buttonCancel";
            // 
            // MarkerSelectionForm
            // 
            this.AcceptButton = this.m_buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_buttonCancel;
            this.Controls.Add(this.m_buttonCancel);
            this.Controls.Add(this.m_buttonOK);
            this.Controls.Add(this.m_textBoxCustom);
            this.Controls.Add(this.m_radioButtonCustom);
            this.Controls.Add(this.m_radioButtonBadQuality);
            this.Controls.Add(this.m_radioButtonDeleted);
            this.Controls.Add(this.m_radioButtonDefault);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MarkerSelectionForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void m_radioButtonCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps the text box editable only while the custom option is selected.
			m_textBoxCustom.Enabled = m_radioButtonCustom.Checked;
		}

	}
}
