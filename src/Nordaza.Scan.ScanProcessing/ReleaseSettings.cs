using System;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// How an export is shown (ConfigurationSetting ReleaseView).
	/// </summary>
	public class ReleaseSettings
	{
		/// <summary>
		/// RVT_Normem: the simple release screen; RVT_Preview: progress with the documents shown;
		/// RVT_Progress: progress only.
		/// </summary>
		public enum ReleaseViewType
		{
			RVT_Normem,
			RVT_Preview,
			RVT_Progress
		}

		private IConfigNode m_machineConfig;

		public ReleaseSettings(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
		}

		/// <summary>
		/// The release screen (default RVT_Normem).
		/// </summary>
		public ReleaseViewType ReleaseView
		{
			get
			{
				ReleaseViewType view;
				string text = m_machineConfig.GetSubNode(GeneralSettings.SettingsNode).GetValue("ReleaseView") as string;
				return Enum.TryParse(text, true, out view) ? view : ReleaseViewType.RVT_Normem;
			}
		}
	}
}
