/*
 * Supplies the profile checklist to the base ConfigForm through four accessor overrides, and adds
 * a replace-or-merge choice that the IsReplaceMode override reports. The constructor builds the
 * controls before SetupDialog, so the list box exists when the base class is set up. FilterConfig
 * and IsReplaceMode read the controls at the moment they are called, so they return whatever the
 * user last left ticked or chosen.
 */
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Lets the user tick the profiles of a loaded configuration file to import and choose
	/// between replacing the current configuration and merging into it; FilterConfig prunes the
	/// tree to the ticked profiles and their layouts.
	/// </summary>
	public class ImportConfigForm : ConfigForm
	{
		#region Fields

		private System.Windows.Forms.Label m_labelProfiles;
		private System.Windows.Forms.CheckedListBox m_checkedListBoxProfiles;
		private System.Windows.Forms.GroupBox m_groupBoxMode;
		private System.Windows.Forms.RadioButton m_radioButtonReplace;
		private System.Windows.Forms.RadioButton m_radioButtonMerge;
		private System.Windows.Forms.Button m_buttonOK;
		private System.Windows.Forms.Button m_buttonCancel;

		#endregion

		#region Constructors

		/// <summary>
		/// Lists the profiles of the loaded tree, all ticked; replace is chosen.
		/// </summary>
		public ImportConfigForm(FileConfigNode rootNode) : base(rootNode)
		{
			InitializeComponent();
			SetupDialog();
		}

		#endregion

		#region Methods

		/// <summary>
		/// The tree with only the ticked profiles and their layouts; the file's sub-profiles are
		/// all kept. When merging, the global settings are dropped too.
		/// </summary>
		public FileConfigNode FilterConfig()
		{
			// Both flags are false here, where ExportConfigForm passes true for both.
			return FilterAll(false, false);
		}

		/// <summary>
		/// True when the current configuration is to be replaced, false when merged into.
		/// </summary>
		public override bool IsReplaceMode()
		{
			// Replace starts checked, and the two radio buttons share one group box, so exactly
			// one of them is checked; false therefore means merge.
			return m_radioButtonReplace.Checked;
		}

		#endregion

		#region Checkbox accessors

		protected override string GetCheckboxItemName(int index)
		{
			// The cast assumes every entry in the list was added through AddCheckboxItem as a
			// CheckboxMember.
			return ((CheckboxMember)m_checkedListBoxProfiles.Items[index]).Name;
		}

		protected override bool GetCheckboxItemChecked(int index)
		{
			return m_checkedListBoxProfiles.GetItemChecked(index);
		}

		protected override int GetCheckboxItemCount()
		{
			return m_checkedListBoxProfiles.Items.Count;
		}

		protected override void AddCheckboxItem(CheckboxMember checkboxItem, bool ischecked)
		{
			m_checkedListBoxProfiles.Items.Add(checkboxItem, ischecked);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// The group box's layout is suspended and resumed together with the form's, so its radio
		/// buttons are placed in a single pass.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			this.m_labelProfiles = new System.Windows.Forms.Label();
			this.m_checkedListBoxProfiles = new System.Windows.Forms.CheckedListBox();
			this.m_groupBoxMode = new System.Windows.Forms.GroupBox();
			this.m_radioButtonReplace = new System.Windows.Forms.RadioButton();
			this.m_radioButtonMerge = new System.Windows.Forms.RadioButton();
			this.m_buttonOK = new System.Windows.Forms.Button();
			this.m_buttonCancel = new System.Windows.Forms.Button();
			this.m_groupBoxMode.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_labelProfiles
			// 
			this.m_labelProfiles.AutoSize = true;
			this.m_labelProfiles.Location = new System.Drawing.Point(12, 12);
			this.m_labelProfiles.Name = "m_labelProfiles";
			this.m_labelProfiles.TabIndex = 0;
			this.m_labelProfiles.Text = "Select the profiles to import:";
			// 
			// m_checkedListBoxProfiles
			// 
			this.m_checkedListBoxProfiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_checkedListBoxProfiles.CheckOnClick = true;
			this.m_checkedListBoxProfiles.IntegralHeight = false;
			this.m_checkedListBoxProfiles.Location = new System.Drawing.Point(12, 36);
			this.m_checkedListBoxProfiles.Name = "m_checkedListBoxProfiles";
			this.m_checkedListBoxProfiles.Size = new System.Drawing.Size(356, 192);
			this.m_checkedListBoxProfiles.TabIndex = 1;
			// 
			// m_groupBoxMode
			// 
			this.m_groupBoxMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_groupBoxMode.Controls.Add(this.m_radioButtonReplace);
			this.m_groupBoxMode.Controls.Add(this.m_radioButtonMerge);
			this.m_groupBoxMode.Location = new System.Drawing.Point(12, 238);
			this.m_groupBoxMode.Name = "m_groupBoxMode";
			this.m_groupBoxMode.Size = new System.Drawing.Size(356, 80);
			this.m_groupBoxMode.TabIndex = 2;
			this.m_groupBoxMode.TabStop = false;
			this.m_groupBoxMode.Text = "Import mode";
			// 
			// m_radioButtonReplace
			// 
			this.m_radioButtonReplace.AutoSize = true;
			this.m_radioButtonReplace.Checked = true;
			this.m_radioButtonReplace.Location = new System.Drawing.Point(12, 22);
			this.m_radioButtonReplace.Name = "m_radioButtonReplace";
			this.m_radioButtonReplace.TabIndex = 0;
			this.m_radioButtonReplace.TabStop = true;
			this.m_radioButtonReplace.Text = "Replace the current configuration";
			// 
			// m_radioButtonMerge
			// 
			this.m_radioButtonMerge.AutoSize = true;
			this.m_radioButtonMerge.Location = new System.Drawing.Point(12, 48);
			this.m_radioButtonMerge.Name = "m_radioButtonMerge";
			this.m_radioButtonMerge.TabIndex = 1;
			this.m_radioButtonMerge.Text = "Merge the profiles into the current configuration";
			// 
			// m_buttonOK
			// 
			this.m_buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_buttonOK.Location = new System.Drawing.Point(192, 332);
			this.m_buttonOK.Name = "m_buttonOK";
			this.m_buttonOK.Size = new System.Drawing.Size(85, 26);
			this.m_buttonOK.TabIndex = 3;
			this.m_buttonOK.Text = "OK";
			// 
			// m_buttonCancel
			// 
			this.m_buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_buttonCancel.Location = new System.Drawing.Point(283, 332);
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.Size = new System.Drawing.Size(85, 26);
			this.m_buttonCancel.TabIndex = 4;
			this.m_buttonCancel.Text = "Cancel";
			// 
			// ImportConfigForm
			// 
			this.AcceptButton = this.m_buttonOK;
			this.CancelButton = this.m_buttonCancel;
			this.ClientSize = new System.Drawing.Size(380, 370);
			this.Controls.Add(this.m_labelProfiles);
			this.Controls.Add(this.m_checkedListBoxProfiles);
			this.Controls.Add(this.m_groupBoxMode);
			this.Controls.Add(this.m_buttonOK);
			this.Controls.Add(this.m_buttonCancel);
			this.Name = "ImportConfigForm";
			this.Text = "Import Configuration";
			this.m_groupBoxMode.ResumeLayout(false);
			this.m_groupBoxMode.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
