/*
 * Declares the delegate signatures, the zoom choices and small interfaces through which the
 * screens drive the view control. Page and document operations are given as functions from a
 * selection to menu items.
 */
using System;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
    public delegate void TextChange(string text);

    public delegate void ThumbnailsDragnDropEventHandler(object sender, DragEventArgs e, IDocument targetDoc, int index);

    public delegate void ArchivefromTree(object sender, EventArgs e);

    public enum ZoomType
    {
        ZoomIn,
        ZoomOut,
        ZoomToWindow,
        ZoomToWidth,
        ZoomToHeight
    }

    /// <summary>
    /// The view control as the screens use it.
    /// </summary>
    public interface IViewWindow
    {
        /// <summary>
        /// These are set-only, and the view calls them with a selection to get the menu items for
        /// it.
        /// </summary>
        Func<IDocumentSelection, MenuItem[]> PageOperations { set; }
        Func<IDocumentSelection, MenuItem[]> DocumentOperations { set; }
        bool DocumentHierarchyOperations { set; }
        bool LockGUI { set; }
        /// <summary>
        /// This is get-only, so callers read the view's menu items but cannot replace them.
        /// </summary>
        MenuItem[] ViewMenuItems { get; }
    }

    public interface IViewScaleLockInfo
    {
        bool ScaleLock { get; set; }
    }

    public interface IViewTabInfo
    {
        bool PageViewHasFocus { get; }
        string ActiveTabPageId { get; }
    }
}
