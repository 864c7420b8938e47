using System;

namespace Nordaza.Clients.ConfigManager
{
	/// <summary>
	/// Thrown when a value is read that the configuration node does not hold.
	/// </summary>
	public class MissingValueException : Exception
	{
		/// <summary>
		/// Creates the exception for the named value.
		/// </summary>
		public MissingValueException(string name)
			: base("Configuration value '" + name + "' is missing.")
		{
		}
	}
}
