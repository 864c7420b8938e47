using System;
using System.Collections.Generic;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.ScanIndexing
{
	/// <summary>
	/// The index values per document that the indexing handler collected, handed to a release.
	/// </summary>
	public class IndexingValues : IIndexingValues
	{
		private Dictionary<IDocument, Dictionary<string, string>> m_values;

		/// <summary>
		/// indexValues is the indexing handler's Dictionary&lt;IDocument, Dictionary&lt;string, string&gt;&gt;
		/// (or null when there is none).
		/// </summary>
		public IndexingValues(object indexValues, IDocumentSelection selection)
		{
			m_values = indexValues as Dictionary<IDocument, Dictionary<string, string>>;
		}

		/// <summary>
		/// The values of the document by field name; empty when it has none.
		/// </summary>
		public IDictionary<string, string> GetValues(IDocument doc)
		{
			Dictionary<string, string> values;
			if (m_values == null || !m_values.TryGetValue(doc, out values))
			{
				return new Dictionary<string, string>();
			}
			return values;
		}
	}
}
