using System;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// How scanning is shown (ConfigurationSetting ScanningView, UpdateInterval).
	/// </summary>
	public class ScanningSettings
	{
		/// <summary>
		/// Progress: a progress form over the browse screen; Scan: the scan screen.
		/// </summary>
		public enum ScanningViewType
		{
			Progress,
			Scan
		}

		private IConfigNode m_machineConfig;

		public ScanningSettings(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
		}

		/// <summary>
		/// The view shown while scanning (default Progress).
		/// </summary>
		public ScanningViewType ScanningView
		{
			get
			{
				ScanningViewType view;
				string text = m_machineConfig.GetSubNode(GeneralSettings.SettingsNode).GetValue("ScanningView") as string;
				return Enum.TryParse(text, true, out view) ? view : ScanningViewType.Progress;
			}
		}

		/// <summary>
		/// Every how many added pages the stock notifies while scanning (default 1).
		/// </summary>
		public int UpdateInterval
		{
			get
			{
				return (int)(m_machineConfig.GetSubNode(GeneralSettings.SettingsNode).GetValue("UpdateInterval") as long? ?? 1);
			}
		}
	}
}
