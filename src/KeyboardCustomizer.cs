using System.Collections.Generic;
using System.Windows.Forms;

using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Registry of the menu items that carry keyboard shortcuts: menu commands by id, operations
	/// by UID. Turns their shortcuts off and on and finds the operation of a shortcut.
	/// </summary>
	public static class KeyboardCustomizer
	{
		#region Fields

		/// <summary>
		/// The registered items with the shortcut they had when registered; the key is the id
		/// (int) or the UID (string), so a new item under the same key replaces the old one.
		/// </summary>
		private static Dictionary<object, KeyValuePair<ToolStripMenuItem, Keys>> s_items =
			new Dictionary<object, KeyValuePair<ToolStripMenuItem, Keys>>();

		/// <summary>
		/// Whether the shortcuts are on.
		/// </summary>
		private static bool s_enabled = true;

		#endregion

		#region Methods

		/// <summary>
		/// Registers the item of an operation under the operation's UID (menuText: the text of
		/// the menu holding it).
		/// </summary>
		public static void AddItem(string menuText, ToolStripMenuItem item, string uid)
		{
			Register(uid, item);
		}

		/// <summary>
		/// Registers a menu command under its id (menuText: the text of the menu holding it).
		/// </summary>
		public static void AddItem(string menuText, ToolStripMenuItem item, int id)
		{
			Register(id, item);
		}

		/// <summary>
		/// Turns the shortcuts of the registered items off or back on.
		/// </summary>
		public static void SetEnabled(bool enabled)
		{
			s_enabled = enabled;
			foreach (KeyValuePair<ToolStripMenuItem, Keys> entry in s_items.Values)
			{
				entry.Key.ShortcutKeys = enabled ? entry.Value : Keys.None;
			}
		}

		/// <summary>
		/// The operation whose registered item has these shortcut keys; null when none has or the
		/// shortcuts are off.
		/// </summary>
		public static IManualOperation IsShortcutOfManualOperation(Keys keyData)
		{
			if (!s_enabled)
				return null;

			foreach (KeyValuePair<ToolStripMenuItem, Keys> entry in s_items.Values)
			{
				IManualOperation operation = entry.Key.Tag as IManualOperation;
				if (operation != null && entry.Value == keyData)
					return operation;
			}
			return null;
		}

		private static void Register(object key, ToolStripMenuItem item)
		{
			s_items[key] = new KeyValuePair<ToolStripMenuItem, Keys>(item, item.ShortcutKeys);
		}

		#endregion
	}
}
