using System;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// An index field of DocumentIndex.
	/// </summary>
	public class IndexField
	{
		public IndexField(string name, bool required, bool global)
		{
			Name = name;
			Required = required;
			Global = global;
		}

		/// <summary>
		/// Name of the field (the node name).
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// A value must be given before export.
		/// </summary>
		public bool Required { get; private set; }

		/// <summary>
		/// The value is shared by all documents of the batch.
		/// </summary>
		public bool Global { get; private set; }
	}
}
