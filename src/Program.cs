using System;
using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Entry point of the scanning client.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Opens the main window with the browse screen.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			if (Type.GetType("Mono.Runtime") != null)
				Application.AddMessageFilter(new HelpKeyFilter());

			AppGlobals globals = new ScanGlobals();
			StateManager stateManager = new StateManager(globals);
			stateManager.PushState(typeof(StateBrowseDocuments), globals, stateManager);
			Application.Run(stateManager);
		}
	}
}
