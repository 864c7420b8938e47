/*
 * Builds views from the layout resources embedded with ViewManager, shows them in a form, and
 * tests them. It checks the windows each layout gives, that the document tree and the selection
 * follow each other, where file drops land, keyboard scrolling, marker jumps, the scale-lock
 * notification, and the indexing handler's validation and global reset. The constructor sets up an
 * in-memory configuration with three index fields, an IndexingHandler bound to m_selection, and
 * three documents of 2, 1 and 3 pages. Views, KeyboardHandler and the handler all share
 * m_selection, so every test acts and checks through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Areas;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.View;
using Xunit;
using static Nordaza.Scan.Tests.AppFixture;

namespace Nordaza.Scan.Tests
{
	/// <summary>
	/// The view built by ViewManager from the shipped layouts (shown in a form under Xvfb), the
	/// keyboard navigation and zoom, and the indexing handler.
	/// </summary>
	public class ViewTests : IDisposable
	{
		private const string Tree = ViewWindowDocumentTree.Id;
		private const string Image = ViewWindowPageImage.Id;
		private const string Indexing = ViewWindowIndexing.Id;
		private const string Properties = ViewWindowProperties.Id;

		private readonly AppFixture m_app = new AppFixture();
		private readonly PersistentStock m_stock = Stock;
		private readonly DocumentSelection m_selection;
		private readonly MemoryConfigNode m_config = new MemoryConfigNode();
		private readonly IndexingHandler m_indexing;
		private readonly IDocument[] m_docs;
		private readonly Form m_form = new Form();
		/// <summary>
		/// Filled by the drop callback in Params with the target document and index of each drop.
		/// </summary>
		private readonly List<Tuple<IDocument, int>> m_dropped = new List<Tuple<IDocument, int>>();

		public ViewTests()
		{
			m_selection = new DocumentSelection(m_stock);
			// Number is required, Batch is global, and Note is neither. Order fixes their
			// sequence.
			AddField("Number", true, false, 1);
			AddField("Batch", false, true, 2);
			AddField("Note", false, false, 3);
			m_indexing = new IndexingHandler(new IndexSettings(m_config), m_selection);
			m_docs = new[] { AddDocument(10, 11), AddDocument(12), AddDocument(13, 14, 15) };
			m_form.Size = new Size(800, 600);
		}

		public void Dispose()
		{
			m_form.Dispose();
			m_indexing.Dispose();
			m_app.Dispose();
		}

		private void AddField(string name, bool required, bool global, long order)
		{
			IConfigNode field = m_config.GetSubNode("DocumentIndex").GetSubNode(name);
			field.SetBool("Required", required);
			field.SetBool("Global", global);
			field.SetLong("Order", order);
		}

		private IPage Page(int doc, int page)
		{
			return m_docs[doc].PageAt(page);
		}

		/// <summary>
		/// A view of the shipped layout, shown in the form.
		/// </summary>
		private DocumentView CreateView(string layoutName, IndexingHandler indexing)
		{
			FileConfigNode layout = new FileConfigNode();
			// The layout is read from a resource of the assembly that holds ViewManager, under the
			// DefaultLayouts prefix.
			using (Stream stream = typeof(ViewManager).Assembly.GetManifestResourceStream("Nordaza.Scan.App.DefaultLayouts." + layoutName))
			{
				layout.Load(stream);
			}
			return Show(ViewManager.Default.CreateView(Params(indexing), layout));
		}

		private ViewInitParams Params(IndexingHandler indexing)
		{
			// Only the selection, the indexing handler, an area sync, settings over m_config and
			// the drop callback are passed; the other arguments are null.
			return new ViewInitParams(m_selection, indexing, null, null, null, new RectangularAreaSync(),
				new GroupSettings(m_config), new ScanBatchSettings(m_config), new ScanFolderSettings(m_config),
				new IndexSettings(m_config), (sender, e, doc, index) => m_dropped.Add(Tuple.Create(doc, index)), null);
		}

		/// <summary>
		/// Shows the view in the form instead of (and disposing) the one shown before.
		/// </summary>
		private DocumentView Show(Control view)
		{
			// The controls are copied with ToArray first, because disposing a control removes it
			// from the collection being walked.
			foreach (Control old in m_form.Controls.OfType<Control>().ToArray())
				old.Dispose();
			view.Dock = DockStyle.Fill;
			m_form.Controls.Add(view);
			m_form.Show();
			// Lets the form handle pending messages so the view is laid out before the test reads
			// it.
			Application.DoEvents();
			return (DocumentView)view;
		}

		private void Select(IPage page)
		{
			m_selection.SetFocus(page.Document, page);
			// Makes a selection of exactly one page in its document, with that page focused.
			m_selection.ReplaceSelection(new ArrayList { new DocWithPages(page.Document, new ArrayList { page }) });
		}

		private void AssertSelected(IPage page)
		{
			Assert.Same(page, m_selection.FocusedPage);
			Assert.Equal(1, m_selection.Count);
			Assert.Equal(1, m_selection.TotalPageCount);
			Assert.True(m_selection.GetPageSelection(page.Document).IsSelected(page));
		}

		private TextBox Box(string field)
		{
			// The handler's control holds one TextBox per field, found by the field's name.
			return (TextBox)m_indexing.Control.Controls[field];
		}

		private IDictionary<string, string> Values(IDocument doc)
		{
			return ((Dictionary<IDocument, Dictionary<string, string>>)m_indexing.IndexValues)[doc];
		}

		[Fact]
		public void ShippedLayoutsGiveTheirWindows()
		{
			DocumentView browse = CreateView("Browse.layout", m_indexing);
			// Browse shows all four windows, with the image tab active and the handler's control
			// placed in the indexing window.
			Assert.Equal(new[] { Tree, Image, Indexing, Properties }, browse.ShownWindowIds);
			Assert.Equal(Image, browse.ActiveTabPageId);
			Assert.IsType<ViewWindowIndexing>(m_indexing.Control.Parent);
			// The view menu has one item per window, tagged with its id, plus the scale-lock item
			// last. Only the four window items are checked here.
			Assert.Equal(new object[] { Tree, Image, Indexing, Properties, DocumentView.ScaleLockTag },
				browse.ViewMenuItems.Select(item => item.Tag).ToArray());
			Assert.All(browse.ViewMenuItems.Take(4), item => Assert.True(item.Checked));

			// Replacing the view keeps the indexing handler's control for the next view.
			Assert.Equal(new[] { Tree, Image }, CreateView("Release.layout", null).ShownWindowIds);
			// Show disposes the previous view, yet the handler's control is only detached from it
			// and stays usable.
			Assert.Null(m_indexing.Control.Parent);
			Assert.False(m_indexing.Control.IsDisposed);
			Assert.Empty(CreateView("ReleaseEmpty.layout", null).ShownWindowIds);
		}

		[Fact]
		public void TreeAndSelectionFollowEachOther()
		{
			DocumentView view = CreateView("Release.layout", null);
			TreeView tree = view.DocumentTree;
			Assert.Equal(3, tree.Nodes.Count);
			// Each document node has one child per page.
			Assert.Equal(new[] { 2, 1, 3 }, tree.Nodes.Cast<TreeNode>().Select(node => node.Nodes.Count).ToArray());

			// Choosing a page node selects just that page.
			tree.SelectedNode = tree.Nodes[2].Nodes[1];
			AssertSelected(Page(2, 1));

			// Choosing a document node focuses its first page and selects all of its pages.
			tree.SelectedNode = tree.Nodes[0];
			Assert.Same(Page(0, 0), m_selection.FocusedPage);
			Assert.Equal(2, m_selection.TotalPageCount);

			// The change in the other direction reaches the tree only after pending messages run.
			Select(Page(1, 0));
			Application.DoEvents();
			Assert.Same(Page(1, 0), tree.SelectedNode.Tag);

			// A document added later gets its own node once it is selected.
			IDocument added = AddDocument(16);
			Select(added.PageAt(0));
			Application.DoEvents();
			Assert.Equal(4, tree.Nodes.Count);
			Assert.Same(added.PageAt(0), tree.SelectedNode.Tag);
		}

		[Fact]
		public void ShowingATreeLeavesTheSelectionOfSeveralDocumentsWhole()
		{
			// the release preview is made over the documents being exported
			m_selection.SetFocus(m_docs[1], Page(1, 0));
			m_selection.ReplaceSelection(new ArrayList(m_docs.Select(doc => new DocWithPages(doc, new ArrayList(doc.Pages.ToArray()))).ToArray()));

			CreateView("Release.layout", null);

			// Creating the tree must not narrow the selection to the focused document.
			Assert.Equal(3, m_selection.Count);
			Assert.Equal(6, m_selection.TotalPageCount);
		}

		[Fact]
		public void FilesDroppedOnTheTreeGoToTheDocumentAndPageUnderTheMouse()
		{
			ViewWindowDocumentTree tree = CreateView("Release.layout", null).DocumentTree;
			DataObject files = new DataObject(DataFormats.FileDrop, new[] { "/tmp/a.tif" });
			Action<int, int> drop = (x, y) =>
			{
				Point screen = tree.PointToScreen(new Point(x, y));
				// OnDragDrop is protected, so it is called through reflection with screen
				// coordinates, as a real drop would supply.
				typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(tree, new object[] { new DragEventArgs(files, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy) });
			};
			Rectangle firstPage = tree.Nodes[0].Nodes[0].Bounds;
			Rectangle secondDoc = tree.Nodes[1].Bounds;
			// Lower part of the first page node gives index 1, its top gives index 0, the top of
			// the second document node gives m_docs[1] at 1, and empty space below the nodes gives
			// a null document at 0.
			drop(firstPage.X + 2, firstPage.Bottom - 2);
			drop(firstPage.X + 2, firstPage.Top + 1);
			drop(secondDoc.X + 2, secondDoc.Top + 1);
			drop(2, tree.ClientSize.Height - 2);

			Assert.Equal(new[] { Tuple.Create(m_docs[0], 1), Tuple.Create(m_docs[0], 0), Tuple.Create(m_docs[1], 1),
				Tuple.Create((IDocument)null, 0) }, m_dropped);
		}

		[Fact]
		public void ScrollCommandsMoveFocusAndSelectionWithinTheBatch()
		{
			// Movement stops at the ends of the batch instead of wrapping round. DocLast goes to
			// the first page of the last document.
			var cases = new[]
			{
				// At the batch's first page.
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.PageWrapBack, To = Page(0, 0) },
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.PageWrapForward, To = Page(0, 1) },
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.PagePrev, To = Page(0, 0) },
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.PageNext, To = Page(0, 1) },
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.PageFirst, To = Page(0, 0) },
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.PageLast, To = Page(0, 1) },
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.DocPrev1stPage, To = Page(0, 0) },
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.DocNext1stPage, To = Page(1, 0) },
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.DocFirst, To = Page(0, 0) },
				new { From = Page(0, 0), Command = KeyboardHandler.ScrollCommand.DocLast, To = Page(2, 0) },
				// At the batch's last page.
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.PageWrapBack, To = Page(2, 1) },
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.PageWrapForward, To = Page(2, 2) },
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.PagePrev, To = Page(2, 1) },
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.PageNext, To = Page(2, 2) },
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.PageFirst, To = Page(2, 0) },
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.PageLast, To = Page(2, 2) },
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.DocPrev1stPage, To = Page(1, 0) },
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.DocNext1stPage, To = Page(2, 2) },
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.DocFirst, To = Page(0, 0) },
				new { From = Page(2, 2), Command = KeyboardHandler.ScrollCommand.DocLast, To = Page(2, 0) },
				// At a document's end: only the wrapping commands cross into the next document.
				new { From = Page(0, 1), Command = KeyboardHandler.ScrollCommand.PageNext, To = Page(0, 1) },
				new { From = Page(0, 1), Command = KeyboardHandler.ScrollCommand.PageWrapForward, To = Page(1, 0) },
				new { From = Page(1, 0), Command = KeyboardHandler.ScrollCommand.PageWrapBack, To = Page(0, 1) },
			};
			foreach (var c in cases)
			{
				// Each case starts from one selected page and expects exactly the To page to be
				// selected and focused afterwards.
				Select(c.From);
				KeyboardHandler.HandleScrollCommand(c.Command, m_selection);
				AssertSelected(c.To);
			}
		}

		[Fact]
		public void JumpToMarkerMovesToThePreviousOrNextMarkedPageOfTheBatch()
		{
			using (new StockWriteLock(m_stock))
			{
				Page(0, 1).AddToGroup("marker:delete");
				Page(2, 1).AddToGroup("marker:delete");
				Page(1, 0).AddToGroup("marker:default");
			}

			Select(Page(0, 0));
			// True searches backwards and false forwards. With no marked page in that direction,
			// the selection stays where it is.
			KeyboardHandler.JumpToMarker("marker:delete", m_selection, true);
			AssertSelected(Page(0, 0));
			KeyboardHandler.JumpToMarker("marker:delete", m_selection, false);
			AssertSelected(Page(0, 1));
			// The forward jump crosses documents and skips the page that carries a different
			// marker.
			KeyboardHandler.JumpToMarker("marker:delete", m_selection, false);
			AssertSelected(Page(2, 1));

			Select(Page(2, 2));
			KeyboardHandler.JumpToMarker("marker:delete", m_selection, false);
			AssertSelected(Page(2, 2));
			KeyboardHandler.JumpToMarker("marker:delete", m_selection, true);
			AssertSelected(Page(2, 1));
			// A marker that no page carries leaves the selection unchanged.
			KeyboardHandler.JumpToMarker("marker:quality", m_selection, true);
			AssertSelected(Page(2, 1));
		}

		[Fact]
		public void ASelectionShownWhileTheScaleIsLockedTellsTheLockAgain()
		{
			// The screen enables its zoom commands on each selection change and disables them
			// again when told of the lock.
			DocumentView view = CreateView("Release.layout", null);
			// The lock is set before the counter is attached, so only raises caused by the
			// selection change are counted.
			view.ScaleLock = true;
			int raised = 0;
			Action counter = () => raised++;
			CommandsDispatcher.Instance.ScaleLockUpdatedEvent += counter;
			try
			{
				Select(Page(1, 0));
				// The view refreshes through BeginInvoke, which Mono may deliver a little later.
				for (int i = 0; i < 100 && raised == 0; i++)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(10);
				}
				Assert.NotEqual(0, raised);
			}
			finally
			{
				CommandsDispatcher.Instance.ScaleLockUpdatedEvent -= counter;
			}
		}

		[Fact]
		public void ValidateFieldsFailsWhileARequiredFieldOfASelectedDocumentIsEmpty()
		{
			Select(Page(0, 0));
			m_selection.AddDocument(m_docs[1]);
			Box("Number").Text = "17";
			Assert.Same(m_docs[0], m_selection.FocusedDocument);

			// Number is empty for m_docs[1]. Without the flag, validation fails and leaves the
			// focus where it is. With the flag, it fails, moves the focus to m_docs[1], and shows
			// that document's empty box.
			Assert.False(m_indexing.ValidateFields(false));
			Assert.Same(m_docs[0], m_selection.FocusedDocument);
			Assert.False(m_indexing.ValidateFields(true));
			Assert.Same(m_docs[1], m_selection.FocusedDocument);
			Assert.Equal(string.Empty, Box("Number").Text);

			Box("Number").Text = "18";
			// Once both documents have a Number, validation passes, and each document keeps its
			// own value.
			Assert.True(m_indexing.ValidateFields(true));
			Assert.Equal("17", Values(m_docs[0])["Number"]);
			Assert.Equal("18", Values(m_docs[1])["Number"]);
		}

		[Fact]
		public void ExecuteGlobalFieldsResetKeepsTheNonGlobalFields()
		{
			Select(Page(0, 0));
			Box("Batch").Text = "B-7";
			Box("Note").Text = "first";
			// A global field typed while m_docs[0] is selected also appears in the values of
			// m_docs[2].
			Assert.Equal("B-7", Values(m_docs[2])["Batch"]);

			// The reset clears the global field from the box and from every document's values, and
			// leaves Note untouched.
			m_indexing.ExecuteGlobalFieldsReset();

			Assert.Equal(string.Empty, Box("Batch").Text);
			Assert.Equal("first", Box("Note").Text);
			Assert.False(Values(m_docs[0]).ContainsKey("Batch"));
			Assert.False(Values(m_docs[2]).ContainsKey("Batch"));
			Assert.Equal("first", Values(m_docs[0])["Note"]);
		}
	}
}
