// Stand-in for Crownwood.DotNetMagic.Controls.TabbedGroups of the third-party DotNetMagic docking
// library (not served by any package registry): one group of tabs, only the members the program
// and the view use.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// A tab container: pages are added and removed (shown and hidden), one of them is active.
	/// </summary>
	public class TabbedGroups : Control
	{
		#region Fields
		private readonly System.Windows.Forms.TabControl m_tabControl;
		private readonly List<TabPage> m_pages = new List<TabPage>();
		#endregion

		#region Constructor
		/// <summary>
		/// Creates an empty container.
		/// </summary>
		public TabbedGroups()
		{
			m_tabControl = new System.Windows.Forms.TabControl();
			m_tabControl.Dock = DockStyle.Fill;
			Controls.Add(m_tabControl);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The pages in tab order.
		/// </summary>
		public ReadOnlyCollection<TabPage> TabPages
		{
			get { return m_pages.AsReadOnly(); }
		}

		/// <summary>
		/// The page whose tab is selected; null when there is no page.
		/// </summary>
		public TabPage ActiveTabPage
		{
			get
			{
				int index = m_tabControl.SelectedIndex;
				return (index >= 0 && index < m_pages.Count) ? m_pages[index] : null;
			}
			set
			{
				int index = m_pages.IndexOf(value);
				if (index >= 0)
					m_tabControl.SelectedIndex = index;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Appends a page; its control fills the page.
		/// </summary>
		public void AddTabPage(TabPage page)
		{
			System.Windows.Forms.TabPage tab = new System.Windows.Forms.TabPage(page.Title);
			page.Control.Dock = DockStyle.Fill;
			tab.Controls.Add(page.Control);
			m_pages.Add(page);
			m_tabControl.TabPages.Add(tab);
		}

		/// <summary>
		/// Removes a page; its control is taken out but not disposed.
		/// </summary>
		public void RemoveTabPage(TabPage page)
		{
			int index = m_pages.IndexOf(page);
			if (index < 0)
				return;

			System.Windows.Forms.TabPage tab = m_tabControl.TabPages[index];
			tab.Controls.Remove(page.Control);
			m_pages.RemoveAt(index);
			m_tabControl.TabPages.RemoveAt(index);
			tab.Dispose();
		}
		#endregion
	}
}
