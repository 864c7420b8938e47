using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Nordaza.Scan.App;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.XImaging;
using Xunit;

namespace Nordaza.Scan.Tests
{
    public class DocumentModelTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "docmodel-" + Guid.NewGuid());
        private readonly PersistentStock m_stock;

        public DocumentModelTests()
        {
            m_stock = new PersistentStock(m_folder);
        }

        public void Dispose()
        {
            if (Directory.Exists(m_folder))
                Directory.Delete(m_folder, true);
        }

        private static XImage Image(int width, Color color)
        {
            using (Bitmap bitmap = new Bitmap(width, 10, PixelFormat.Format24bppRgb))
            {
                bitmap.SetResolution(300, 200);
                bitmap.SetPixel(1, 1, color);
                return new XImage(bitmap);
            }
        }

        /// <summary>Appends documents with the given page counts; page widths are 10, 11, 12, ...</summary>
        private IDocument[] AddDocuments(params int[] pageCounts)
        {
            int width = 10;
            using (new StockWriteLock(m_stock))
            {
                return pageCounts.Select(count =>
                {
                    IDocument doc = m_stock.Stock.DocumentCreateAndAppend();
                    for (int i = 0; i < count; i++)
                    {
                        IPage page = doc.PageCreateAndAppend();
                        page.Image = (IAttrImage)m_stock.CreateObject(typeof(AttrImage));
                        page.Image.Data = Image(width++, Color.Red);
                    }
                    return doc;
                }).ToArray();
            }
        }

        private static string Widths(IPersistentStock stock)
        {
            return string.Join("|", stock.Stock.Documents.Select(d => string.Join(",", d.Pages.Select(p => p.Image.Data.Width))));
        }

        private DocumentSelection Select(params IPage[] pages)
        {
            DocumentSelection selection = new DocumentSelection(m_stock);
            foreach (IPage page in pages)
            {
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
            IDocument[] docs = AddDocuments(2, 1);
            int undoMenuUpdates = 0;
            Action onUpdate = () => undoMenuUpdates++;
            CommandsDispatcher.Instance.UnDoMenuUpdateEvent += onUpdate;
            try
            {
                new MoveCommand(Select(docs[1].PageAt(0)), new PageTarget(docs[0], 0)).Process();
                Assert.Equal("12,10,11", Widths(m_stock));
                new DeletePageCommand(Select(docs[0].PageAt(1)), true).Process();
                Assert.Equal("12,11", Widths(m_stock));
                Assert.Equal(2, undoMenuUpdates);

                m_stock.Undo();
                Assert.Equal("12,10,11", Widths(m_stock));
                m_stock.Undo();
                Assert.Equal("10,11|12", Widths(m_stock));
                Assert.False(docs[1].PageAt(0).IsRemoved);
                m_stock.Redo();
                Assert.Equal("12,10,11", Widths(m_stock));
                Assert.Equal(1, docs[1].DocState);
                m_stock.Redo();
                Assert.Equal("12,11", Widths(m_stock));
                Assert.False(m_stock.CanRedo);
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
            IPage page = AddDocuments(1)[0].PageAt(0);
            using (new StockWriteLock(m_stock))
                page.Image.Data = Image(50, Color.Blue);
            using (new StockWriteLock(m_stock))
                page.AddToGroup("marker:delete");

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
            IDocument doc = AddDocuments(3)[0];
            m_stock.UndoManager.MultiTransactionOpen = true;
            using (new StockWriteLock(m_stock))
                doc.PageAt(0).AddToGroup("marker:default");
            new DeletePageCommand(Select(doc.PageAt(2)), true).Process();
            m_stock.UndoManager.MultiTransactionOpen = false;

            m_stock.Undo();
            Assert.Equal("10,11,12", Widths(m_stock));
            Assert.False(doc.PageAt(0).IsInGroup("marker:default"));
            Assert.True(m_stock.CanUndo); // the creation of the pages

            m_stock.UndoEnabled = false;
            new DeletePageCommand(Select(doc.PageAt(0)), true).Process();
            m_stock.UndoEnabled = true;
            Assert.False(m_stock.CanUndo);
            Assert.False(m_stock.CanRedo);
        }

        [Fact]
        public void SavedBatchIsLoadedByNewStock()
        {
            IDocument[] docs = AddDocuments(2, 1);
            using (new StockWriteLock(m_stock))
            {
                IPage page = docs[0].PageAt(1);
                page.ScanPageId = 7;
                page.AddToGroup("marker:quality");
                page["ATTRIBUTES"] = m_stock.CreateObject(typeof(AttrBinary));
                ((IAttrBinary)page["ATTRIBUTES"]).Data = new byte[] { 1, 2, 3 };
                page["Note"] = "text";
                docs[1].IndexValues["CustomerNumber"] = "4711";
                docs[1].PageAt(0).Image.SetRawBytes(new byte[] { 9, 8 });
                docs[1].PageAt(0).Image.Data = Image(30, Color.Lime);
            }
            m_stock.Save();

            PersistentStock loaded = new PersistentStock(m_folder);
            Assert.Equal("10,11|30", Widths(loaded));
            IPage loadedPage = loaded.Stock.DocumentAt(0).PageAt(1);
            Assert.Equal(7, loadedPage.ScanPageId);
            Assert.Equal(-1, loaded.Stock.DocumentAt(0).PageAt(0).ScanPageId);
            Assert.Equal(new[] { "marker:quality" }, loadedPage.Groups);
            Assert.Equal(new byte[] { 1, 2, 3 }, ((IAttrBinary)loadedPage["ATTRIBUTES"]).Data);
            Assert.Equal("text", loadedPage["Note"]);
            Assert.Equal("4711", loaded.Stock.DocumentAt(1).IndexValues["CustomerNumber"]);
            XImage image = loaded.Stock.DocumentAt(1).PageAt(0).Image.Data;
            Assert.Equal(300, image.HorizontalResolution);
            Assert.Equal(200, image.VerticalResolution);
            using (Bitmap bitmap = image.ToBitmap())
                Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
            Assert.Equal(new byte[] { 9, 8 }, loaded.Stock.DocumentAt(1).PageAt(0).Image.RawBytes);
            Assert.False(loaded.CanUndo);
        }

        [Fact]
        public void SynchronizeDropsRemovedPagesAndKeepsFocusValid()
        {
            IDocument[] docs = AddDocuments(3, 2);
            DocumentSelection selection = Select(docs[0].PageAt(1), docs[0].PageAt(2), docs[1].PageAt(0));
            selection.SetFocus(docs[0], docs[0].PageAt(1));
            selection.SetSynchPoint();
            int changes = 0, focusChanges = 0;
            selection.SelectionChange += sender => changes++;
            selection.FocusChange += sender => focusChanges++;
            IPage third = docs[0].PageAt(2);
            using (new StockWriteLock(m_stock))
            {
                docs[0].PageRemove(docs[0].PageAt(1));
                m_stock.Stock.DocumentRemove(docs[1]);
            }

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
        public void InvertSelectionSelectsEveryOtherPageOfTheBatch()
        {
            IDocument[] docs = AddDocuments(2, 1, 1);
            DocumentSelection selection = Select(docs[0].PageAt(0), docs[1].PageAt(0));
            SelectionOperation.InvertSelection(selection);
            Assert.Equal(new[] { docs[0], docs[2] }, selection.Cast<IDocument>());
            Assert.Equal(new[] { docs[0].PageAt(1) }, selection.GetPageSelection(docs[0]).Cast<IPage>());
            Assert.Equal(1, selection.GetPageSelection(docs[2]).Count);
            Assert.Same(docs[0].PageAt(0), selection.FocusedPage);
        }

        [Fact]
        public void MoveCommandResultsAndEmptySelection()
        {
            IDocument[] docs = AddDocuments(4, 1);
            IPage first = docs[0].PageAt(0), last = docs[1].PageAt(0);
            IDocumentSelection moved = new MoveCommand(Select(first, last), new PageTarget(docs[0], 3)).Process();
            Assert.Equal("11,12,10,14,13", Widths(m_stock)); // before the page that was at 3; the emptied document is gone
            Assert.Equal(new[] { first, last }, moved.GetPageSelection(docs[0]).Cast<IPage>());
            Assert.Same(first, moved.FocusedPage);

            Assert.Equal(0, new MoveCommand(Select(), new PageTarget(docs[0], 0)).Process().Count);
            m_stock.Undo();
            Assert.Equal("10,11,12,13|14", Widths(m_stock));
        }

        [Fact]
        public void DeletePageCommandResults()
        {
            IDocument[] docs = AddDocuments(3, 1, 2);
            IDocumentSelection next = new DeletePageCommand(Select(docs[0].PageAt(2)), true).Process();
            Assert.Same(docs[0].PageAt(1), next.FocusedPage); // last page of a document: the one before
            next = new DeletePageCommand(Select(docs[1].PageAt(0)), true).Process();
            Assert.Equal("10,11|14,15", Widths(m_stock));
            Assert.Same(docs[2].PageAt(0), next.FocusedPage); // document dropped: the next one
            next = new DeletePageCommand(Select(docs[2].PageAt(0), docs[2].PageAt(1)), true).Process();
            Assert.Same(docs[0].PageAt(1), next.FocusedPage); // no next document: last page of the batch
            Assert.True(next.GetPageSelection(docs[0]).IsSelected(docs[0].PageAt(1)));

            DocumentSelection empty = Select();
            empty.SetFocus(docs[0], docs[0].PageAt(0));
            Assert.Same(docs[0].PageAt(0), new DeletePageCommand(empty, true).Process().FocusedPage);
            Assert.Equal("10,11", Widths(m_stock));
        }

        [Fact]
        public void StockChangeOfAddsIsThrottledByInterval()
        {
            IDocument doc = AddDocuments(1)[0];
            int changes = 0;
            m_stock.StockChange += sender => changes++;
            m_stock.StockChangeNotificationOnAddInterval = 3;
            for (int i = 0; i < 5; i++)
                using (new StockWriteLock(m_stock))
                    doc.PageCreateAndAppend();
            Assert.Equal(1, changes);
            m_stock.StockChangeNotificationOnAddInterval = 0; // the two not notified yet
            Assert.Equal(2, changes);
            m_stock.StockChangeNotificationOnAddInterval = 3;
            using (new StockWriteLock(m_stock))
                doc.PageAt(0).AddToGroup("marker:default"); // not an add: at once
            using (new StockWriteLock(m_stock)) { } // no change: no event
            Assert.Equal(3, changes);
        }

        [Fact]
        public void PageSerializationHelpersSurviveTheClipboard()
        {
            IPage page = AddDocuments(1)[0].PageAt(0);
            using (new StockWriteLock(m_stock))
            {
                page.AddToGroup("marker:default");
                page["ATTRIBUTES"] = m_stock.CreateObject(typeof(AttrBinary));
                ((IAttrBinary)page["ATTRIBUTES"]).Data = new byte[] { 4, 5 };
            }
            PageSerializationHelper[] pasted = null;
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    DataObject data = new DataObject();
                    data.SetData(new[] { new PageSerializationHelper(m_stock, page) });
                    Clipboard.SetDataObject(data);
                    pasted = Clipboard.GetDataObject().GetData(typeof(PageSerializationHelper[])) as PageSerializationHelper[];
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            Assert.Null(error);
            Assert.Single(pasted);
            XImage image = new XImage(pasted[0].Image);
            Assert.Equal(10, image.Width);
            Assert.Equal(300, image.HorizontalResolution);
            Assert.Equal(new byte[] { 4, 5 }, pasted[0].Attributes);
            Assert.Equal(new[] { "marker:default" }, pasted[0].Bookmarks);
            Assert.Null(pasted[0].RawBytes);
        }
    }
}
