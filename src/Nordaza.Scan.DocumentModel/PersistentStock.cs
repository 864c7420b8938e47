using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// The batch of the client: its documents, the reader-writer lock guarding them, undo, the
    /// change events, and the cache folder that keeps the batch across restarts.
    /// </summary>
    public partial class PersistentStock : IPersistentStock, IStock, IUndoable
    {
        #region Fields
        private static readonly object s_singletonSync = new object();
        private static PersistentStock s_singleton;

        private readonly List<IDocument> m_documents = new List<IDocument>();
        private readonly ReadOnlyCollection<IDocument> m_readOnlyDocuments;
        private readonly ReaderWriterLockSlim m_lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private readonly UndoManager m_undoManager = new UndoManager();
        private string m_cacheFolder;

        // Written only while the write lock is held.
        private StockSnapshot m_snapshot;
        private bool m_notifyAtRelease;
        private int m_pendingAdds;
        private IPage m_lastAddedPage;

        private volatile bool m_useColorImage;
        private volatile bool m_backGroundScanning;
        private volatile bool m_pauseLastPageSelection;
        private volatile bool m_allowDocSelChange = true;
        private volatile int m_stockChangeNotificationOnAddInterval;
        private volatile IDocumentSelection m_selectedDocuments;
        #endregion

        #region Construction
        /// <summary>
        /// A stock kept in the cache folder; the batch saved there is loaded.
        /// </summary>
        public PersistentStock(string cacheFolder)
        {
            m_readOnlyDocuments = m_documents.AsReadOnly();
            m_cacheFolder = cacheFolder;
            Load();
        }

        /// <summary>
        /// The stock of the program, kept in the default cache folder below the user's local
        /// application data; created (and loaded) on first use.
        /// </summary>
        public static PersistentStock Singleton
        {
            get
            {
                lock (s_singletonSync)
                {
                    if (s_singleton == null)
                    {
                        s_singleton = new PersistentStock(DefaultCacheFolder);
                    }
                    return s_singleton;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The undo steps; MultiTransactionOpen joins writes into one step.
        /// </summary>
        public UndoManager UndoManager
        {
            get { return m_undoManager; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised after the outermost write lock that changed the batch is released (page
        /// additions every StockChangeNotificationOnAddInterval pages when that is above 0).
        /// </summary>
        public event Action<object> StockChange;

        /// <summary>
        /// Raised by RaisePageChange.
        /// </summary>
        public event Action<object, IPage[]> PageChange;
        #endregion

        #region IPersistentStock Members
        public IStock Stock
        {
            get { return this; }
        }

        /// <summary>
        /// Set while printing.
        /// </summary>
        public bool UseColorImage
        {
            get { return m_useColorImage; }
            set { m_useColorImage = value; }
        }

        /// <summary>
        /// Set while a background scan (rescan, insert) fills the batch.
        /// </summary>
        public bool BackGroundScanning
        {
            get { return m_backGroundScanning; }
            set { m_backGroundScanning = value; }
        }

        /// <summary>
        /// While true, added pages do not move SelectedDocuments to the last added page.
        /// </summary>
        public bool PauseLastPageSelection
        {
            get { return m_pauseLastPageSelection; }
            set { m_pauseLastPageSelection = value; }
        }

        /// <summary>
        /// While true (the default), the notification of added pages moves SelectedDocuments to
        /// the last added page (unless PauseLastPageSelection).
        /// </summary>
        public bool AllowDocSelChange
        {
            get { return m_allowDocSelChange; }
            set { m_allowDocSelChange = value; }
        }

        /// <summary>
        /// Above 0: changes that only add pages raise StockChange once every that many pages.
        /// Setting it raises StockChange for added pages not notified yet.
        /// </summary>
        public int StockChangeNotificationOnAddInterval
        {
            get { return m_stockChangeNotificationOnAddInterval; }
            set
            {
                using (new StockWriteLock(this))
                {
                    m_stockChangeNotificationOnAddInterval = value;
                    if (m_pendingAdds > 0)
                    {
                        m_notifyAtRelease = true;
                    }
                }
            }
        }

        /// <summary>
        /// The selection of the browse screen.
        /// </summary>
        public IDocumentSelection SelectedDocuments
        {
            get { return m_selectedDocuments; }
            set { m_selectedDocuments = value; }
        }

        /// <summary>
        /// A new AttrImage or AttrBinary (the type given).
        /// </summary>
        public object CreateObject(Type type)
        {
            return Activator.CreateInstance(type);
        }
        #endregion

        #region IStock Members
        int IStock.DocumentCount
        {
            get { return m_documents.Count; }
        }

        IList<IDocument> IStock.Documents
        {
            get { return m_readOnlyDocuments; }
        }

        int IStock.DocumentIndexOf(IDocument doc)
        {
            return m_documents.IndexOf(doc);
        }

        IDocument IStock.DocumentAt(int index)
        {
            return m_documents[index];
        }

        IDocument IStock.DocumentCreateAndAppend()
        {
            return ((IStock)this).DocumentCreateAt(m_documents.Count);
        }

        IDocument IStock.DocumentCreateAt(int index)
        {
            Document doc = new Document(this);
            m_documents.Insert(index, doc);
            return doc;
        }

        void IStock.DocumentRemove(IDocument doc)
        {
            if (m_documents.Remove(doc))
            {
                ((Document)doc).InBatch = false;
            }
        }
        #endregion

        #region IUndoable Members
        /// <summary>
        /// While false, changes make no undo step (and drop the steps kept so far).
        /// </summary>
        public bool UndoEnabled
        {
            get { return m_undoManager.Enabled; }
            set { m_undoManager.Enabled = value; }
        }

        public bool CanUndo
        {
            get { return m_undoManager.CanUndo; }
        }

        public bool CanRedo
        {
            get { return m_undoManager.CanRedo; }
        }

        public void Undo()
        {
            using (new StockWriteLock(this))
            {
                ApplyStep(m_undoManager.TakeUndo(), true);
            }
        }

        public void Redo()
        {
            using (new StockWriteLock(this))
            {
                ApplyStep(m_undoManager.TakeRedo(), false);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raises PageChange for pages whose image a rescan replaced or that it inserted. Call it
        /// after releasing the write lock that changed them.
        /// </summary>
        public void RaisePageChange(IPage[] pages)
        {
            Action<object, IPage[]> handler = PageChange;
            if (handler != null)
            {
                handler(this, pages);
            }
        }
        #endregion

        #region Locking
        internal void EnterReadLock()
        {
            m_lock.EnterReadLock();
        }

        internal void ExitReadLock()
        {
            m_lock.ExitReadLock();
        }

        /// <summary>
        /// The outermost write lock takes a snapshot to find the changes at its release.
        /// </summary>
        internal void EnterWriteLock()
        {
            m_lock.EnterWriteLock();
            if (m_lock.RecursiveWriteCount == 1)
            {
                m_snapshot = StockSnapshot.Capture(m_documents);
            }
        }

        /// <summary>
        /// At the outermost release: the changes become an undo step, and after the lock is free
        /// StockChange, the selection of the last added page and the undo menu update follow.
        /// </summary>
        internal void ExitWriteLock()
        {
            if (m_lock.RecursiveWriteCount != 1)
            {
                m_lock.ExitWriteLock();
                return;
            }

            List<IPage> added = new List<IPage>();
            bool addsOnly;
            UndoStep step = StockSnapshot.Diff(m_snapshot, StockSnapshot.Capture(m_documents), added, out addsOnly);
            m_snapshot = null;
            bool notify = m_notifyAtRelease;
            m_notifyAtRelease = false;
            if (step != null)
            {
                m_undoManager.Record(step);
                if (added.Count > 0)
                {
                    m_lastAddedPage = added[added.Count - 1];
                }
                if (addsOnly && m_stockChangeNotificationOnAddInterval > 0)
                {
                    m_pendingAdds += added.Count;
                    notify |= m_pendingAdds >= m_stockChangeNotificationOnAddInterval;
                }
                else
                {
                    notify = true;
                }
            }
            IPage lastAddedPage = null;
            if (notify)
            {
                lastAddedPage = m_lastAddedPage;
                m_lastAddedPage = null;
                m_pendingAdds = 0;
            }
            bool stepsChanged = m_undoManager.TakeStepsChanged();
            m_lock.ExitWriteLock();

            if (notify)
            {
                Action<object> handler = StockChange;
                if (handler != null)
                {
                    handler(this);
                }
                if (lastAddedPage != null)
                {
                    SelectLastAddedPage(lastAddedPage);
                }
            }
            if (stepsChanged)
            {
                Nordaza.Scan.ScanCore.Operations.CommandsDispatcher.Instance.UpdateUndoMenu();
            }
        }

        /// <summary>
        /// Undo or redo of a step inside the write lock; the lock's snapshot is renewed so that
        /// the step does not come back as a new one.
        /// </summary>
        private void ApplyStep(UndoStep step, bool undo)
        {
            if (step == null)
            {
                return;
            }
            (undo ? step.Before : step.After).ApplyTo(m_documents);
            m_snapshot = StockSnapshot.Capture(m_documents);
            m_notifyAtRelease = true;
        }

        private void SelectLastAddedPage(IPage page)
        {
            IDocumentSelection target = m_selectedDocuments;
            if (target == null || !m_allowDocSelChange || m_pauseLastPageSelection)
            {
                return;
            }
            DocumentSelection selection = new DocumentSelection(this);
            using (new StockReadLock(this))
            {
                if (page.IsRemoved)
                {
                    return;
                }
                selection.AddDocument(page.Document);
                selection.GetPageSelection(page.Document).AddPage(page);
                selection.SetFocus(page.Document, page);
            }
            target.CopyFrom(selection);
        }
        #endregion
    }
}
