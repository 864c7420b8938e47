// Stand-in for Crownwood.DotNetMagic.Controls.TabPage of the third-party DotNetMagic docking
// library (not served by any package registry): only the members the program and the view use.
using System;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// A page of a TabbedGroups: a title and the control it shows.
	/// </summary>
	public class TabPage
	{
		#region Fields
		private readonly string m_title;
		private readonly Control m_control;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates a page showing the control under the title.
		/// </summary>
		public TabPage(string title, Control control)
		{
			m_title = title;
			m_control = control;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The text of the page's tab.
		/// </summary>
		public string Title
		{
			get { return m_title; }
		}

		/// <summary>
		/// The control the page shows.
		/// </summary>
		public Control Control
		{
			get { return m_control; }
		}
		#endregion
	}
}
