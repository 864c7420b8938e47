using System;
using System.IO;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// An export sub-profile of Configuration/Subprofiles/Archiving: the archive's Server and Root.
	/// </summary>
	public class SubProfileInfo : ISubProfileInfo
	{
		private string m_uid;
		private IConfigNode m_node;

		public SubProfileInfo(string uid, IConfigNode node)
		{
			m_uid = uid;
			m_node = node;
		}

		public string Name
		{
			get { return m_uid; }
		}

		public string Server
		{
			get { return m_node.GetValue("Server") as string ?? ""; }
		}

		/// <summary>
		/// The archive folder; when none is set, Nordaza/Scan/Archive below the local application data.
		/// </summary>
		public string Root
		{
			get
			{
				string root = m_node.GetValue("Root") as string;
				return string.IsNullOrEmpty(root)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Nordaza", "Scan", "Archive")
					: root;
			}
		}
	}
}
