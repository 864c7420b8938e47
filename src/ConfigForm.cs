namespace Nordaza.Scan.App
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Resources;
	using System.Windows.Forms;
	using Nordaza.Clients.CommonLibrary;
	using Nordaza.Clients.ConfigManager;

	/// <summary>
	/// Base dialog that lists profiles as checkboxes and prunes the loaded tree to the ticked
	/// profiles, their sub-profiles and layouts; subclasses supply the list control through the
	/// virtual checkbox accessors.
	/// </summary>
	public class ConfigForm : System.Windows.Forms.Form
	{
		private FileConfigNode m_rootNode;			// this is the root node
		private IConfigNode m_profilesNode;			// this node contains the profiles

		/// <summary>
		/// One buffer per sub-profile type, indexed in the same order as m_subprofileNames.
		/// </summary>
		private ArrayList[] m_subprofiles;			// this collects all used subprofiles
		private const int SUBPROFILES_COUNT = 4;		// the number of subprofile node types
		// the different types of supprofile nodes
		private string[] m_subprofileNames = new string[] {"Input", "Processing", "Storage", "Archiving"};

		//************************************************************************
		// private constructor
		//************************************************************************
		private ConfigForm()
		{
		}

		//************************************************************************
		// protected constructor
		//************************************************************************
		protected ConfigForm (FileConfigNode rootNode)
		{
			// initialize instance members
			m_profilesNode = null;								// there are no profiles in the listBox

			// initialize class members
			m_rootNode = rootNode;
			// Creating sub-profile buffers for filtering
			m_subprofiles = new ArrayList[SUBPROFILES_COUNT];
			// Every buffer must exist before AddSubprofiles indexes into it.
			for (int i = 0; i < SUBPROFILES_COUNT; i++)
			{
				// create the buffers
				m_subprofiles[i] = new ArrayList();
			}
		}

		//************************************************************************
		// this function has to be called after the controls are created 
		// to manipulate the look of the dialog
		//************************************************************************
		protected void SetupDialog ()
		{
			// make the form look native to the platform
			WindowsXPControl.SetXPLook(this.Controls);

			// if there is no root node, then a default configuration is used and 
			// there are no profiles found
			if (m_rootNode == null)
				return;

			// build the profiles list by iterating over the profiles node
			IConfigNode configNode = m_rootNode.GetSubNode("Configuration");
			if (configNode != null)
			{
				// get the profiles node
				m_profilesNode = configNode.GetSubNode("Profiles");
				if (m_profilesNode != null)
				{
					// iterate over all profiles
					string[] subNodeNames = m_profilesNode.GetSubNodeNames();
					// Every profile starts ticked, so an untouched dialog keeps the whole
					// configuration.
					foreach (string subNodeName in subNodeNames)
					{
						// get the subNode
						IConfigNode profileNode = m_profilesNode.GetSubNode(subNodeName);
						// A profile without a Description yields a null friendly name, which
						// ToString then returns.
						string description = profileNode.GetValue("Description") as string;
						AddCheckboxItem(new CheckboxMember(subNodeName, description), true);
					}
				}
			}
		}

		//************************************************************************
		// this function collects and insert all subprofiles of a profile into 
		// the different arrays
		//************************************************************************
		private void AddSubprofiles (string subProfiles)
		{
			const string delimintorString= "|";
			char [] delimiters	= delimintorString.ToCharArray();
			const int iMaxSubtasks = 4;

			// split up by commands - max 4 sub task types
			string[] arSubTasks = subProfiles.ToLowerInvariant().Split (delimiters, iMaxSubtasks);
			// Slot i of the split maps to m_subprofileNames[i], so the order of the Contents
			// string must match Input, Processing, Storage, Archiving; a shorter string fills only
			// the first slots.
			for (int i=0; (i < iMaxSubtasks) && (i < arSubTasks.Length); i++) 
			{
				// Many profiles can share a sub-profile, so duplicates are skipped to keep each
				// buffer a set of names. Registry names ignore case, so they are kept in lower case.
				if (!m_subprofiles[i].Contains(arSubTasks[i])) 
					m_subprofiles[i].Add(arSubTasks[i]);
			}
		}

		//************************************************************************
		// this function removes all not checked profiles and also inserts all 
		// subprofiles of all selected profiles into the different arrays
		//************************************************************************
		private void FilterProfiles ()
		{
			// if there is no root node, then a default configuration is used and 
			// there are no profiles found
			if (m_rootNode == null)
				return;

			// iterate over the items
			for (int i=0; i < GetCheckboxItemCount(); i++)
			{
				// get the subNode
				string subNodeName = GetCheckboxItemName(i);
				if (!GetCheckboxItemChecked(i))
				{
					// remove the node
					m_profilesNode.DeleteSubNode(subNodeName);
				}
				else
				{
					// get checked node to collect all used sub-profiles
					IConfigNode profileNode = m_profilesNode.GetSubNode(subNodeName);
					// collect all sub-profile members
					AddSubprofiles (profileNode.GetValue("Contents") as string);
				}
			}
		}

		//************************************************************************
		// this function removes all not checked profiles
		//************************************************************************
		private void FilterSubprofiles ()
		{
			// if there is no root node, then a default configuration is used and 
			// there are no profiles found
			if (m_rootNode == null)
				return;
			
			// get the subprofiles node
			IConfigNode configNode = m_rootNode.GetSubNode("Configuration");
			// Configuration and Subprofiles are not checked for null here, unlike in SetupDialog,
			// so a loaded tree without them throws when sub-profiles are filtered.
			IConfigNode spConfigNode = configNode.GetSubNode("Subprofiles");
			for (int iCnt=0; iCnt < SUBPROFILES_COUNT; iCnt++) 
			{ 
				// iterate over all subprofile types
				IConfigNode typeNode = spConfigNode.GetSubNode (m_subprofileNames[iCnt]);
				// cycle thru all sub-nodes and select node tree to be removed
				string [] subNodeNames	= typeNode.GetSubNodeNames();
				// The names are fetched into an array before any deletion, so removing nodes
				// inside the loop does not disturb the iteration.
				foreach (string subNodeName in subNodeNames)
				{
					// check if node is contained in profile list
					if (!m_subprofiles[iCnt].Contains (subNodeName.ToLowerInvariant()))
					{
						// remove the node
						typeNode.DeleteSubNode (subNodeName);
					}
				}
			}
		}

		//************************************************************************
		// this function removes all not checked layouts
		//************************************************************************
		private void FilterLayouts ()
		{
			// if there is no root node, then a default configuration is used and 
			// there are no profiles found
			if (m_rootNode == null)
				return;
			
			// get the layouts node
			IConfigNode layoutsNode = m_rootNode.GetSubNode ("ViewLayouts");
			// Layouts are pruned by the same checkbox names as profiles, so a layout survives only
			// if its node has the same name as a ticked entry.
			int checkedItems = 0;
			for (int i=0; i < GetCheckboxItemCount(); i++) 
			{ 
				// check if node is really checked by the user
				if (!GetCheckboxItemChecked (i))
				{
					// this item may not be imported, so remove it
					layoutsNode.DeleteSubNode (GetCheckboxItemName (i));
				}
				else
				{
					// count accepted layouts
					checkedItems++;
				}
			}
			// remove all layouts if there was no item checked
			if (checkedItems == 0)
			{
				// With nothing ticked the whole ViewLayouts node goes, not just its children, so
				// an import then carries no layout section at all.
				m_rootNode.DeleteSubNode ("ViewLayouts");
			}
		}

		//************************************************************************
		// this function removes all other settings, if neccessary
		//************************************************************************
		private void RemoveOtherSettings ()
		{
			// if there is no root node, then a default configuration is used and 
			// there are no profiles found
			if (m_rootNode == null)
				return;
			
			// this information should only be imported, if the mode is importAll, since 
			// all other import modes will result in the erraneous merging of different
			// profiles - no new profile can be imported, since some items are not yet
			// used in the current profiles, especially subprofiles
			m_rootNode.DeleteSubNode ("ConfigurationSetting");
			m_rootNode.DeleteSubNode ("Groups");
			m_rootNode.DeleteSubNode ("UndoSetting");
			m_rootNode.DeleteSubNode ("DocumentIndex");
			m_rootNode.DeleteSubNode ("Extensions");
			m_rootNode.DeleteSubNode ("UserRights");
			m_rootNode.DeleteSubNode ("AreasManager");
			//Do not import timestamp information
			m_rootNode.DeleteValue("TimeStamp", false);
		}
		
		//************************************************************************
		// virtual function overrides
		//************************************************************************
		public virtual bool IsReplaceMode()
		{
			// The base form always replaces, so RemoveOtherSettings runs only for subclasses that
			// return false.
			return true;
		}

		/// <summary>
		/// This function filters all unnecessary items from the loaded configuration
		/// if the bFilterSubprofiles parameter is not set, no subprofiles will be 
		/// filtered - this is necessary since the Export Config Profile will include 
		/// the subprofiles of a loaded xml file
		/// </summary>
		/// <param name="bFilterSubprofiles">switch, if subprofiles should be filtered</param>
		/// <param name="bIsStoring">switch, if filterAll is called to filter (or write) a new profile</param>
		/// <returns>returns the unsaved config tree</returns>
		protected FileConfigNode FilterAll (bool bFilterSubprofiles, bool bIsStoring)
		{
			// remove all not-selected profiles
			FilterProfiles();

			// only filter subprofile if the parameter is set
			if (bFilterSubprofiles)
				// remove all not-selected subprofiles
				FilterSubprofiles();

			// remove all not-selected layouts
			FilterLayouts();

			// this information should only be imported, if the mode is importAll, since 
			// all other import modes will result in the erraneous merging of different
			// profiles - no new profile can be imported, since some items are not yet
			// used in the current profiles, especially subprofiles
			// Do not remove other files if a file is stored (bIsStoring == true)
			if (!IsReplaceMode() && !bIsStoring)
			{
				// These global sections are dropped only when merging into an existing setup; a
				// replace import or a store keeps the full tree.
				RemoveOtherSettings();
			}

			// The same tree passed to the constructor is returned, pruned in place and not yet
			// saved.
			return m_rootNode;
		}


		//************************************************************************
		// virtual function overrides
		//************************************************************************
		protected virtual string GetCheckboxItemName (int index)
		{
			// These defaults describe an empty list, so the base form filters out every profile
			// and layout.
			return "";
		}

		//************************************************************************
		protected virtual bool GetCheckboxItemChecked (int index)
		{
			return false;
		}

		//************************************************************************
		protected virtual int GetCheckboxItemCount ()
		{
			return 0;
		}

		//************************************************************************
		protected virtual void AddCheckboxItem (CheckboxMember checkboxItem, bool ischecked)
		{
		}

		#region Windows Form Designer generated code
		//************************************************************************
		// Required designer variable.
		// The InitializeComponent() method is required for Designer support 
		// - do not modify the contents of this method!
		//************************************************************************
		protected virtual void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
			this.SuspendLayout();
			// 
			// ConfigForm
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "ConfigForm";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Pairs a node name with the text shown in the list; the list displays ToString while the
		/// filters use Name.
		/// </summary>
		public class CheckboxMember
		{
			private string m_name;
			private string m_friendlyName;

			public CheckboxMember (string name, string friendlyName)
			{
				m_name = name;
				m_friendlyName = friendlyName;
			}

			//************************************************************************
			// accessor functions
			//************************************************************************
			public string Name { get { return m_name; } }

			//************************************************************************
			// virtual function overrides
			//************************************************************************
			public override string ToString()
			{
				return m_friendlyName;
			}
		}
	}
}
