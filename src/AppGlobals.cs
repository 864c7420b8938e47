using System;
using System.Diagnostics;
using System.Windows.Forms;

using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.Security;
using Nordaza.Scan.DocumentModel;
using System.Threading;
using System.IO;

using Nordaza.Clients.ConfigManager;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.App
{
    /// <summary>
    /// Encapsulates global access objects for configuration, security,
    /// settings and other data required in the entire application.
    /// </summary>
	public abstract class AppGlobals
	{
        /// <summary>
        /// important marker for undefined UID-wrapping resources
        /// </summary>
        public const string InvalidUID = "(NULL)";

        /// <summary>
        /// Kept at 1 when the registry value cannot be read or converted. A value of 0 skips the
        /// shared-configuration update check in the constructor.
        /// </summary>
        private int m_nConfigMode = 1; // default to ACD

		/// <summary>
		/// Constructor; initializes object the class contains
		/// </summary>
		public AppGlobals(
            IConfigNode machineMachineConfig,
            IConfigNode machineConfig,
            IConfigNode userConfig 
		)
		{
			// Configurations
            m_machineMachineConfig = machineMachineConfig;
            m_machineConfig = machineConfig;
            m_userConfig = userConfig;

            // Read once before any manipulator is built, so the update check and m_manipulator
            // both get the same flag.
            bool bAskBeforeUpdate = GeneralSettings.GetUpdateWarning(machineMachineConfig, machineConfig);

            // A missing key, a missing value, or non-numeric text all end in the catch, which
            // falls back to mode 1. A null string converts to 0 without throwing, and that skips
            // the shared-configuration check below.
            try
            {
                // get the base configuration node
                IConfigNode node = new RegistryConfigNode( RegistryRoot.LocalMachine, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan" );

                // read the config mode (should be 0, 1 or 2 )
                string sMode = node.GetString("SCANCONFIGMODE");

                // translate to integer mode
                m_nConfigMode = System.Convert.ToInt32(sMode);
            }
            catch (Exception ex)
            {
                // Logged with the "6.LOGSEV" category. Construction continues with the default
                // mode.
                Trace.WriteLine(ex.Message, "6.LOGSEV");

                // default to ACD
                m_nConfigMode = 1;
            }

            // ask user to accept update if servers try to push newer "shared" configuration onto this client...
            if (m_nConfigMode != 0)
            {
                // Runs before the user rights and settings below are read from machineConfig, so
                // any configuration the user accepts here is what they load. No rights exist yet,
                // so null is passed and this instance is dropped once the check returns.
                new ConfigurationManipulator(
					machineMachineConfig, 
					machineConfig, 
					bAskBeforeUpdate,
                    null,
                    m_nConfigMode
                    ).ExistNewerSharedConfiguration();
            }

            // available rights
        	m_rights = new UserRights();
        	// Throws if machineConfig is null. Every settings object below also reads
        	// machineConfig, so it must be non-null.
        	m_rights.Initialize(machineConfig.GetSubNode("UserRights"));

			// initialize config manipulator
			m_manipulator = new ConfigurationManipulator(
				machineMachineConfig, 
				machineConfig, 
				bAskBeforeUpdate,
                m_rights,
				m_nConfigMode );

            // Settings
            m_generalSettings = new GeneralSettings(machineConfig);
            m_groupSettings = new GroupSettings(machineConfig);
            m_batchSettings = new ScanBatchSettings(machineConfig);
            m_folderSettings = new ScanFolderSettings(machineConfig);
            m_indexSettings = new IndexSettings(machineConfig);
			m_scanningSettings = new ScanningSettings(machineConfig);
            m_releaseSettings = new ReleaseSettings(machineConfig);
			m_printConfigSettings = new PrintConfigSettings(machineConfig);
		}

        // platform SDK call
        [DllImport("Kernel32.dll")]
        public static extern int GetLocaleInfoA(int Locale, int LCTyppe, IntPtr lpLCData, int cchData);

        /// <summary>
		/// Helper member: constructs complete path to help file
		/// </summary>
		protected virtual string GetHelpPath(string helpFile, bool localized)
		{
            const int LOCALE_SABBREVLANGNAME = 3;

            // The unmanaged buffer is freed only in the finally block below, so no return may be
            // placed between this allocation and the try.
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(10);

            string sFile = helpFile;
            // Uses the location of the runtime type's assembly, so a subclass in another assembly
            // resolves help files beside that assembly.
            string sPath = Path.GetDirectoryName(GetType().Assembly.Location);

            try
            {
                // Asks for at most 9 characters into a 10-byte buffer, so one byte is always left
                // unused. A failed call returns 0 and leaves the buffer as AllocCoTaskMem returned
                // it, so the name then stays unlocalized.
                int nRet = GetLocaleInfoA(Thread.CurrentThread.CurrentUICulture.LCID, LOCALE_SABBREVLANGNAME, ptr, 9 );
                // Reads a fixed 10 bytes, which can carry bytes past the terminating null into the
                // string. Only the first three characters are used below.
                string sLanguage = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr, 10);

                // A result shorter than three characters makes Substring throw. The catch below
                // then keeps the unlocalized name.
                if (localized && nRet > 0) sFile = helpFile + "_" + sLanguage.Substring(0, 3);
            }
            catch
            {
                // nothing, sFile is already correct
            }
            finally
            {
                // Runs on every path, including when the call or Substring throws, so the
                // unmanaged buffer never outlives this method.
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);
            }
			
			// For example, with LCID 1033 and localized set, the result is "<assembly
			// dir>\IXSCAN_" plus the three-letter abbreviation plus ".chm". On any failure it is
			// "<assembly dir>\IXSCAN.chm".
			return Path.Combine(sPath, sFile + ".chm");
		}

		/// <summary>
		/// Called when application is shut down. should clean up and detach
		/// from central resources.
		/// </summary>
		public abstract void ShutdownActions();
		/// <summary>
		/// Called whenever a configuration has been changed (modally!) and is successfully
		/// accepted by the user. Reloads global configuration object and triggers necessary
		/// reinitializations throughout the application.
		/// </summary>
		public abstract void ReloadConfiguration();

		#region Path information for used help files

		/// <summary>
		/// The rights are initialized in the constructor from the "UserRights" subnode of the
		/// machine configuration. The same instance is handed to the Manipulator.
		/// </summary>
		public virtual UserRights Rights
		{
			get 
			{
				return m_rights;
			}
		}

		/// <summary>
		/// Constructs path to internal help file from executing assembly
		/// </summary>
		public virtual string HelpFilePath 
		{
			get
			{
				// The name gets a language suffix from the current UI culture. This is evaluated
				// on every access, so a culture change on the calling thread alters the result.
				return GetHelpPath("IXSCAN", true);
			}
		}

		/// <summary>
		/// Constructs path to customer help file from executing assembly
		/// </summary>
		public virtual string CustomerHelpFilePath 
		{
			get
			{
				// Never localized, so the path does not depend on the UI culture.
				return GetHelpPath("COH_IXSCAN", false);
			}
		}

		#endregion
		#region Machine-wide configuration information 
		/// <summary>
		/// Machine-wide configuration; always overwrite for using the more specialized
		/// application object
		/// </summary>
		public virtual IConfigNode MachineMachineConfig
		{
			get
			{
                return m_machineMachineConfig;
			}
		}
		/// <summary>
		/// Machine configuration; always overwrite for using the more specialized
		/// application object
		/// </summary>
		public virtual IConfigNode MachineConfig
		{
			get
			{
				return m_machineConfig;
			}
		}
		/// <summary>
		/// User-wide configuration; always overwrite for using the more specialized
		/// application object
		/// </summary>
		public virtual IConfigNode UserConfig
		{
			get
			{
				return m_userConfig;
			}
		}

		#endregion
		#region Settings structures

		/// <summary>
		/// Read-only access to static group settings; contained in application global
		/// information
		/// </summary>
		public virtual GroupSettings StaticGroups
		{
			get 
			{
				return m_groupSettings;
			}
		}

		/// <summary>
		/// Read-only access to static scan batch settings; contained in application global
		/// information
		/// </summary>
		public virtual ScanBatchSettings StaticBatches
		{
			get 
			{
				return m_batchSettings;
			}
		}

		/// <summary>
		/// Read-only access to static scan folder settings; contained in application global
		/// information
		/// </summary>
		public virtual ScanFolderSettings StaticFolders
		{
			get 
			{
				return m_folderSettings;
			}
		}
		/// <summary>
		/// Read-only access to static general settings; contained in application global
		/// information
		/// </summary>
		public virtual GeneralSettings GeneralSettings
		{
			get 
			{
				return m_generalSettings;
			}
		}

		/// <summary>
		/// Read-only access to static index settings; contained in application global
		/// information
		/// </summary>
		public virtual IndexSettings IndexSettings
		{
			get 
			{
				return m_indexSettings;
			}
		}

		/// <summary>
		/// Gives access to the ConfigurationManipulator
		/// </summary>
		public virtual ConfigurationManipulator Manipulator
		{
			get
			{
				return m_manipulator;
			}
		}

		/// <summary>
		/// read-only access to scanning settings
		/// </summary>
		public virtual ScanningSettings ScanningSettings
		{
			get 
			{
				return m_scanningSettings;
			}
		}

        /// <summary>
        /// Read-only access to release settings
        /// </summary>
        public virtual ReleaseSettings ReleaseSettings 
        {
            get
            {
                return m_releaseSettings;
            }
        }

		/// <summary>
		/// Read-only access to print configuration settings
		/// </summary>
		public virtual PrintConfigSettings PrintConfigurationSettings 
		{
			get
			{
				return m_printConfigSettings;
			}
		}

        /// <summary>
        /// Access to the cache storage
        /// </summary>
        public abstract IPersistentStock PersistentStock { get; }
        /// <summary>
        /// Gives access to the processing core
        /// </summary>
        public abstract ProcessingCore ProcessingCore { get; }

		/// <summary>
		/// available user rights
		/// </summary>
		private UserRights m_rights;

		/// <summary>
		/// points to the persistent machine-wide configuration node
		/// </summary>
        private IConfigNode m_machineMachineConfig;
		/// <summary>
		/// points to the protected local machine configuration node
		/// </summary>
        private IConfigNode m_machineConfig;
		/// <summary>
		/// points to the user configuration node
		/// </summary>
		private IConfigNode m_userConfig;

		/// <summary>
		/// points to the global settings for predefined scan groups
		/// </summary>
		private GroupSettings m_groupSettings;
		/// <summary>
		/// points to the global settings for predefined scan batches 
		/// </summary>
		private ScanBatchSettings m_batchSettings;
		/// <summary>
		/// points to the global settings for predefined scan folders
		/// </summary>
		private ScanFolderSettings m_folderSettings;
		/// <summary>
		/// points to the global general settings
		/// </summary>
		private GeneralSettings m_generalSettings;
		/// <summary>
		/// points to the global index settings
		/// </summary>
		private IndexSettings m_indexSettings;
		/// <summary>
		/// points to the configuration manipulation object
		/// </summary>
		private ConfigurationManipulator m_manipulator;
		/// <summary>
		/// points to the global scanning settings
		/// </summary>
		private ScanningSettings m_scanningSettings;
		/// <summary>
        /// points to the global release settings
        /// </summary>
        private ReleaseSettings m_releaseSettings;
		/// <summary>
		/// points to the global print configuration settings
		/// </summary>
		private PrintConfigSettings m_printConfigSettings;

		#endregion

		/// <summary>
		/// The value is set only in the constructor, so it does not change if the registry mode is
		/// changed later.
		/// </summary>
		public virtual int ConfigMode
		{
			get 
			{
				return m_nConfigMode;
			}
		}
    }
}
