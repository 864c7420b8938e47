using System;
using System.Collections.Generic;

namespace Nordaza.Clients.ConfigManager
{
	/// <summary>
	/// A configuration tree held in memory. Names are compared without regard to case, as in the
	/// registry.
	/// </summary>
	public class MemoryConfigNode : ConfigNode
	{
		#region Fields

		private Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, MemoryConfigNode> m_subNodes = new Dictionary<string, MemoryConfigNode>(StringComparer.OrdinalIgnoreCase);

		#endregion

		#region Constructor

		/// <summary>
		/// Creates an empty node.
		/// </summary>
		public MemoryConfigNode()
		{
		}

		#endregion

		#region Sub-nodes

		/// <summary>
		/// Returns the named sub-node; a missing one is created.
		/// </summary>
		public override IConfigNode GetSubNode(string name)
		{
			MemoryConfigNode subNode;
			if (!m_subNodes.TryGetValue(name, out subNode))
			{
				subNode = new MemoryConfigNode();
				m_subNodes.Add(name, subNode);
			}
			return subNode;
		}

		/// <summary>
		/// Names of the sub-nodes.
		/// </summary>
		public override string[] GetSubNodeNames()
		{
			return new List<string>(m_subNodes.Keys).ToArray();
		}

		/// <summary>
		/// Removes the named sub-node; a missing one is ignored.
		/// </summary>
		public override void DeleteSubNode(string name)
		{
			m_subNodes.Remove(name);
		}

		#endregion

		#region Values

		/// <summary>
		/// Names of the values.
		/// </summary>
		public override string[] GetValueNames()
		{
			return new List<string>(m_values.Keys).ToArray();
		}

		/// <summary>
		/// The value, or null when it is missing.
		/// </summary>
		public override object GetValue(string name)
		{
			object value;
			m_values.TryGetValue(name, out value);
			return value;
		}

		/// <summary>
		/// Sets a value of type string, long or bool.
		/// </summary>
		public override void SetValue(string name, object value)
		{
			ConfigNodeOperations.TypeCodeOf(value);
			m_values[name] = value;
		}

		/// <summary>
		/// Removes the named value; when it is missing, throws MissingValueException if throwOnMissing is set.
		/// </summary>
		public override void DeleteValue(string name, bool throwOnMissing)
		{
			if (!m_values.Remove(name) && throwOnMissing)
				throw new MissingValueException(name);
		}

		#endregion
	}
}
