using System;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The properties of the focused page: scan page id, groups and attributes.
	/// </summary>
	public class ViewWindowProperties : ListView
	{
		#region Fields
		/// <summary>
		/// The window id.
		/// </summary>
		public const string Id = "Nordaza.Scan.View.ViewWindowProperties";
		#endregion

		#region Constructor
		internal ViewWindowProperties()
		{
			View = System.Windows.Forms.View.Details;
			FullRowSelect = true;
			Columns.Add("Property", 120);
			Columns.Add("Value", 240);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Lists the properties of the page (null: none). Called under a read lock.
		/// </summary>
		internal void ShowPage(IPage page)
		{
			BeginUpdate();
			Items.Clear();
			if (page != null)
			{
				AddRow("Scan page id", page.ScanPageId.ToString());
				AddRow("Groups", string.Join(", ", page.Groups));
				foreach (string name in page.AttributeNames)
				{
					object value = page[name];
					IAttrBinary binary = value as IAttrBinary;
					AddRow(name, binary != null && binary.Data != null ? binary.Data.Length + " bytes" : Convert.ToString(value));
				}
			}
			EndUpdate();
		}

		private void AddRow(string name, string value)
		{
			Items.Add(new ListViewItem(new string[] { name, value }));
		}
		#endregion
	}
}
