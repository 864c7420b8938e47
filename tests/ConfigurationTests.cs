/*
 * Drives ConfigurationManipulator and the export and import dialogs over registry, memory and file
 * nodes. Export writes a versioned file and refuses to overwrite by default. Import either
 * replaces or merges, and a failed import leaves the user's tree untouched. The dialogs filter the
 * tree by ticked profile. Each instance owns a registry key and a temp folder, created in the
 * constructor and removed in Dispose. FillSample builds a tree in which processing and storage
 * sub-profiles are shared by both profiles, and Dump turns a tree into one canonical string, so
 * whole trees can be compared with a single equality.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.Security;
using Xunit;

namespace Nordaza.Scan.Tests
{
	/// <summary>
	/// Export, import, sharing and filtering of the configuration through ConfigurationManipulator
	/// (without GUI) and the export/import dialogs; node names are lower case since the registry
	/// under Mono returns key names so.
	/// </summary>
	public class ConfigurationTests : IDisposable
	{
		private readonly string m_testKey = @"Software\NordazaScanTests\" + Guid.NewGuid().ToString("N");
		private readonly string m_folder = Path.Combine(Path.GetTempPath(), "NordazaScanTests" + Guid.NewGuid().ToString("N"));

		public ConfigurationTests()
		{
			Directory.CreateDirectory(m_folder);
		}

		public void Dispose()
		{
			Registry.CurrentUser.DeleteSubKeyTree(m_testKey, false);
			// Passing true deletes the folder recursively, taking the exported files with it.
			Directory.Delete(m_folder, true);
		}

		/// <summary>
		/// Stands in for a user with administrator rights.
		/// </summary>
		private class Administrator : IUserRights
		{
			/// <summary>
			/// This always grants rights, so the manipulator's rights check never blocks or prompts
			/// during a test.
			/// </summary>
			public bool IsUserAdministrator(bool show) { return true; }
		}

		/// <summary>
		/// The manipulator as the program uses it, without its success message box.
		/// </summary>
		private class QuietManipulator : ConfigurationManipulator
		{
			public QuietManipulator(IConfigNode shared, IConfigNode user)
				: base(shared, user, false, new Administrator(), 1) { ShowGUI = false; }

			/// <summary>
			/// Left empty, so a successful share shows nothing.
			/// </summary>
			protected override void SharingSuccessful() { }
		}

		/// <summary>
		/// Profiles a and b with their sub-profiles and layouts, global settings and a time stamp.
		/// </summary>
		private static void FillSample(IConfigNode root)
		{
			root.SetLong("TimeStamp", 100);
			IConfigNode configuration = root.GetSubNode("configuration");
			foreach (string p in new[] { "a", "b" })
			{
				IConfigNode profile = configuration.GetSubNode("profiles").GetSubNode(p);
				profile.SetString("Description", "Profile " + p);
				// Contents joins four sub-profile names with '|' in the order input, processing,
				// storage, archiving; for p = "a" it is "ina|proc|store|archa", so proc and store
				// belong to both profiles.
				profile.SetString("Contents", "in" + p + "|proc|store|arch" + p);
				configuration.GetSubNode("subprofiles").GetSubNode("Input").GetSubNode("in" + p).SetString("Scanner", "S" + p);
				configuration.GetSubNode("subprofiles").GetSubNode("Archiving").GetSubNode("arch" + p).SetString("Root", "/r/" + p);
				// There is one layout per profile name, so a filter can keep only the layouts of
				// ticked profiles.
				root.GetSubNode("viewlayouts").GetSubNode(p).SetLong("Width", 10);
			}
			configuration.GetSubNode("subprofiles").GetSubNode("Processing").GetSubNode("proc").SetBool("On", true);
			configuration.GetSubNode("subprofiles").GetSubNode("Storage").GetSubNode("store").SetBool("On", true);
			// CurrentProfile points at a, which the export filter later keeps.
			root.GetSubNode("ConfigurationSetting").SetString("CurrentProfile", "a");
			root.GetSubNode("globalscripts").SetString("Script", "A");
		}

		/// <summary>
		/// The whole tree as text, names sorted.
		/// </summary>
		private static string Dump(IConfigNode node)
		{
			StringBuilder text = new StringBuilder();
			// Names are sorted ignoring case, because the registry may return key names in a
			// different case.
			foreach (string name in node.GetValueNames().OrderBy(n => n, StringComparer.OrdinalIgnoreCase))
				text.Append(name).Append('=').Append(node.GetValue(name)).Append(';');
			foreach (string name in node.GetSubNodeNames().OrderBy(n => n, StringComparer.OrdinalIgnoreCase))
				text.Append(name.ToLowerInvariant()).Append('{').Append(Dump(node.GetSubNode(name))).Append('}');
			return text.ToString();
		}

		private IConfigNode RegistryNode(string name)
		{
			// Each name becomes a sibling key under the per-test key, so Dispose removes all of
			// them at once.
			return new RegistryConfigNode(RegistryRoot.CurrentUser, m_testKey + @"\" + name);
		}

		[Fact]
		public void ExportedFileReplacesAnotherConfigurationOnImport()
		{
			IConfigNode user = RegistryNode("user");
			FillSample(user);
			string file = Path.Combine(m_folder, "config.xml");
			// Export only reads the user node, so an empty memory node stands in for the shared
			// one.
			ConfigurationManipulator exporter = new QuietManipulator(new MemoryConfigNode(), user);
			exporter.OutputPath = file;

			Assert.True(exporter.ExportConfiguration());
			XmlDocument xml = new XmlDocument();
			xml.Load(file);
			// The file's Version attribute must equal the version of the assembly that holds
			// ConfigurationManipulator.
			Assert.Equal(typeof(ConfigurationManipulator).Assembly.GetName().Version.ToString(), xml.DocumentElement.GetAttribute("Version"));

			// an existing file is kept unless OverWrite is set
			Assert.False(exporter.ExportConfiguration());
			// A second export to the same path fails and sets Message instead of writing.
			Assert.Equal("File name already exists", exporter.Message);
			exporter.OverWrite = true;
			Assert.True(exporter.ExportConfiguration());
			// A successful export leaves Message empty.
			Assert.Equal(string.Empty, exporter.Message);

			IConfigNode other = RegistryNode("other");
			// The target holds a profile "old" that the file lacks; a replace import must drop it.
			other.GetSubNode("configuration").GetSubNode("profiles").GetSubNode("old").SetString("Contents", "x|x|x|x");
			ConfigurationManipulator importer = new QuietManipulator(new MemoryConfigNode(), other);
			importer.InputPath = file;
			importer.Replace = true;

			Assert.True(importer.ImportConfiguration());
			// After replacing, the target must equal the exported source exactly, with "old" gone.
			Assert.Equal(Dump(user), Dump(other));
		}

		[Fact]
		public void MergeImportReplacesSameNamedLayoutAndNumbersScriptReferencesOn()
		{
			MemoryConfigNode user = new MemoryConfigNode();
			user.GetSubNode("configuration").GetSubNode("profiles").GetSubNode("mine").SetString("Contents", "x|x|x|x");
			// A layout with the same name as one in the file but different content shows whether
			// layouts merge or replace.
			user.GetSubNode("viewlayouts").GetSubNode("a").SetLong("Old", 1);
			user.GetSubNode("globalscripts").SetString("Script", "A");
			user.GetSubNode("globalscripts").SetString("References0", "lib0");
			FileConfigNode file = new FileConfigNode();
			file.GetSubNode("configuration").GetSubNode("profiles").GetSubNode("a").SetString("Contents", "x|x|x|x");
			file.GetSubNode("viewlayouts").GetSubNode("a").SetLong("New", 1);
			file.GetSubNode("globalscripts").SetString("Script", "B");
			file.GetSubNode("globalscripts").SetString("Lib", "lib1");
			string path = Path.Combine(m_folder, "merge.xml");
			file.Save(path);
			ConfigurationManipulator importer = new QuietManipulator(new MemoryConfigNode(), user);
			importer.InputPath = path;
			// Setting Replace to false selects merging.
			importer.Replace = false;

			Assert.True(importer.ImportConfiguration());

			// Profiles from both sides survive the merge.
			Assert.Equal(new[] { "a", "mine" }, user.GetSubNode("configuration").GetSubNode("profiles").GetSubNodeNames().OrderBy(n => n));
			// Layout a from the file replaces the user's layout whole; the old value Old is gone,
			// not merged.
			Assert.Equal("New=1;", Dump(user.GetSubNode("viewlayouts").GetSubNode("a")));
			IConfigNode scripts = user.GetSubNode("globalscripts");
			// The global script texts are joined: the user's first, then the file's, separated by
			// a newline.
			Assert.Equal("A" + Environment.NewLine + "B", scripts.GetString("Script"));
			// References0 and Lib are there, so the previous References0 comes back as References2
			Assert.Equal("lib1", scripts.GetString("Lib"));
			Assert.Equal("lib0", scripts.GetString("References2"));

			// a file without layouts merges and leaves the user's layouts
			FileConfigNode noLayouts = new FileConfigNode();
			noLayouts.GetSubNode("configuration").GetSubNode("profiles").GetSubNode("new").SetString("Contents", "x|x|x|x");
			noLayouts.Save(path);
			// The same InputPath is read again, now holding the overwritten file.
			Assert.True(importer.ImportConfiguration());
			Assert.Contains("new", user.GetSubNode("configuration").GetSubNode("profiles").GetSubNodeNames());
			// The user's layouts from the first import are untouched because the file has none.
			Assert.Equal("New=1;", Dump(user.GetSubNode("viewlayouts").GetSubNode("a")));
		}

		[Fact]
		public void FailedImportsSetMessageAndLeaveTheUserConfiguration()
		{
			MemoryConfigNode user = new MemoryConfigNode();
			FillSample(user);
			// This snapshot is compared after all three failed attempts.
			string before = Dump(user);
			ConfigurationManipulator importer = new QuietManipulator(new MemoryConfigNode(), user);

			importer.InputPath = string.Empty;
			Assert.False(importer.ImportConfiguration());
			// An empty path fails before any file access, with this exact message.
			Assert.Equal("Invalid intput file name.", importer.Message);

			string broken = Path.Combine(m_folder, "broken.xml");
			// Truncated XML cannot load; only a non-empty message is checked, because the text
			// comes from the XML parser.
			File.WriteAllText(broken, "<Config><Node Name=\"x\">");
			importer.InputPath = broken;
			// Message is reset before each attempt, so the check afterwards sees only this
			// attempt's message.
			importer.Message = string.Empty;
			Assert.False(importer.ImportConfiguration());
			Assert.NotEqual(string.Empty, importer.Message);

			// a merge that fails half-way (a global script that is no text) is rolled back and fails
			FileConfigNode numberScript = new FileConfigNode();
			numberScript.GetSubNode("configuration").GetSubNode("profiles").GetSubNode("new").SetString("Contents", "x|x|x|x");
			// Script is stored as a long, which the merge cannot join as text.
			numberScript.GetSubNode("globalscripts").SetLong("Script", 1);
			string path = Path.Combine(m_folder, "numberscript.xml");
			numberScript.Save(path);
			importer.InputPath = path;
			importer.Replace = false;
			importer.Message = string.Empty;
			Assert.False(importer.ImportConfiguration());
			Assert.NotEqual(string.Empty, importer.Message);

			// None of the three failures changed the user's tree.
			Assert.Equal(before, Dump(user));
		}

		[Fact]
		public void OnlyANewerSharedConfigurationReplacesTheUsersCopy()
		{
			IConfigNode shared = RegistryNode("shared");
			IConfigNode user = RegistryNode("user");
			FillSample(user);
			new QuietManipulator(shared, user).MakeConfigurationShared();

			// same stamp: the user's later change stays (a newer one replaces it: AppTests job 16)
			user.GetSubNode("configuration").GetSubNode("profiles").GetSubNode("later").SetString("Contents", "x|x|x|x");
			// Equal time stamps mean the shared copy is not newer, so the profile added above must
			// survive the check.
			new ConfigurationManipulator(shared, user, false, null, 1).ExistNewerSharedConfiguration();
			Assert.Contains("later", user.GetSubNode("configuration").GetSubNode("profiles").GetSubNodeNames());
		}

		[Fact]
		public void ExportDialogKeepsTickedProfilesWithTheirSubprofilesAndLayouts()
		{
			FileConfigNode root = new FileConfigNode();
			FillSample(root);
			using (ExportConfigForm form = new ExportConfigForm(root))
			{
				// The dialog has exactly one checked list, with one item per profile, shown by its
				// Description.
				CheckedListBox list = form.Controls.OfType<CheckedListBox>().Single();
				Assert.Equal(new[] { "Profile a", "Profile b" }, list.Items.Cast<object>().Select(i => i.ToString()));
				// Index 1 is profile b, which is unticked here.
				list.SetItemChecked(1, false);

				FileConfigNode filtered = form.FilterConfig();

				IConfigNode subprofiles = filtered.GetSubNode("configuration").GetSubNode("subprofiles");
				Assert.Equal(new[] { "a" }, filtered.GetSubNode("configuration").GetSubNode("profiles").GetSubNodeNames());
				// Only the input and archiving sub-profiles named in a's Contents remain; shared
				// ones like proc stay because a uses them.
				Assert.Equal(new[] { "ina" }, subprofiles.GetSubNode("Input").GetSubNodeNames());
				Assert.Equal(new[] { "archa" }, subprofiles.GetSubNode("Archiving").GetSubNodeNames());
				Assert.Equal(new[] { "proc" }, subprofiles.GetSubNode("Processing").GetSubNodeNames());
				Assert.Equal(new[] { "a" }, filtered.GetSubNode("viewlayouts").GetSubNodeNames());
				Assert.Equal("a", filtered.GetSubNode("ConfigurationSetting").GetString("CurrentProfile"));
				// Export keeps the global settings and the root time stamp.
				Assert.Equal(100L, filtered.GetValue("TimeStamp"));
			}

			FileConfigNode none = new FileConfigNode();
			FillSample(none);
			using (ExportConfigForm form = new ExportConfigForm(none))
			{
				CheckedListBox list = form.Controls.OfType<CheckedListBox>().Single();
				list.SetItemChecked(0, false);
				list.SetItemChecked(1, false);
				// With no profile ticked, the viewlayouts node is dropped entirely rather than
				// left empty.
				Assert.DoesNotContain("viewlayouts", form.FilterConfig().GetSubNodeNames());
			}
		}

		[Fact]
		public void ImportDialogMergeDropsGlobalSettingsButKeepsTheFilesSubprofiles()
		{
			FileConfigNode root = new FileConfigNode();
			FillSample(root);
			using (ImportConfigForm form = new ImportConfigForm(root))
			{
				// Replace is the dialog's default mode.
				Assert.True(form.IsReplaceMode());
				form.Controls.OfType<CheckedListBox>().Single().SetItemChecked(1, false);
				// The group box holds two radio buttons; checking the unchecked one switches to
				// merge.
				form.Controls.OfType<GroupBox>().Single().Controls.OfType<RadioButton>().Single(r => !r.Checked).Checked = true;
				Assert.False(form.IsReplaceMode());

				FileConfigNode filtered = form.FilterConfig();

				Assert.Equal(new[] { "a" }, filtered.GetSubNode("configuration").GetSubNode("profiles").GetSubNodeNames());
				// Unlike the export filter, a merge keeps both input sub-profiles from the file.
				Assert.Equal(2, filtered.GetSubNode("configuration").GetSubNode("subprofiles").GetSubNode("Input").GetSubNodeNames().Length);
				Assert.DoesNotContain("ConfigurationSetting", filtered.GetSubNodeNames());
				// Merge drops ConfigurationSetting and the root TimeStamp, so they cannot override
				// the user's own.
				Assert.Null(filtered.GetValue("TimeStamp"));
			}
		}
	}
}
