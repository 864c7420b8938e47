using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Nordaza.Clients.ConfigManager
{
	/// <summary>
	/// A configuration node stored in a registry key. Sub-nodes are sub-keys; a value is stored under
	/// its name with a type prefix: "S:" string, "L:" long (QWORD), "B:" bool ("true"/"false" text).
	/// </summary>
	public class RegistryConfigNode : ConfigNode
	{
		#region Fields

		private static readonly string[] TypeCodes = new string[] { "S", "L", "B" };

		private RegistryRoot m_root;
		private string m_subKey;

		#endregion

		#region Constructor

		/// <summary>
		/// The node of the key subKey below the root hive; the key is not created here.
		/// </summary>
		public RegistryConfigNode(RegistryRoot root, string subKey)
		{
			m_root = root;
			m_subKey = subKey;
		}

		#endregion

		#region Sub-nodes

		/// <summary>
		/// Returns the node of the named sub-key; a missing key is created.
		/// </summary>
		public override IConfigNode GetSubNode(string name)
		{
			string subKey = m_subKey + "\\" + name;
			RootKey.CreateSubKey(subKey).Close();
			return new RegistryConfigNode(m_root, subKey);
		}

		/// <summary>
		/// Names of the sub-keys.
		/// </summary>
		public override string[] GetSubNodeNames()
		{
			using (RegistryKey key = RootKey.OpenSubKey(m_subKey))
			{
				return key == null ? new string[0] : key.GetSubKeyNames();
			}
		}

		/// <summary>
		/// Removes the named sub-key with everything below it; a missing one is ignored.
		/// </summary>
		public override void DeleteSubNode(string name)
		{
			using (RegistryKey key = RootKey.OpenSubKey(m_subKey, true))
			{
				if (key != null)
					key.DeleteSubKeyTree(name, false);
			}
		}

		#endregion

		#region Values

		/// <summary>
		/// Names of the prefixed values, without the prefix.
		/// </summary>
		public override string[] GetValueNames()
		{
			List<string> names = new List<string>();
			using (RegistryKey key = RootKey.OpenSubKey(m_subKey))
			{
				if (key != null)
				{
					foreach (string rawName in key.GetValueNames())
					{
						if (rawName.Length > 2 && rawName[1] == ':' && Array.IndexOf(TypeCodes, rawName.Substring(0, 1)) >= 0
							&& !names.Contains(rawName.Substring(2)))
							names.Add(rawName.Substring(2));
					}
				}
			}
			return names.ToArray();
		}

		/// <summary>
		/// The value converted to the type of its prefix, or null when it is missing.
		/// </summary>
		public override object GetValue(string name)
		{
			using (RegistryKey key = RootKey.OpenSubKey(m_subKey))
			{
				if (key == null)
					return null;
				foreach (string typeCode in TypeCodes)
				{
					object raw = key.GetValue(typeCode + ":" + name);
					if (raw != null)
						return ConfigNodeOperations.ConvertValue(typeCode, raw);
				}
			}
			return null;
		}

		/// <summary>
		/// Stores the value under its prefixed name and removes the name's values of other types.
		/// </summary>
		public override void SetValue(string name, object value)
		{
			string typeCode = ConfigNodeOperations.TypeCodeOf(value);
			using (RegistryKey key = RootKey.CreateSubKey(m_subKey))
			{
				foreach (string otherCode in TypeCodes)
				{
					if (otherCode != typeCode)
						key.DeleteValue(otherCode + ":" + name, false);
				}
				if (value is long)
					key.SetValue(typeCode + ":" + name, value, RegistryValueKind.QWord);
				else
					key.SetValue(typeCode + ":" + name, ConfigNodeOperations.ToText(value));
			}
		}

		/// <summary>
		/// Removes the named value of any type; when it is missing, throws MissingValueException if
		/// throwOnMissing is set.
		/// </summary>
		public override void DeleteValue(string name, bool throwOnMissing)
		{
			bool found = false;
			using (RegistryKey key = RootKey.OpenSubKey(m_subKey, true))
			{
				if (key != null)
				{
					foreach (string typeCode in TypeCodes)
					{
						if (key.GetValue(typeCode + ":" + name) != null)
						{
							key.DeleteValue(typeCode + ":" + name);
							found = true;
						}
					}
				}
			}
			if (!found && throwOnMissing)
				throw new MissingValueException(name);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// The hive the node's key lives in.
		/// </summary>
		private RegistryKey RootKey
		{
			get
			{
				return m_root == RegistryRoot.LocalMachine ? Registry.LocalMachine : Registry.CurrentUser;
			}
		}

		#endregion
	}
}
