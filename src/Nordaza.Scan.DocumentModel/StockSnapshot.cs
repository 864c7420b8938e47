using System;
using System.Collections.Generic;
using Nordaza.XImaging;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// The structure of the batch at one moment (documents, their pages, each page's state), or
    /// the part of it an undo step changes.
    /// </summary>
    internal sealed class StockSnapshot
    {
        #region Fields
        /// <summary>
        /// The documents in order; null in a part that leaves them alone.
        /// </summary>
        public List<IDocument> Documents;
        public readonly Dictionary<IDocument, List<IPage>> Pages = new Dictionary<IDocument, List<IPage>>();
        public readonly Dictionary<IPage, PageState> States = new Dictionary<IPage, PageState>();
        #endregion

        #region Methods
        /// <summary>
        /// The whole batch as it is now.
        /// </summary>
        public static StockSnapshot Capture(List<IDocument> documents)
        {
            StockSnapshot snapshot = new StockSnapshot();
            snapshot.Documents = new List<IDocument>(documents);
            foreach (Document doc in documents)
            {
                snapshot.Pages[doc] = new List<IPage>(doc.PageList);
                foreach (Page page in doc.PageList)
                {
                    snapshot.States[page] = page.CaptureState();
                }
            }
            return snapshot;
        }

        /// <summary>
        /// What changed between two whole snapshots, as an undo step; null when nothing did.
        /// Fills added with the pages that came into the batch; addsOnly tells that nothing else
        /// happened (no page removed or changed, no document removed).
        /// </summary>
        public static UndoStep Diff(StockSnapshot before, StockSnapshot after, List<IPage> added, out bool addsOnly)
        {
            UndoStep step = new UndoStep();
            bool removedOrChanged = false;

            if (!SameList(before.Documents, after.Documents))
            {
                step.Before.Documents = before.Documents;
                step.After.Documents = after.Documents;
                removedOrChanged = before.Documents.Exists(doc => !after.Pages.ContainsKey(doc));
            }

            // A document created in the step had no pages before it; a removed one keeps its list.
            List<IDocument> documents = new List<IDocument>(before.Pages.Keys);
            documents.AddRange(after.Documents.FindAll(doc => !before.Pages.ContainsKey(doc)));
            foreach (IDocument doc in documents)
            {
                List<IPage> pagesBefore, pagesAfter;
                if (!before.Pages.TryGetValue(doc, out pagesBefore))
                {
                    pagesBefore = new List<IPage>();
                }
                if (!after.Pages.TryGetValue(doc, out pagesAfter))
                {
                    pagesAfter = new List<IPage>(((Document)doc).PageList);
                }
                if (!SameList(pagesBefore, pagesAfter))
                {
                    step.Before.Pages[doc] = pagesBefore;
                    step.After.Pages[doc] = pagesAfter;
                }
            }

            // A page created in the step needs no state: undo takes it out, redo brings it back
            // as it is.
            foreach (KeyValuePair<IPage, PageState> entry in before.States)
            {
                PageState stateAfter;
                if (!after.States.TryGetValue(entry.Key, out stateAfter))
                {
                    stateAfter = ((Page)entry.Key).CaptureState();
                    removedOrChanged = true;
                }
                if (!entry.Value.SameAs(stateAfter))
                {
                    step.Before.States[entry.Key] = entry.Value;
                    step.After.States[entry.Key] = stateAfter;
                    removedOrChanged = true;
                }
            }

            foreach (IDocument doc in after.Documents)
            {
                added.AddRange(after.Pages[doc].FindAll(page => !before.States.ContainsKey(page)));
            }
            addsOnly = added.Count > 0 && !removedOrChanged;
            return step.IsEmpty ? null : step;
        }

        /// <summary>
        /// Puts this part of a snapshot into the batch and marks what left it as removed.
        /// </summary>
        public void ApplyTo(List<IDocument> documents)
        {
            List<IDocument> documentsBefore = new List<IDocument>(documents);
            if (Documents != null)
            {
                documents.Clear();
                documents.AddRange(Documents);
            }
            foreach (Document doc in documentsBefore)
            {
                doc.InBatch = false;
                foreach (Page page in doc.PageList)
                {
                    page.Owner = null;
                }
            }
            foreach (KeyValuePair<IDocument, List<IPage>> entry in Pages)
            {
                List<IPage> pages = ((Document)entry.Key).PageList;
                foreach (Page page in pages)
                {
                    page.Owner = null;
                }
                pages.Clear();
                pages.AddRange(entry.Value);
            }
            foreach (KeyValuePair<IPage, PageState> entry in States)
            {
                ((Page)entry.Key).RestoreState(entry.Value);
            }
            foreach (Document doc in documents)
            {
                doc.InBatch = true;
                foreach (Page page in doc.PageList)
                {
                    page.Owner = doc;
                }
            }
        }

        private static bool SameList<T>(List<T> a, List<T> b) where T : class
        {
            if (a.Count != b.Count)
            {
                return false;
            }
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// What undo keeps of a page: its image, groups, attributes and scan page id.
    /// </summary>
    internal sealed class PageState
    {
        #region Fields
        public IAttrImage Image;
        public XImage ImageData;
        public byte[] RawBytes;
        public int ScanPageId;
        public string[] Groups;
        public string[] AttributeNames;
        public object[] AttributeValues;
        /// <summary>
        /// The data of each IAttrBinary attribute (null for others).
        /// </summary>
        public byte[][] BinaryData;
        #endregion

        #region Methods
        public bool SameAs(PageState other)
        {
            if (Image != other.Image || ImageData != other.ImageData || RawBytes != other.RawBytes ||
                ScanPageId != other.ScanPageId || Groups.Length != other.Groups.Length ||
                AttributeNames.Length != other.AttributeNames.Length)
            {
                return false;
            }
            for (int i = 0; i < Groups.Length; i++)
            {
                if (Groups[i] != other.Groups[i])
                {
                    return false;
                }
            }
            for (int i = 0; i < AttributeNames.Length; i++)
            {
                int j = Array.IndexOf(other.AttributeNames, AttributeNames[i]);
                if (j < 0 || !Equals(AttributeValues[i], other.AttributeValues[j]) || BinaryData[i] != other.BinaryData[j])
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
