using System;
using System.Collections.Generic;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.ScanProcessing
{
    /// <summary>
    /// Kinds of manual operations; the browse screen sorts them into menus and toolbars.
    /// </summary>
    public enum EManualOperationType
    {
        PageImageFilter,
        PageColorDepth,
        PageRotation,
        PageImageEnhancement,
        PageMarker,
        DocumentSeperator,
        DocumentClassification,
        DocumentManipulator,
        Output,
        Recognition
    }

    /// <summary>
    /// Kinds of sub-profiles (the export one is the only one looked up).
    /// </summary>
    public enum ESubProfileType
    {
        none,
        SPT_Export
    }

    /// <summary>
    /// Priority of the worker thread of an input.
    /// </summary>
    public enum ThreadPrio
    {
        NotSet,
        Normal
    }

    /// <summary>
    /// What the user chose in the scanner settings dialog.
    /// </summary>
    public enum ConfigureScannerAction
    {
        Cancel,
        All,
        ScanSettingsOnly
    }

    /// <summary>
    /// An operation on the selected pages or documents.
    /// </summary>
    public interface IManualOperation
    {
        EManualOperationType Type { get; }
        string UID { get; }
        string Name { get; }
        string Description { get; }
        byte[] Icon { get; }
        int Shortcut { get; }
        bool IsEnabled(IDocumentSelection selection);
        bool Configure(IntPtr hwnd, IDocumentSelection selection);
        IManualOperationControl Execute(IntPtr hwnd, IDocumentSelection selection, IManualOperationCallback callback);
    }

    /// <summary>
    /// Controls a running manual operation.
    /// </summary>
    public interface IManualOperationControl
    {
        void Pause();
        void Resume();
        void Terminate();
    }

    /// <summary>
    /// A configured profile: its input and export and how to run them.
    /// </summary>
    public interface IProfileInfo
    {
        string UID { get; }
        string Name { get; }
        string InputID { get; }
        string ExportID { get; }
        string ExporterName { get; }
        string ScannerName { get; }
        bool Rescan { set; }
        ConfigureScannerAction ConfigureScanner(IntPtr hwnd);
        void ExecuteInput(IPersistentStock stock, IntPtr hwnd, IManualOperationCallback callback);
        void ExecuteSelectedInput(IDocumentSelection selection, IntPtr hwnd, IManualOperationCallback callback);
        void ExecuteInputInsert(IPersistentStock stock, IDocument doc, IntPtr hwnd, IManualOperationCallback callback, int insertPosition);
        void ExecuteDragnDropInput(IPersistentStock stock, IDocument targetDoc, IntPtr hwnd, IManualOperationCallback callback, ThreadPrio prio, int pageIndex);
        void ExecuteRelease(IDocumentSelection selection, IIndexingValues indexingValues, IntPtr hwnd, IManualOperationCallback callback);
        void RestoreInputSubProfile();
    }

    /// <summary>
    /// A sub-profile (for the export: the archive's Server and Root).
    /// </summary>
    public interface ISubProfileInfo
    {
        string Name { get; }
        string Server { get; }
        string Root { get; }
    }

    /// <summary>
    /// The index values of the documents handed to a release.
    /// </summary>
    public interface IIndexingValues
    {
        IDictionary<string, string> GetValues(IDocument doc);
    }
}
