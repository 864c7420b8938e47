/*
 * Checks the three configuration node kinds (registry, memory and file) through the shared
 * IConfigNode interface. It covers typed set and get, how values are stored as type-prefixed
 * registry values, deep copy and clear through ConfigNodeOperations, and the XML file form. Each
 * test instance writes under its own random key below TestRoot, and Dispose deletes that key, so
 * tests never see each other's data. CreateSampleTree builds the reference tree and
 * AssertSampleTree checks any node that should hold it, so the copy test and the file test share
 * one expectation.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Nordaza.Clients.ConfigManager;
using Xunit;

namespace Nordaza.Scan.Tests
{
	/// <summary>
	/// The configuration store: registry value prefixes, deep copy and clear, the XML file format.
	/// </summary>
	public class ConfigManagerTests : IDisposable
	{
		private const string TestRoot = @"Software\NordazaScanTests";
		/// <summary>
		/// xUnit creates a new instance for every test, so each test gets its own key: a GUID in
		/// "N" format, which is 32 hex digits without dashes.
		/// </summary>
		private readonly string m_testKey = TestRoot + @"\" + Guid.NewGuid().ToString("N");

		public void Dispose()
		{
			// Passing false means a missing key is not an error, because tests that never touch
			// the registry leave no key behind.
			Registry.CurrentUser.DeleteSubKeyTree(m_testKey, false);
		}

		/// <summary>
		/// A tree with values of every type and nested sub-nodes.
		/// </summary>
		private static MemoryConfigNode CreateSampleTree()
		{
			MemoryConfigNode root = new MemoryConfigNode();
			// This value lies far outside the int range, so any 32-bit narrowing in a round trip
			// would fail the check in AssertSampleTree.
			root.SetLong("TimeStamp", 638000000000000000L);
			// GetSubNode returns a node even where none exists yet, so this chain reaches
			// Configuration\Profiles\Default in one expression.
			IConfigNode profile = root.GetSubNode("Configuration").GetSubNode("Profiles").GetSubNode("Default");
			// The angle brackets, the newline and the leading spaces make the XML save escape
			// markup and keep whitespace, or the later comparison fails.
			profile.SetString("Description", "Scan <to> archive\n  second line");
			profile.SetString("Contents", "Scanner|Proc|Store|Archive");
			// A false bool is stored on purpose, so AssertSampleTree can tell a stored false apart
			// from a missing value, which reads as null.
			root.GetSubNode("UserRights").SetBool("URC_MN4_ConfigureScanner", false);
			root.GetSubNode("CustomSettings").SetBool("RemoveOutputOps", true);
			return root;
		}

		private static void AssertSampleTree(IConfigNode root)
		{
			Assert.Equal(638000000000000000L, root.GetValue("TimeStamp"));
			IConfigNode profile = root.GetSubNode("Configuration").GetSubNode("Profiles").GetSubNode("Default");
			Assert.Equal("Scan <to> archive\n  second line", profile.GetValue("Description"));
			Assert.Equal("Scanner|Proc|Store|Archive", profile.GetString("Contents"));
			Assert.Equal(false, root.GetSubNode("UserRights").GetValue("URC_MN4_ConfigureScanner"));
			Assert.True(root.GetSubNode("CustomSettings").GetBool("RemoveOutputOps"));
			// Only TimeStamp lives at the root; the other settings sit under Configuration,
			// UserRights and CustomSettings, hence one value name and three sub-nodes.
			Assert.Equal(new[] { "TimeStamp" }, root.GetValueNames());
			Assert.Equal(3, root.GetSubNodeNames().Length);
		}

		[Fact]
		public void RegistryValuesCarryTypePrefixesReadRawByTheProgram()
		{
			IConfigNode node = new RegistryConfigNode(RegistryRoot.CurrentUser, m_testKey);
			node.SetLong("TimeStamp", 42);
			node.SetString("Description", "Text");
			node.GetSubNode("CustomSettings").SetBool("RemoveOutputOps", true);

			// As MakeSharedForm and SetOutputManualOperationsOption read them.
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_testKey))
			{
				// Convert.ToInt64 accepts whichever registry value kind comes back, so only the
				// number is checked.
				Assert.Equal(42L, Convert.ToInt64(key.GetValue("L:TimeStamp")));
				Assert.Equal("Text", key.GetValue("S:Description"));
				// The type prefix is part of the stored name, so no unprefixed value may exist
				// next to it.
				Assert.Null(key.GetValue("TimeStamp"));
			}
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_testKey + @"\CustomSettings"))
			{
				// Bools are stored as the lower-case text "true", not as a number.
				Assert.Equal("true", (string)key.GetValue("B:RemoveOutputOps"));
			}
			// GetValueNames strips the prefixes and gives no fixed order, so the names are sorted
			// ordinally before comparing.
			Assert.Equal(new[] { "Description", "TimeStamp" }, Sorted(node.GetValueNames()));

			// A value set with another type replaces the old one.
			node.SetString("TimeStamp", "later");
			Assert.Equal("later", node.GetValue("TimeStamp"));
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_testKey))
			{
				// Setting a value with a new type removes the old prefixed entry, so a name never
				// exists under two prefixes at once.
				Assert.Null(key.GetValue("L:TimeStamp"));
			}
		}

		[Fact]
		public void MissingValuesAreNullAndTypedReadsThrow()
		{
			// The same contract is checked on all three kinds; the registry node points at a key
			// that is never created.
			IConfigNode[] nodes =
			{
				new RegistryConfigNode(RegistryRoot.CurrentUser, m_testKey + @"\NotCreated"),
				new MemoryConfigNode(),
				new FileConfigNode()
			};
			foreach (IConfigNode node in nodes)
			{
				Assert.Null(node.GetValue("TimeStamp"));
				// GetValue gives null for a missing value, but each typed getter throws
				// MissingValueException.
				Assert.Throws<MissingValueException>(() => node.GetLong("TimeStamp"));
				Assert.Throws<MissingValueException>(() => node.GetString("Script"));
				Assert.Throws<MissingValueException>(() => node.GetBool("LockGUI"));
				Assert.Empty(node.GetSubNodeNames());
				// Deleting a missing value with false must not throw, even where the registry key
				// itself is absent.
				node.DeleteValue("TimeStamp", false);
			}
		}

		[Fact]
		public void CopyIsDeepAndClearEmptiesTheRegistryTree()
		{
			IConfigNode registry = new RegistryConfigNode(RegistryRoot.CurrentUser, m_testKey);
			registry.SetString("Stale", "x");
			registry.GetSubNode("OldNode").SetLong("Order", 1);

			// Clear empties the node but keeps it usable as the copy destination below.
			ConfigNodeOperations.Clear(registry);
			Assert.Empty(registry.GetValueNames());
			Assert.Empty(registry.GetSubNodeNames());

			// Copy takes the destination first and the source second, as every call in this test
			// does.
			ConfigNodeOperations.Copy(registry, CreateSampleTree());
			// Key names may come back lower-cased from the registry; lookups ignore case.
			MemoryConfigNode back = new MemoryConfigNode();
			ConfigNodeOperations.Copy(back, registry);
			// A memory to registry to memory round trip must reproduce the sample tree exactly.
			AssertSampleTree(back);

			// Copy merges: what the destination holds besides stays.
			MemoryConfigNode other = new MemoryConfigNode();
			other.GetSubNode("ViewLayouts").GetSubNode("Default").SetString("Layout", "L");
			ConfigNodeOperations.Copy(back, other);
			Assert.Equal("L", back.GetSubNode("ViewLayouts").GetSubNode("Default").GetString("Layout"));
			Assert.Equal(638000000000000000L, back.GetLong("TimeStamp"));

			// This second Clear has to remove nested sub-nodes such as
			// Configuration\Profiles\Default, not only the top level.
			ConfigNodeOperations.Clear(registry);
			Assert.Empty(registry.GetValueNames());
			Assert.Empty(registry.GetSubNodeNames());
		}

		[Fact]
		public void FileRoundTripKeepsTreeTypesAndVersion()
		{
			// A random name in the temp folder keeps runs apart, and the finally block deletes the
			// file even when an assertion fails.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			try
			{
				// The version given here becomes the Version attribute of the Config root, written
				// in four-part form.
				FileConfigNode file = new FileConfigNode(new Version(6, 0, 0, 0));
				ConfigNodeOperations.Copy(file, CreateSampleTree());
				file.Save(path);
				string text = File.ReadAllText(path);
				Assert.Contains("<Config Version=\"6.0.0.0\">", text);
				// Each value element carries its name, a one-letter type code matching the
				// registry prefixes, and the value as text: longs in decimal, bools in lower case.
				Assert.Contains("<Value Name=\"TimeStamp\" Type=\"L\">638000000000000000</Value>", text);
				Assert.Contains("<Value Name=\"RemoveOutputOps\" Type=\"B\">true</Value>", text);

				FileConfigNode loaded = new FileConfigNode();
				// Load replaces the whole content; AssertSampleTree's check that the root holds
				// only TimeStamp proves this value is gone.
				loaded.SetString("Before", "dropped by Load");
				loaded.Load(path);
				AssertSampleTree(loaded);

				// As the import filter does before merging.
				loaded.DeleteValue("TimeStamp", false);
				loaded.DeleteSubNode("UserRights");
				Assert.Empty(loaded.GetValueNames());
				// Removing the only root value and one of three sub-nodes leaves two sub-nodes.
				Assert.Equal(2, loaded.GetSubNodeNames().Length);

				File.WriteAllText(path, "<?xml version=\"1.0\"?><Other/>");
				// Well-formed XML whose root is not Config is refused; ThrowsAny accepts any
				// exception type.
				Assert.ThrowsAny<Exception>(() => new FileConfigNode().Load(path));
			}
			finally
			{
				File.Delete(path);
			}
		}

		private static string[] Sorted(string[] names)
		{
			// The array is sorted in place and returned, so it can be used inline in an assertion.
			Array.Sort(names, StringComparer.Ordinal);
			return names;
		}
	}
}
