using System;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Settings of the configured groups (sub-nodes of Groups); none are read yet.
	/// </summary>
	public class GroupSettings
	{
		public GroupSettings(IConfigNode machineConfig)
		{
		}
	}
}
