using System.IO;
using System.Threading;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The application globals of the scanning client: its registry configuration nodes, the
	/// batch (PersistentStock) and the processing core.
	/// </summary>
	public class ScanGlobals : AppGlobals
	{
		#region Fields

		/// <summary>
		/// Registry path of the machine configuration (shared in HKLM, the user's copy in HKCU).
		/// </summary>
		private const string MachineConfigKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";

		/// <summary>
		/// Registry path of the user configuration (HKCU).
		/// </summary>
		private const string UserConfigKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKCU";

		/// <summary>
		/// Name of the default configuration embedded in the program.
		/// </summary>
		private const string DefaultConfigurationResource = "Nordaza.Scan.App.DefaultConfiguration.xml";

		/// <summary>
		/// The processing core, created once.
		/// </summary>
		private ProcessingCore m_processingCore;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor; opens the configuration nodes in the registry.
		/// </summary>
		public ScanGlobals()
			: this(
				new RegistryConfigNode(RegistryRoot.LocalMachine, MachineConfigKey),
				new RegistryConfigNode(RegistryRoot.CurrentUser, MachineConfigKey),
				new RegistryConfigNode(RegistryRoot.CurrentUser, UserConfigKey))
		{
		}

		/// <summary>
		/// Constructor; fills an empty machine configuration with the default configuration after
		/// the base class offered a newer shared one (which may hold no profiles either).
		/// </summary>
		private ScanGlobals(IConfigNode machineMachineConfig, IConfigNode machineConfig, IConfigNode userConfig)
			: base(machineMachineConfig, machineConfig, userConfig)
		{
			FillDefaultConfiguration(machineConfig);
			m_processingCore = new ProcessingCore(machineConfig);
			HtmlHelpWrapper.HelpFile = HelpFilePath;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The batch.
		/// </summary>
		public override IPersistentStock PersistentStock
		{
			get { return DocumentModel.PersistentStock.Singleton; }
		}

		/// <summary>
		/// The processing core.
		/// </summary>
		public override ProcessingCore ProcessingCore
		{
			get { return m_processingCore; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Saves the batch and backs up the settings; the backup runs on this thread, since the
		/// process ends right after and would cut a pool thread off.
		/// </summary>
		public override void ShutdownActions()
		{
			DocumentModel.PersistentStock.Singleton.Save();
			ConfigurationManipulator.SynchConfiguration(MachineConfig);
		}

		/// <summary>
		/// Re-reads the settings after an accepted import or share and backs them up. The settings
		/// objects read the machine configuration on each access; only the print settings keep a
		/// copy, which is dropped here.
		/// </summary>
		public override void ReloadConfiguration()
		{
			PrintConfigurationSettings.Reset();
			ThreadPool.QueueUserWorkItem(ConfigurationManipulator.SynchConfiguration, MachineConfig);
		}

		/// <summary>
		/// Copies the embedded default configuration into the machine configuration when it holds
		/// no profiles yet.
		/// </summary>
		private static void FillDefaultConfiguration(IConfigNode machineConfig)
		{
			if (machineConfig.GetSubNode("Configuration").GetSubNode("Profiles").GetSubNodeNames().Length == 0)
			{
				FileConfigNode defaultConfig = new FileConfigNode();
				using (Stream stream = typeof(ScanGlobals).Assembly.GetManifestResourceStream(DefaultConfigurationResource))
				{
					defaultConfig.Load(stream);
				}
				ConfigNodeOperations.Copy(machineConfig, defaultConfig);
			}
		}

		#endregion
	}
}
