using System;
using System.Collections.Generic;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// The undo and redo steps of a stock. Each write lock that changed the batch is one step;
    /// while MultiTransactionOpen is set, the steps join into one.
    /// </summary>
    public class UndoManager
    {
        #region Fields
        private readonly object m_sync = new object();
        private readonly Stack<UndoStep> m_undoSteps = new Stack<UndoStep>();
        private readonly Stack<UndoStep> m_redoSteps = new Stack<UndoStep>();
        private UndoStep m_openStep;
        private bool m_multiTransactionOpen;
        private bool m_enabled = true;
        private bool m_stepsChanged;
        #endregion

        #region Construction
        internal UndoManager()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// While true, the changes of all write locks make one undo step; setting it back to
        /// false closes that step.
        /// </summary>
        public bool MultiTransactionOpen
        {
            get
            {
                lock (m_sync)
                {
                    return m_multiTransactionOpen;
                }
            }
            set
            {
                bool closed = false;
                lock (m_sync)
                {
                    m_multiTransactionOpen = value;
                    if (!value && m_openStep != null)
                    {
                        Push(m_openStep);
                        m_openStep = null;
                        m_stepsChanged = false;
                        closed = true;
                    }
                }
                if (closed)
                {
                    CommandsDispatcher.Instance.UpdateUndoMenu();
                }
            }
        }
        #endregion

        #region Internals
        /// <summary>
        /// IUndoable.UndoEnabled of the stock.
        /// </summary>
        internal bool Enabled
        {
            get { lock (m_sync) { return m_enabled; } }
            set { lock (m_sync) { m_enabled = value; } }
        }

        internal bool CanUndo
        {
            get { lock (m_sync) { return m_enabled && m_undoSteps.Count > 0; } }
        }

        internal bool CanRedo
        {
            get { lock (m_sync) { return m_enabled && m_redoSteps.Count > 0; } }
        }

        /// <summary>
        /// Keeps the changes of a write lock. With undo off nothing is kept, and the steps kept so
        /// far are dropped, since they no longer fit the batch.
        /// </summary>
        internal void Record(UndoStep step)
        {
            lock (m_sync)
            {
                if (!m_enabled)
                {
                    if (m_undoSteps.Count > 0 || m_redoSteps.Count > 0 || m_openStep != null)
                    {
                        m_undoSteps.Clear();
                        m_redoSteps.Clear();
                        m_openStep = null;
                        m_stepsChanged = true;
                    }
                }
                else if (m_multiTransactionOpen)
                {
                    if (m_openStep == null)
                    {
                        m_openStep = step;
                    }
                    else
                    {
                        m_openStep.Join(step);
                    }
                }
                else
                {
                    Push(step);
                }
            }
        }

        /// <summary>
        /// The step to undo (it moves to the redo steps), or null.
        /// </summary>
        internal UndoStep TakeUndo()
        {
            return Move(m_undoSteps, m_redoSteps);
        }

        /// <summary>
        /// The step to redo (it moves to the undo steps), or null.
        /// </summary>
        internal UndoStep TakeRedo()
        {
            return Move(m_redoSteps, m_undoSteps);
        }

        /// <summary>
        /// True once after the steps changed (for the undo menu).
        /// </summary>
        internal bool TakeStepsChanged()
        {
            lock (m_sync)
            {
                bool changed = m_stepsChanged;
                m_stepsChanged = false;
                return changed;
            }
        }

        private UndoStep Move(Stack<UndoStep> from, Stack<UndoStep> to)
        {
            lock (m_sync)
            {
                if (!m_enabled || from.Count == 0)
                {
                    return null;
                }
                UndoStep step = from.Pop();
                to.Push(step);
                m_stepsChanged = true;
                return step;
            }
        }

        private void Push(UndoStep step)
        {
            m_undoSteps.Push(step);
            m_redoSteps.Clear();
            m_stepsChanged = true;
        }
        #endregion
    }

    /// <summary>
    /// One undo step: the changed part of the batch before and after.
    /// </summary>
    internal sealed class UndoStep
    {
        #region Fields
        public readonly StockSnapshot Before = new StockSnapshot();
        public readonly StockSnapshot After = new StockSnapshot();
        #endregion

        #region Methods
        public bool IsEmpty
        {
            get { return Before.Documents == null && Before.Pages.Count == 0 && Before.States.Count == 0; }
        }

        /// <summary>
        /// Adds a later step to this one: the earliest before and the latest after of each part.
        /// </summary>
        public void Join(UndoStep later)
        {
            if (Before.Documents == null)
            {
                Before.Documents = later.Before.Documents;
            }
            if (later.After.Documents != null)
            {
                After.Documents = later.After.Documents;
            }
            foreach (KeyValuePair<IDocument, List<IPage>> entry in later.Before.Pages)
            {
                if (!Before.Pages.ContainsKey(entry.Key))
                {
                    Before.Pages[entry.Key] = entry.Value;
                }
            }
            foreach (KeyValuePair<IDocument, List<IPage>> entry in later.After.Pages)
            {
                After.Pages[entry.Key] = entry.Value;
            }
            foreach (KeyValuePair<IPage, PageState> entry in later.Before.States)
            {
                if (!Before.States.ContainsKey(entry.Key))
                {
                    Before.States[entry.Key] = entry.Value;
                }
            }
            foreach (KeyValuePair<IPage, PageState> entry in later.After.States)
            {
                After.States[entry.Key] = entry.Value;
            }
        }
        #endregion
    }
}
