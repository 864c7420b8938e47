/*
 * Shows a picture while a profile releases the selected documents, then returns to the previous
 * state. The constructor marks archiving as running, turns off undo on the stock if it was on, and
 * starts the release with itself as callback. The release reports counts through Progress and then
 * calls Finished, which queues InternFinished on the UI thread. InternFinished undoes those
 * changes, raises FinishedEvent, pops this state and resynchronizes the selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App;

public class StateGUIReleaseSimple : StateGUI, IManualOperationCallback, INotifyFinished
{
    public delegate void DelegateFinished();

    private PictureBox pictureBox1;
    private Container components;
    private IDocumentSelection m_selection;
    private bool m_bUndoEnabled;
    private bool m_bRestoreUndo;

    public StateGUIReleaseSimple(AppGlobals globals, Image img, IStateManager stateManager,
        IDocumentSelection selection, IProfileInfo profile, IIndexingValues indexingValues)
        : base(globals, stateManager)
    {
        InitializeComponent();
        pictureBox1.Image = img;
        m_selection = selection;
        // Marks the selection before the release so that the Synchronize(true) call in
        // InternFinished can bring it up to date afterward.
        m_selection.SetSynchPoint();
        try
        {
            StateBrowseDocuments.IsArchiving = true;
            // Undo is saved and switched off only when it was on, and m_bRestoreUndo makes
            // InternFinished restore it only in that case.
            if (m_selection.PersistentStock is IUndoable stock && stock.UndoEnabled)
            {
                m_bRestoreUndo = true;
                m_bUndoEnabled = stock.UndoEnabled;
                stock.UndoEnabled = false;
            }

            m_stateManager.StatusBarText = Clients.CommonLibrary.StringTable.GetString("ArchivingRunning");
            profile.ExecuteRelease(selection, indexingValues, Handle, this);
        }
        catch (Exception ex)
        {
            // If starting the release throws, the user is told why and the same cleanup runs once
            // this state is on the stack, so the archiving flag and undo are still reset and the
            // pop removes this state.
            MessageBox.Show(ex.Message, Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);
            Finished(selection);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        var manager = new ComponentResourceManager(typeof(StateGUIReleaseSimple));
        pictureBox1 = new PictureBox();
        ((ISupportInitialize)pictureBox1).BeginInit();
        SuspendLayout();
        manager.ApplyResources(pictureBox1, "pictureBox1");
        pictureBox1.Name = "pictureBox1";
        pictureBox1.TabStop = false;
        Controls.Add(pictureBox1);
        Cursor = Cursors.WaitCursor;
        Name = "StateGUIReleaseSimple";
        ((ISupportInitialize)pictureBox1).EndInit();
        ResumeLayout(false);
    }

    /// <summary>
    /// Reports that this state cannot be exited while the release runs.
    /// </summary>
    public override bool CanExit => false;

    public void Finished(IDocumentSelection selection)
    {
        // BeginInvoke queues InternFinished on the control's UI thread without waiting for it, so
        // the release can call Finished from another thread.
        BeginInvoke(new DelegateFinished(InternFinished));
    }

    public void InternFinished()
    {
        StateBrowseDocuments.IsArchiving = false;
        // Clearing m_bRestoreUndo makes any later run leave the stock's undo setting alone.
        if (m_bRestoreUndo)
        {
            if (m_selection.PersistentStock is IUndoable stock)
            {
                stock.UndoEnabled = m_bUndoEnabled;
            }

            m_bRestoreUndo = false;
        }

        if (FinishedEvent != null)
        {
            FinishedEvent();
        }

        m_stateManager.StatusBarText = "";
        m_stateManager.PopState();
        m_selection.Synchronize(true);
    }

    public bool Canceled => false;

    public int SilentArchiveMode => 0;

    public void Progress(int done, int total)
    {
        // A count of zero leaves the archived text unchanged; done = 3 shows the Archived string
        // followed by ": 3".
        if (done > 0)
        {
            m_stateManager.StatusBarArchived = string.Format(StringTable.Archived + ": {0}", done);
        }
    }

    public event FinishedDelegate FinishedEvent;
    public bool SilentScanOfFax => false;
}
