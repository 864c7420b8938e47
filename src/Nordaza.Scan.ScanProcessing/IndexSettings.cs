using System;
using System.Collections.Generic;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// The index fields of DocumentIndex.
	/// </summary>
	public class IndexSettings
	{
		private IConfigNode m_machineConfig;

		public IndexSettings(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
		}

		/// <summary>
		/// Raised when the index fields have changed.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// The fields in the order of their Order value.
		/// </summary>
		public IndexField[] Fields
		{
			get
			{
				IConfigNode index = m_machineConfig.GetSubNode("DocumentIndex");
				string[] names = index.GetSubNodeNames();
				long[] orders = new long[names.Length];
				for (int i = 0; i < names.Length; i++)
				{
					orders[i] = index.GetSubNode(names[i]).GetValue("Order") as long? ?? long.MaxValue;
				}
				Array.Sort(orders, names);
				List<IndexField> fields = new List<IndexField>();
				foreach (string name in names)
				{
					IConfigNode node = index.GetSubNode(name);
					fields.Add(new IndexField(name, node.GetValue("Required") as bool? ?? false, node.GetValue("Global") as bool? ?? false));
				}
				return fields.ToArray();
			}
		}
	}
}
