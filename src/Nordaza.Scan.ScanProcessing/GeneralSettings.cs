using System;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// General settings of ConfigurationSetting in the machine configuration.
	/// </summary>
	public class GeneralSettings
	{
		#region Fields

		internal const string SettingsNode = "ConfigurationSetting";

		private IConfigNode m_machineConfig;

		#endregion

		#region Constructor

		public GeneralSettings(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Whether to ask before a newer shared configuration replaces the user's copy:
		/// AskBeforeUpdate of the shared configuration when it has one, else of the user's copy;
		/// true when neither has it.
		/// </summary>
		public static bool GetUpdateWarning(IConfigNode machineMachineConfig, IConfigNode machineConfig)
		{
			object value = null;
			if (ProcessingCore.FindSubNode(machineMachineConfig, SettingsNode) != null)
			{
				value = machineMachineConfig.GetSubNode(SettingsNode).GetValue("AskBeforeUpdate");
			}
			if (value == null)
			{
				value = machineConfig.GetSubNode(SettingsNode).GetValue("AskBeforeUpdate");
			}
			return value as bool? ?? true;
		}

		/// <summary>
		/// Export without the confirmation dialog (default false).
		/// </summary>
		public bool SkipArchiveConfirmationDialog
		{
			get { return GetBool("SkipArchiveConfirmationDialog", false); }
		}

		/// <summary>
		/// Select the scanned document after a scan (default true).
		/// </summary>
		public bool SelectScannedDoc
		{
			get { return GetBool("SelectScannedDoc", true); }
		}

		/// <summary>
		/// UID of the profile in use; the first configured profile when none is set or the one
		/// set is not configured.
		/// </summary>
		public string CurrentProfile
		{
			get
			{
				IConfigNode profilesNode = m_machineConfig.GetSubNode("Configuration").GetSubNode("Profiles");
				string profile = ProcessingCore.FindSubNode(profilesNode, Settings.GetValue("CurrentProfile") as string);
				if (profile == null)
				{
					string[] profiles = profilesNode.GetSubNodeNames();
					profile = profiles.Length > 0 ? profiles[0] : null;
				}
				return profile;
			}
			set { Settings.SetString("CurrentProfile", value); }
		}

		#endregion

		#region Helpers

		private IConfigNode Settings
		{
			get { return m_machineConfig.GetSubNode(SettingsNode); }
		}

		private bool GetBool(string name, bool defaultValue)
		{
			return Settings.GetValue(name) as bool? ?? defaultValue;
		}

		#endregion
	}
}
