/*
 * Exercises the document model of a scan batch: moving and deleting pages through commands,
 * undoing and redoing image, group and structure changes, saving and reloading a batch, keeping a
 * selection in step with removals, and throttling change notifications. Each test builds documents
 * in the shared Stock with AddDocument and gives each page an image of the listed width. Writes
 * happen inside a StockWriteLock, and the tests expect each lock or command to form one undo step.
 * The Widths helper flattens the whole stock into one string such as "10,11|12", so one assertion
 * checks the full batch layout.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.XImaging;
using Xunit;
using static Nordaza.Scan.Tests.AppFixture;

namespace Nordaza.Scan.Tests
{
    /// <summary>
    /// xUnit creates a new instance for every test method and calls Dispose after it, so each test
    /// gets its own AppFixture in m_app.
    /// </summary>
    public class DocumentModelTests : IDisposable
    {
        private readonly AppFixture m_app = new AppFixture();
        /// <summary>
        /// Field initializers run in declaration order, so the fixture in m_app already exists when
        /// Stock is read here.
        /// </summary>
        private readonly PersistentStock m_stock = Stock;

        public void Dispose()
        {
            m_app.Dispose();
        }

        /// <summary>
        /// Builds an image of the given width and a fixed height of 10, with one coloured pixel at
        /// (1,1) and unequal 300 by 200 dpi resolutions, so a reload can check that the pixel and
        /// both axes survive.
        /// </summary>
        private static XImage Image(int width, Color color)
        {
            using (Bitmap bitmap = new Bitmap(width, 10, PixelFormat.Format24bppRgb))
            {
                bitmap.SetResolution(300, 200);
                bitmap.SetPixel(1, 1, color);
                return new XImage(bitmap);
            }
        }

        /// <summary>
        /// Joins page widths with commas inside a document and joins documents with bars, in stock
        /// order. Two documents with pages 10,11 and 12 give "10,11|12". An empty stock gives an
        /// empty string, and an empty document gives an empty segment.
        /// </summary>
        private static string Widths(IPersistentStock stock)
        {
            return string.Join("|", stock.Stock.Documents.Select(d => string.Join(",", d.Pages.Select(p => p.Image.Data.Width))));
        }

        /// <summary>
        /// Adds each page's document and marks the page in that document's page selection, then
        /// focuses the first page. With no pages, nothing is selected and no focus is set, which
        /// lets tests hand an empty selection to a command.
        /// </summary>
        private DocumentSelection Select(params IPage[] pages)
        {
            DocumentSelection selection = new DocumentSelection(m_stock);
            foreach (IPage page in pages)
            {
                // This runs once per page, so a document with several selected pages is added more
                // than once.
                selection.AddDocument(page.Document);
                selection.GetPageSelection(page.Document).AddPage(page);
            }
            if (pages.Length > 0)
                selection.SetFocus(pages[0].Document, pages[0]);
            return selection;
        }

        [Fact]
        public void MoveAndDeleteAreUndoneAndRedone()
        {
            IDocument[] docs = { AddDocument(10, 11), AddDocument(12) };
            int undoMenuUpdates = 0;
            Action onUpdate = () => undoMenuUpdates++;
            // The dispatcher is reached through its static Instance, so the handler is detached in
            // finally to keep it from counting in later tests.
            CommandsDispatcher.Instance.UnDoMenuUpdateEvent += onUpdate;
            try
            {
                // Moving the only page of docs[1] to index 0 of docs[0] empties docs[1], which
                // drops out of the stock: "10,11|12" becomes "12,10,11".
                new MoveCommand(Select(docs[1].PageAt(0)), new PageTarget(docs[0], 0)).Process();
                Assert.Equal("12,10,11", Widths(m_stock));
                // After the move, index 1 of docs[0] is the width-10 page, so it is the one
                // deleted.
                new DeletePageCommand(Select(docs[0].PageAt(1)), true).Process();
                Assert.Equal("12,11", Widths(m_stock));
                // Each of the two commands raises one menu update.
                Assert.Equal(2, undoMenuUpdates);

                m_stock.Undo();
                Assert.Equal("12,10,11", Widths(m_stock));
                // The second undo brings back the emptied document and its page, and the page is
                // no longer flagged as removed.
                m_stock.Undo();
                Assert.Equal("10,11|12", Widths(m_stock));
                Assert.False(docs[1].PageAt(0).IsRemoved);
                m_stock.Redo();
                Assert.Equal("12,10,11", Widths(m_stock));
                Assert.Equal(1, docs[1].DocState);
                m_stock.Redo();
                Assert.Equal("12,11", Widths(m_stock));
                Assert.False(m_stock.CanRedo);
                // Two commands, two undos and two redos give six updates, one for each.
                Assert.Equal(6, undoMenuUpdates);
            }
            finally
            {
                CommandsDispatcher.Instance.UnDoMenuUpdateEvent -= onUpdate;
            }
        }

        [Fact]
        public void ImageAndGroupChangesAreUndoneAndRedone()
        {
            IPage page = AddDocument(10).PageAt(0);
            using (new StockWriteLock(m_stock))
                page.Image.Data = Image(50, Color.Blue);
            using (new StockWriteLock(m_stock))
                page.AddToGroup("marker:delete");

            // Each of the two locks is a separate step: the first undo drops only the group, the
            // second restores width 10, and two redos reapply both in order.
            m_stock.Undo();
            Assert.False(page.IsInGroup("marker:delete"));
            Assert.Equal(50, page.Image.Data.Width);
            m_stock.Undo();
            Assert.Equal(10, page.Image.Data.Width);
            m_stock.Redo();
            m_stock.Redo();
            Assert.Equal(50, page.Image.Data.Width);
            Assert.True(page.IsInGroup("marker:delete"));
        }

        [Fact]
        public void MultiTransactionJoinsWritesAndUndoOffRecordsNothing()
        {
            IDocument doc = AddDocument(10, 11, 12);
            // While MultiTransactionOpen is true, the group change in its own lock and the delete
            // command are gathered into one undo step, so one undo restores both.
            m_stock.UndoManager.MultiTransactionOpen = true;
            using (new StockWriteLock(m_stock))
                doc.PageAt(0).AddToGroup("marker:default");
            new DeletePageCommand(Select(doc.PageAt(2)), true).Process();
            m_stock.UndoManager.MultiTransactionOpen = false;

            m_stock.Undo();
            Assert.Equal("10,11,12", Widths(m_stock));
            Assert.False(doc.PageAt(0).IsInGroup("marker:default"));
            Assert.True(m_stock.CanUndo); // the creation of the pages

            // With UndoEnabled false, the delete is not recorded. The asserts below expect that
            // nothing is left to undo or redo afterwards, not even the page creation that was
            // undoable before.
            m_stock.UndoEnabled = false;
            new DeletePageCommand(Select(doc.PageAt(0)), true).Process();
            m_stock.UndoEnabled = true;
            Assert.False(m_stock.CanUndo);
            Assert.False(m_stock.CanRedo);
        }

        [Fact]
        public void SavedBatchIsLoadedByNewStock()
        {
            IDocument[] docs = { AddDocument(10, 11), AddDocument(12) };
            // A page id, a group, a binary attribute, an index value and a new image are all
            // written in one lock and then saved, so the reload can check each kind of data.
            using (new StockWriteLock(m_stock))
            {
                IPage page = docs[0].PageAt(1);
                page.ScanPageId = 7;
                page.AddToGroup("marker:quality");
                // The attribute object is created through the stock and stored on the page first,
                // and its data is set through the page's indexer afterwards.
                page["ATTRIBUTES"] = m_stock.CreateObject(typeof(AttrBinary));
                ((IAttrBinary)page["ATTRIBUTES"]).Data = new byte[] { 1, 2, 3 };
                docs[1].IndexValues["CustomerNumber"] = "4711";
                docs[1].PageAt(0).Image.Data = Image(30, Color.Lime);
            }
            m_stock.Save();

            // A second PersistentStock on the same cache reads back what Save wrote, and the
            // asserts expect it to start with no undo history.
            PersistentStock loaded = new PersistentStock(m_app.Cache);
            Assert.Equal("10,11|30", Widths(loaded));
            IPage loadedPage = loaded.Stock.DocumentAt(0).PageAt(1);
            Assert.Equal(7, loadedPage.ScanPageId);
            // A page whose id was never set reads back as -1.
            Assert.Equal(-1, loaded.Stock.DocumentAt(0).PageAt(0).ScanPageId);
            Assert.Equal(new[] { "marker:quality" }, loadedPage.Groups);
            Assert.Equal(new byte[] { 1, 2, 3 }, ((IAttrBinary)loadedPage["ATTRIBUTES"]).Data);
            Assert.Equal("4711", loaded.Stock.DocumentAt(1).IndexValues["CustomerNumber"]);
            XImage image = loaded.Stock.DocumentAt(1).PageAt(0).Image.Data;
            // The unequal resolutions and the exact colour at (1,1) must come back unchanged from
            // the stored image.
            Assert.Equal(300, image.HorizontalResolution);
            Assert.Equal(200, image.VerticalResolution);
            using (Bitmap bitmap = image.ToBitmap())
                Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
            Assert.False(loaded.CanUndo);
        }

        [Fact]
        public void SynchronizeDropsRemovedPagesAndKeepsFocusValid()
        {
            IDocument[] docs = { AddDocument(10, 11, 12), AddDocument(13, 14) };
            DocumentSelection selection = Select(docs[0].PageAt(1), docs[0].PageAt(2), docs[1].PageAt(0));
            selection.SetFocus(docs[0], docs[0].PageAt(1));
            // The synch point is taken before the removals, and Synchronize is called after them.
            selection.SetSynchPoint();
            int changes = 0, focusChanges = 0;
            selection.SelectionChange += sender => changes++;
            selection.FocusChange += sender => focusChanges++;
            // This is kept in a variable because once index 1 is removed, PageAt(2) no longer
            // names this page.
            IPage third = docs[0].PageAt(2);
            using (new StockWriteLock(m_stock))
            {
                docs[0].PageRemove(docs[0].PageAt(1));
                m_stock.Stock.DocumentRemove(docs[1]);
            }

            // Pages 11 and 12 of docs[0] and page 13 of docs[1] were selected. Removing page 11
            // and docs[1] leaves only page 12 selected. Focus moves from page 11 to page 12, which
            // now sits at index 1. The whole synchronization raises one selection event and one
            // focus event.
            selection.Synchronize(true);
            Assert.Equal(new[] { docs[0] }, selection.Cast<IDocument>());
            Assert.Equal(new[] { third }, selection.GetPageSelection(docs[0]).Cast<IPage>());
            Assert.Same(third, selection.FocusedPage); // now at the place of the removed one
            Assert.Equal(1, changes);
            Assert.Equal(1, focusChanges);

            using (new StockWriteLock(m_stock))
                m_stock.Stock.DocumentRemove(docs[0]);
            selection.Synchronize(true);
            Assert.Equal(0, selection.Count);
            Assert.Null(selection.FocusedDocument);
        }

        [Fact]
        public void MoveCommandResultsAndEmptySelection()
        {
            IDocument[] docs = { AddDocument(10, 11, 12, 13), AddDocument(14) };
            IPage first = docs[0].PageAt(0), last = docs[1].PageAt(0);
            // The pages are inserted in selection order. The returned selection holds both moved
            // pages under docs[0] and focuses the first of them.
            IDocumentSelection moved = new MoveCommand(Select(first, last), new PageTarget(docs[0], 3)).Process();
            Assert.Equal("11,12,10,14,13", Widths(m_stock)); // before the page that was at 3; the emptied document is gone
            Assert.Equal(new[] { first, last }, moved.GetPageSelection(docs[0]).Cast<IPage>());
            Assert.Same(first, moved.FocusedPage);

            // An empty selection moves nothing and returns an empty selection. The next single
            // undo restores the whole earlier move, which shows that the empty move recorded no
            // step.
            Assert.Equal(0, new MoveCommand(Select(), new PageTarget(docs[0], 0)).Process().Count);
            m_stock.Undo();
            Assert.Equal("10,11,12,13|14", Widths(m_stock));
        }

        [Fact]
        public void DeletePageCommandResults()
        {
            IDocument[] docs = { AddDocument(10, 11, 12), AddDocument(13), AddDocument(14, 15) };
            IDocumentSelection next = new DeletePageCommand(Select(docs[0].PageAt(2)), true).Process();
            Assert.Same(docs[0].PageAt(1), next.FocusedPage); // last page of a document: the one before
            next = new DeletePageCommand(Select(docs[1].PageAt(0)), true).Process();
            Assert.Equal("10,11|14,15", Widths(m_stock));
            Assert.Same(docs[2].PageAt(0), next.FocusedPage); // document dropped: the next one
            // Both pages of docs[2] go, so that document is dropped as well, leaving only "10,11".
            next = new DeletePageCommand(Select(docs[2].PageAt(0), docs[2].PageAt(1)), true).Process();
            Assert.Same(docs[0].PageAt(1), next.FocusedPage); // no next document: last page of the batch
            Assert.True(next.GetPageSelection(docs[0]).IsSelected(docs[0].PageAt(1)));

            // A selection with a focus but no selected pages deletes nothing and keeps that focus.
            DocumentSelection empty = Select();
            empty.SetFocus(docs[0], docs[0].PageAt(0));
            Assert.Same(docs[0].PageAt(0), new DeletePageCommand(empty, true).Process().FocusedPage);
            Assert.Equal("10,11", Widths(m_stock));
        }

        [Fact]
        public void StockChangeOfAddsIsThrottledByInterval()
        {
            IDocument doc = AddDocument(10);
            int changes = 0;
            m_stock.StockChange += sender => changes++;
            // With an interval of 3, the five adds below raise StockChange only once.
            m_stock.StockChangeNotificationOnAddInterval = 3;
            for (int i = 0; i < 5; i++)
                using (new StockWriteLock(m_stock))
                    doc.PageCreateAndAppend();
            Assert.Equal(1, changes);
            // Setting the interval back to 0 reports the pending adds with one more event.
            m_stock.StockChangeNotificationOnAddInterval = 0; // the two not notified yet
            Assert.Equal(2, changes);
            m_stock.StockChangeNotificationOnAddInterval = 3;
            using (new StockWriteLock(m_stock))
                doc.PageAt(0).AddToGroup("marker:default"); // not an add: at once
            using (new StockWriteLock(m_stock)) { } // no change: no event
            Assert.Equal(3, changes);
        }
    }
}
