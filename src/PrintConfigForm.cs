/*
 * Edits print options that live in two places: scaling, range and margin use are stored as
 * integers in a settings object, while paper and orientation are held by the PrintOperation. The
 * constructor fills the paper list from the operation's PaperSizes and at once pushes the stored
 * settings into the operation. Every time the form becomes visible, the controls are refilled from
 * the settings and the operation. OK writes the radios and check box back to the settings, applies
 * them, then sets paper and orientation on the operation. Cancel writes nothing, because only OK's
 * Click handler stores values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Print setup: scaling, what to print and the printer margins (kept in PrintConfigSettings),
	/// paper and orientation (kept by the PrintOperation). OK stores and applies the choice;
	/// Cancel leaves everything as it was.
	/// </summary>
	public class PrintConfigForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox m_groupScaling;
		private System.Windows.Forms.RadioButton m_radioOriginal;
		private System.Windows.Forms.RadioButton m_radioFitAll;
		private System.Windows.Forms.RadioButton m_radioFitLarger;
		private System.Windows.Forms.GroupBox m_groupRange;
		private System.Windows.Forms.RadioButton m_radioAll;
		private System.Windows.Forms.RadioButton m_radioSelDocs;
		private System.Windows.Forms.RadioButton m_radioSelPages;
		private System.Windows.Forms.GroupBox m_groupPaper;
		private System.Windows.Forms.Label m_labelPaper;
		private System.Windows.Forms.ComboBox m_comboPaper;
		private System.Windows.Forms.RadioButton m_radioPortrait;
		private System.Windows.Forms.RadioButton m_radioLandscape;
		private System.Windows.Forms.CheckBox m_checkMargins;
		private System.Windows.Forms.Button m_buttonOK;
		private System.Windows.Forms.Button m_buttonCancel;

		private PrintOperation m_printOperation;
		private PrintConfigSettings m_settings;

		#region Constructor
		/// <summary>
		/// The stored settings are applied to the print operation at once, so printing uses them
		/// even when this dialog is never shown.
		/// </summary>
		public PrintConfigForm(PrintOperation printOperation, PrintConfigSettings settings)
		{
			InitializeComponent();

			m_printOperation = printOperation;
			m_settings = settings;

			// The combo holds paper names, not PaperSize objects, so OK has to look the size up
			// again by name.
			foreach (PaperSize paper in printOperation.PaperSizes)
			{
				m_comboPaper.Items.Add(paper.PaperName);
			}

			ApplySettings();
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
			this.m_groupScaling = new System.Windows.Forms.GroupBox();
			this.m_radioOriginal = new System.Windows.Forms.RadioButton();
			this.m_radioFitAll = new System.Windows.Forms.RadioButton();
			this.m_radioFitLarger = new System.Windows.Forms.RadioButton();
			this.m_groupRange = new System.Windows.Forms.GroupBox();
			this.m_radioAll = new System.Windows.Forms.RadioButton();
			this.m_radioSelDocs = new System.Windows.Forms.RadioButton();
			this.m_radioSelPages = new System.Windows.Forms.RadioButton();
			this.m_groupPaper = new System.Windows.Forms.GroupBox();
			this.m_labelPaper = new System.Windows.Forms.Label();
			this.m_comboPaper = new System.Windows.Forms.ComboBox();
			this.m_radioPortrait = new System.Windows.Forms.RadioButton();
			this.m_radioLandscape = new System.Windows.Forms.RadioButton();
			this.m_checkMargins = new System.Windows.Forms.CheckBox();
			this.m_buttonOK = new System.Windows.Forms.Button();
			this.m_buttonCancel = new System.Windows.Forms.Button();
			this.m_groupScaling.SuspendLayout();
			this.m_groupRange.SuspendLayout();
			this.m_groupPaper.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_groupScaling
			// 
			this.m_groupScaling.Controls.Add(this.m_radioOriginal);
			this.m_groupScaling.Controls.Add(this.m_radioFitAll);
			this.m_groupScaling.Controls.Add(this.m_radioFitLarger);
			this.m_groupScaling.Location = new System.Drawing.Point(12, 12);
			this.m_groupScaling.Name = "m_groupScaling";
			this.m_groupScaling.Size = new System.Drawing.Size(180, 100);
			this.m_groupScaling.TabIndex = 0;
			this.m_groupScaling.TabStop = false;
			this.m_groupScaling.Text = "Scaling";
			// 
			// m_radioOriginal
			// 
			this.m_radioOriginal.Location = new System.Drawing.Point(10, 20);
			this.m_radioOriginal.Name = "m_radioOriginal";
			this.m_radioOriginal.Size = new System.Drawing.Size(164, 22);
			this.m_radioOriginal.TabIndex = 0;
			this.m_radioOriginal.Text = "Original size";
			// 
			// m_radioFitAll
			// 
			this.m_radioFitAll.Location = new System.Drawing.Point(10, 44);
			this.m_radioFitAll.Name = "m_radioFitAll";
			this.m_radioFitAll.Size = new System.Drawing.Size(164, 22);
			this.m_radioFitAll.TabIndex = 1;
			this.m_radioFitAll.Text = "Fit to page";
			// 
			// m_radioFitLarger
			// 
			this.m_radioFitLarger.Location = new System.Drawing.Point(10, 68);
			this.m_radioFitLarger.Name = "m_radioFitLarger";
			this.m_radioFitLarger.Size = new System.Drawing.Size(164, 22);
			this.m_radioFitLarger.TabIndex = 2;
			this.m_radioFitLarger.Text = "Fit larger images only";
			// 
			// m_groupRange
			// 
			this.m_groupRange.Controls.Add(this.m_radioAll);
			this.m_groupRange.Controls.Add(this.m_radioSelDocs);
			this.m_groupRange.Controls.Add(this.m_radioSelPages);
			this.m_groupRange.Location = new System.Drawing.Point(204, 12);
			this.m_groupRange.Name = "m_groupRange";
			this.m_groupRange.Size = new System.Drawing.Size(180, 100);
			this.m_groupRange.TabIndex = 1;
			this.m_groupRange.TabStop = false;
			this.m_groupRange.Text = "Print";
			// 
			// m_radioAll
			// 
			this.m_radioAll.Location = new System.Drawing.Point(10, 20);
			this.m_radioAll.Name = "m_radioAll";
			this.m_radioAll.Size = new System.Drawing.Size(164, 22);
			this.m_radioAll.TabIndex = 0;
			this.m_radioAll.Text = "All documents";
			// 
			// m_radioSelDocs
			// 
			this.m_radioSelDocs.Location = new System.Drawing.Point(10, 44);
			this.m_radioSelDocs.Name = "m_radioSelDocs";
			this.m_radioSelDocs.Size = new System.Drawing.Size(164, 22);
			this.m_radioSelDocs.TabIndex = 1;
			this.m_radioSelDocs.Text = "Selected documents";
			// 
			// m_radioSelPages
			// 
			this.m_radioSelPages.Location = new System.Drawing.Point(10, 68);
			this.m_radioSelPages.Name = "m_radioSelPages";
			this.m_radioSelPages.Size = new System.Drawing.Size(164, 22);
			this.m_radioSelPages.TabIndex = 2;
			this.m_radioSelPages.Text = "Selected pages";
			// 
			// m_groupPaper
			// 
			this.m_groupPaper.Controls.Add(this.m_labelPaper);
			this.m_groupPaper.Controls.Add(this.m_comboPaper);
			this.m_groupPaper.Controls.Add(this.m_radioPortrait);
			this.m_groupPaper.Controls.Add(this.m_radioLandscape);
			this.m_groupPaper.Controls.Add(this.m_checkMargins);
			this.m_groupPaper.Location = new System.Drawing.Point(12, 120);
			this.m_groupPaper.Name = "m_groupPaper";
			this.m_groupPaper.Size = new System.Drawing.Size(372, 104);
			this.m_groupPaper.TabIndex = 2;
			this.m_groupPaper.TabStop = false;
			this.m_groupPaper.Text = "Paper";
			// 
			// m_labelPaper
			// 
			this.m_labelPaper.Location = new System.Drawing.Point(10, 23);
			this.m_labelPaper.Name = "m_labelPaper";
			this.m_labelPaper.Size = new System.Drawing.Size(60, 16);
			this.m_labelPaper.TabIndex = 0;
			this.m_labelPaper.Text = "Size:";
			// 
			// m_comboPaper
			// 
			this.m_comboPaper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_comboPaper.Location = new System.Drawing.Point(76, 20);
			this.m_comboPaper.Name = "m_comboPaper";
			this.m_comboPaper.Size = new System.Drawing.Size(286, 21);
			this.m_comboPaper.TabIndex = 1;
			// 
			// m_radioPortrait
			// 
			this.m_radioPortrait.Location = new System.Drawing.Point(10, 48);
			this.m_radioPortrait.Name = "m_radioPortrait";
			this.m_radioPortrait.Size = new System.Drawing.Size(120, 22);
			this.m_radioPortrait.TabIndex = 2;
			this.m_radioPortrait.Text = "Portrait";
			// 
			// m_radioLandscape
			// 
			this.m_radioLandscape.Location = new System.Drawing.Point(136, 48);
			this.m_radioLandscape.Name = "m_radioLandscape";
			this.m_radioLandscape.Size = new System.Drawing.Size(120, 22);
			this.m_radioLandscape.TabIndex = 3;
			this.m_radioLandscape.Text = "Landscape";
			// 
			// m_checkMargins
			// 
			this.m_checkMargins.Location = new System.Drawing.Point(10, 74);
			this.m_checkMargins.Name = "m_checkMargins";
			this.m_checkMargins.Size = new System.Drawing.Size(352, 22);
			this.m_checkMargins.TabIndex = 4;
			this.m_checkMargins.Text = "Use printer margins";
			// 
			// m_buttonOK
			// 
			this.m_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_buttonOK.Location = new System.Drawing.Point(228, 234);
			this.m_buttonOK.Name = "m_buttonOK";
			this.m_buttonOK.Size = new System.Drawing.Size(75, 23);
			this.m_buttonOK.TabIndex = 3;
			this.m_buttonOK.Text = "OK";
			this.m_buttonOK.Click += new System.EventHandler(this.m_buttonOK_Click);
			// 
			// m_buttonCancel
			// 
			this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_buttonCancel.Location = new System.Drawing.Point(309, 234);
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.m_buttonCancel.TabIndex = 4;
			this.m_buttonCancel.Text = "Cancel";
			// 
			// PrintConfigForm
			// 
			this.AcceptButton = this.m_buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_buttonCancel;
			this.ClientSize = new System.Drawing.Size(396, 269);
			this.Controls.Add(this.m_buttonCancel);
			this.Controls.Add(this.m_buttonOK);
			this.Controls.Add(this.m_groupPaper);
			this.Controls.Add(this.m_groupRange);
			this.Controls.Add(this.m_groupScaling);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PrintConfigForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Print Setup";
			this.m_groupScaling.ResumeLayout(false);
			this.m_groupRange.ResumeLayout(false);
			this.m_groupPaper.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Settings
		/// <summary>
		/// The dialog is kept and shown again; each showing starts from the stored values, so a
		/// cancelled change is not shown the next time.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			// The controls are loaded before the base call, so VisibleChanged handlers already see
			// the stored values.
			if (Visible)
				LoadValues();
			base.OnVisibleChanged(e);
		}

		private void LoadValues()
		{
			// A stored number that matches none of the three enum values leaves every radio in the
			// group unchecked.
			PrintOperation.ScalingType scaling = (PrintOperation.ScalingType)m_settings.ScalingOptions;
			m_radioOriginal.Checked = scaling == PrintOperation.ScalingType.Original;
			m_radioFitAll.Checked = scaling == PrintOperation.ScalingType.FitAll;
			m_radioFitLarger.Checked = scaling == PrintOperation.ScalingType.FitLarger;

			PrintOperation.PrintType range = (PrintOperation.PrintType)m_settings.DocumentRangeOptions;
			m_radioAll.Checked = range == PrintOperation.PrintType.All;
			m_radioSelDocs.Checked = range == PrintOperation.PrintType.SelDocs;
			m_radioSelPages.Checked = range == PrintOperation.PrintType.SelPages;

			m_checkMargins.Checked = m_settings.UsePrinterMargins;

			// The selection only takes if the operation's paper name equals one of the names added
			// in the constructor.
			m_comboPaper.SelectedItem = m_printOperation.Paper.PaperName;
			m_radioLandscape.Checked = m_printOperation.Landscape;
			m_radioPortrait.Checked = !m_printOperation.Landscape;
		}

		/// <summary>
		/// Hands the stored scaling, range and margins to the print operation.
		/// </summary>
		private void ApplySettings()
		{
			// The stored integers are cast straight back to the enums, mirroring the (int) casts
			// done on OK.
			m_printOperation.ScaleType = (PrintOperation.ScalingType)m_settings.ScalingOptions;
			m_printOperation.PrintRange = (PrintOperation.PrintType)m_settings.DocumentRangeOptions;
			m_printOperation.UseMargins = m_settings.UsePrinterMargins;
		}

		/// <summary>
		/// Stores scaling, range and margins (each setter saves the settings), then applies them,
		/// the paper and the orientation to the print operation.
		/// </summary>
		private void m_buttonOK_Click(object sender, EventArgs e)
		{
			// Because of the else branches, a group with no radio checked stores Original for
			// scaling and SelDocs for range.
			if (m_radioFitAll.Checked)
				m_settings.ScalingOptions = (int)PrintOperation.ScalingType.FitAll;
			else if (m_radioFitLarger.Checked)
				m_settings.ScalingOptions = (int)PrintOperation.ScalingType.FitLarger;
			else
				m_settings.ScalingOptions = (int)PrintOperation.ScalingType.Original;

			if (m_radioAll.Checked)
				m_settings.DocumentRangeOptions = (int)PrintOperation.PrintType.All;
			else if (m_radioSelPages.Checked)
				m_settings.DocumentRangeOptions = (int)PrintOperation.PrintType.SelPages;
			else
				m_settings.DocumentRangeOptions = (int)PrintOperation.PrintType.SelDocs;

			m_settings.UsePrinterMargins = m_checkMargins.Checked;
			ApplySettings();

			// This takes the first paper whose name equals the selected name. If nothing matches,
			// for example when the combo has no selection, Paper keeps its previous value.
			foreach (PaperSize paper in m_printOperation.PaperSizes)
			{
				if (paper.PaperName == (string)m_comboPaper.SelectedItem)
				{
					m_printOperation.Paper = paper;
					break;
				}
			}
			// Orientation is set last, from the Landscape radio alone, so Portrait needs no
			// separate check.
			m_printOperation.Landscape = m_radioLandscape.Checked;
		}
		#endregion
	}
}
