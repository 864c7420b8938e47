using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Builds the context menu items of the view for the manual operations of some categories;
	/// a click executes the operation on the selection through the browse screen.
	/// </summary>
	public class SelectionEventManager
	{
		#region Nested types

		/// <summary>
		/// A kind of operation and the string id of its submenu title.
		/// </summary>
		public class Category
		{
			private EManualOperationType m_type;
			private string m_stringId;

			public Category(EManualOperationType type, string stringId)
			{
				m_type = type;
				m_stringId = stringId;
			}

			internal EManualOperationType Type
			{
				get { return m_type; }
			}

			internal string StringId
			{
				get { return m_stringId; }
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// UIDs of the document operations allowed while scanning (as the browse screen allows
		/// them).
		/// </summary>
		private static readonly string[] s_scanDocOperationUIDs =
		{
			"AGG_MN7 - ChangeIndex",
			"AGG_MN9 - MoveToBatch",
			"AGG_MN10 - MoveToFolder",
			"AGG_MN6 - MoveToGroup"
		};

		private IDocumentSelection m_selection;
		private AppGlobals m_globals;
		private StateBrowseDocuments m_state;
		private Category[] m_categories;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor (hwnd: the browse screen's window).
		/// </summary>
		public SelectionEventManager(IDocumentSelection selection, AppGlobals globals, StateBrowseDocuments state, IntPtr hwnd, Category[] categories)
		{
			m_selection = selection;
			m_globals = globals;
			m_state = state;
			m_categories = categories;
		}

		#endregion

		#region Properties

		/// <summary>
		/// One submenu per category with its operations.
		/// </summary>
		public MenuItem[] Operations
		{
			get { return CreateMenus(false); }
		}

		/// <summary>
		/// One submenu per category with its document operations allowed while scanning.
		/// </summary>
		public MenuItem[] ScanDocOperations
		{
			get { return CreateMenus(true); }
		}

		#endregion

		#region Methods

		private MenuItem[] CreateMenus(bool whileScanning)
		{
			List<IManualOperation> operations = m_globals.ProcessingCore.GetManualOperations();
			List<MenuItem> menus = new List<MenuItem>();
			foreach (Category category in m_categories)
			{
				List<IManualOperation> categoryOperations = new List<IManualOperation>();
				foreach (IManualOperation operation in operations)
				{
					if (operation.Type == category.Type &&
						(!whileScanning || Array.IndexOf(s_scanDocOperationUIDs, operation.UID) >= 0))
					{
						categoryOperations.Add(operation);
					}
				}
				// A category without operations gets no submenu.
				if (categoryOperations.Count == 0)
					continue;

				// Same order as in the main menu.
				categoryOperations.Sort((x, y) => x.Name.CompareTo(y.Name));

				MenuItem menu = new MenuItem(Nordaza.Clients.CommonLibrary.StringTable.GetString(category.StringId));
				foreach (IManualOperation operation in categoryOperations)
				{
					MenuItem item = new MenuItem(operation.Name, new EventHandler(this.operation_Click));
					item.Tag = operation;
					item.Enabled = operation.IsEnabled(m_selection);
					menu.MenuItems.Add(item);
				}
				menus.Add(menu);
			}
			return menus.ToArray();
		}

		private void operation_Click(object sender, EventArgs e)
		{
			m_state.ExecuteManualOperation(m_selection, (IManualOperation)((MenuItem)sender).Tag);
		}

		#endregion
	}
}
