using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.DocumentModel;
using Xunit;

namespace Nordaza.Scan.Tests
{
	/// <summary>
	/// The program joined as Program.Main joins it (ScanGlobals, StateManager, the browse screen
	/// pushed through PushState), on a configuration of its own: the registry keys it uses are
	/// saved, set up and put back afterwards; feeder, archive and batch cache are temp folders.
	/// </summary>
	public sealed class AppFixture : IDisposable
	{
		public const string Key = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0";
		public const string SharedKey = Key + @"\Scan\HKLM";

		public readonly string Temp = Path.Combine(Path.GetTempPath(), "AppTests" + Guid.NewGuid().ToString("N"));
		public readonly string Feeder;
		public readonly string Archive;
		public readonly string Cache;
		public readonly IConfigNode Config = new RegistryConfigNode(RegistryRoot.CurrentUser, Key + @"\Scan\HKLM");
		public ScanGlobals Globals;
		public StateManager Manager;

		/// <summary>
		/// Type names of the dialogs answered (with their captions).
		/// </summary>
		public readonly List<string> Answered = new List<string>();

		private readonly List<System.Windows.Forms.Timer> m_timers = new List<System.Windows.Forms.Timer>();
		private readonly List<string> m_unexpected = new List<string>();
		private Form[] m_modal = new Form[0];
		private readonly Snapshot m_user;
		private readonly Snapshot m_shared;

		public AppFixture()
		{
			m_user = Snapshot.Take(Registry.CurrentUser, Key);
			m_shared = Snapshot.Take(Registry.LocalMachine, SharedKey);
			Registry.CurrentUser.DeleteSubKeyTree(Key, false);
			Registry.LocalMachine.DeleteSubKeyTree(SharedKey, false);

			Feeder = Directory.CreateDirectory(Path.Combine(Temp, "feeder")).FullName;
			Archive = Path.Combine(Temp, "archive");
			Cache = Path.Combine(Temp, "cache");
			FileConfigNode defaults = new FileConfigNode();
			using (Stream s = typeof(ScanGlobals).Assembly.GetManifestResourceStream("Nordaza.Scan.App.DefaultConfiguration.xml"))
			{
				defaults.Load(s);
			}
			ConfigNodeOperations.Copy(Config, defaults);
			Subprofile("Input", "scanner").SetString("FeederFolder", Feeder);
			Subprofile("Archiving", "archive").SetString("Root", Archive);

			// A dialog no test answers would wait forever: closed when still open 5 s later.
			System.Windows.Forms.Timer watchdog = new System.Windows.Forms.Timer();
			watchdog.Interval = 5000;
			watchdog.Tick += delegate
			{
				Form[] modal = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToArray();
				foreach (Form form in modal.Intersect(m_modal))
				{
					m_unexpected.Add(form.GetType().Name + ": " + form.Text);
					form.DialogResult = DialogResult.Cancel;
				}
				m_modal = modal;
			};
			m_timers.Add(watchdog);
			watchdog.Start();

			PersistentStock.Singleton.CacheFolder = Cache;
			using (new StockWriteLock(Stock))
			{
				foreach (IDocument doc in Stock.Stock.Documents.ToArray())
				{
					Stock.Stock.DocumentRemove(doc);
				}
			}
		}

		public void Dispose()
		{
			foreach (System.Windows.Forms.Timer timer in m_timers)
			{
				timer.Dispose();
			}
			if (Manager != null)
			{
				Manager.Dispose();
			}
			// Flags a test may leave behind (all static).
			KeyboardCustomizer.SetEnabled(true);
			Stock.UndoManager.MultiTransactionOpen = false;
			Stock.UndoEnabled = true;
			Stock.StockChangeNotificationOnAddInterval = 0;
			FieldInfo marker = typeof(MarkerSelectionForm).GetField("MARKER_DEFAULT", BindingFlags.NonPublic | BindingFlags.Static);
			typeof(MarkerSelectionForm).GetField("s_markerType", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, marker.GetValue(null));
			foreach (string flag in new[] { "isBackGroundScanning", "isArchiving", "isArchivingStarted" })
			{
				typeof(StateBrowseDocuments).GetField(flag, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			}
			Snapshot.Restore(m_user, Registry.CurrentUser, Key);
			Snapshot.Restore(m_shared, Registry.LocalMachine, SharedKey);
			Directory.Delete(Temp, true);
			Assert.Empty(m_unexpected);
		}

		public static PersistentStock Stock
		{
			get { return PersistentStock.Singleton; }
		}

		public IConfigNode Subprofile(string kind, string name)
		{
			return Config.GetSubNode("Configuration").GetSubNode("Subprofiles").GetSubNode(kind).GetSubNode(name);
		}

		#region The program

		/// <summary>
		/// Starts the program as Program.Main does and shows its window.
		/// </summary>
		public StateBrowseDocuments Start()
		{
			Globals = new ScanGlobals();
			Manager = new StateManager(Globals);
			Manager.PushState(typeof(StateBrowseDocuments), Globals, Manager);
			Manager.Show();
			Pump();
			return Browse;
		}

		/// <summary>
		/// Closes the window without the exit path and starts the program again.
		/// </summary>
		public StateBrowseDocuments Restart()
		{
			Manager.Dispose();
			return Start();
		}

		public StateBrowseDocuments Browse
		{
			get { return (StateBrowseDocuments)Manager.TopState; }
		}

		/// <summary>
		/// Clicks the menu item or toolbar button of the browse screen named by its field.
		/// </summary>
		public void Click(string field)
		{
			Field<ToolStripItem>(Browse, field).PerformClick();
		}

		/// <summary>
		/// The item of the menu (a browse screen field) whose text is the given one.
		/// </summary>
		public ToolStripMenuItem MenuItem(string menu, string text)
		{
			return Field<ToolStripMenuItem>(Browse, menu).DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
		}

		public string Status(string field)
		{
			return Field<ToolStripStatusLabel>(Manager, field).Text;
		}

		/// <summary>
		/// A private field of the object (designer fields are private).
		/// </summary>
		public static T Field<T>(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if (field != null)
				{
					return (T)field.GetValue(o);
				}
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		public static object Call(object o, string method, params object[] args)
		{
			return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
		}

		#endregion

		#region Waiting and dialogs

		/// <summary>
		/// Handles the window messages (inputs report through them) until done, at most 30 s.
		/// </summary>
		public static void PumpUntil(Func<bool> done, string what)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 30000, "Timed out waiting for " + what);
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static void Pump()
		{
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
		}

		/// <summary>
		/// Answers the next shown form of the type (its type name) from a timer on this thread:
		/// act gets the form, e.g. Press("m_buttonOK").
		/// </summary>
		public void Answer(string typeName, Action<Form> act)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
				if (form != null)
				{
					timer.Stop();
					Answered.Add(typeName + ": " + form.Text);
					act(form);
				}
			};
			m_timers.Add(timer);
			timer.Start();
		}

		public static Action<Form> Press(string button)
		{
			return form => Field<Button>(form, button).PerformClick();
		}

		/// <summary>
		/// Types the path into the file dialog (Mono's) and presses its Open or Save button; opens
		/// the path's folder first, as Mono starts in the folder last used, which may be gone.
		/// </summary>
		public static Action<Form> ChooseFile(string path)
		{
			return form =>
			{
				object dialog = Field<object>(form, "owner");
				string folder = Path.GetDirectoryName(path.Split('"').First(p => p.Trim().Length > 0));
				object view = Field<object>(dialog, "mwfFileView");
				view.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) }).Invoke(view, new object[] { null, folder });
				Field<ComboBox>(dialog, "fileNameComboBox").Text = path;
				Field<Button>(dialog, "openSaveButton").PerformClick();
			};
		}

		public static Action<Form> Close(DialogResult result)
		{
			return form => form.DialogResult = result;
		}

		#endregion

		#region Batch and feeder

		/// <summary>
		/// A white sheet with a black bar (none when blank); the width tells pages apart.
		/// </summary>
		public static Bitmap Sheet(int width, bool blank = false)
		{
			Bitmap bitmap = new Bitmap(width, 40);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				if (!blank)
				{
					g.FillRectangle(Brushes.Black, 0, 0, width / 2, 20);
				}
			}
			return bitmap;
		}

		/// <summary>
		/// Puts sheets of the widths in the feeder (a negative width: a blank sheet).
		/// </summary>
		public void Feed(params int[] widths)
		{
			foreach (string file in Directory.GetFiles(Feeder))
			{
				File.Delete(file);
			}
			for (int i = 0; i < widths.Length; i++)
			{
				using (Bitmap sheet = Sheet(Math.Abs(widths[i]), widths[i] < 0))
				{
					sheet.Save(Path.Combine(Feeder, "sheet" + i + ".png"), ImageFormat.Png);
				}
			}
		}

		/// <summary>
		/// A document at the end of the batch with pages of the widths.
		/// </summary>
		public static IDocument AddDocument(params int[] widths)
		{
			using (new StockWriteLock(Stock))
			{
				IDocument doc = Stock.Stock.DocumentCreateAndAppend();
				foreach (int width in widths)
				{
					IPage page = doc.PageCreateAndAppend();
					page.Image = (IAttrImage)Stock.CreateObject(typeof(AttrImage));
					using (Bitmap sheet = Sheet(width))
					{
						page.Image.Data = new Nordaza.XImaging.XImage(sheet);
					}
				}
				return doc;
			}
		}

		public static IDocument Doc(int index)
		{
			using (new StockReadLock(Stock))
			{
				return Stock.Stock.DocumentAt(index);
			}
		}

		public static int[] Widths(IDocument doc)
		{
			using (new StockReadLock(Stock))
			{
				return doc.Pages.Select(p => p.Image.Data.Width).ToArray();
			}
		}

		/// <summary>
		/// A selection of the pages of the document, focus on the first.
		/// </summary>
		public static DocumentSelection Selection(IDocument doc, params int[] pages)
		{
			DocumentSelection selection = new DocumentSelection(Stock);
			selection.AddDocument(doc);
			foreach (int i in pages)
			{
				selection.GetPageSelection(doc).AddPage(doc.PageAt(i));
			}
			selection.SetFocus(doc, doc.PageAt(pages[0]));
			return selection;
		}

		/// <summary>
		/// Selects the pages of the document (as a click in the tree does), focus on the first.
		/// </summary>
		public void Select(IDocument doc, params int[] pages)
		{
			Browse.Selection.CopyFrom(Selection(doc, pages));
			Pump();
		}

		/// <summary>
		/// The widths of the selected pages, document by document.
		/// </summary>
		public int[] SelectedWidths()
		{
			IDocumentSelection selection = Browse.Selection;
			using (new StockReadLock(Stock))
			{
				return selection.Cast<IDocument>().SelectMany(d => selection.GetPageSelection(d).Cast<IPage>()).Select(p => p.Image.Data.Width).ToArray();
			}
		}

		#endregion

		#region Registry

		/// <summary>
		/// A registry key with its values and sub-keys, to be put back as it was.
		/// </summary>
		private sealed class Snapshot
		{
			private readonly Dictionary<string, Tuple<object, RegistryValueKind>> m_values = new Dictionary<string, Tuple<object, RegistryValueKind>>();
			private readonly Dictionary<string, Snapshot> m_keys = new Dictionary<string, Snapshot>();

			public static Snapshot Take(RegistryKey root, string path)
			{
				using (RegistryKey key = root.OpenSubKey(path))
				{
					return key == null ? null : Take(key);
				}
			}

			private static Snapshot Take(RegistryKey key)
			{
				Snapshot s = new Snapshot();
				foreach (string name in key.GetValueNames())
				{
					s.m_values[name] = Tuple.Create(key.GetValue(name), key.GetValueKind(name));
				}
				foreach (string name in key.GetSubKeyNames())
				{
					using (RegistryKey sub = key.OpenSubKey(name))
					{
						s.m_keys[name] = Take(sub);
					}
				}
				return s;
			}

			public static void Restore(Snapshot snapshot, RegistryKey root, string path)
			{
				root.DeleteSubKeyTree(path, false);
				if (snapshot != null)
				{
					using (RegistryKey key = root.CreateSubKey(path))
					{
						snapshot.Put(key);
					}
				}
			}

			private void Put(RegistryKey key)
			{
				foreach (KeyValuePair<string, Tuple<object, RegistryValueKind>> value in m_values)
				{
					key.SetValue(value.Key, value.Value.Item1, value.Value.Item2);
				}
				foreach (KeyValuePair<string, Snapshot> sub in m_keys)
				{
					using (RegistryKey subKey = key.CreateSubKey(sub.Key))
					{
						sub.Value.Put(subKey);
					}
				}
			}
		}

		#endregion
	}
}
