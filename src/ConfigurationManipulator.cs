/*
 * Moves one configuration tree between a shared node, the user's own copy of it, export files and
 * a registry profile under the current user. Sharing and removing the shared node need
 * administrator rights. Sharing stamps both nodes with one tick count, which
 * ExistNewerSharedConfiguration later compares before it pulls the shared copy back. Export and
 * import run either with dialogs or headless, driven by the path, Replace and OverWrite
 * properties, and report failure text through Message. Import backs up the user copy in memory and
 * restores it if applying the file fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The public properties must be set before the headless paths of ExportConfiguration and
	/// ImportConfiguration are used.
	/// </summary>
	public class ConfigurationManipulator: IConfigurationManipulator
	{
		private string m_strOutputPath = String.Empty;
		private string m_strInputpath = String.Empty;
		/// <summary>
		/// When false, export and import read InputPath, OutputPath, Replace and OverWrite instead
		/// of showing dialogs, and report errors only through Message.
		/// </summary>
		private bool		m_bShowGUI = true;
		private bool m_bReplace = true;
		private bool m_bOverWrite = false;
		/// <summary>
		/// Only a headless export clears this; import never does, so read it only after a false
		/// return.
		/// </summary>
		private string m_strMessage = String.Empty;

		/// <summary>
		/// Shared by all SynchConfiguration calls in the process; isSynchronizing is read and
		/// written only while holding synchronizeLock.
		/// </summary>
		private static object synchronizeLock = new object();
		private static bool   isSynchronizing = false;
		/// <summary>
		/// Value name under which nodes store the tick count used to compare configuration ages.
		/// </summary>
		private static String TimeStampID = "TimeStamp";

		/// <summary>
		/// Data moves between these nodes as Clear followed by Copy(destination, source), so the
		/// destination ends up holding only what the source had.
		/// </summary>
		private IConfigNode m_LMConfigNode;
		private IConfigNode	m_usersCopiedLM;
		private bool				m_askBeforeReplace;
		private int					m_nConfigMode;
		private Nordaza.Scan.Security.IUserRights m_userRights;
		/// <summary>
		/// Starts as the shared node's stamp, or 0 if it has none, and is replaced by
		/// DateTime.Now.Ticks after each share or pull.
		/// </summary>
		private long				m_currentTimeStamp;

		public ConfigurationManipulator(IConfigNode LMConfigNode, IConfigNode usersCopiedLM, bool askBeforeReplace, Nordaza.Scan.Security.IUserRights user, int nConfigMode)
		{
			m_LMConfigNode			= LMConfigNode;
			m_usersCopiedLM			= usersCopiedLM;
			m_askBeforeReplace		= askBeforeReplace;			
			m_currentTimeStamp	= ReadTimeStamp(LMConfigNode);
			m_userRights = user;
			m_nConfigMode = nConfigMode;
		}

		/// <summary>
		/// Returns silently for non-administrators; any exception is only traced.
		/// </summary>
		public void MakeConfigurationShared()
		{
			try
			{
				if ( !m_userRights.IsUserAdministrator(true) )
					return;

				ConfigNodeOperations.Clear(m_LMConfigNode);
				ConfigNodeOperations.Copy(m_LMConfigNode, m_usersCopiedLM);
				// The same value goes to both nodes, so a later ExistNewerSharedConfiguration on
				// this instance finds them equal and does not pull.
				m_currentTimeStamp = DateTime.Now.Ticks;
				UpdateTimeStamp(m_LMConfigNode,  m_currentTimeStamp);
				UpdateTimeStamp(m_usersCopiedLM, m_currentTimeStamp);
				SharingSuccessful();
			}
			catch(Exception x)
			{
				Trace.WriteLine("Exception in MakeConfigurationShared", "2.LOGSEV");
				Trace.WriteLine(x.Message, "2.LOGSEV");
				Trace.WriteLine(x.StackTrace);
			}
		}

		/// <summary>
		/// Only the shared node is cleared; the user copy, its stamp and m_currentTimeStamp stay as
		/// they were.
		/// </summary>
		public void RemoveSharedConfiguration()
		{
			try
			{
				if ( !m_userRights.IsUserAdministrator(true) )
					return;
				ConfigNodeOperations.Clear(m_LMConfigNode);

				MessageBox.Show(StringTable.SharedConfigRemoved,
					Caption.EnterpriseScan,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
				
			}
			catch(Exception x)
			{
				Trace.WriteLine("Exception in RemoveSharedConfiguration", "2.LOGSEV");
				Trace.WriteLine(x.Message, "2.LOGSEV");
				Trace.WriteLine(x.StackTrace);
			}
		}

		/// <summary>
		/// Returns false on a cancelled form, an existing file without OverWrite, an empty path or
		/// a failed save.
		/// </summary>
		public bool ExportConfiguration()
		{
			// Stays 0.0 when the revision string is empty or Version cannot parse it.
			Version compVer = new Version(0,0);
			string strCompVer = Nordaza.Scan.Sysinfo.Query.GetComponentRevisions(true);
			if( strCompVer != null && strCompVer.Length>0 )
            {
				try { compVer = new Version(strCompVer); }
                catch( Exception )
                {
                }
			}
			FileConfigNode fileExportConfig = new FileConfigNode(compVer);
			ConfigNodeOperations.Copy(fileExportConfig, m_usersCopiedLM);

			string strFilePath;
			if( m_bShowGUI )
            {
				using (ExportConfigForm exportForm = new ExportConfigForm(fileExportConfig))
				{
					if(exportForm.ShowDialog() == DialogResult.Cancel) 
						return false;
					// Only the entries kept in the form are saved.
					fileExportConfig	= exportForm.FilterConfig();
					// A cancelled save dialog gives null, which ends in the invalid-name branch
					// below.
					strFilePath			= GetExportFile();
				}
			}
			else
            {
				m_strMessage = String.Empty;
				strFilePath = m_strOutputPath;
				if( File.Exists(strFilePath) && !m_bOverWrite)
                {
					m_strMessage = "File name already exists";
                    return false;
                }
			}
			if( strFilePath != null && strFilePath.Length > 0)
			{
				try
				{
					fileExportConfig.Save(strFilePath);
				}
				catch(Exception x)
				{
					m_strMessage = x.Message;
					Trace.WriteLine(m_strMessage, "2.LOGSEV");
					return false;
				}
			}	
			else
            {
				m_strMessage = "Invalid output file name.";
				return false;
			}
			return true;
		}	

		/// <summary>
		/// Loads the chosen file, lets the user filter it and pick replace or merge mode, then
		/// applies it to the user copy.
		/// </summary>
		public bool ImportConfiguration()
		{
			string strFilePath;
			bool bReplace;
			if( m_bShowGUI )
			{
				// Null on cancel leads to the invalid-name branch and a false result.
				strFilePath	= GetImportFile();
			}
			else
			{
				strFilePath = m_strInputpath;
			}

			if( strFilePath != null && strFilePath.Length > 0)
			{
				FileConfigNode fileImportConfig = new FileConfigNode();
				try
				{
					fileImportConfig.Load(strFilePath);
				}
				catch(Exception x)
				{
					Trace.WriteLine(x.Message, "2.LOGSEV");
					m_strMessage = x.Message;
					if ( m_bShowGUI )
					{
						MessageBox.Show( StringTable.InvalidInputFile, 
							Caption.EnterpriseScan,
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
					}
					return false;
				}

				if( m_bShowGUI )
				{
					using (ImportConfigForm importForm = new ImportConfigForm(fileImportConfig))
					{
						if(importForm.ShowDialog() == DialogResult.Cancel) 
							return false;

						fileImportConfig	= importForm.FilterConfig();
						bReplace			= importForm.IsReplaceMode();
					}
				}
				else
					bReplace = m_bReplace;

				// Taken before any change, so the catch block can restore the exact previous
				// state; it also supplies the old global script.
				MemoryConfigNode	userConfigBackup = new MemoryConfigNode();
				ConfigNodeOperations.Copy(userConfigBackup, m_usersCopiedLM);

				try
				{
				// Replace drops everything the user had; merge keeps existing entries and lays the
				// imported ones over them.
				if(bReplace)
					{
						ConfigNodeOperations.Clear(m_usersCopiedLM);
						ConfigNodeOperations.Copy(m_usersCopiedLM, fileImportConfig);
					}
				else
					{
						// Bereits vorhanden Koexistenz-View mit gleichem Namen löschen.
						string[] viewLayoutsNames = m_usersCopiedLM.GetSubNode("ViewLayouts").GetSubNodeNames();
						string[] importedLayoutsNames = fileImportConfig.GetSubNode("ViewLayouts").GetSubNodeNames();
						// With existing layouts A and B and imported B and C, only B is deleted
						// here, so after the copy B comes from the file and A stays.
						for( int i=0;i<viewLayoutsNames.Length;i++)
						{
							// Each layout that the imported file holds under the same name goes.
							if( Array.IndexOf(importedLayoutsNames, viewLayoutsNames[i]) >= 0 )
								m_usersCopiedLM.GetSubNode("ViewLayouts").DeleteSubNode(viewLayoutsNames[i]);
						}
						// vorhandene Profilansicht importieren
						ConfigNodeOperations.Copy(m_usersCopiedLM, fileImportConfig);

						// Joins the script the user had before the import with the one now
						// present.
						UpdateGlobalScript(m_usersCopiedLM, userConfigBackup);
					}						
				}
				catch(Exception x)
				{
					// Rollback: the user copy becomes exactly the pre-import backup.
					ConfigNodeOperations.Clear(m_usersCopiedLM);
					ConfigNodeOperations.Copy(m_usersCopiedLM, userConfigBackup);

					Trace.WriteLine(x.Message, "2.LOGSEV");
					Trace.WriteLine(x.StackTrace, "6.LOGSEV");
					if ( m_bShowGUI )
						MessageBox.Show( StringTable.ImportConfigurationError, 
							Caption.EnterpriseScan,
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
					m_strMessage = x.Message;
					return false;
				}
			}
			else
			{
				m_strMessage = "Invalid intput file name.";
				return false;
			}
			return true;
		}

		/// <summary>
		/// When the two Script values differ, destination's Script becomes the source script, a
		/// newline and the destination script. Each other source value is added under the name
		/// References&lt;n&gt;, numbered after destination's existing non-Script values. Example:
		/// destination with Script, References0 and References1 gives i = 2, so a source
		/// References0 is written as References2. Exceptions other than a missing Script reach the
		/// caller.
		/// </summary>
		public bool UpdateGlobalScript(IConfigNode destination, MemoryConfigNode source)
		{
			int i=0;
			string strGlobalScripts = "GlobalScripts";
			IConfigNode sourceGlobalScript = source.GetSubNode(strGlobalScripts);
			IConfigNode destinationGlobalScript = destination.GetSubNode(strGlobalScripts);
			string originalScript = String.Empty;
			string userScript = String.Empty;
			try
			{
				originalScript = sourceGlobalScript.GetString("Script");
				try
				{
					userScript = destinationGlobalScript.GetString("Script");
				}
				catch(Nordaza.Clients.ConfigManager.MissingValueException)
				{
					// A missing destination Script is created empty so that the join below still
					// runs.
					destinationGlobalScript.SetString("Script", String.Empty);
					userScript = destinationGlobalScript.GetString("Script");
				}
			}
			catch(Nordaza.Clients.ConfigManager.MissingValueException)
			{
				// With no source Script there is nothing to prepend, and null skips the join.
				originalScript = null;
			}

			if( originalScript != null && userScript != null)
				if(originalScript!=userScript)
					destinationGlobalScript.SetString("Script", originalScript + Environment.NewLine + userScript);

			string[] valueNames = destinationGlobalScript.GetValueNames();
			foreach(string valueName in valueNames)
			{
				if(valueName != "Script")
				{
					i++;
				}
			}


			valueNames = sourceGlobalScript.GetValueNames();
			foreach(string valueName in valueNames)
			{
				if(valueName != "Script")
				{
					destinationGlobalScript.SetString("References" + i.ToString(), sourceGlobalScript.GetString(valueName));
					i++;
				}
			}
			return true;
	
		}
		/// <summary>
		/// The caller restamps the user copy afterwards.
		/// </summary>
		private void GetSharedConfiguration()
		{
			ConfigNodeOperations.Clear(m_usersCopiedLM);
			ConfigNodeOperations.Copy(m_usersCopiedLM, m_LMConfigNode);
		}

		/// <summary>
		/// A user copy stamped earlier than the shared stamp, or never stamped (read as 0), is
		/// outdated. After a pull, both values become the same fresh tick count, so a second call
		/// on this instance does nothing.
		/// </summary>
		public void ExistNewerSharedConfiguration()
		{			
			//test, if the shared configuration is newer
			if(m_currentTimeStamp > ReadTimeStamp(m_usersCopiedLM))
				if(GetWarningAccepted())
					{
						GetSharedConfiguration();
						m_currentTimeStamp = DateTime.Now.Ticks;
						UpdateTimeStamp(m_usersCopiedLM, m_currentTimeStamp);
					}
		}

		/// <summary>
		/// Takes an object state, which must be an IConfigNode; the cast runs inside the try, so a
		/// wrong type is only traced.
		/// </summary>
		public static void SynchConfiguration(Object state)
		{
			Boolean isSynchStarted = false;

			// Up to 20 attempts about half a second apart, so a caller waits roughly ten seconds
			// for a running copy before skipping.
			for(int retryCounter=0; retryCounter<20; ++retryCounter)
			{
				lock(synchronizeLock)
				{					
					if( isSynchronizing==false)
					{
						isSynchStarted = true;
						isSynchronizing = true;
						break;
					}
					System.Threading.Thread.Sleep(500);
				}
			}
			
			if(isSynchStarted==false)
			{
				System.Diagnostics.Trace.WriteLine("Configuration backup is skipped", "6.LOGSEV");
				return;
			}

			try
			{						
				System.DateTime start = System.DateTime.Now;
			
				// open temp name where us config is shadowed
				string strProfileName = "Default";
				// A non-empty ProfileTempName value under this key names the profile; otherwise
				// Default is used.
				string strKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\GroupConfig";
			
				Microsoft.Win32.RegistryKey globalConfigKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strKey);			
				if ( globalConfigKey != null )
				{			
					object objRef = globalConfigKey.GetValue( "ProfileTempName", null );
					if ( objRef != null)
					{
						string strRef = objRef.ToString();
						if ( strRef.Length > 0 )
							strProfileName = strRef;
					}
					globalConfigKey.Close();
				}
				else // write default to temp
				{
					// When the key is absent, the Default profile key is created under it.
					globalConfigKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\GroupConfig\Default");
					globalConfigKey.Close();	
				}

				// Without ProfileTempName this is ...\GroupConfig\Default\HKLM.
				String subKey = strKey+@"\"+strProfileName+@"\HKLM";
				IConfigNode userNode = new RegistryConfigNode(RegistryRoot.CurrentUser, subKey);
				ConfigNodeOperations.Clear(userNode);
				ConfigNodeOperations.Copy(userNode, (IConfigNode)state);		
			
				System.DateTime end = System.DateTime.Now;
				TimeSpan diff = end - start;		
				System.Diagnostics.Trace.WriteLine("timespan: " + diff.TotalSeconds.ToString(), "7.LOGSEV");
			}
			catch(System.Exception e)
			{
				System.Diagnostics.Trace.WriteLine("Exception while synchronizing configuration. "+e.Message, "3.LOGSEV");
			}
			finally
			{
				// Reset in finally so that a failed copy does not block later runs.
				lock(synchronizeLock)
				{
					isSynchronizing = false;
				}				
			}
		}

		public string InputPath
		{
			get{ return m_strInputpath; }
			set{ m_strInputpath = value; }
		}

		public string OutputPath
		{
			get{ return m_strOutputPath; }
			set{ m_strOutputPath = value; }
		}

		public bool ShowGUI
		{
			get {return m_bShowGUI; }
			set {m_bShowGUI = value;}

		}
		/// <summary>
		/// Used only by headless import; with the GUI, the import form decides the mode.
		/// </summary>
		public bool Replace
		{
			get {return m_bReplace; }
			set {m_bReplace = value;}
		}

		/// <summary>
		/// Read only by headless export.
		/// </summary>
		public bool OverWrite
		{
			get {return m_bOverWrite; }
			set {m_bOverWrite = value;}
		}
		public string Message
		{
			get {return m_strMessage; }
			set {m_strMessage = value;}
		}
		#region Helper

		private void UpdateTimeStamp(IConfigNode node, long timeStamp)
		{
			node.SetLong(TimeStampID, timeStamp);
		}
		/// <summary>
		/// A node with no stamp reads as 0, which is older than any stamp written from
		/// DateTime.Now.Ticks.
		/// </summary>
		private long ReadTimeStamp(IConfigNode node)
		{
			try
			{
				return node.GetLong(TimeStampID);
			}
			catch(MissingValueException)
			{
			}
			return 0;
		}
		#endregion

		#region Virtual Methods
		/// <summary>
		/// Subclasses can override these virtual members to replace the prompts and dialogs.
		/// Without askBeforeReplace, the pull goes ahead unasked; otherwise only Yes in a
		/// system-modal, topmost box with no owner window accepts.
		/// </summary>
		protected virtual bool GetWarningAccepted()
		{
			if ( !m_askBeforeReplace )
				return true;
            return NativeMethods.MessageBox( new IntPtr( 0 ), StringTable.WarningAccepted, Caption.EnterpriseScan, ( int )(
                    NativeMethods.MessageBoxOptions.YesNo | NativeMethods.MessageBoxOptions.IconQuestion 
                    | NativeMethods.MessageBoxOptions.SetForeground | NativeMethods.MessageBoxOptions.Topmost 
                    | NativeMethods.MessageBoxOptions.SystemModal ) ) == NativeMethods.MessageBoxResult.Yes;
		}

		protected virtual void SharingSuccessful()
		{
			MessageBox.Show(
				StringTable.SharingSuccessful,
				Caption.EnterpriseScan,
				MessageBoxButtons.OK,
				MessageBoxIcon.Information);
		}

		/// <summary>
		/// Null on cancel; callers treat it as an invalid path.
		/// </summary>
		protected virtual string GetImportFile()
		{
			using (OpenFileDialog dlg	= new OpenFileDialog())
			{
				dlg.CheckFileExists			= true;
				dlg.AddExtension			= true;
				dlg.Filter					= StringTable.ImportFilter;
				dlg.DefaultExt				= "xml";
				dlg.ValidateNames			= true;
				dlg.RestoreDirectory		= true;
				if(dlg.ShowDialog() != DialogResult.OK)
					return null;

				return dlg.FileName;
			}
		}

		protected virtual string GetExportFile()
		{
			using (SaveFileDialog dlg	= new SaveFileDialog())
			{
				dlg.CheckPathExists	= true;
				dlg.ValidateNames	= true;
				dlg.RestoreDirectory= true;
				dlg.AddExtension	= true;
				dlg.DefaultExt		= "xml";
				dlg.Filter			= StringTable.ImportFilter;
				if(dlg.ShowDialog() != DialogResult.OK)
					return null;
				return dlg.FileName;
			}
		}
		#endregion
	}
}
