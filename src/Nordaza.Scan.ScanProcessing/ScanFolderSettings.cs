using System;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Settings of the predefined scan folders; none are read yet.
	/// </summary>
	public class ScanFolderSettings
	{
		public ScanFolderSettings(IConfigNode machineConfig)
		{
		}
	}
}
