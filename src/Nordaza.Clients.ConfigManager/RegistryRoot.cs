namespace Nordaza.Clients.ConfigManager
{
	/// <summary>
	/// The registry hive a RegistryConfigNode lives in.
	/// </summary>
	public enum RegistryRoot
	{
		LocalMachine,
		CurrentUser
	}
}
