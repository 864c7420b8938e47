/*
 * Saves the stock's documents to a folder and reads them back. Save walks every document and page
 * under a read lock, writing one XML file and one PNG per page image. Load rebuilds the documents
 * and pages through the stock's own create-and-append methods. m_imageFiles links in-memory images
 * to their PNG names, so an image already on disk is not encoded again. Save deletes the page
 * files the new batch no longer uses, and only binary attributes survive a save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;
using Nordaza.XImaging;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// The cache folder: batch.xml (documents, index values, pages, groups, attributes, scan page
    /// ids) and one PNG per page image.
    /// </summary>
    public partial class PersistentStock
    {
        #region Constants
        private const string BatchFileName = "batch.xml";
        /// <summary>
        /// Save treats every file in the folder whose name starts with this prefix as a page file,
        /// and deletes any that the new batch does not name.
        /// </summary>
        private const string PageFilePrefix = "page";
        #endregion

        #region Fields
        /// <summary>
        /// The PNG file (in the cache folder) each image was last loaded from or saved to; an
        /// image never changes, so Save writes only the images it does not hold.
        /// </summary>
        private Dictionary<XImage, string> m_imageFiles = new Dictionary<XImage, string>();
        #endregion

        #region Properties
        /// <summary>
        /// The folder Save writes the batch to.
        /// </summary>
        public string CacheFolder
        {
            get { return m_cacheFolder; }
            // Save creates this folder when it is missing; Load returns quietly when it holds no
            // batch.xml.
            set { m_cacheFolder = value; }
        }

        /// <summary>
        /// A per-user path under the local application data folder, so each user of the machine has
        /// a separate batch.
        /// </summary>
        private static string DefaultCacheFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Nordaza", "Scan", "Cache");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the batch to the cache folder (at shutdown). The new page files are written
        /// first and batch.xml replaced last, so a failed save leaves the previous batch.
        /// </summary>
        public void Save()
        {
            string folder = m_cacheFolder;
            Directory.CreateDirectory(folder);
            // The UTC tick count makes this save's new page names differ from earlier ones, so a
            // new PNG never overwrites a file the old batch.xml still names; with stamp 5, the
            // names are page5_0, page5_1 and so on.
            string stamp = DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
            List<string> written = new List<string>();
            // Built fresh on every save, so images no longer in the stock drop out of the map once
            // it replaces m_imageFiles.
            Dictionary<XImage, string> imageFiles = new Dictionary<XImage, string>();
            string batchPath = Path.Combine(folder, BatchFileName);
            // The XML goes to batch.xml.new first, and batch.xml is replaced only after that
            // writer has closed.
            string newBatchPath = batchPath + ".new";

            // The lock covers only the walk over the stock; the file swap and the cleanup below
            // run after it is released.
            using (new StockReadLock(this))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(newBatchPath, settings))
                {
                    writer.WriteStartElement("Batch");
                    foreach (Document doc in m_documents)
                    {
                        writer.WriteStartElement("Document");
                        foreach (Page page in doc.PageList)
                        {
                            writer.WriteStartElement("Page");
                            writer.WriteAttributeString("ScanPageId", page.ScanPageId.ToString(CultureInfo.InvariantCulture));
                            if (page.Image != null && page.Image.Data != null)
                            {
                                XImage image = page.Image.Data;
                                string name;
                                // An image is encoded when it has never been saved or its PNG is
                                // gone from the folder; otherwise its old name is reused.
                                if (!m_imageFiles.TryGetValue(image, out name) || !File.Exists(Path.Combine(folder, name + ".png")))
                                {
                                    // The suffix counts the image pages already recorded in this
                                    // save, whether their names were reused or new, so the third
                                    // image page of the batch gets _2.
                                    name = PageFilePrefix + stamp + "_" + written.Count;
                                    using (Bitmap bitmap = image.ToBitmap())
                                    {
                                        bitmap.Save(Path.Combine(folder, name + ".png"), ImageFormat.Png);
                                    }
                                }
                                // Recorded in the new map whether the name was reused or new, so
                                // the next save can find it.
                                imageFiles[image] = name;
                                written.Add(name + ".png");
                                writer.WriteAttributeString("Image", name + ".png");
                                // The resolution is kept in the XML because LoadImage applies it
                                // again instead of relying on the PNG.
                                writer.WriteAttributeString("HorizontalResolution", image.HorizontalResolution.ToString(CultureInfo.InvariantCulture));
                                writer.WriteAttributeString("VerticalResolution", image.VerticalResolution.ToString(CultureInfo.InvariantCulture));
                            }
                            foreach (string group in page.Groups)
                            {
                                writer.WriteElementString("Group", group);
                            }
                            // Every attribute name is visited, but WriteAttribute writes nothing
                            // for a value that is not binary.
                            foreach (string name in page.AttributeNames)
                            {
                                WriteAttribute(writer, name, page[name]);
                            }
                            writer.WriteEndElement();
                        }
                        // Index elements come after the pages, but Load selects Index and Page
                        // elements by name, so their order does not matter to it.
                        foreach (KeyValuePair<string, string> value in doc.IndexValues)
                        {
                            writer.WriteStartElement("Index");
                            writer.WriteAttributeString("Name", value.Key);
                            writer.WriteString(value.Value);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }

            // File.Move throws when the target exists, so the previous batch.xml is deleted first.
            if (File.Exists(batchPath))
            {
                File.Delete(batchPath);
            }
            File.Move(newBatchPath, batchPath);
            // The map is replaced only after the new batch.xml is in place, so a save that throws
            // earlier leaves the old map as it was.
            m_imageFiles = imageFiles;
            // Every prefixed file that this batch does not name is deleted, including the page
            // files of earlier saves.
            foreach (string path in Directory.GetFiles(folder, PageFilePrefix + "*"))
            {
                if (!written.Contains(Path.GetFileName(path)))
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// A binary attribute (the only kind the program stores) as base64.
        /// </summary>
        private static void WriteAttribute(XmlWriter writer, string name, object value)
        {
            IAttrBinary binary = value as IAttrBinary;
            if (binary == null)
            {
                return;
            }
            writer.WriteStartElement("Attribute");
            writer.WriteAttributeString("Name", name);
            // A null Data value is written as an empty element, and Load turns that back into null
            // Data.
            if (binary.Data != null)
            {
                writer.WriteString(Convert.ToBase64String(binary.Data));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the batch saved in the cache folder, if any (no undo step, no event).
        /// </summary>
        private void Load()
        {
            string batchPath = Path.Combine(m_cacheFolder, BatchFileName);
            // A missing batch file leaves the stock empty and throws nothing.
            if (!File.Exists(batchPath))
            {
                return;
            }
            XmlDocument xml = new XmlDocument();
            xml.Load(batchPath);
            foreach (XmlElement docElement in xml.DocumentElement.SelectNodes("Document"))
            {
                // Each document is appended in the order it appears in the file.
                IDocument doc = ((IStock)this).DocumentCreateAndAppend();
                foreach (XmlElement indexElement in docElement.SelectNodes("Index"))
                {
                    // When an Index name repeats, the later value overwrites the earlier one.
                    doc.IndexValues[indexElement.GetAttribute("Name")] = indexElement.InnerText;
                }
                foreach (XmlElement pageElement in docElement.SelectNodes("Page"))
                {
                    IPage page = doc.PageCreateAndAppend();
                    // int.Parse throws when the ScanPageId attribute is missing or is not an
                    // invariant-culture integer.
                    page.ScanPageId = int.Parse(pageElement.GetAttribute("ScanPageId"), CultureInfo.InvariantCulture);
                    if (pageElement.HasAttribute("Image"))
                    {
                        page.Image = new AttrImage();
                        page.Image.Data = LoadImage(pageElement);
                        // The name is stored without .png, the same form Save uses as its key, so
                        // an unchanged loaded image is not written again.
                        m_imageFiles[page.Image.Data] = Path.GetFileNameWithoutExtension(pageElement.GetAttribute("Image"));
                    }
                    foreach (XmlElement groupElement in pageElement.SelectNodes("Group"))
                    {
                        page.AddToGroup(groupElement.InnerText);
                    }
                    foreach (XmlElement attributeElement in pageElement.SelectNodes("Attribute"))
                    {
                        string text = attributeElement.InnerText;
                        AttrBinary binary = new AttrBinary();
                        // Empty text stands for null Data, matching what WriteAttribute writes.
                        binary.Data = text.Length > 0 ? Convert.FromBase64String(text) : null;
                        page[attributeElement.GetAttribute("Name")] = binary;
                    }
                }
            }
        }

        private XImage LoadImage(XmlElement pageElement)
        {
            // The bytes are read into memory first, so the Bitmap does not hold the PNG file open
            // while a later Save may delete it.
            byte[] bytes = File.ReadAllBytes(Path.Combine(m_cacheFolder, pageElement.GetAttribute("Image")));
            using (MemoryStream stream = new MemoryStream(bytes))
            using (Bitmap bitmap = new Bitmap(stream))
            {
                // PNG does not keep the resolution on every platform.
                bitmap.SetResolution(
                    float.Parse(pageElement.GetAttribute("HorizontalResolution"), CultureInfo.InvariantCulture),
                    float.Parse(pageElement.GetAttribute("VerticalResolution"), CultureInfo.InvariantCulture));
                return new XImage(bitmap);
            }
        }
        #endregion
    }
}
