/*
 * Keeps three print options (scaling, document range and printer-margin use) in the
 * "PrinterSettings" sub-node of a machine config node. The settings load lazily on the first
 * property access after construction or Reset, and each setter saves the whole object at once.
 * Integer options are stored as strings; text that fails to parse reads as 0 for scaling and 1 for
 * document range.
 */
using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Settings for printing
	/// </summary>
	public class PrintSettings
	{
		[ConfigNodeValue]
		public string ScalingType = "0";
		[ConfigNodeValue]
		public string DocumentRangeType = "1";
		[ConfigNodeValue]
		public bool UsePrinterMargins;

		public const string SubNodeName = "PrinterSettings";

	}

	public class PrintConfigSettings
	{
		private IConfigNode m_machineConfig;
		private PrintSettings m_printSettings;

		/// <summary>
		/// Static, so every instance shares one lock, even instances built on different config
		/// nodes.
		/// </summary>
		private static readonly object lockObject = new object();

		public PrintConfigSettings(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
			Reset();
		}

		public void Reset()
		{
			lock (lockObject)
			{
				// Clearing the cache makes the next property access reload from the config node.
				m_printSettings = null;
			}
		}

		public int ScalingOptions
		{
			get
			{
				lock (lockObject)
				{
					CheckInit();
					int scaleOption;
					if (int.TryParse(m_printSettings.ScalingType, out scaleOption))
						return scaleOption;
					else
						return 0;
				}
			}
			set
			{
				lock (lockObject)
				{
					CheckInit();
					m_printSettings.ScalingType = value.ToString();
					Save();
				}
			}
		}

		public bool UsePrinterMargins
		{
			get
			{
				lock (lockObject)
				{
					CheckInit();
					return m_printSettings.UsePrinterMargins;
				}
			}
			set
			{
				lock (lockObject)
				{
					CheckInit();
					m_printSettings.UsePrinterMargins = value;
					Save();
				}
			}
		}

		public int DocumentRangeOptions
		{
			get
			{
				lock (lockObject)
				{
					CheckInit();
					int docRangeOption;
					if (int.TryParse(m_printSettings.DocumentRangeType, out docRangeOption))
						return docRangeOption;
					else
						return 1;
				}
			}
			set
			{
				lock (lockObject)
				{
					CheckInit();
					m_printSettings.DocumentRangeType = value.ToString();
					Save();
				}
			}
		}

		/// <summary>
		/// Callers hold lockObject, so two threads cannot both build the cache.
		/// </summary>
		private void CheckInit()
		{
			if (m_printSettings == null)
			{
				m_printSettings = new PrintSettings();
				ConfigNodeOperations.Transform(m_printSettings,
					m_machineConfig.GetSubNode(PrintSettings.SubNodeName), false);
			}
		}

		/// <summary>
		/// Writes back all three fields, not just the one that changed.
		/// </summary>
		private void Save()
		{
			ConfigNodeOperations.Transform(
				m_machineConfig.GetSubNode(PrintSettings.SubNodeName),
				m_printSettings);
		}

	}
}
