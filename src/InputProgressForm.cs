using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Progress of a scan that runs beside the browse screen: scanner name, pages scanned (of the
	/// total when known) and a Stop button. The input polls isCancelled.
	/// </summary>
	public class InputProgressForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label m_labelScanner;
		private System.Windows.Forms.Label m_labelScannerName;
		private System.Windows.Forms.Label m_labelScanned;
		private System.Windows.Forms.ProgressBar m_progressBar;
		private System.Windows.Forms.Button m_buttonStop;

		private volatile bool m_cancelled;
		private int m_scanned;
		private int m_total;

		#region Constructor
		/// <summary>
		/// A background scan (rescan or insert) marks the stock as scanning in the background;
		/// the browse screen clears the mark when the input has finished.
		/// </summary>
		public InputProgressForm(string scannerName, IPersistentStock stock, bool background)
		{
			InitializeComponent();

			m_labelScannerName.Text = scannerName;
			stock.BackGroundScanning = background;
			UpdateScanned();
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
			this.m_labelScanner = new System.Windows.Forms.Label();
			this.m_labelScannerName = new System.Windows.Forms.Label();
			this.m_labelScanned = new System.Windows.Forms.Label();
			this.m_progressBar = new System.Windows.Forms.ProgressBar();
			this.m_buttonStop = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_labelScanner
			// 
			this.m_labelScanner.AutoSize = true;
			this.m_labelScanner.Location = new System.Drawing.Point(12, 15);
			this.m_labelScanner.Name = "m_labelScanner";
			this.m_labelScanner.Size = new System.Drawing.Size(50, 13);
			this.m_labelScanner.TabIndex = 0;
			this.m_labelScanner.Text = "Scanner:";
			// 
			// m_labelScannerName
			// 
			this.m_labelScannerName.AutoEllipsis = true;
			this.m_labelScannerName.Location = new System.Drawing.Point(90, 15);
			this.m_labelScannerName.Name = "m_labelScannerName";
			this.m_labelScannerName.Size = new System.Drawing.Size(222, 16);
			this.m_labelScannerName.TabIndex = 1;
			// 
			// m_labelScanned
			// 
			this.m_labelScanned.Location = new System.Drawing.Point(12, 40);
			this.m_labelScanned.Name = "m_labelScanned";
			this.m_labelScanned.Size = new System.Drawing.Size(300, 16);
			this.m_labelScanned.TabIndex = 2;
			// 
			// m_progressBar
			// 
			this.m_progressBar.Location = new System.Drawing.Point(12, 64);
			this.m_progressBar.Name = "m_progressBar";
			this.m_progressBar.Size = new System.Drawing.Size(300, 18);
			this.m_progressBar.TabIndex = 3;
			// 
			// m_buttonStop
			// 
			this.m_buttonStop.Location = new System.Drawing.Point(237, 94);
			this.m_buttonStop.Name = "m_buttonStop";
			this.m_buttonStop.Size = new System.Drawing.Size(75, 23);
			this.m_buttonStop.TabIndex = 4;
			this.m_buttonStop.Text = "Stop";
			this.m_buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
			// 
			// InputProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_buttonStop;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ClientSize = new System.Drawing.Size(324, 129);
			this.ControlBox = false;
			this.Controls.Add(this.m_buttonStop);
			this.Controls.Add(this.m_progressBar);
			this.Controls.Add(this.m_labelScanned);
			this.Controls.Add(this.m_labelScannerName);
			this.Controls.Add(this.m_labelScanner);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputProgressForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Scanning";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Progress
		/// <summary>
		/// Pages scanned so far; may be called from the input's thread.
		/// </summary>
		public void setScanned(int scanned)
		{
			m_scanned = scanned;
			UpdateScanned();
		}

		/// <summary>
		/// Pages to scan; zero or less when the input does not know. May be called from the
		/// input's thread.
		/// </summary>
		public void setTotal(int total)
		{
			m_total = total;
			UpdateScanned();
		}

		/// <summary>
		/// True once Stop was pressed; polled by the input.
		/// </summary>
		public bool isCancelled()
		{
			return m_cancelled;
		}

		/// <summary>
		/// Asks the input to stop; it ends at its next poll of isCancelled.
		/// </summary>
		public void buttonStop_Click(object sender, EventArgs e)
		{
			m_cancelled = true;
			m_buttonStop.Enabled = false;
		}

		private void UpdateScanned()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(UpdateScanned));
				return;
			}

			if (m_total > 0)
			{
				m_labelScanned.Text = string.Format(StringTable.Scanned + ": {0} / {1}", m_scanned, m_total);
				m_progressBar.Maximum = m_total;
				m_progressBar.Value = Math.Min(m_scanned, m_total);
			}
			else
			{
				m_labelScanned.Text = string.Format(StringTable.Scanned + ": {0}", m_scanned);
			}
		}
		#endregion
	}
}
