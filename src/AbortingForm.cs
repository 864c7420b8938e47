/*
 * A fixed modal question: both buttons carry a dialog result, so ShowDialog returns the answer
 * with no click handler, and Enter and Esc act as Yes and No because these are the accept and
 * cancel buttons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Asks whether the running operation is to be aborted: Yes returns DialogResult.OK, No
	/// returns DialogResult.Cancel.
	/// </summary>
	public class AbortingForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label m_labelQuestion;
		private System.Windows.Forms.Button m_buttonYes;
		private System.Windows.Forms.Button m_buttonNo;

		#region Constructor
		public AbortingForm()
		{
			InitializeComponent();
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in this class, so it stays null and only the base
			// Dispose does any work.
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
			this.m_labelQuestion = new System.Windows.Forms.Label();
			this.m_buttonYes = new System.Windows.Forms.Button();
			this.m_buttonNo = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_labelQuestion
			// 
			this.m_labelQuestion.Location = new System.Drawing.Point(12, 15);
			this.m_labelQuestion.Name = "m_labelQuestion";
			this.m_labelQuestion.Size = new System.Drawing.Size(300, 36);
			this.m_labelQuestion.TabIndex = 0;
			this.m_labelQuestion.Text = "An operation is running. Do you want to abort it?";
			// 
			// m_buttonYes
			// 
			this.m_buttonYes.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_buttonYes.Location = new System.Drawing.Point(156, 62);
			this.m_buttonYes.Name = "m_buttonYes";
			this.m_buttonYes.Size = new System.Drawing.Size(75, 23);
			this.m_buttonYes.TabIndex = 1;
			this.m_buttonYes.Text = "Yes";
			// 
			// m_buttonNo
			// 
			this.m_buttonNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_buttonNo.Location = new System.Drawing.Point(237, 62);
			this.m_buttonNo.Name = "m_buttonNo";
			this.m_buttonNo.Size = new System.Drawing.Size(75, 23);
			this.m_buttonNo.TabIndex = 2;
			this.m_buttonNo.Text = "No";
			// 
			// AbortingForm
			// 
			this.AcceptButton = this.m_buttonYes;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_buttonNo;
			this.ClientSize = new System.Drawing.Size(324, 97);
			this.Controls.Add(this.m_buttonNo);
			this.Controls.Add(this.m_buttonYes);
			this.Controls.Add(this.m_labelQuestion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AbortingForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Abort operation";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
