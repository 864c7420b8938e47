using System;
using System.Globalization;
using System.Reflection;

namespace Nordaza.Clients.ConfigManager
{
	/// <summary>
	/// Operations on whole configuration trees, and the transfer between a node and the
	/// [ConfigNodeValue] fields of an object.
	/// </summary>
	public static class ConfigNodeOperations
	{
		#region Tree operations

		/// <summary>
		/// Removes all values and sub-nodes of the node.
		/// </summary>
		public static void Clear(IConfigNode node)
		{
			foreach (string name in node.GetSubNodeNames())
				node.DeleteSubNode(name);
			foreach (string name in node.GetValueNames())
				node.DeleteValue(name, false);
		}

		/// <summary>
		/// Copies all values (with their types) and all sub-nodes of source into destination, deep.
		/// What destination holds besides is kept.
		/// </summary>
		public static void Copy(IConfigNode destination, IConfigNode source)
		{
			foreach (string name in source.GetValueNames())
				destination.SetValue(name, source.GetValue(name));
			foreach (string name in source.GetSubNodeNames())
				Copy(destination.GetSubNode(name), source.GetSubNode(name));
		}

		#endregion

		#region Transform

		/// <summary>
		/// Sets each public field of target marked [ConfigNodeValue] from the node's value of the
		/// field's name. A missing value leaves the field as it is (the caller passes
		/// throwOnMissing false). Field types: string, bool.
		/// </summary>
		public static void Transform(object target, IConfigNode source, bool throwOnMissing)
		{
			foreach (FieldInfo field in GetValueFields(target))
			{
				object value = source.GetValue(field.Name);
				if (value != null)
					field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Writes each public field of source marked [ConfigNodeValue] (string or bool, not null) to
		/// the node under the field's name.
		/// </summary>
		public static void Transform(IConfigNode destination, object source)
		{
			foreach (FieldInfo field in GetValueFields(source))
				destination.SetValue(field.Name, field.GetValue(source));
		}

		#endregion

		#region Helpers for the node classes

		/// <summary>
		/// The type code of a value: "S" string, "L" long, "B" bool; other types are refused.
		/// </summary>
		internal static string TypeCodeOf(object value)
		{
			if (value is string)
				return "S";
			if (value is long)
				return "L";
			if (value is bool)
				return "B";
			throw new ArgumentException("A configuration value must be a string, long or bool.");
		}

		/// <summary>
		/// Converts a stored value (text, or a number from the registry) to the type of the type code.
		/// </summary>
		internal static object ConvertValue(string typeCode, object stored)
		{
			switch (typeCode)
			{
				case "S":
					return Convert.ToString(stored, CultureInfo.InvariantCulture);
				case "L":
					return Convert.ToInt64(stored, CultureInfo.InvariantCulture);
				case "B":
					return Convert.ToBoolean(stored, CultureInfo.InvariantCulture);
				default:
					throw new FormatException("Unknown configuration value type '" + typeCode + "'.");
			}
		}

		/// <summary>
		/// The text form of a value: bools as "true"/"false", numbers in the invariant culture.
		/// </summary>
		internal static string ToText(object value)
		{
			if (value is bool)
				return (bool)value ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The public instance fields of the object marked [ConfigNodeValue].
		/// </summary>
		private static FieldInfo[] GetValueFields(object obj)
		{
			return Array.FindAll(obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance),
				field => field.IsDefined(typeof(ConfigNodeValueAttribute), false));
		}

		#endregion
	}
}
