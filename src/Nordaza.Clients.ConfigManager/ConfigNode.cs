using System;

namespace Nordaza.Clients.ConfigManager
{
	/// <summary>
	/// The typed accessors of a configuration node, built on its untyped values; the node kinds
	/// supply the storage.
	/// </summary>
	public abstract class ConfigNode : IConfigNode
	{
		#region Storage

		public abstract IConfigNode GetSubNode(string name);

		public abstract string[] GetSubNodeNames();

		public abstract void DeleteSubNode(string name);

		public abstract string[] GetValueNames();

		public abstract object GetValue(string name);

		public abstract void SetValue(string name, object value);

		public abstract void DeleteValue(string name, bool throwOnMissing);

		#endregion

		#region Typed values

		public string GetString(string name)
		{
			return (string)GetExistingValue(name);
		}

		public void SetString(string name, string value)
		{
			SetValue(name, value);
		}

		public long GetLong(string name)
		{
			return (long)GetExistingValue(name);
		}

		public void SetLong(string name, long value)
		{
			SetValue(name, value);
		}

		public bool GetBool(string name)
		{
			return (bool)GetExistingValue(name);
		}

		public void SetBool(string name, bool value)
		{
			SetValue(name, value);
		}

		/// <summary>
		/// The value; throws MissingValueException when it is missing.
		/// </summary>
		private object GetExistingValue(string name)
		{
			object value = GetValue(name);
			if (value == null)
				throw new MissingValueException(name);
			return value;
		}

		#endregion
	}
}
