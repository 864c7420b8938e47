using System;
using System.Globalization;
using System.Threading;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.Security;

namespace Nordaza.Scan.Administration
{
	/// <summary>
	/// Shares the user's configuration or removes the shared one with administrator rights:
	/// ScanAdministration.exe -SHARE|-REMOVESHARE [-LCID n], as the program starts it elevated.
	/// </summary>
	internal static class Program
	{
		#region Fields

		private const string ConfigKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";

		#endregion

		#region Entry point

		/// <summary>
		/// Returns 0 when the command ran, 1 when the arguments name none.
		/// </summary>
		[STAThread]
		private static int Main(string[] args)
		{
			bool share = false;
			bool remove = false;
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i].ToUpperInvariant();
				if (arg == "-SHARE")
					share = true;
				else if (arg == "-REMOVESHARE")
					remove = true;
				else if (arg == "-LCID" && i + 1 < args.Length)
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(int.Parse(args[++i]));
			}
			if (share == remove)
				return 1;

			// the same nodes as the program: the shared configuration and the user's copy
			IConfigNode machineMachineConfig = new RegistryConfigNode(RegistryRoot.LocalMachine, ConfigKey);
			IConfigNode machineConfig = new RegistryConfigNode(RegistryRoot.CurrentUser, ConfigKey);
			UserRights rights = new UserRights();
			rights.Initialize(machineConfig.GetSubNode("UserRights"));

			ConfigurationManipulator manipulator = new ConfigurationManipulator(machineMachineConfig, machineConfig, false, rights, 1);
			if (share)
				manipulator.MakeConfigurationShared();
			else
				manipulator.RemoveSharedConfiguration();
			return 0;
		}

		#endregion
	}
}
