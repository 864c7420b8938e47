using System;
using System.Collections.Generic;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Gives the manual operations, the configured profiles (plus the built-in import profile)
	/// and the export sub-profiles of the machine configuration.
	/// </summary>
	public class ProcessingCore
	{
		#region Fields

		/// <summary>
		/// UID of the built-in profile that imports files and images (drag and drop, paste, import).
		/// </summary>
		public const string ImportProfileUID = "9003156D-C6B5-45F0-BF93-99F4D89C32DD_NORDAZA_DnD";

		private IConfigNode m_machineConfig;
		private List<IManualOperation> m_manualOperations;

		#endregion

		#region Constructor

		public ProcessingCore(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
			m_manualOperations = new List<IManualOperation>();
			m_manualOperations.Add(new RotateOperation(false));
			m_manualOperations.Add(new RotateOperation(true));
			m_manualOperations.Add(new SetMarkerOperation());
			m_manualOperations.Add(new SplitDocumentOperation());
			m_manualOperations.Add(new ExportPagesOperation());
		}

		#endregion

		#region Methods

		public List<IManualOperation> GetManualOperations()
		{
			return m_manualOperations;
		}

		/// <summary>
		/// The configured profiles.
		/// </summary>
		public List<IProfileInfo> GetProfiles()
		{
			List<IProfileInfo> profiles = new List<IProfileInfo>();
			foreach (string name in ProfilesNode.GetSubNodeNames())
			{
				profiles.Add(new ProfileInfo(m_machineConfig, name));
			}
			return profiles;
		}

		/// <summary>
		/// The configured profile of the UID or the import profile; null for an unknown UID.
		/// </summary>
		public IProfileInfo GetProfileInfo(string uid)
		{
			if (uid == ImportProfileUID)
			{
				return new ProfileInfo(m_machineConfig, uid);
			}
			string name = FindSubNode(ProfilesNode, uid);
			return name == null ? null : new ProfileInfo(m_machineConfig, name);
		}

		/// <summary>
		/// The export sub-profile of the UID; null for another type or an unknown UID.
		/// </summary>
		public ISubProfileInfo GetSubProfileInfo(ESubProfileType type, string uid)
		{
			IConfigNode archiving = m_machineConfig.GetSubNode("Configuration").GetSubNode("Subprofiles").GetSubNode("Archiving");
			string name = FindSubNode(archiving, uid);
			return (type != ESubProfileType.SPT_Export || name == null) ? null : new SubProfileInfo(name, archiving.GetSubNode(name));
		}

		/// <summary>
		/// The name of the node's sub-node that equals name without regard to case (the registry
		/// gives names back in other case); null when there is none. Creates no node.
		/// </summary>
		internal static string FindSubNode(IConfigNode node, string name)
		{
			return string.IsNullOrEmpty(name) ? null
				: Array.Find(node.GetSubNodeNames(), n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
		}

		#endregion

		#region Helpers

		private IConfigNode ProfilesNode
		{
			get { return m_machineConfig.GetSubNode("Configuration").GetSubNode("Profiles"); }
		}

		#endregion
	}
}
