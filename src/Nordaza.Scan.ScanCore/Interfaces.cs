using System;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore
{
    public delegate void FinishedDelegate();

    /// <summary>
    /// A screen that tells when its work is finished.
    /// </summary>
    public interface INotifyFinished
    {
        event FinishedDelegate FinishedEvent;
    }
}

namespace Nordaza.Scan.ScanCore.Operations
{
    /// <summary>
    /// How inputs, releases and manual operations report back to the screen that started them.
    /// </summary>
    public interface IManualOperationCallback
    {
        void Finished(IDocumentSelection selection);
        void Progress(int done, int total);
        bool Canceled { get; }
        int SilentArchiveMode { get; }
        bool SilentScanOfFax { get; }
    }

    /// <summary>
    /// Where a MoveCommand puts the pages.
    /// </summary>
    public interface IMoveTarget
    {
        IDocument Document { get; }
        int Index { get; }
    }
}
