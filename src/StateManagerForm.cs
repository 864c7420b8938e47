using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The main window: hosts the state stack, the status bar, the global menu commands and the
	/// profile button of the application toolbar.
	/// </summary>
	public class StateManager : Form, IStateManager
	{
		#region Fields

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.StatusStrip m_statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel m_statusText;
		private System.Windows.Forms.ToolStripStatusLabel m_statusUser;
		private System.Windows.Forms.ToolStripStatusLabel m_statusScanned;
		private System.Windows.Forms.ToolStripStatusLabel m_statusArchived;
		private System.Windows.Forms.ToolStripStatusLabel m_statusDocs;
		private System.Windows.Forms.ToolStripStatusLabel m_statusPages;
		private System.Windows.Forms.ToolStripStatusLabel m_statusPageId;
		private System.Windows.Forms.ToolStripStatusLabel m_statusSelected;
		private System.Windows.Forms.ToolStripStatusLabel m_statusTotalPages;
		private System.Windows.Forms.ToolStripMenuItem m_menuConfiguration;
		private System.Windows.Forms.ToolStripMenuItem m_menuConfigurationShare;
		private System.Windows.Forms.ToolStripMenuItem m_menuConfigurationExport;
		private System.Windows.Forms.ToolStripMenuItem m_menuConfigurationImport;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelp;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelpHelp;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelpCustomerHelp;

		/// <summary>
		/// The application globals.
		/// </summary>
		private AppGlobals m_globals;

		/// <summary>
		/// The state stack; the top state is shown.
		/// </summary>
		private Stack<StateGUI> m_states = new Stack<StateGUI>();

		/// <summary>
		/// The menu of the state that took the global menu commands.
		/// </summary>
		private MenuStrip m_menuStrip;

		/// <summary>
		/// The drop-down of the profile button.
		/// </summary>
		private ListBoxForm m_profileList;

		/// <summary>
		/// Set once ExitApplication has done its work, so that closing goes through.
		/// </summary>
		private bool m_exiting;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor; the states are pushed by the caller.
		/// </summary>
		public StateManager(AppGlobals globals)
		{
			m_globals = globals;
			InitializeComponent();
		}

		#endregion

		#region State stack

		/// <summary>
		/// The state on top of the stack; null when the stack is empty.
		/// </summary>
		public StateGUI TopState
		{
			get { return m_states.Count > 0 ? m_states.Peek() : null; }
		}

		/// <summary>
		/// Creates the state from the arguments, suspends and hides the previous top and shows
		/// the new one.
		/// </summary>
		public void PushState(Type newState, params object[] constructorParams)
		{
			// Created before the stack changes, so its constructor still sees the previous top.
			StateGUI state = (StateGUI)Activator.CreateInstance(newState, constructorParams);
			StateGUI previous = TopState;
			if (previous != null)
			{
				previous.Suspend();
				previous.Visible = false;
			}
			ShowState(state);
		}

		/// <summary>
		/// Disposes the top state and resumes the one below; menu, keyboard and cursor are
		/// restored.
		/// </summary>
		public void PopState()
		{
			RemoveTopState();
			StateGUI top = TopState;
			if (top != null)
			{
				top.Visible = true;
				top.Resume();
			}
			VisibleMenu(true);
			EnableMenuAndKeyboard(true);
			SetWaitCursor(false);
		}

		/// <summary>
		/// Disposes the top state and puts a new one in its place.
		/// </summary>
		public void ReplaceTopState(Type newState, params object[] constructorParams)
		{
			// The old state goes first: its Dispose removes the global menu commands, which the
			// new state adds again.
			RemoveTopState();
			ShowState((StateGUI)Activator.CreateInstance(newState, constructorParams));
		}

		/// <summary>
		/// Puts the state on the stack and shows it filling the window.
		/// </summary>
		private void ShowState(StateGUI state)
		{
			m_states.Push(state);
			state.Dock = DockStyle.Fill;
			Controls.Add(state);
			state.BringToFront();
			state.Show();
		}

		/// <summary>
		/// Takes the top state off the stack and disposes it.
		/// </summary>
		private void RemoveTopState()
		{
			StateGUI top = m_states.Pop();
			Controls.Remove(top);
			top.Dispose();
		}

		/// <summary>
		/// Saves the top state.
		/// </summary>
		public void SaveState()
		{
			if (TopState != null)
				TopState.Save();
		}

		/// <summary>
		/// Exits when the top state allows it: saves it, runs the shutdown actions and closes.
		/// </summary>
		public void ExitApplication()
		{
			if (TopState != null && !TopState.CanExit)
				return;

			SaveState();
			m_globals.ShutdownActions();
			m_exiting = true;
			Close();
		}

		#endregion

		#region Menu and toolbar

		/// <summary>
		/// Adds the Configuration and Help menus to the state's menu and hosts it as the main menu.
		/// </summary>
		public void AddGlobalMenuCommands(MenuStrip commands)
		{
			m_menuStrip = commands;
			commands.Items.Add(m_menuConfiguration);
			commands.Items.Add(m_menuHelp);
			MainMenuStrip = commands;
		}

		/// <summary>
		/// Takes the Configuration and Help menus off the state's menu.
		/// </summary>
		public void RemoveGlobalMenuCommands()
		{
			if (m_menuStrip == null)
				return;

			m_menuStrip.Items.Remove(m_menuConfiguration);
			m_menuStrip.Items.Remove(m_menuHelp);
			m_menuStrip = null;
		}

		/// <summary>
		/// Adds the profile button to the application toolbar.
		/// </summary>
		public void AddGlobalToolbarButtons(ToolStrip strip)
		{
			IProfileInfo profile = m_globals.ProcessingCore.GetProfileInfo(m_globals.GeneralSettings.CurrentProfile);
			ToolStripSplitButtonTwoImages button = new ToolStripSplitButtonTwoImages("Profile", profile.Name, "Choose the profile", null, null);
			button.ButtonClick += new EventHandler(this.profileButton_Show);
			button.DropDownOpening += new EventHandler(this.profileButton_Show);
			strip.Items.Add(button);
		}

		/// <summary>
		/// Enables or disables the global menu commands.
		/// </summary>
		public void EnableMenu(bool enable)
		{
			m_menuConfiguration.Enabled = enable;
			m_menuHelp.Enabled = enable;
		}

		/// <summary>
		/// Enables or disables the global menu commands and the keyboard shortcuts.
		/// </summary>
		public void EnableMenuAndKeyboard(bool enable)
		{
			EnableMenu(enable);
			KeyboardCustomizer.SetEnabled(enable);
		}

		/// <summary>
		/// Shows or hides the hosted menu.
		/// </summary>
		public void VisibleMenu(bool visible)
		{
			if (m_menuStrip != null)
				m_menuStrip.Visible = visible;
		}

		/// <summary>
		/// Shows or removes the wait cursor over the window.
		/// </summary>
		public void SetWaitCursor(bool set)
		{
			UseWaitCursor = set;
		}

		/// <summary>
		/// Re-reads the configuration and builds the browse screen from it.
		/// </summary>
		private void ReloadConfiguration()
		{
			m_globals.ReloadConfiguration();
			// Deferred: the menu item that asked belongs to the browse screen being replaced.
			BeginInvoke(new MethodInvoker(ReplaceBrowseState));
		}

		/// <summary>
		/// Replaces the browse screen with a new one for the current profile.
		/// </summary>
		private void ReplaceBrowseState()
		{
			ReplaceTopState(typeof(StateBrowseDocuments), m_globals, this);
		}

		#endregion

		#region Status bar

		/// <summary>
		/// Status field: the general text (hints, running operation).
		/// </summary>
		public string StatusBarText
		{
			set { SetStatus(m_statusText, value); }
		}

		/// <summary>
		/// Status field: the user.
		/// </summary>
		public string StatusBarUser
		{
			set { SetStatus(m_statusUser, value); }
		}

		/// <summary>
		/// Status field: the pages scanned.
		/// </summary>
		public string StatusBarScanned
		{
			set { SetStatus(m_statusScanned, value); }
		}

		/// <summary>
		/// Status field: the documents archived.
		/// </summary>
		public string StatusBarArchived
		{
			set { SetStatus(m_statusArchived, value); }
		}

		/// <summary>
		/// Status field: the document position.
		/// </summary>
		public string StatusBarDocs
		{
			set { SetStatus(m_statusDocs, value); }
		}

		/// <summary>
		/// Status field: the page position.
		/// </summary>
		public string StatusBarPages
		{
			set { SetStatus(m_statusPages, value); }
		}

		/// <summary>
		/// Status field: the page id.
		/// </summary>
		public string StatusBarPageId
		{
			set { SetStatus(m_statusPageId, value); }
		}

		/// <summary>
		/// Status field: the selection.
		/// </summary>
		public string StatusBarSelected
		{
			set { SetStatus(m_statusSelected, value); }
		}

		/// <summary>
		/// Status field: the total of pages.
		/// </summary>
		public string StatusBarTotalPages
		{
			set { SetStatus(m_statusTotalPages, value); }
		}

		/// <summary>
		/// Sets a status field; callbacks of inputs and releases may come from their threads.
		/// </summary>
		private void SetStatus(ToolStripStatusLabel label, string text)
		{
			if (InvokeRequired)
				BeginInvoke(new Action<ToolStripStatusLabel, string>(SetStatus), label, text);
			else
				label.Text = text;
		}

		#endregion

		#region Event handlers

		private void StateManager_Activated(object sender, EventArgs e)
		{
			CommandsDispatcher.Instance.RaiseAppActivated();
		}

		/// <summary>
		/// Closing the window asks for the shutdown like File > Exit does; the window closes when
		/// ExitApplication has run.
		/// </summary>
		private void StateManager_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (m_exiting)
				return;

			e.Cancel = true;
			BeginInvoke(new MethodInvoker(CommandsDispatcher.Instance.RaiseAppShutdownRequested));
		}

		private void m_menuConfigurationShare_Click(object sender, EventArgs e)
		{
			using (MakeSharedForm form = new MakeSharedForm(m_globals.Rights, m_globals.Manipulator))
			{
				if (form.ShowDialog(this) == DialogResult.OK)
					ReloadConfiguration();
			}
		}

		private void m_menuConfigurationExport_Click(object sender, EventArgs e)
		{
			m_globals.Manipulator.ExportConfiguration();
		}

		private void m_menuConfigurationImport_Click(object sender, EventArgs e)
		{
			if (m_globals.Manipulator.ImportConfiguration())
				ReloadConfiguration();
		}

		private void m_menuHelpHelp_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(this, m_globals.HelpFilePath);
		}

		private void m_menuHelpCustomerHelp_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(this, m_globals.CustomerHelpFilePath);
		}

		/// <summary>
		/// Drops down the configured profiles below the profile button, the current one checked.
		/// </summary>
		private void profileButton_Show(object sender, EventArgs e)
		{
			ToolStripItem button = (ToolStripItem)sender;
			List<IProfileInfo> profiles = m_globals.ProcessingCore.GetProfiles();
			string current = m_globals.GeneralSettings.CurrentProfile;
			KeyValuePair<object, string>[] items = new KeyValuePair<object, string>[profiles.Count];
			int currentIndex = 0;
			for (int i = 0; i < profiles.Count; i++)
			{
				items[i] = new KeyValuePair<object, string>(profiles[i], profiles[i].Name);
				// The registry gives the profile names back in lower case.
				if (string.Equals(profiles[i].UID, current, StringComparison.OrdinalIgnoreCase))
					currentIndex = i;
			}

			if (m_profileList == null)
			{
				m_profileList = new ListBoxForm();
				m_profileList.VisibleChanged += new EventHandler(this.profileList_VisibleChanged);
			}
			m_profileList.Fill(items, currentIndex);
			m_profileList.Location = button.Owner.PointToScreen(new Point(button.Bounds.Left, button.Bounds.Bottom));
			// Without a window manager (Mono under Xvfb) no form is ever activated, so the list's
			// Activated handler, which checks the current profile and fits the list, is run here.
			// Mono's list, scrolled to the current item while Fill made it narrow, is scrolled back.
			typeof(Form).GetMethod("OnActivated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_profileList, new object[] { EventArgs.Empty });
			m_profileList.listBox1.TopIndex = 0;
			m_profileList.Show(this);
		}

		/// <summary>
		/// When the profile list closes with a choice of another profile, that profile becomes
		/// current and the browse screen is built for it.
		/// </summary>
		private void profileList_VisibleChanged(object sender, EventArgs e)
		{
			if (m_profileList.Visible || m_profileList.Canceled)
				return;

			IProfileInfo profile = m_profileList.SelectedObject as IProfileInfo;
			if (profile == null || string.Equals(profile.UID, m_globals.GeneralSettings.CurrentProfile, StringComparison.OrdinalIgnoreCase))
				return;

			SaveState();
			m_globals.GeneralSettings.CurrentProfile = profile.UID;
			// Deferred: the profile button belongs to the browse screen being replaced.
			BeginInvoke(new MethodInvoker(ReplaceBrowseState));
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
				if (m_profileList != null)
					m_profileList.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.m_statusStrip = new System.Windows.Forms.StatusStrip();
			this.m_statusText = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_statusUser = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_statusScanned = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_statusArchived = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_statusDocs = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_statusPages = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_statusPageId = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_statusSelected = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_statusTotalPages = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_menuConfiguration = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuConfigurationShare = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuConfigurationExport = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuConfigurationImport = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuHelpHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuHelpCustomerHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.m_statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_statusStrip
			// 
			this.m_statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.m_statusText,
			this.m_statusUser,
			this.m_statusScanned,
			this.m_statusArchived,
			this.m_statusDocs,
			this.m_statusPages,
			this.m_statusPageId,
			this.m_statusSelected,
			this.m_statusTotalPages});
			this.m_statusStrip.AutoSize = false;
			this.m_statusStrip.Name = "m_statusStrip";
			this.m_statusStrip.Size = new System.Drawing.Size(1024, 22);
			// 
			// m_statusText
			// 
			this.m_statusText.Name = "m_statusText";
			this.m_statusText.Spring = true;
			this.m_statusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_statusUser
			// 
			this.m_statusUser.Name = "m_statusUser";
			// 
			// m_statusScanned
			// 
			this.m_statusScanned.Name = "m_statusScanned";
			// 
			// m_statusArchived
			// 
			this.m_statusArchived.Name = "m_statusArchived";
			// 
			// m_statusDocs
			// 
			this.m_statusDocs.Name = "m_statusDocs";
			// 
			// m_statusPages
			// 
			this.m_statusPages.Name = "m_statusPages";
			// 
			// m_statusPageId
			// 
			this.m_statusPageId.Name = "m_statusPageId";
			// 
			// m_statusSelected
			// 
			this.m_statusSelected.Name = "m_statusSelected";
			// 
			// m_statusTotalPages
			// 
			this.m_statusTotalPages.Name = "m_statusTotalPages";
			// 
			// m_menuConfiguration
			// 
			this.m_menuConfiguration.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.m_menuConfigurationShare,
			this.m_menuConfigurationExport,
			this.m_menuConfigurationImport});
			this.m_menuConfiguration.Name = "m_menuConfiguration";
			this.m_menuConfiguration.Text = "&Configuration";
			// 
			// m_menuConfigurationShare
			// 
			this.m_menuConfigurationShare.Name = "m_menuConfigurationShare";
			this.m_menuConfigurationShare.Text = "&Share configuration...";
			this.m_menuConfigurationShare.Click += new System.EventHandler(this.m_menuConfigurationShare_Click);
			// 
			// m_menuConfigurationExport
			// 
			this.m_menuConfigurationExport.Name = "m_menuConfigurationExport";
			this.m_menuConfigurationExport.Text = "&Export configuration...";
			this.m_menuConfigurationExport.Click += new System.EventHandler(this.m_menuConfigurationExport_Click);
			// 
			// m_menuConfigurationImport
			// 
			this.m_menuConfigurationImport.Name = "m_menuConfigurationImport";
			this.m_menuConfigurationImport.Text = "&Import configuration...";
			this.m_menuConfigurationImport.Click += new System.EventHandler(this.m_menuConfigurationImport_Click);
			// 
			// m_menuHelp
			// 
			this.m_menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.m_menuHelpHelp,
			this.m_menuHelpCustomerHelp});
			this.m_menuHelp.Name = "m_menuHelp";
			this.m_menuHelp.Text = "&Help";
			// 
			// m_menuHelpHelp
			// 
			this.m_menuHelpHelp.Name = "m_menuHelpHelp";
			this.m_menuHelpHelp.Text = "&Help";
			this.m_menuHelpHelp.Click += new System.EventHandler(this.m_menuHelpHelp_Click);
			// 
			// m_menuHelpCustomerHelp
			// 
			this.m_menuHelpCustomerHelp.Name = "m_menuHelpCustomerHelp";
			this.m_menuHelpCustomerHelp.Text = "&Customer help";
			this.m_menuHelpCustomerHelp.Click += new System.EventHandler(this.m_menuHelpCustomerHelp_Click);
			// 
			// StateManager
			// 
			this.ClientSize = new System.Drawing.Size(1024, 720);
			this.Controls.Add(this.m_statusStrip);
			this.Name = "StateManager";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan;
			this.Activated += new System.EventHandler(this.StateManager_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.StateManager_FormClosing);
			this.m_statusStrip.ResumeLayout(false);
			this.m_statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
