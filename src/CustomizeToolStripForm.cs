/*
 * Builds a checklist from a toolbar's items and, on OK, writes the ticks and the chosen image size
 * back to the same item objects. The constructor walks the strip once, putting each listed item
 * into m_items at the same index as its list entry. The OK handler relies on that index pairing to
 * map each tick back to its item. Cancel writes nothing, because only the OK handler touches the
 * strip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Lets the user tick which items of a toolbar are shown and whether its buttons show their
	/// large images. OK applies the choice to the toolbar; Cancel leaves it as it was.
	/// </summary>
	public class CustomizeToolStripForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label m_labelItems;
		private System.Windows.Forms.CheckedListBox m_listItems;
		private System.Windows.Forms.CheckBox m_checkLargeImages;
		private System.Windows.Forms.Button m_buttonOK;
		private System.Windows.Forms.Button m_buttonCancel;

		/// <summary>
		/// The toolbar being edited; its items are changed in place when OK is clicked.
		/// </summary>
		private ToolStrip m_strip;

		/// <summary>
		/// The strip's items in list order. The strip's name label is not listed.
		/// </summary>
		private List<ToolStripItem> m_items = new List<ToolStripItem>();

		#region Constructor
		/// <summary>
		/// An item is ticked when it is Available (Visible is false for every item of a hidden
		/// strip). The large-image box follows the first two-image button, as the saved toolbar
		/// state does.
		/// </summary>
		public CustomizeToolStripForm(ToolStrip strip)
		{
			InitializeComponent();

			m_strip = strip;
			bool largeImagesKnown = false;
			foreach (ToolStripItem item in strip.Items)
			{
				// The exact type is compared, so only plain ToolStripLabel items are skipped;
				// subclasses such as ToolStripStatusLabel are still listed.
				if (item.GetType() == typeof(ToolStripLabel))
					continue;

				// Separators are shown as "-", and an item with empty text, such as an image-only
				// button, is shown by its Name.
				string text = item is ToolStripSeparator ? "-" : (item.Text.Length > 0 ? item.Text : item.Name);
				m_items.Add(item);
				m_listItems.Items.Add(text, item.Available);

				// Only the first two-image button decides the box; on a strip without one it keeps
				// its default, unchecked.
				if (!largeImagesKnown && (item is ToolStripButtonTwoImages || item is ToolStripSplitButtonTwoImages))
				{
					// The references are compared, so the box is ticked only when the button
					// currently shows the very Image object it returns as its large image.
					m_checkLargeImages.Checked = item.Image != null && item.Image == LargeImageOf(item);
					largeImagesKnown = true;
				}
			}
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
			this.m_labelItems = new System.Windows.Forms.Label();
			this.m_listItems = new System.Windows.Forms.CheckedListBox();
			this.m_checkLargeImages = new System.Windows.Forms.CheckBox();
			this.m_buttonOK = new System.Windows.Forms.Button();
			this.m_buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_labelItems
			// 
			this.m_labelItems.Location = new System.Drawing.Point(12, 9);
			this.m_labelItems.Name = "m_labelItems";
			this.m_labelItems.Size = new System.Drawing.Size(260, 16);
			this.m_labelItems.TabIndex = 0;
			this.m_labelItems.Text = "Shown items:";
			// 
			// m_listItems
			// 
			this.m_listItems.CheckOnClick = true;
			this.m_listItems.IntegralHeight = false;
			this.m_listItems.Location = new System.Drawing.Point(12, 28);
			this.m_listItems.Name = "m_listItems";
			this.m_listItems.Size = new System.Drawing.Size(260, 260);
			this.m_listItems.TabIndex = 1;
			// 
			// m_checkLargeImages
			// 
			this.m_checkLargeImages.Location = new System.Drawing.Point(12, 296);
			this.m_checkLargeImages.Name = "m_checkLargeImages";
			this.m_checkLargeImages.Size = new System.Drawing.Size(260, 20);
			this.m_checkLargeImages.TabIndex = 2;
			this.m_checkLargeImages.Text = "Large images";
			// 
			// m_buttonOK
			// 
			this.m_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_buttonOK.Location = new System.Drawing.Point(116, 326);
			this.m_buttonOK.Name = "m_buttonOK";
			this.m_buttonOK.Size = new System.Drawing.Size(75, 23);
			this.m_buttonOK.TabIndex = 3;
			this.m_buttonOK.Text = "OK";
			this.m_buttonOK.Click += new System.EventHandler(this.m_buttonOK_Click);
			// 
			// m_buttonCancel
			// 
			this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_buttonCancel.Location = new System.Drawing.Point(197, 326);
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.m_buttonCancel.TabIndex = 4;
			this.m_buttonCancel.Text = "Cancel";
			// 
			// CustomizeToolStripForm
			// 
			this.AcceptButton = this.m_buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_buttonCancel;
			this.ClientSize = new System.Drawing.Size(284, 361);
			this.Controls.Add(this.m_buttonCancel);
			this.Controls.Add(this.m_buttonOK);
			this.Controls.Add(this.m_checkLargeImages);
			this.Controls.Add(this.m_listItems);
			this.Controls.Add(this.m_labelItems);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomizeToolStripForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Customize toolbar";
			this.ResumeLayout(false);
		}
		#endregion

		#region User Interaction
		/// <summary>
		/// Applies the ticks (Available, and ActualInStrip of two-image buttons) and the image
		/// size. A button without an image of the chosen size keeps its image.
		/// </summary>
		private void m_buttonOK_Click(object sender, EventArgs e)
		{
			// Layout is suspended so the strip reflows once after every item has changed, rather
			// than once per item.
			m_strip.SuspendLayout();
			for (int i = 0; i < m_items.Count; i++)
			{
				ToolStripItem item = m_items[i];
				item.Available = m_listItems.GetItemChecked(i);

				// Both helpers return null for any item that is not a two-image button, so the
				// image of such an item is left untouched.
				Image image = m_checkLargeImages.Checked ? LargeImageOf(item) : SmallImageOf(item);
				if (image != null)
					item.Image = image;

				ToolStripButtonTwoImages button = item as ToolStripButtonTwoImages;
				if (button != null)
					button.ActualInStrip = item.Available;

				ToolStripSplitButtonTwoImages splitButton = item as ToolStripSplitButtonTwoImages;
				if (splitButton != null)
					splitButton.ActualInStrip = item.Available;
			}
			m_strip.ResumeLayout();
		}

		/// <summary>
		/// Returns null for any item of neither two-image type; SmallImageOf below follows the same
		/// pattern.
		/// </summary>
		private static Image LargeImageOf(ToolStripItem item)
		{
			if (item is ToolStripButtonTwoImages)
				return ((ToolStripButtonTwoImages)item).ImageLarge;
			if (item is ToolStripSplitButtonTwoImages)
				return ((ToolStripSplitButtonTwoImages)item).ImageLarge;
			return null;
		}

		private static Image SmallImageOf(ToolStripItem item)
		{
			if (item is ToolStripButtonTwoImages)
				return ((ToolStripButtonTwoImages)item).ImageSmall;
			if (item is ToolStripSplitButtonTwoImages)
				return ((ToolStripSplitButtonTwoImages)item).ImageSmall;
			return null;
		}
		#endregion
	}
}
