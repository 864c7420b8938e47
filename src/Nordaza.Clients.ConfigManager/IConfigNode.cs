using System;

namespace Nordaza.Clients.ConfigManager
{
	/// <summary>
	/// A node of a configuration tree: named sub-nodes and named values of type string, long or bool.
	/// </summary>
	public interface IConfigNode
	{
		/// <summary>
		/// Returns the named sub-node; a missing one is created.
		/// </summary>
		IConfigNode GetSubNode(string name);

		/// <summary>
		/// Names of the sub-nodes.
		/// </summary>
		string[] GetSubNodeNames();

		/// <summary>
		/// Removes the named sub-node with everything below it; a missing one is ignored.
		/// </summary>
		void DeleteSubNode(string name);

		/// <summary>
		/// Names of the values (without any type prefix).
		/// </summary>
		string[] GetValueNames();

		/// <summary>
		/// The value (string, long or bool), or null when it is missing.
		/// </summary>
		object GetValue(string name);

		/// <summary>
		/// Sets a value of type string, long or bool.
		/// </summary>
		void SetValue(string name, object value);

		/// <summary>
		/// Removes the named value; when it is missing, throws MissingValueException if throwOnMissing is set.
		/// </summary>
		void DeleteValue(string name, bool throwOnMissing);

		/// <summary>
		/// The string value; throws MissingValueException when it is missing.
		/// </summary>
		string GetString(string name);

		/// <summary>
		/// Sets a string value.
		/// </summary>
		void SetString(string name, string value);

		/// <summary>
		/// The long value; throws MissingValueException when it is missing.
		/// </summary>
		long GetLong(string name);

		/// <summary>
		/// Sets a long value.
		/// </summary>
		void SetLong(string name, long value);

		/// <summary>
		/// The bool value; throws MissingValueException when it is missing.
		/// </summary>
		bool GetBool(string name);

		/// <summary>
		/// Sets a bool value.
		/// </summary>
		void SetBool(string name, bool value);
	}
}
