/*
 * Supplies the profile checklist to the base ConfigForm through four accessor overrides that
 * expose the list box by index, and calls the base SetupDialog and FilterAll. The constructor runs
 * InitializeComponent before SetupDialog, so the list box exists by the time the base class is set
 * up.
 */
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Lets the user tick the profiles of the configuration to export; FilterConfig prunes the
	/// tree to them, their sub-profiles and their layouts.
	/// </summary>
	public class ExportConfigForm : ConfigForm
	{
		#region Fields

		private System.Windows.Forms.Label m_labelProfiles;
		private System.Windows.Forms.CheckedListBox m_checkedListBoxProfiles;
		private System.Windows.Forms.Button m_buttonOK;
		private System.Windows.Forms.Button m_buttonCancel;

		#endregion

		#region Constructors

		/// <summary>
		/// Lists the profiles of the tree, all ticked.
		/// </summary>
		public ExportConfigForm(FileConfigNode rootNode) : base(rootNode)
		{
			InitializeComponent();
			SetupDialog();
		}

		#endregion

		#region Methods

		/// <summary>
		/// The tree with only the ticked profiles, the sub-profiles they use and their layouts;
		/// the global settings are kept, since the whole file is written.
		/// </summary>
		public FileConfigNode FilterConfig()
		{
			// Export passes true for both flags, where ImportConfigForm passes false for both;
			// that is the difference the summary above describes.
			return FilterAll(true, true);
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
		/// The base controls are created first; the export controls are then added to the same
		/// form.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			this.m_labelProfiles = new System.Windows.Forms.Label();
			this.m_checkedListBoxProfiles = new System.Windows.Forms.CheckedListBox();
			this.m_buttonOK = new System.Windows.Forms.Button();
			this.m_buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_labelProfiles
			// 
			this.m_labelProfiles.AutoSize = true;
			this.m_labelProfiles.Location = new System.Drawing.Point(12, 12);
			this.m_labelProfiles.Name = "m_labelProfiles";
			this.m_labelProfiles.TabIndex = 0;
			this.m_labelProfiles.Text = "Select the profiles to export:";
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
			this.m_checkedListBoxProfiles.Size = new System.Drawing.Size(356, 212);
			this.m_checkedListBoxProfiles.TabIndex = 1;
			// 
			// m_buttonOK
			// 
			this.m_buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_buttonOK.Location = new System.Drawing.Point(192, 262);
			this.m_buttonOK.Name = "m_buttonOK";
			this.m_buttonOK.Size = new System.Drawing.Size(85, 26);
			this.m_buttonOK.TabIndex = 2;
			this.m_buttonOK.Text = "OK";
			// 
			// m_buttonCancel
			// 
			this.m_buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_buttonCancel.Location = new System.Drawing.Point(283, 262);
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.Size = new System.Drawing.Size(85, 26);
			this.m_buttonCancel.TabIndex = 3;
			this.m_buttonCancel.Text = "Cancel";
			// 
			// ExportConfigForm
			// 
			this.AcceptButton = this.m_buttonOK;
			this.CancelButton = this.m_buttonCancel;
			this.ClientSize = new System.Drawing.Size(380, 300);
			this.Controls.Add(this.m_labelProfiles);
			this.Controls.Add(this.m_checkedListBoxProfiles);
			this.Controls.Add(this.m_buttonOK);
			this.Controls.Add(this.m_buttonCancel);
			this.Name = "ExportConfigForm";
			this.Text = "Export Configuration";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
