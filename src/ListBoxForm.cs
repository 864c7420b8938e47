using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Crownwood.DotNetMagic.Common; // for ControlHelper.ScreenLocation...

namespace Nordaza.Scan.App
{
    /// <summary>
    /// The ListBoxForm is a standard list box, that presents
    /// a combo-box-like list of items and selects on of
    /// these.
    /// </summary>
    /// <remarks>
    /// The ListBoxForm fits itself in size and shape to accomodate the
    /// list items.</remarks>
    public class ListBoxForm: System.Windows.Forms.Form
    {
        internal System.Windows.Forms.ListBox listBox1;

        private System.ComponentModel.IContainer components;

        const int leadingBlanks = 4;
        
        System.Drawing.Font fontCheckMark; // not null after SetCheckMarkStuff

        
        int offsetTop_WindingsFont; // a few pixels lower is required, for the windings font in small size (8 something).
        
        int leadingPixels_ItemOffset; // left margin, left of the check mark, to indent the item text.
        

        // an integer index to the check mark. If not changed, the initial select item will get the check mark.
        int checkedIndex = 0;


        // is true by default, is set to false only if the user made a real selection!
        private bool canceled = false;
        public bool Canceled
        {
            get
            {
                return canceled;
            }
        }


        // pairs of object, string
        private KeyValuePair<object, string>[] kvPairs = null;

        /// <summary>
        /// The user selected item object at selected index.
        /// </summary>
        /// <value></value>
        public object SelectedObject
        {
            get 
            {
                // Before Fill, or with nothing selected, the result is null instead of an index
                // error.
                if(kvPairs == null || -1 == listBox1.SelectedIndex)
                    return null;
                else
                    return kvPairs[listBox1.SelectedIndex].Key;
            }
        }
        
        /// <summary>
        /// The user selected value string at selected index.
        /// </summary>
        /// <value></value>
        public object SelectedValue
        {
            get 
            {
                if(kvPairs == null || -1 == listBox1.SelectedIndex)
                    return null;
                else
                    return kvPairs[listBox1.SelectedIndex].Value;
            }
        }

        string stringCheckMark = string.Empty;
        

        /// <summary>
        /// Creates a new showable instance for listbox with x items
        /// size and bounds must be set individually, is resized after KeyValuePair<object, string>[] is set.
        /// </summary>
        public ListBoxForm()
        {
            InitializeComponent();

            // Override resizing so that one row fits.
            // This is the initial size, before drawing.
            this.Height = listBox1.ItemHeight;
            
            
            SetCheckMarkStuff();

            // The form starts as canceled until the user makes a real choice.
            this.Norm();
        }


        private void SetCheckMarkStuff()
        {
            stringCheckMark = "x";

            // If a font name is not installed, GDI+ substitutes a default font. Comparing Name
            // afterwards is how a missing font is detected.
            string symbolFontName = "Segoe UI Symbol";

            fontCheckMark = new System.Drawing.Font(symbolFontName , listBox1.Font.Size);

            if(symbolFontName == fontCheckMark.Name)
            {
                // If the symbol font exists, its check glyph is used and no vertical offset is
                // needed.
                stringCheckMark = stringCheckMark.Replace('x', '✓');
                return;
            }


            symbolFontName = "Wingdings";

            fontCheckMark.Dispose();
            fontCheckMark = new System.Drawing.Font(symbolFontName , listBox1.Font.Size);

            if(symbolFontName == fontCheckMark.Name)
            {
                stringCheckMark = stringCheckMark.Replace('x', 'ü');
                // This only applies with the Wingdings fallback. If neither font matched,
                // fontCheckMark stays the substitute font and the mark stays "x". Example: a font
                // height of 15 gives (15 + 5) / 10 = 2, then 3 after the increment.
                offsetTop_WindingsFont = (fontCheckMark.Height + 5) / 10;
                offsetTop_WindingsFont++; // A litlle more!
            }
        }


        private void Norm()
        {
            canceled = true;
        }


        /// <summary>
        /// Attaches the list box to the key and value pairs.
        /// </summary>
        /// <param name="kvPairsInit"></param>
        /// <param name="selectedIndexStart"></param>
        /// <remarks>
        /// There is no close-on-select logic here. You have to handle the logic.
        /// </remarks>
        public void Fill(KeyValuePair<object, string>[] kvPairsInit, int selectedIndexStart)
        {
            kvPairs = kvPairsInit;
            listBox1.Items.Clear();

            string blanks = new string(' ', leadingBlanks);
            int maxPixelWidth = 0;

            // Each item is measured with four leading blanks added, so every column gets a little
            // spare width beyond the longest text.
            using ( Graphics g = this.CreateGraphics() )
            {
                SizeF measureSizeF = new SizeF(0f, 0f);

                // What is the width of the longest string?
                for ( int x = 0; x < kvPairs.Length; x ++ )
                {
                    string s = kvPairs[x].Value;
                    listBox1.Items.Add( s );
                    s = blanks + s;
                    // MeasureString uses the list font, which is also the font the owner-drawn
                    // items are painted with.
                    measureSizeF = g.MeasureString( s, listBox1.Font );
                    maxPixelWidth = Math.Max( 
                        maxPixelWidth, 
                        (int)Math.Ceiling(measureSizeF.Width));
                }

                // The item height, same for all.
                listBox1.ItemHeight = (int)Math.Ceiling(measureSizeF.Height) + 2;
                // The check mark's width becomes the left indent for every item's text, so checked
                // and unchecked rows stay aligned.
                leadingPixels_ItemOffset = (int)Math.Ceiling(g.MeasureString(stringCheckMark, fontCheckMark).Width);

                // leave space to the left of items, for the check mark.
                maxPixelWidth += leadingPixels_ItemOffset;

                listBox1.ColumnWidth = maxPixelWidth;

                this.Width = maxPixelWidth; // Enough for one col.
            }

            // The width set here is only for one column. Activated recomputes both height and
            // width each time the form is shown.
            this.FitHeight();

            // This must be in the range -1 to Count - 1, or the list box throws. Activated later
            // copies it to checkedIndex.
            listBox1.SelectedIndex = selectedIndexStart;

            return;
        }


        private void FitWidth()
        {
            // Layout always uses the working area of the screen that contains point (1,1), not the
            // screen the form is on.
            Screen s = Screen.FromPoint(new Point(1,1));

            int heightAll = listBox1.Items.Count * listBox1.ItemHeight;
            // This is the number of columns needed, rounded up. Example: 80 items of 20 px make
            // 1600 px. With a 1000 px working area that gives 1 full column plus a remainder, so 2
            // columns.
            int colsShould = heightAll / s.WorkingArea.Height; // int result.
            if(heightAll % s.WorkingArea.Height != 0)
                colsShould ++; // round up!

            int width = listBox1.ColumnWidth * colsShould;

            // Add the outer border width.
            width += System.Windows.Forms.SystemInformation.Border3DSize.Width * 2;

            // Shrink to screen.
            width = Math.Min(width , s.WorkingArea.Width);

            this.Width = width;
        }


        private void FitHeight()
        {
            Screen s = Screen.FromPoint(new Point(1,1));

            int height = listBox1.ItemHeight * listBox1.Items.Count;

            // Add the outer border height.
            height += System.Windows.Forms.SystemInformation.Border3DSize.Height * 2;
            height += this.Padding.Top + this.Padding.Bottom;

            // Shrink to screen.
            height = Math.Min(height, s.WorkingArea.Height);

            this.Height = height;
        }


        private void ListBoxForm_Activated(object sender, System.EventArgs e)
        {
            // A choice starts out as canceled on every opening. Only Enter or a click inside the
            // form clears it, so losing focus reports a cancel.
            this.Norm();
            // The check mark marks the selection as it was when the form opened. Hovering later
            // moves the selection but not the mark.
            this.checkedIndex = listBox1.SelectedIndex;

            // Fit the bounds to the items.
            this.FitHeight();
            this.FitWidth();

            // Shift-left window if rightmost beyond work area right.
            this.Location = ControlHelper.ScreenLocation( this.Location, this.Size );
        }


        private void ListBoxForm_Deactivate(object sender, System.EventArgs e)
        {
            // The form is hidden, not closed, so the instance and its items can be shown again.
            this.Hide();
        }


        internal void listBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if ( Keys.Return == e.KeyCode )
            {
                // Enter accepts the current selection. Handled stops the key from reaching other
                // handlers.
                canceled = false;
                this.Hide();
                e.Handled = true;
            }
            else if ( Keys.Escape == e.KeyCode )
            {
                canceled = true;
                this.Hide();
                e.Handled = true;
            }
        }


        /// <summary>
        /// Cancels the form if mouse isn't on the form.
        /// Because the mouse demands Show_()
        /// </summary>
        internal void listBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The screen cursor is compared with the form bounds, edges inclusive. A press outside
            // the form counts as a cancel. In both cases the form hides.
            Point p = Cursor.Position;
            if ( this.Bounds.Left > p.X || this.Bounds.Right < p.X)
                canceled = true;
            else if ( this.Bounds.Top > p.Y || this.Bounds.Bottom < p.Y)
                canceled = true;
            else
                canceled = false;

            this.Hide();
        }


        private void listBox1_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs diea)
        {
            ListBox lb = sender as ListBox;
            if(lb == null)
                return;

            if(-1 == diea.Index)
                return;

            SolidBrush brush = null;

            try
            {
                // Items are always added as strings by Fill, so this cast holds for items filled
                // here.
                string s = (string)lb.Items[diea.Index];
                bool selected = (diea.State & DrawItemState.Selected) != DrawItemState.None;

                if ( selected )
                {
                    // A selected row uses the highlight background, and its text is drawn in the
                    // list back color so it contrasts with the highlight.
                    diea.DrawBackground();
                    brush = new SolidBrush(lb.BackColor);
                }
                else
                {
                    // Plain control background, and list text color.
                    diea.Graphics.FillRectangle( 
                        SystemBrushes.Control,
                        diea.Bounds);

                    brush = new SolidBrush(lb.ForeColor);
                }

                diea.Graphics.DrawString(s, 
                    diea.Font,
                    brush,
                    // Offset the rect, a few pixels to the right, for the check mark.
                    (float)(diea.Bounds.Left + leadingPixels_ItemOffset) , (float)diea.Bounds.Top);

                // The mark is drawn at the row's left edge, inside the indent reserved by
                // leadingPixels_ItemOffset.
                if(checkedIndex == diea.Index)
                {
                    // checked: indent befor string and draw check mark.
                    diea.Graphics.DrawString(stringCheckMark,
                        fontCheckMark,
                        brush,
                        (float)diea.Bounds.Left , (float)(diea.Bounds.Top + offsetTop_WindingsFont) );
                }

                if ( selected )
                    diea.DrawFocusRectangle();
            }
            finally
            {
                // The brush is created on every draw, so it is disposed even when drawing throws.
                if(brush != null)
                    brush.Dispose();
            }
        }


        internal void listBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Focus follows mouse, is needed to draw the selected rect.
            listBox1.SelectedIndex = listBox1.IndexFromPoint(e.Location);
        }


        private void ListBoxForm_Paint(object sender, PaintEventArgs e)
        {
            // Draw the frame, not done automatically?
            ControlPaint.DrawBorder( 
                e.Graphics, 
                ClientRectangle, 
                Color.Black , 
                ButtonBorderStyle.Solid);
        }


        protected override void Dispose( bool disposing )
        {
            // fontCheckMark is created in the constructor and owned by this form, so it is
            // disposed here.
            if( disposing  && null != fontCheckMark)
                fontCheckMark.Dispose();

            if( disposing && null != components )
                components.Dispose();

            base.Dispose( disposing );
        }


        /// <summary>
        /// The listbox can't be worked around without distortion issues!
        /// </summary>
        /// <remarks>
        /// To use the Visual Designer, the line height has to be set to zero.
        /// Then set the control property anchor to nothing, while the Designer is in effect.
        /// </remarks>
        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.BackColor = System.Drawing.SystemColors.Control;
            this.listBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBox1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listBox1.FormattingEnabled = true;
            this.listBox1.IntegralHeight = false;
            this.listBox1.ItemHeight = 20;
            this.listBox1.Location = new System.Drawing.Point(2, 2);
            this.listBox1.Margin = new System.Windows.Forms.Padding(0);
            this.listBox1.MultiColumn = true;
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(278, 296);
            this.listBox1.TabIndex = 0;
            this.listBox1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox1_DrawItem);
            this.listBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox1_KeyDown);
            this.listBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBox1_MouseDown);
            this.listBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBox1_MouseMove);
            // 
            // ListBoxForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(282, 300);
            this.ControlBox = false;
            this.Controls.Add(this.listBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ListBoxForm";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Select Item";
            this.Activated += new System.EventHandler(this.ListBoxForm_Activated);
            this.Deactivate += new System.EventHandler(this.ListBoxForm_Deactivate);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ListBoxForm_Paint);
            this.ResumeLayout(false);

        }
    }
}
