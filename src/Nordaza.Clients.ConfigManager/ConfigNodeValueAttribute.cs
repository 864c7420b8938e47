using System;

namespace Nordaza.Clients.ConfigManager
{
	/// <summary>
	/// Marks a public field that ConfigNodeOperations.Transform reads from and writes to a
	/// configuration node under the field's name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ConfigNodeValueAttribute : Attribute
	{
	}
}
