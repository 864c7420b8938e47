using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The document tree: the documents of the batch with their pages in order. Choosing a node
	/// selects and focuses it; the selection's pages are highlighted and its focus is the chosen
	/// node. Files dropped on it go to the screen with the target document and page index.
	/// </summary>
	public class ViewWindowDocumentTree : TreeView
	{
		#region Fields
		/// <summary>
		/// The window id.
		/// </summary>
		public const string Id = "Nordaza.Scan.View.ViewWindowDocumentTree";

		private static readonly Color SelectedBackColor = Color.LightSteelBlue;

		private readonly DocumentView m_view;
		private readonly IDocumentSelection m_selection;

		/// <summary>
		/// The nodes by document or page.
		/// </summary>
		private readonly Dictionary<object, TreeNode> m_nodes = new Dictionary<object, TreeNode>();

		/// <summary>
		/// Set while the tree is changed from the batch or selection, so it is not taken as a
		/// choice of the user.
		/// </summary>
		private bool m_updating;
		#endregion

		#region Constructor
		internal ViewWindowDocumentTree(DocumentView view, IDocumentSelection selection)
		{
			m_view = view;
			m_selection = selection;
			HideSelection = false;
			AllowDrop = true;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Rebuilds the nodes from the batch (under a read lock).
		/// </summary>
		internal void Rebuild(IStock stock)
		{
			m_updating = true;
			BeginUpdate();
			try
			{
				Nodes.Clear();
				m_nodes.Clear();
				for (int i = 0; i < stock.DocumentCount; i++)
				{
					IDocument doc = stock.DocumentAt(i);
					TreeNode docNode = new TreeNode("Document " + (i + 1));
					docNode.Tag = doc;
					m_nodes[doc] = docNode;
					for (int j = 0; j < doc.PageCount; j++)
					{
						IPage page = doc.PageAt(j);
						TreeNode pageNode = new TreeNode("Page " + (j + 1));
						pageNode.Tag = page;
						m_nodes[page] = pageNode;
						docNode.Nodes.Add(pageNode);
					}
					Nodes.Add(docNode);
				}
				ExpandAll();
			}
			finally
			{
				EndUpdate();
				m_updating = false;
			}
		}

		/// <summary>
		/// Highlights the selected documents and pages and makes the focused page (or document)
		/// the tree's selected node (under a read lock).
		/// </summary>
		internal void ShowSelection()
		{
			m_updating = true;
			try
			{
				foreach (TreeNode node in m_nodes.Values)
				{
					node.BackColor = IsSelected(node) ? SelectedBackColor : Color.Empty;
				}

				TreeNode focused;
				if (!(m_selection.FocusedPage != null && m_nodes.TryGetValue(m_selection.FocusedPage, out focused)) &&
					!(m_selection.FocusedDocument != null && m_nodes.TryGetValue(m_selection.FocusedDocument, out focused)))
				{
					focused = null;
				}
				SelectedNode = focused;
			}
			finally
			{
				m_updating = false;
			}
		}

		/// <summary>
		/// The node is a selected document or page.
		/// </summary>
		private bool IsSelected(TreeNode node)
		{
			IPage page = node.Tag as IPage;
			IPageSelection pages = m_selection.GetPageSelection(page != null ? page.Document : (IDocument)node.Tag);
			return pages != null && (page == null || pages.IsSelected(page));
		}

		/// <summary>
		/// Selects and focuses the page, or the document with all its pages (focus on the first).
		/// </summary>
		private void Choose(TreeNode node)
		{
			IDocument doc;
			IPage page;
			ArrayList pages = new ArrayList();
			using (new StockReadLock(m_selection.PersistentStock))
			{
				page = node.Tag as IPage;
				if (page != null)
				{
					doc = page.Document;
					pages.Add(page);
				}
				else
				{
					doc = (IDocument)node.Tag;
					foreach (IPage p in doc.Pages)
						pages.Add(p);
					page = doc.PageCount > 0 ? doc.PageAt(0) : null;
				}
			}
			m_selection.SetFocus(doc, page);
			m_selection.ReplaceSelection(new ArrayList { new DocWithPages(doc, pages) });
		}
		#endregion

		#region Overrides
		/// <summary>
		/// The node the tree selects itself when its handle is made (the one ShowSelection set
		/// before) is no choice of the user.
		/// </summary>
		protected override void CreateHandle()
		{
			m_updating = true;
			try
			{
				base.CreateHandle();
			}
			finally
			{
				m_updating = false;
			}
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (!m_updating && e.Node != null)
				Choose(e.Node);
		}

		/// <summary>
		/// A left click on the node the tree already selected chooses it again (no AfterSelect
		/// comes for it).
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			TreeNode node = GetNodeAt(e.Location);
			if (e.Button == MouseButtons.Left && node != null && node == SelectedNode)
				Choose(node);
			base.OnMouseDown(e);
		}

		/// <summary>
		/// A right click chooses the node (unless it is selected already) and shows the context
		/// menu for the selection.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Right)
				return;

			TreeNode node = GetNodeAt(e.Location);
			if (node == null)
				return;
			if (!IsSelected(node))
				SelectedNode = node;
			m_view.ShowContextMenu(this, e.Location, node.Tag is IDocument);
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		/// <summary>
		/// Dropped files go before the page under the mouse (after it on its lower half), at the
		/// end of the document under the mouse, or into a new document elsewhere (no target).
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			if (!e.Data.GetDataPresent(DataFormats.FileDrop) || m_view.InitParams.DragnDrop == null)
				return;

			Point location = PointToClient(new Point(e.X, e.Y));
			TreeNode node = GetNodeAt(location);
			IDocument doc = null;
			int index = 0;
			if (node != null)
			{
				using (new StockReadLock(m_selection.PersistentStock))
				{
					IPage page = node.Tag as IPage;
					if (page != null)
					{
						doc = page.Document;
						index = doc.PageIndexOf(page);
						if (location.Y >= node.Bounds.Top + node.Bounds.Height / 2)
							index++;
					}
					else
					{
						doc = (IDocument)node.Tag;
						index = doc.PageCount;
					}
				}
			}
			m_view.InitParams.DragnDrop(this, e, doc, index);
		}
		#endregion
	}
}
