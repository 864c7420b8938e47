using System;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// The configured groups (sub-nodes of Groups).
	/// </summary>
	public class GroupSettings
	{
		private IConfigNode m_machineConfig;

		public GroupSettings(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
		}

		/// <summary>
		/// Names of the groups.
		/// </summary>
		public string[] Groups
		{
			get { return m_machineConfig.GetSubNode("Groups").GetSubNodeNames(); }
		}
	}
}
