using System;
using System.Collections;
using System.Collections.Generic;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// The batch of the client: the stock of documents, its flags and events.
    /// </summary>
    public interface IPersistentStock
    {
        IStock Stock { get; }
        bool UseColorImage { get; set; }
        bool BackGroundScanning { get; set; }
        bool PauseLastPageSelection { get; set; }
        bool AllowDocSelChange { get; set; }
        int StockChangeNotificationOnAddInterval { get; set; }
        IDocumentSelection SelectedDocuments { get; set; }
        object CreateObject(Type type);

        /// <summary>
        /// Raised after the batch has changed.
        /// </summary>
        event Action<object> StockChange;

        /// <summary>
        /// Raised for pages whose image a rescan replaced or that a rescan inserted.
        /// </summary>
        event Action<object, IPage[]> PageChange;
    }

    /// <summary>
    /// The documents of the batch.
    /// </summary>
    public interface IStock
    {
        int DocumentCount { get; }
        IList<IDocument> Documents { get; }
        int DocumentIndexOf(IDocument doc);
        IDocument DocumentAt(int index);
        IDocument DocumentCreateAndAppend();
        IDocument DocumentCreateAt(int index);
        void DocumentRemove(IDocument doc);
    }

    /// <summary>
    /// A document of the batch: its pages in order and its index values.
    /// </summary>
    public interface IDocument
    {
        IList<IPage> Pages { get; }
        int PageCount { get; }
        int Index { get; }
        int DocState { get; }
        Dictionary<string, string> IndexValues { get; }
        int PageIndexOf(IPage page);
        IPage PageAt(int index);
        IPage PageCreateAndAppend();
        IPage PageCreateAt(int index);
        void PageRemove(IPage page);
    }

    /// <summary>
    /// A page: image, attributes by name, groups (markers are groups).
    /// </summary>
    public interface IPage
    {
        IAttrImage Image { get; set; }
        bool IsRemoved { get; }
        int ScanPageId { get; set; }
        IDocument Document { get; }
        object this[string attributeName] { get; set; }
        string[] AttributeNames { get; }
        string[] Groups { get; }
        void AddToGroup(string group);
        void RemoveFromGroup(string group);
        bool IsInGroup(string group);
    }

    public interface IAttrImage
    {
        Nordaza.XImaging.XImage Data { get; set; }
        bool ColorDataAvailable { get; }
        byte[] RawBytes { get; }
        void SetRawBytes(byte[] bytes);
    }

    public interface IAttrBinary
    {
        byte[] Data { get; set; }
    }

    /// <summary>
    /// The selected pages of one document.
    /// </summary>
    public interface IPageSelection : IEnumerable
    {
        int Count { get; }
        IPage this[int index] { get; }
        bool IsSelected(IPage page);
        void AddPage(IPage page);
    }

    /// <summary>
    /// Selected documents with their page selections and the focus.
    /// </summary>
    public interface IDocumentSelection : IEnumerable, ICloneable
    {
        int Count { get; }
        int TotalPageCount { get; }
        IDocument this[int index] { get; }
        IDocument FocusedDocument { get; }
        IPage FocusedPage { get; }
        IPersistentStock PersistentStock { get; }
        IStock Stock { get; }
        bool RunInitScript { get; set; }
        IPageSelection GetPageSelection(IDocument doc);
        void AddDocument(IDocument doc);
        void SetFocus(IDocument doc, IPage page);
        void SetSynchPoint();
        void Synchronize();
        void Synchronize(bool notify);
        void DocumentPropertyChanged();
        void CopyFrom(IDocumentSelection other);
        void Clear();
        void UndoRedoChanged();
        void ReplaceSelection(ArrayList docsWithPages);
        event Action<object> SelectionChange;
        event Action<object> FocusChange;
    }

    /// <summary>
    /// Undo and redo of the changes to the batch.
    /// </summary>
    public interface IUndoable
    {
        bool UndoEnabled { get; set; }
        bool CanUndo { get; }
        bool CanRedo { get; }
        void Undo();
        void Redo();
    }
}
