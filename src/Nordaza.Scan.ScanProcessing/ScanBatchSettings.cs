using System;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Settings of the predefined scan batches; none are read yet.
	/// </summary>
	public class ScanBatchSettings
	{
		public ScanBatchSettings(IConfigNode machineConfig)
		{
		}
	}
}
