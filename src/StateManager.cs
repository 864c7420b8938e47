/*
 * Defines tool strip buttons and split buttons that carry a second, large image, and a static
 * helper that saves and restores the layout of the strips in a ToolStripContainer's top panel as
 * XML. SaveState walks the panel's rows and writes a RebarState document with one Band per strip
 * (position, size, visibility, row, large-image flag) and one child element per item. LoadState
 * parses such text, groups bands by row, applies each band to its strip (location, size, item
 * order and visibility, image size) and then rejoins the strips to the panel row by row. Strips
 * are matched to bands through caller-supplied name maps in both directions, so the names written
 * on save must be the keys used on load. Before a layout is applied, the reset XML is parsed and
 * each of its bands is kept in its strip's Tag. A few steps differ on Mono, where panel joining
 * behaves differently; the file also declares the state-manager and configuration interfaces and
 * an input-mode enum.
 */
using System;

using System.Collections.Generic;


using System.IO;

using System.Drawing;

using System.Windows.Forms;


using System.Xml;

using System.Diagnostics;



namespace Nordaza.Scan.App

{
    /// <summary>
    /// Keeps a small and a large image beside the current Image. ToolStripsState.LoadState switches
    /// Image to ImageLarge when a band asks for large images, and SaveState detects that by
    /// comparing Image with ImageLarge by reference. ImageScaling is None, so every image draws at
    /// its own pixel size.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(true)]

    [System.Drawing.ToolboxBitmap(typeof(Button))]

    [System.ComponentModel.ToolboxItem(true)]

    [System.Windows.Forms.Design.ToolStripItemDesignerAvailability(System.Windows.Forms.Design.ToolStripItemDesignerAvailability.ToolStrip)]

    public class ToolStripButtonTwoImages : ToolStripButton

    {

        private Image m_ImageSmall;

        private Image m_ImageLarge;

        /// <summary>
        /// Mirrors Available after ToolStripsState.LoadState applies a band; both constructors
        /// start it at true.
        /// </summary>
        private bool m_ActualInStrip;

        private object m_Command;



        [

        System.ComponentModel.Browsable(true),

        System.ComponentModel.Category("Appearance")

        ]

        public Image ImageSmall

        {

            get { return m_ImageSmall; }

            set { m_ImageSmall = value; }

        }



        [

        System.ComponentModel.Browsable(true),

        System.ComponentModel.Category("Appearance")

        ]

        public Image ImageLarge

        {

            get { return m_ImageLarge; }

            set { m_ImageLarge = value; }

        }



        [System.ComponentModel.Browsable(true)]

        public bool TextVisible

        {

            // True only when DisplayStyle is ImageAndText. Setting false picks Image, so a style
            // set elsewhere, for example Text, reads back as false.
            get { return (DisplayStyle == ToolStripItemDisplayStyle.ImageAndText); }

            set 

            {

                if (value == true)

                {

                    DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;

                }

                else

                {

                    DisplayStyle = ToolStripItemDisplayStyle.Image;

                }

            }

        }



        public bool ActualInStrip

        {

            get { return m_ActualInStrip; }

            set { m_ActualInStrip = value; }

        }

        public object Command

        {

            get { return m_Command; }

            set { m_Command = value; }

        }



        /// <summary>
        /// Leaves both images null and Image unset; the caller has to assign ImageSmall, ImageLarge
        /// and Image before the large-image switch has anything to show.
        /// </summary>
        public ToolStripButtonTwoImages()

            : base()

        {

            ImageScaling = ToolStripItemImageScaling.None;

            m_ImageSmall = null;

            m_ImageLarge = null;

            m_ActualInStrip = true;

            m_Command = null;

            ImageScaling = ToolStripItemImageScaling.None;

        }



        /// <summary>
        /// The given Image is shown first and also becomes ImageSmall; DisplayStyle Image hides the
        /// text until TextVisible is set to true.
        /// </summary>
        public ToolStripButtonTwoImages(string name, string text, string ToolTip, Image Image, Image LargeImage)

            : base()

        {

            Name = name;

            Text = text;

            this.Image = Image;

            ToolTipText = ToolTip;

            m_ImageSmall = Image;

            m_ImageLarge = LargeImage;

            m_ActualInStrip = true;

            m_Command = null;

            DisplayStyle = ToolStripItemDisplayStyle.Image;

            ImageScaling = ToolStripItemImageScaling.None;

        }

    }





    /// <summary>
    /// Split-button counterpart of ToolStripButtonTwoImages with the same large-image handling in
    /// ToolStripsState. SubProfile is fixed at construction: only a read-only property exposes it,
    /// and the constructors without that argument leave it at none.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(true)]

    [System.Drawing.ToolboxBitmap(typeof(MenuStrip))]

    [System.ComponentModel.ToolboxItem(true)]

    [System.Windows.Forms.Design.ToolStripItemDesignerAvailability(System.Windows.Forms.Design.ToolStripItemDesignerAvailability.ToolStrip)]

    public class ToolStripSplitButtonTwoImages : ToolStripSplitButton

    {

        private Image m_ImageSmall;

        private Image m_ImageLarge;

        private bool m_ActualInStrip;

        private Nordaza.Scan.ScanProcessing.ESubProfileType m_SubProfile;



        [System.ComponentModel.Browsable(true)]

        public Image ImageSmall

        {

            get { return m_ImageSmall; }

            set { m_ImageSmall = value; }

        }

        [System.ComponentModel.Browsable(true)]

        public Image ImageLarge

        {

            get { return m_ImageLarge; }

            set { m_ImageLarge = value; }

        }

        public Nordaza.Scan.ScanProcessing.ESubProfileType SubProfile

        {

            get { return m_SubProfile; }

        }



        public bool TextVisible

        {

            get { return (DisplayStyle == ToolStripItemDisplayStyle.ImageAndText); }

            set 

            {

                if (value)

                {

                    DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;

                }

                else 

                {

                    DisplayStyle = ToolStripItemDisplayStyle.Image;

                }

            }

        }



        public bool ActualInStrip

        {

            get { return m_ActualInStrip; }

            set { m_ActualInStrip = value; }

        }



        public ToolStripSplitButtonTwoImages()

            : base()

        {

            ImageScaling = ToolStripItemImageScaling.None;

            m_SubProfile = Nordaza.Scan.ScanProcessing.ESubProfileType.none;

            m_ImageSmall = null;

            m_ImageLarge = null;

            m_ActualInStrip = true;

            ImageScaling = ToolStripItemImageScaling.None;

        }



        /// <summary>
        /// Takes the sub-profile type in place of a tooltip; ImageLarge stays null with this
        /// constructor.
        /// </summary>
        public ToolStripSplitButtonTwoImages(string name, string text, Image Image, Nordaza.Scan.ScanProcessing.ESubProfileType SubProfile)

            : base()

        {

            Name = name;

            Text = text;

            this.Image = Image;

            m_SubProfile = SubProfile;

            m_ImageSmall = Image;

            m_ImageLarge = null;

            m_ActualInStrip = true;

            ImageScaling = ToolStripItemImageScaling.None;

        }



        public ToolStripSplitButtonTwoImages(string strName, string strText, string strToolTipText, Image imageSmall, Image imageLarge)

            : base()

        {

            Name = strName;

            Text = strText;

            ToolTipText = strToolTipText;



            Image = imageSmall;

            // The button is sized to the small image; as in the other constructors the large image
            // is drawn at its own size.
            if (imageSmall != null)

                Size = imageSmall.Size;



            m_SubProfile = Nordaza.Scan.ScanProcessing.ESubProfileType.none;

            m_ImageSmall = imageSmall;

            m_ImageLarge = imageLarge;

            m_ActualInStrip = true;

            ImageScaling = ToolStripItemImageScaling.None;

        }

    } 









    /// <summary>
    /// Static-only helper (its constructor is private) that turns the top panel's strip layout into
    /// RebarState XML and back. Row numbers are indices into panel.Rows at save time, and Row, X
    /// and Y pass through short.Parse on load, so they must fit in -32768..32767.
    /// </summary>
    internal class ToolStripsState

    {

        /// <summary>
        /// Pairs a strip with the X and Y saved in its Band element, so a row's strips can be
        /// ordered by position before they are joined.
        /// </summary>
        internal class ToolStripPlusLocation

        {

            public ToolStripPlusLocation(ToolStrip stripInit, int xInit, int yInit)

            {

                strip = stripInit;

                x = xInit;

                y = yInit;

            }

            public ToolStrip strip;

            public int x;

            public int y;

        }



        /// <summary>
        /// Pairs a strip with its current X and the index of the panel row it sits in;
        /// GetSortedRowStrips builds these and SetSortedRowStrips consumes them.
        /// </summary>
        internal class ToolStripPlusXLocation

        {

            public ToolStripPlusXLocation(ToolStrip stripInit, int xInit, int rowInit)

            {

                strip = stripInit;

                x = xInit;

                row = rowInit;

            }

            public ToolStrip strip;

            public int x;

            internal int row;

        }





        // Mono's ToolStripPanel.Join ignores the row: it puts the strip after the strips of the last
        // row, or into a new row when the strip does not fit there, and the panel's first layout
        // (when shown) orders its strips by TabIndex. So there each row is joined left to right, its
        // first strip made too wide to fit into the row before (the row's layout gives it back its
        // own width).
        private static readonly bool s_joinAppends = Type.GetType("Mono.Runtime") != null;

        private ToolStripsState()

        {

        }



        // used for reset state

        internal static void StoreResetState(string strXmlState, Dictionary<string, ToolStrip> rebar2Strip)

        {

            // Each Band whose Name is a key of rebar2Strip leaves its own outer XML in that
            // strip's Tag, overwriting any earlier Tag. A string of that form parses as a
            // one-element document in LoadState(string, ToolStrip). Unknown names are logged and
            // skipped, and a parse failure is logged before any Tag is changed.
            try

            {

                XmlDocument xmlStateDoc = new XmlDocument();

                // With no resolver, external DTDs or entities referenced by the state text are not
                // fetched.
                xmlStateDoc.XmlResolver = null;

                xmlStateDoc.LoadXml(strXmlState);



                // find all band nodes

                XmlNodeList bandList = xmlStateDoc.GetElementsByTagName("Band");

                foreach (XmlNode bandNode in bandList)

                {

                    string strToolStripName = string.Empty;



                    XmlAttributeCollection attrCollection = bandNode.Attributes;

                    foreach (XmlAttribute attr in attrCollection)

                    {

                        // Only the first Name attribute counts: the break ends the attribute loop
                        // on a hit and on a miss alike.
                        if ("Name" == attr.Name)

                        {

                            try

                            {

                                ToolStrip toolStrip = rebar2Strip[attr.Value];

                                toolStrip.Tag = bandNode.OuterXml;



                                break;

                            }

                            catch (KeyNotFoundException e1)

                            {

                                Trace.WriteLine("LoadResetState: " + e1.Message, "2.LOGSEV");

                                break;

                            }

                        }

                    }

                }

            }

            catch (Exception e)

            {

                Trace.WriteLine(e.Message, "2.LOGSEV");

            }

        }







        /// <summary>

        /// Compares the locations of two strips, first by Y, then by X.

        /// Answers the question : Is strip1 before strip2 (-1:0:1)

        /// Used for sorting strips according to the position on toolstrip rows

        /// </summary>

        private static int LocationComparer(ToolStripPlusLocation strip1, ToolStripPlusLocation strip2)

        {

            int iX1 = strip1.x;

            int iY1 = strip1.y;



            int iX2 = strip2.x;

            int iY2 = strip2.y;



            if (iX1 == iX2 && iY1 == iY2)

                return 0;



            // Y decides first: a strip at (3,25) against one at (100,0) returns 1, so a lower
            // strip counts as later whatever its X.
            if (iY1 < iY2)

                return -1;

            if (iY1 > iY2)

                return 1;



            if (iX1 < iX2)

                return -1;

            if (iX1 > iX2)

                return 1;



            return 0;

        }





        /// <summary>
        /// Insertion sort that shifts each element left past every earlier element comparing as
        /// before it, so the list ends in descending (Y, X) order: saved X values 3, 250, 120 in
        /// one row come out 250, 120, 3. The comparison is strict, so equal positions keep their
        /// relative order.
        /// </summary>
        private static void StableSort(List<ToolStripPlusLocation> strips)

        {

            if (strips == null)

                return;



            int n = strips.Count;



            for (int j = 1; j < n; j++)

            {

                // we need to place strips[j] in the correct place

                ToolStripPlusLocation strip = strips[j];



                // find where to insert (linear search is all we can do)

                int i = j - 1;

                // Strict < 0 stops at an equal position; that stop is what keeps ties in input
                // order.
                for (; i >= 0 && LocationComparer(strips[i], strip) < 0; i--)

                {

                    strips[i + 1] = strips[i];

                }



                // insert strip

                strips[i + 1] = strip;

            }

        }

        

         /// <summary>
         /// Steps run in a fixed order: reset bands go into each strip's Tag, layout is suspended
         /// and the panel widened, the state text is parsed, row lists are built and sorted, every
         /// band is applied to its strip, and only then is the panel cleared and refilled. The
         /// finally block restores the width and resumes layout after the early return and after a
         /// logged exception too.
         /// </summary>
         public static void LoadState(string strXmlResetState, string strXmlState, Dictionary<string, ToolStrip> rebar2Strip, ToolStripContainer toolStripContainer)

        {

            // store reset state for tools to be added to menu

            StoreResetState(strXmlResetState, rebar2Strip);





            toolStripContainer.SuspendLayout();



            ToolStripPanel panel = toolStripContainer.TopToolStripPanel;



            // Toolstrip control won't fit larger than the top toolstrippanel.

            // panel is docked to the top, so widening is OK

            int oldWidth = panel.Width;

            panel.Width = 10000;
            // Mono gives a docked panel that sizes itself the height of its shown strips flowed as
            // one line, whatever their rows; without AutoSize the panel keeps the height of its rows.
            if (s_joinAppends)
                panel.AutoSize = false;



            // A null or empty saved state falls back to the reset state, so a first run lays out
            // the defaults through the same path.
            if (String.IsNullOrEmpty(strXmlState))

            {

                strXmlState = strXmlResetState;

            }



            try

            {

                XmlDocument xmlStateDoc = new XmlDocument();

                xmlStateDoc.XmlResolver = null;

                xmlStateDoc.LoadXml(strXmlState);



                // find all band nodes

                XmlNodeList bandList = xmlStateDoc.GetElementsByTagName("Band");



                // reset to default state including menu items, if nothing has been saved so far

                if (bandList.Count == 0)

                {

                    // Reached when the chosen text parses but holds no Band element; the strips go
                    // back in the dictionary's enumeration order with their current settings, and
                    // nothing from the XML is applied to them.
                    Trace.WriteLine("No bands in xml for ToolStripContainer. Resetting toolbars...", "2.LOGSEV");



                    toolStripContainer.TopToolStripPanel.Controls.Clear();

                    foreach (ToolStrip strip in rebar2Strip.Values)

                    {

                        toolStripContainer.TopToolStripPanel.Controls.Add(strip);

                    }



                    return;

                }



                // Row lists hold only bands whose Name is a key of rebar2Strip. A Row, X or Y
                // value that short.Parse rejects throws out of GetStripsPerRow into the catch
                // below, which leaves the panel as it was, since it has not been cleared yet.
                Dictionary<int, List<ToolStripPlusLocation>> toolStripsPerRow = GetStripsPerRow(rebar2Strip, bandList);



                // sort ToolStrips per X per row for drawing

                foreach (int rowNo in toolStripsPerRow.Keys)

                {

                    List<ToolStripPlusLocation> toolStrips = toolStripsPerRow[rowNo];

                    // StableSort leaves each row in descending (Y, X) order; on Mono the reverse
                    // makes it ascending, so the appending Join receives the leftmost strip first.
                    StableSort(toolStrips);
                    if (s_joinAppends)
                        toolStrips.Reverse();

                }







                // load bandstates without setting the location

                foreach (XmlNode bandNode in bandList)

                {

                    // Every band with a known name is applied here, including bands without a Row
                    // attribute, which GetStripsPerRow puts in row 0.
                    XmlAttributeCollection attrCollection = bandNode.Attributes;

                    XmlAttribute attrName = attrCollection["Name"];

                    if (attrName != null)

                    {

                        try

                        {

                            ToolStrip toolStrip = rebar2Strip[attrName.Value];



                            // Sets location, size, visibility and item order while the strip is
                            // still in the panel; a band without child elements, or a strip
                            // without items, is left untouched by that method.
                            LoadState(bandNode, toolStrip, false);

                        }

                        catch (KeyNotFoundException e1)

                        {

                            Trace.WriteLine("LoadState: " + e1.Message, "2.LOGSEV");

                        }

                    }

                }



                // clear all strips

                // after clearing them one by one, we add them one by one to the correct toolstrip rows

                toolStripContainer.TopToolStripPanel.Controls.Clear();

                // TabIndex runs 0, 1, 2, ... across all rows in join order: rows {A, B} and {C}
                // give A=0, B=1, C=2.
                int tabIndex = 0;
                // Rows are joined in the order the dictionary yields its keys, each strip into row
                // rowNo. Strips of rebar2Strip with no matching Band are in no list, so after the
                // Clear above they are not put back on the panel.
                foreach (int rowNo in toolStripsPerRow.Keys)

                {

                    List<ToolStripPlusLocation> toolStrips = toolStripsPerRow[rowNo];
                    // toolStrips[0] always exists: a row key is added only together with its first
                    // strip.
                    if (s_joinAppends)
                        toolStrips[0].strip.Width = 10000;

                    foreach (ToolStripPlusLocation stripPlus in toolStrips)

                    {

                        // Strips are joined in list order per row, and the panel places each one
                        // relative to the strips already in the row, so the sort above decides the
                        // left-to-right order of the restored row; TabIndex keeps the joining order
                        // for Mono's first layout.
                        stripPlus.strip.TabIndex = tabIndex++;
                        toolStripContainer.TopToolStripPanel.Join(stripPlus.strip, rowNo);

                    }

                }

            }

            catch (Exception e)

            {

                Trace.WriteLine(e.Message, "2.LOGSEV");

            }

            finally

            {

                panel.Width = oldWidth;

                toolStripContainer.ResumeLayout();

            }

        }





        /// <summary>
        /// Groups bands by their Row value, reading X and Y for the later sort. A row's first band
        /// starts its list and each later band of that row is inserted at the front, so bands A, B,
        /// C of row 0 are listed C, B, A, and ties in the stable sort keep that reversed order.
        /// Bands without a Name are skipped, missing Row, X or Y count as 0, and unknown names are
        /// logged and skipped.
        /// </summary>
        internal static Dictionary<int, List<ToolStripPlusLocation>> GetStripsPerRow(Dictionary<string, ToolStrip> rebar2Strip, XmlNodeList bandList)

        {

            Dictionary<int, List<ToolStripPlusLocation>> toolStripsPerRow = new Dictionary<int, List<ToolStripPlusLocation>>();



            foreach (XmlNode bandNode in bandList)

            {

                XmlAttributeCollection attrCollection = bandNode.Attributes;

                XmlAttribute attrName = attrCollection["Name"];

                if (attrName != null)

                {

                    try

                    {

                        int row = GetIntAttribute("Row", attrCollection);

                        int x = GetIntAttribute("X", attrCollection);

                        int y = GetIntAttribute("Y", attrCollection);

                        ToolStrip strip = rebar2Strip[attrName.Value];



                        //  save toolstrips per row

                        if (toolStripsPerRow.ContainsKey(row))

                        {

                            toolStripsPerRow[row].Insert(0, new ToolStripPlusLocation(strip, x, y));

                        }

                        else

                        {

                            List<ToolStripPlusLocation> strips = new List<ToolStripPlusLocation>();

                            strips.Add(new ToolStripPlusLocation(strip, x, y));

                            toolStripsPerRow.Add(row, strips);

                        }

                    }

                    catch (KeyNotFoundException e1)

                    {

                        Trace.WriteLine("LoadState: " + e1.Message, "2.LOGSEV");

                    }

                }

            }

            return toolStripsPerRow;

        }



        internal static void DumpRows(ToolStripPanel panel, string context)

        {

            int rowNo = 0;

            foreach (ToolStripPanelRow row in panel.Rows)

            {

                foreach (ToolStrip strip in row.Controls)

                {

                    bool isvisible = strip.Visible;

                }

                rowNo++;

            }

        }



        private static void DumpStrips(List<ToolStripPlusLocation> stripsPlus, int rowNo, string context)

        {

            foreach (ToolStripPlusLocation stripPlus in stripsPlus)

            {

                ToolStrip strip = stripPlus.strip;

            }

        }



        /// <summary>
        /// Applies a band including its saved location.
        /// </summary>
        public static void LoadState(XmlNode bandNode, ToolStrip strip)

        {

            LoadState(bandNode, strip, false);

        }



        /// <summary>
        /// Rebuilds strip.Items from a Band element: the leading exact ToolStripLabel first, then
        /// the band's Button entries in document order (new separators for '-', existing items
        /// matched by Name otherwise), then, when that leaves fewer items than the strip had,
        /// hidden separators and unlisted items in their current order. ignoreLocation true keeps
        /// the strip where it is; Width, Height, Visible and image size are applied either way.
        /// </summary>
        internal static void LoadState(XmlNode bandNode, ToolStrip strip, bool ignoreLocation)

        {

            // A band without child elements, or a strip without items, changes nothing, not even
            // location or size.
            if (!bandNode.HasChildNodes || strip.Items.Count == 0)

                return;



            // retrieve bandinfo like break, dockviewport, ...

            XmlAttributeCollection attributes = bandNode.Attributes;

            int iRow = GetIntAttribute("Row", attributes);

            int hOffsetRow = 0;



            // Rebars are maintained in the corresponding ToolStripPanel like a toolbox (floating toolstrips, maximum flexibility)

            // Panels are organized in rows

            // Panels in different rows may have the same X coordinate

            // Panels in the same row never have the same X coordinate (also starts at X=3)

            // The row height increases, when the first toolstrip of the new row is added (no toolstrip visible in reset toolstrip state)

            if (!ignoreLocation)

            {

                XmlAttribute attX = attributes["X"];

                XmlAttribute attY = attributes["Y"];

                if (attX != null && attY != null)

                {

                    // hOffsetRow is 0 here, so the Max only clamps a negative saved Y: Y=-5 gives
                    // 0, Y=30 stays 30. Convert.ToInt32 throws on non-numeric text, which ends the
                    // method before any item is changed.
                    strip.Location = new Point(Convert.ToInt32(attX.Value), Math.Max(Convert.ToInt32(attY.Value), hOffsetRow));

                }

            }



            XmlAttribute attrWidth = attributes["Width"];

            if (attrWidth != null)

            {

                strip.Width = Convert.ToInt32(attrWidth.Value);

            }



            XmlAttribute attrHeight = attributes["Height"];

            if (attrHeight != null)

            {

                // Height only grows: a saved 20 on a strip now 25 high keeps 25, while a saved 32
                // raises it to 32.
                strip.Height = Math.Max(strip.Height, Convert.ToInt32(attrHeight.Value));

            }



            // A band with no Visible attribute, or with anything other than yes in any letter
            // case, hides the strip.
            strip.Visible = GetBoolAttribute("Visible", attributes);

            bool bUseLargeImages = GetBoolAttribute("UseLargeImages", attributes);

            List<ToolStripItem> bandItems = new List<ToolStripItem>();



            // remember the toolstriplabel (always visible)

            if (typeof(ToolStripLabel) == strip.Items[0].GetType())

                bandItems.Add(strip.Items[0]);



            int iSeparators = 0;

            foreach (XmlNode node in bandNode.ChildNodes)

            {

                // Only Button children are read; TextBox and ComboBox entries written by SaveState
                // are skipped, so those items come back through the missing-item pass below, after
                // the listed buttons.
                if ("Button" != node.Name)

                    continue;



                XmlAttributeCollection attr = node.Attributes;

                XmlAttribute attrName = attr["Name"];

                // new separator for this row

                if ("-" == attrName.Value)

                {

                    ToolStripSeparator tss = new ToolStripSeparator();

                    // Separators are new objects named Separator0, Separator1, ... in band order;
                    // the strip's old separators are dropped when Items is cleared at the end.
                    tss.Name = "Separator" + (iSeparators++).ToString();

                    tss.Available = GetBoolAttribute("Visible", attr);

                    bandItems.Add(tss);

                }

                else

                {

                    string toolstripItemName = attrName.Value;

                    // The match skips exact ToolStripLabel and ToolStripSeparator items and takes
                    // the first item with this Name; a name with no match in the strip is dropped
                    // without a log entry.
                    foreach (ToolStripItem item in strip.Items)

                    {

                        if (item.GetType() == typeof(ToolStripLabel))

                            continue;



                        if (item.GetType() == typeof(ToolStripSeparator))

                            continue;



                        if (toolstripItemName != item.Name)

                            continue;



                        // Available rather than Visible, so the choice holds while the strip
                        // itself is hidden.
                        item.Available = GetBoolAttribute("Visible", attr);

                        // Exact type checks, so subclasses of the two-image buttons get no
                        // ActualInStrip or image update.
                        if (item.GetType() == typeof(ToolStripButtonTwoImages))

                        {

                            ToolStripButtonTwoImages tsbutton = item as ToolStripButtonTwoImages;

                            tsbutton.ActualInStrip = item.Available;

                            // Only switches to the large image; with UseLargeImages No the current
                            // Image is left as it is.
                            if (bUseLargeImages)

                            {

                                tsbutton.Image = tsbutton.ImageLarge;

                            }

                        }

                        else if (item.GetType() == typeof(ToolStripSplitButtonTwoImages))

                        {

                            ToolStripSplitButtonTwoImages tssbutton = item as ToolStripSplitButtonTwoImages;

                            tssbutton.ActualInStrip = item.Available;

                            if (bUseLargeImages)

                            {

                                tssbutton.Image = tssbutton.ImageLarge;

                            }

                        }



                        bandItems.Add(item);

                        break;

                    }

                }

            }



            // in case if the width of a toolstrip changed, it is possible that more separators are required

            int numberOfItemSeparators = GetNumberOfSeparators(strip.Items);

            // Runs only when bandItems is shorter than the strip's current item list.
            if (bandItems.Count < strip.Items.Count)

            {

                int indexCreateSep = iSeparators;

                foreach (ToolStripItem item in strip.Items)

                {

                    if (typeof(ToolStripLabel) == item.GetType())

                        continue;



                    if (typeof(ToolStripSeparator) == item.GetType())

                    {

                        // Numbering continues from the band's separator count, with one hidden
                        // separator per existing separator beyond it: a strip with 3 separators
                        // and a band with one '-' gets Separator1 and Separator2, hidden and
                        // unavailable, so the total stays 3.
                        if (indexCreateSep < numberOfItemSeparators)

                        {

                            // create new Separator in ToolStrip

                            ToolStripSeparator tss = new ToolStripSeparator();

                            tss.Name = "Separator" + indexCreateSep.ToString();

                            indexCreateSep++;

                            tss.Visible = false;

                            tss.Available = false;

                            bandItems.Add(tss);

                        }

                    }

                    else

                    {

                        // Unlisted non-separator items, exact ToolStripLabel items excepted, are
                        // appended in their current order and keep their current availability.
                        bool isMissing = true;

                        foreach (ToolStripItem bandItem in bandItems)

                        {

                            if (null == bandItem)

                            {

                                break;

                            }

                            if (bandItem.Name == item.Name)

                            {

                                isMissing = false;

                                break;

                            }

                        }



                        if (isMissing)

                        {

                            bandItems.Add(item);

                        }

                    }

                }

            }



            // Clear then AddRange replaces the whole item set; items of the strip not in
            // bandItems, such as old separators and labels after the first item, leave the strip.
            strip.Items.Clear();

            strip.Items.AddRange(bandItems.ToArray());

        }



        /// <summary>
        /// True only for the text yes in any letter case; No, other text or a missing attribute
        /// give false.
        /// </summary>
        internal static bool GetBoolAttribute(string attributeName, XmlAttributeCollection attributes)

        {

            XmlAttribute xmlAttr = attributes[attributeName];

            if (xmlAttr != null)

            {

                string attrValue = xmlAttr.Value;

                return (String.Compare(attrValue.ToLower(), "yes") == 0);

            }

            return false;

        }



        /// <summary>
        /// short.Parse limits values to -32768..32767 and throws FormatException or
        /// OverflowException otherwise; a missing attribute reads as 0.
        /// </summary>
        private static int GetIntAttribute(string attributeName, XmlAttributeCollection attributes)

        {

            XmlAttribute xmlAttr = attributes[attributeName];

            if (xmlAttr != null)

            {

                return short.Parse(xmlAttr.Value);

            }

            return 0;

        }



        /// <summary>
        /// Counts with 'is', so separator subclasses count too, unlike the exact-type checks in
        /// LoadState.
        /// </summary>
        private static int GetNumberOfSeparators(ToolStripItemCollection items)

        {

            int iItemSeparators = 0;

            foreach (ToolStripItem item in items)

            {

                if (item is ToolStripSeparator)

                    iItemSeparators += 1;

            }

            return iItemSeparators;

        }



        public static void LoadState(string strBand, ToolStrip strip)

        {

            LoadState(strBand, strip, false);

        }



        /// <summary>
        /// Applies every Band in the text to the same strip in document order, so with several
        /// bands the last applied one decides location, size and items. Any exception, from parsing
        /// or from applying, is logged and swallowed.
        /// </summary>
        public static void LoadState(string strBand, ToolStrip strip, bool ignoreLocation)

        {

            try

            {

                XmlDocument xmlStateDoc = new XmlDocument();

                xmlStateDoc.XmlResolver = null;

                xmlStateDoc.LoadXml(strBand);



                // find all band nodes

                XmlNodeList bandList = xmlStateDoc.GetElementsByTagName("Band");



                foreach (XmlNode bandNode in bandList)

                {

                    LoadState(bandNode, strip, ignoreLocation);

                }

            }

            catch (Exception e)

            {

                Trace.WriteLine("LoadState from string: " + e.Message, "2.LOGSEV");

            }

        }



        /// <summary>
        /// Returns the XML text, or null after logging when anything throws, including a strip in
        /// the panel that strip2Name lacks. Rows are numbered from 0 in panel.Rows order, the same
        /// numbers LoadState later passes to Join.
        /// </summary>
        public static string SaveState(ToolStripContainer toolStripContainer, Dictionary<ToolStrip, string> strip2Name)

        {

            try

            {

                using (StringWriter str = new StringWriter())

                {

                    XmlWriterSettings settings = new XmlWriterSettings();

                    // Without the declaration the text starts directly with the RebarState
                    // element.
                    settings.OmitXmlDeclaration = true;

                    using (XmlWriter writer = XmlWriter.Create(str, settings))

                    {

                        writer.WriteStartElement("RebarState");

                        writer.WriteAttributeString("Version", "1.0");



                        writer.WriteStartElement("Options");

                        writer.WriteAttributeString("Locked", "No");

                        writer.WriteEndElement();



                        ToolStripPanel panel = toolStripContainer.TopToolStripPanel;

                        int rowNo = -1;

                        foreach (ToolStripPanelRow row in panel.Rows)

                        {

                            rowNo++;



                            foreach (ToolStrip strip in row.Controls)

                            {

                                SaveState(writer, strip, strip2Name[strip], rowNo);

                            }

                        }

                        writer.WriteEndElement();



                        writer.Flush();

                        writer.Close();

                        return str.ToString();

                    }

                }

            }

            catch (Exception e)

            {

                Trace.WriteLine(e.Message, "2.LOGSEV");

            }

            return null;

        }



        /// <summary>
        /// Writes the attributes LoadState and GetStripsPerRow read back. Visible comes from
        /// strip.Visible, which in Windows Forms also reads false while a parent control is hidden,
        /// so saving then records No.
        /// </summary>
        public static void SaveState(XmlWriter writer, ToolStrip strip, string name, int rowNo)

        {

            writer.WriteStartElement("Band");

            writer.WriteAttributeString("Name", name);

            writer.WriteAttributeString("X", strip.Location.X.ToString());

            writer.WriteAttributeString("Y", strip.Location.Y.ToString());

            writer.WriteAttributeString("Width", strip.Size.Width.ToString());

            writer.WriteAttributeString("Height", strip.Size.Height.ToString());

            if (strip.Visible)

            {

                writer.WriteAttributeString("Visible", "Yes");

            }

            else

            {

                writer.WriteAttributeString("Visible", "No");

            }

            writer.WriteAttributeString("Row", rowNo.ToString());



            bool useLargeImages = false;

            // The large-image flag follows only the first exact two-image button or split button
            // found: Yes when its Image is the same object as its ImageLarge, whatever later
            // buttons show.
            foreach (ToolStripItem item in strip.Items)

            {

                if (item.GetType() == typeof(ToolStripButtonTwoImages))

                {

                    ToolStripButtonTwoImages tsb = item as ToolStripButtonTwoImages;

                    if (tsb.Image != null && tsb.Image == tsb.ImageLarge)

                    {

                        useLargeImages = true;

                    }

                    break;

                }

                else if (item.GetType() == typeof(ToolStripSplitButtonTwoImages))

                {

                    ToolStripSplitButtonTwoImages tssb = item as ToolStripSplitButtonTwoImages;

                    if (tssb.Image != null && tssb.Image == tssb.ImageLarge)

                    {

                        useLargeImages = true;

                    }

                    break;

                }

            }



            if (useLargeImages)

            {

                writer.WriteAttributeString("UseLargeImages", "Yes");

            }

            else

            {

                writer.WriteAttributeString("UseLargeImages", "No");

            }



            foreach (ToolStripItem item in strip.Items)

            {

                SaveState(writer, item);

            }



            writer.WriteEndElement();

        }



        /// <summary>
        /// Exact ToolStripLabel items are skipped, matching LoadState, which keeps the strip's own
        /// leading label. Separators are written as Button with Name '-', so on load they come back
        /// as new separator objects, not by name.
        /// </summary>
        internal static void SaveState(XmlWriter writer, ToolStripItem item)

        {

            if (item.GetType() == typeof(ToolStripLabel))

                return;



            if (item.GetType() == typeof(ToolStripTextBox))

            {

                writer.WriteStartElement("TextBox");

            }

            else if (typeof(ToolStripComboBox) == item.GetType())

            {

                writer.WriteStartElement("ComboBox");

            }

            else

            {

                writer.WriteStartElement("Button");

            }



            if (item.GetType() == typeof(ToolStripSeparator))

            {

                writer.WriteAttributeString("Name", "-");

            }

            else

            {

                writer.WriteAttributeString("Name", item.Name);

            }



            // Available rather than Visible, so an item on a hidden strip still records its own
            // setting.
            if (item.Available)

            {

                writer.WriteAttributeString("Visible", "Yes");

            }

            else

            {

                writer.WriteAttributeString("Visible", "No");

            }

            writer.WriteEndElement();

        }









        /// <summary>
        /// Packs each row's visible strips against the row's left edge without gaps, in
        /// row.Controls order, and stacks rows from Y 0 by their heights: rows 25 and 27 high with
        /// strips 100 and 80 wide in the first give (x,0) and (x+100,0), and the second row starts
        /// at Y 25. Hidden strips keep their location and take no space.
        /// </summary>
        public static void toolStripsDockLeft(ToolStripContainer toolStripContainer)

        {

            ToolStripPanel panel = toolStripContainer.TopToolStripPanel;



            int rowY=0;

            foreach (ToolStripPanelRow row in panel.Rows)

            {

                int stripX = row.Bounds.X;

                foreach (ToolStrip strip in row.Controls)

                {

                    if (strip.Visible)

                    {

                        strip.Location = new Point(stripX, rowY);

                        stripX += strip.Width;

                    }

                }

                rowY += row.Bounds.Height;

            }

        }



        /// <summary>
        /// Compares X only; the row index is not part of the order.
        /// </summary>
        private static int LocationComparer(ToolStripPlusXLocation strip1, ToolStripPlusXLocation strip2)

        {

            int iX1 = strip1.x;

            int iX2 = strip2.x;



            if (iX1 == iX2)

                return 0;



            if (iX1 < iX2)

                return -1;

            if (iX1 > iX2)

                return 1;



            return 0;

        }





        /// <summary>
        /// Same insertion sort as the (Y, X) version but shifting on &lt;= 0, so the list ends in
        /// descending X and equal X values end in reverse of their input order: A at 3, then B and
        /// C at 50, give C, B, A.
        /// </summary>
        private static void StableSort(List<ToolStripPlusXLocation> strips)

        {

            if (strips == null)

                return;



            if (1 == strips.Count)

                return;



            int n = strips.Count;



            for (int j = 1; j < n; j++)

            {

                // we need to place strips[j] in the correct place

                ToolStripPlusXLocation strip = strips[j];



                // find where to insert (linear search is all we can do)

                int i = j - 1;

                for (; i >= 0 && LocationComparer(strips[i], strip) <= 0; i--)

                {

                    strips[i + 1] = strips[i];

                }



                // insert strip

                strips[i + 1] = strip;

            }

        }



        /// <summary>
        /// Snapshots the panel as one list: each row's strips with their current X and row index,
        /// sorted by descending X (ascending on Mono after the reverse), rows concatenated in panel
        /// order. SetSortedRowStrips takes this list to rebuild the panel.
        /// </summary>
        internal static List<ToolStripPlusXLocation> GetSortedRowStrips(ToolStripContainer toolStripContainer)

        {

            List<ToolStripPlusXLocation> allstrips = new List<ToolStripPlusXLocation>();



            ToolStripPanel panel = toolStripContainer.TopToolStripPanel;



            int iRow = 0;

            foreach (ToolStripPanelRow row in panel.Rows)

            {

                List<ToolStripPlusXLocation> toolStrips = new List<ToolStripPlusXLocation>();

                foreach (ToolStrip strip in row.Controls)

                {

                    toolStrips.Add(new ToolStripPlusXLocation(strip, strip.Location.X, iRow));

                }

                if (2 > toolStrips.Count)

                {

                    // no need to sort.. 

                }

                else

                {

                    StableSort(toolStrips);

                }
                if (s_joinAppends)
                    toolStrips.Reverse();

                allstrips.AddRange(toolStrips);

                iRow++;

            }

            return allstrips;

        }



        /// <summary>
        /// Empties the panel, then joins the strips in list order, each into the row index it was
        /// captured with. The list must stay grouped by row, as GetSortedRowStrips leaves it,
        /// because on Mono a row's first strip is found by a change of row index.
        /// </summary>
        internal static void SetSortedRowStrips(ToolStripContainer toolStripContainer, List<ToolStripPlusXLocation> sortedRowStrips)

        {

            ToolStripPanel panel = toolStripContainer.TopToolStripPanel;

            panel.Controls.Clear();



            // Starts at -1 so the first strip always counts as opening a row.
            int row = -1;
            foreach (ToolStripPlusXLocation loc in sortedRowStrips)

            {
                // Mono leaves a strip's window at its old place when a row changes the strip's width
                // and place at once (the grips of Lock GUI change the widths), so both are set here.
                if (s_joinAppends)
                    loc.strip.Bounds = new Rectangle(Point.Empty, loc.strip.GetPreferredSize(Size.Empty));
                if (s_joinAppends && loc.row != row)
                    loc.strip.Width = 10000;
                row = loc.row;

                panel.Join(loc.strip, loc.row);

            }

        }



    }









    public interface IConfigurationManipulator

    {

        bool ShowGUI { get; set; }

        bool Replace { get; set; }

        bool ExportConfiguration();

        bool ImportConfiguration();

        string InputPath { get; set; }

        string OutputPath { get; set; }

        string Message { get; set; }

        bool OverWrite { get; set; }

    }



    /// <summary>
    /// Values are set explicitly, so the stored or compared integers stay the same if members are
    /// reordered.
    /// </summary>
    public enum EInputMode

    {

        InputClassic = 0,

        InputRescan = 1,

        InputInsert = 2

    }



    /// <summary>
    /// States are pushed, or replace the top one, by Type plus constructor arguments, not by
    /// instance; TopState returns a StateGUI. The status bar members are set-only, so the text
    /// shown there cannot be read back through this interface.
    /// </summary>
    public interface IStateManager

    {

        void ExitApplication();

        void SaveState();



        // IState methods/properties

        void PopState();

        void PushState(Type newState, params object[] constructorParams);

        void ReplaceTopState(Type newState, params object[] constructorParams);

        StateGUI TopState { get; }



        // UIHelper methods

        void AddGlobalMenuCommands(MenuStrip commands);

        void AddGlobalToolbarButtons(ToolStrip strip);

        void RemoveGlobalMenuCommands();

        void EnableMenu(bool enable);

        void EnableMenuAndKeyboard(bool enable);

        void SetWaitCursor(bool set);

        void VisibleMenu(bool visible);



        // status bar

        string StatusBarText { set; }

        string StatusBarUser { set; }

        string StatusBarScanned { set; }

        string StatusBarArchived { set; }

        string StatusBarDocs { set; }

        string StatusBarPages { set; }

        string StatusBarPageId { set; }

        string StatusBarSelected { set; }

        string StatusBarTotalPages { set; }

    }

}
