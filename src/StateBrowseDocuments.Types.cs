/*
 * Holds shared members of the document-browsing state and two small UI helpers. ManualOpsComparer
 * orders manual operations by name, and static flags and private delegate types sit beside the
 * rest of the class. WaitCursorHelper shows the wait cursor on a control for the span of a using
 * block. MyToolStripRenderer paints tool strips in plain system colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.View;

namespace Nordaza.Scan.App;

public partial class StateBrowseDocuments : StateGUI, IManualOperationCallback
{
    public class ManualOpsComparer : IComparer
    {
        /// <summary>
        /// Orders by Name using string.CompareTo, which compares by culture. Both arguments must be
        /// IManualOperation with non-null names, because a failed as-cast gives null and reading
        /// Name then throws.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            var xName = (x as IManualOperation).Name;
            var yName = (y as IManualOperation).Name;
            return xName.CompareTo(yName);
        }
    }

    public struct MemoryStatusEx
    {
        public int Length;
        public int MemoryLoad;
        public long TotalPhys;
        public long AvailPhys;
        public long TotalPageFile;
        public long AvailPageFile;
        public long TotalVirtual;
        public long AvailVirtual;
        public long AvailExtendedVirtual;
    }

    private delegate void SetMenuStateForScanningCallback(bool isScanning);

    private delegate void SetToolStripItemEnableCallback(ToolStripItem menuItem, bool enable);

    private delegate void SimpleMethod();

    private delegate void UpdateDocstatus();

    private delegate void UpdateScanToolbarItemCallback();

    private delegate void UpdateSimple(object sender);

    /// <summary>
    /// These fields are static, so every instance of the class shares their values and they outlive
    /// any single instance.
    /// </summary>
    private static bool isBackGroundScanning;
    private static readonly object archivingLock = new();
    private static bool isArchiving;
    private static bool isArchivingStarted;
    private static int m_dndFilecount;
    private static string m_archivingSubProfileUID = string.Empty;
}

internal class WaitCursorHelper : IDisposable
{
    private Cursor oldCursor;
    private ContainerControl control;

    /// <summary>
    /// Saves the current cursor before replacing it so Dispose can put it back.
    /// </summary>
    public WaitCursorHelper(ContainerControl control)
    {
        this.control = control;
        oldCursor = control.Cursor;
        control.Cursor = Cursors.WaitCursor;
    }

    public void Dispose()
    {
        Dispose(true);
    }

    protected void Dispose(bool disposing)
    {
        // Setting control to null after the first restore makes later Dispose calls do nothing, so
        // the saved cursor is written back only once.
        if (!disposing || control == null)
        {
            return;
        }

        control.Cursor = oldCursor;
        control = null;
    }
}

internal class MyToolStripRenderer : ToolStripProfessionalRenderer
{
    public MyToolStripRenderer()
    {
        RoundedEdges = true;
    }

    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
        using Brush lb = new SolidBrush(SystemColors.Control);
        e.Graphics.FillRectangle(lb, e.AffectedBounds);
    }

    /// <summary>
    /// Unselected buttons get no fill of their own and show the strip background; only the selected
    /// button is highlighted.
    /// </summary>
    protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
    {
        var rect = e.Item.ContentRectangle;
        if (e.Item.Selected)
        {
            using Brush sb = new SolidBrush(SystemColors.ButtonHighlight);
            e.Graphics.FillRectangle(sb, rect);
        }
    }
}
