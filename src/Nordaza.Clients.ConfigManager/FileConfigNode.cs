using System;
using System.IO;
using System.Xml;

namespace Nordaza.Clients.ConfigManager
{
	/// <summary>
	/// A configuration tree in memory that is loaded from and saved to an XML file:
	/// a Config root (optional Version attribute) holding Value elements (Name, Type S/L/B, text)
	/// and Node elements (Name) that hold the same again.
	/// </summary>
	public class FileConfigNode : MemoryConfigNode
	{
		#region Fields

		private const string RootElement = "Config";
		private const string NodeElement = "Node";
		private const string ValueElement = "Value";
		private const string NameAttribute = "Name";
		private const string TypeAttribute = "Type";
		private const string VersionAttribute = "Version";

		/// <summary>
		/// Written as the Version attribute of the root when set.
		/// </summary>
		private Version m_version;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an empty tree saved without a version.
		/// </summary>
		public FileConfigNode()
		{
		}

		/// <summary>
		/// Creates an empty tree saved with the given version.
		/// </summary>
		public FileConfigNode(Version version)
		{
			m_version = version;
		}

		#endregion

		#region Load and save

		/// <summary>
		/// Replaces the tree by the one in the file.
		/// </summary>
		public void Load(string path)
		{
			using (Stream stream = File.OpenRead(path))
			{
				Load(stream);
			}
		}

		/// <summary>
		/// Replaces the tree by the one in the stream.
		/// </summary>
		public void Load(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.Load(stream);
			if (document.DocumentElement.Name != RootElement)
				throw new XmlException("The file holds no configuration (root element " + RootElement + " expected).");

			ConfigNodeOperations.Clear(this);
			ReadNode(this, document.DocumentElement);
		}

		/// <summary>
		/// Writes the tree to the file.
		/// </summary>
		public void Save(string path)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(path, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement(RootElement);
				if (m_version != null)
					writer.WriteAttributeString(VersionAttribute, m_version.ToString());
				WriteNode(writer, this);
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		#endregion

		#region Helpers

		private static void ReadNode(IConfigNode node, XmlElement element)
		{
			foreach (XmlNode child in element.ChildNodes)
			{
				XmlElement childElement = child as XmlElement;
				if (childElement == null)
					continue;

				string name = childElement.GetAttribute(NameAttribute);
				if (childElement.Name == ValueElement)
				{
					string type = childElement.GetAttribute(TypeAttribute);
					node.SetValue(name, ConfigNodeOperations.ConvertValue(type, childElement.InnerText));
				}
				else if (childElement.Name == NodeElement)
				{
					ReadNode(node.GetSubNode(name), childElement);
				}
			}
		}

		private static void WriteNode(XmlWriter writer, IConfigNode node)
		{
			foreach (string name in node.GetValueNames())
			{
				object value = node.GetValue(name);
				writer.WriteStartElement(ValueElement);
				writer.WriteAttributeString(NameAttribute, name);
				writer.WriteAttributeString(TypeAttribute, ConfigNodeOperations.TypeCodeOf(value));
				writer.WriteString(ConfigNodeOperations.ToText(value));
				writer.WriteEndElement();
			}
			foreach (string name in node.GetSubNodeNames())
			{
				writer.WriteStartElement(NodeElement);
				writer.WriteAttributeString(NameAttribute, name);
				WriteNode(writer, node.GetSubNode(name));
				writer.WriteEndElement();
			}
		}

		#endregion
	}
}
