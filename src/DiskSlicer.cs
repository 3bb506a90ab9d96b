using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;

namespace DiskSlicer
{
    /// <summary>
    /// DiskSlicer is the abstract class at the top of tree that models the various views
    /// that are available from the UI.  Implements a simple (extensible) version
    /// of the Strategy pattern, basically makes it easy for the controller
    /// to switch between different views w/o the views having to be aware
    /// of each other.
    /// </summary>
    abstract class DiskSlicer : Control
    {
        #region Overridden Members

        #region Property: MouseOverIndex
        /// <summary>
        /// Index into DiskObjectPercentages of the item under the mouse, or -1 for none. Views use
        /// it to highlight the hovered slice or bar.
        /// </summary>
        protected int MouseOverIndex
        {
            get
            {
                return mouseOverIndex;
            }
            set
            {
                mouseOverIndex = value;
            }
        }
        #endregion

        #region Property: TitleFont
        /// <summary>
        /// The font used to draw titles of the views that support titles.
        /// </summary>
        public Font TitleFont
        {
            get
            {
                return titleFont;
            }
        }
        #endregion

        #region Property: TitleBrush
        public Brush TitleBrush
        {
            get
            {
                return titleBrush;
            }
        }
        #endregion

        #region Property: Margins
        protected RectangleF Margins 
        {
            get
            {
                return margins;
            }
            set
            {
                margins = value;
            }
        }
        #endregion

        #region Property: LabelFont
        public Font LabelFont
        {
            get
            {
                return labelFont;
            }
        }
        #endregion

        #region Property: LabelTextBrush
        public Brush LabelTextBrush
        {
            get
            {
                return labelTextBrush;
            }
        }
        #endregion

        #region Property: LabelLinePen
        /// <summary>
        /// The Pen used to draw labels
        /// </summary>
        public Pen LabelLinePen
        {
            get
            {
                return labelLinePen;
            }
        }
        #endregion

        #region Property: LabelBackgroundBrush
        public Brush LabelBackgroundBrush
        {
            get
            {
                return labelBackgroundBrush;
            }
        }
        #endregion

        #region Property: ReportTitle
        /// <summary>
        /// Uses totalSize, which RecalculatePercentages sets. When free space is hidden on a root
        /// folder, the title shows the used size, not the drive size. Returns an empty string until
        /// a folder is assigned.
        /// </summary>
        public string ReportTitle
        {
            get
            {
                if (CurrentFolder != null)
                    return Utils.NameAndSizeToString(CurrentFolder.Name, totalSize);
                else
                    return "";
            }
        }
        #endregion

        #endregion

        #region Members

        /// <summary>
        /// The Zoom setter clamps this to the range 0.01 to 10000. This field starts at 1.
        /// </summary>
        float zoom = 1;
        RectangleF margins = new RectangleF(10, 10, 10, 10);
        Brush titleBrush = new SolidBrush(Color.Black);
        Font titleFont = new Font("Arial", 16);
        Pen labelLinePen = new Pen(Color.DarkGray);
        Brush labelBackgroundBrush = new SolidBrush(SystemColors.Info);
        Brush labelTextBrush = new SolidBrush(SystemColors.InfoText);
        Font labelFont = new Font("Verdana", 7);
        int mouseOverIndex = -1;
        ViewType type;

        /// <summary>
        /// The total containing size of the current folder, we save this here
        /// in-case we need to exclude the freespace.
        /// </summary>
        long totalSize;

        /// <summary>
        /// Stores that are percentages of the total (in CurrentFolder) that
        /// we are going to display, in the form:
        /// 
        /// [DiskObjectName, PercentageOfTotal]
        /// </summary>
        List<DiskObjectPercentage> diskObjectPercentages = new List<DiskObjectPercentage>();

        /// <summary>
        /// This is the datastructure that saves the calculated (relative) percentages
        /// for our current view.  
        /// </summary>
        protected struct DiskObjectPercentage
        {
            /// <summary>
            /// Percentage is a fraction of totalSize, not a value from 0 to 100. For example, 250
            /// bytes out of 1000 is 0.25, which the pie turns into 90 degrees.
            /// </summary>
            DiskObject diskObject;
            double percentage;

            public DiskObject DiskObject { get { return diskObject; } }
            public double Percentage { get { return percentage; } }

            public override string ToString()
            {
                return diskObject.Name + " " + Percentage.ToString(CultureInfo.CurrentCulture);
            }

            public DiskObjectPercentage(DiskObject diskObject, double percentage) {
                this.diskObject = diskObject;
                this.percentage = percentage;
            }
        }

        /// <summary>
        /// Allows us to sort the DiskObjectPercentages, consider giving it's own file if
        /// we need a generic comparer.
        /// </summary>
        protected class DiskObjectPercentageComparer : IComparer<DiskObjectPercentage>
        {
            #region IComparer<DiskObjectPercentage> Members

            /// <summary>
            /// Compares in reverse so List.Sort puts the largest percentage first. List.Sort is not
            /// stable, so items with equal percentages may change order between recalculations.
            /// </summary>
            public int Compare(DiskObjectPercentage x, DiskObjectPercentage y) {
                if (x.Percentage == y.Percentage)
                    return 0;
                if (x.Percentage < y.Percentage)
                    return 1;
                return -1;
            }

            #endregion
        }

        #endregion

        #region Constructors

        protected DiskSlicer(ViewType viewType)
        {
            this.type = viewType;
            // This reduces flickering a lot when painting.
            DoubleBuffered = true;
            BackColor = ColorTable.BackgroundColor;
        }

        #endregion

        #region Datamembers & Property: CurrentFolder

        FolderObject currentFolder;

        /// <summary>
        /// The tree structure that we are currently using to model data.
        /// </summary>
        public virtual FolderObject CurrentFolder
        {
            get
            {
                return currentFolder;
            }
            set
            {
                // The old hover index points into the previous folder's list, so it is cleared
                // before the list is rebuilt. The setter may be called from another thread. Invoke
                // blocks until UpdateView has run on the control's thread.
                currentFolder = value;
                MouseOverIndex = -1;
                if (InvokeRequired)
                    Invoke(new MethodInvoker(UpdateView));
                else
                    UpdateView();
            }
        }
        #endregion

        #region Property: ViewType
        /// <summary>
        /// Returns the ViewType enumeration that represents the type of this DiskSlicer object.
        /// </summary>
        public ViewType ViewType
        {
            get
            {
                return type;
            }
        }
        #endregion

        #region Method: UpdateView

        /// <summary>
        /// This is the default UpdateView method.  All inheritors should call this.
        /// </summary>
        public virtual void UpdateView()
        {
            // Margins are recomputed first, because derived views lay out from the current client
            // size.
            CalculateMargins();
        }
        #endregion

        #region Property: Zoom
        /// <summary>
        /// Keeps this between 0.01 and 10000 (incl) to avoid strange visual glitches
        /// </summary>
        public float Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                // Clamps out-of-range values instead of rejecting them. For example, 0 becomes
                // 0.01 and 20000 becomes 10000.
                zoom = value;
                if (zoom < 0.01f) zoom = 0.01f;
                if (zoom > 10000f) zoom = 10000f;
            }
        }
        #endregion

        #region Method: CalculateMargins
        /// <summary>
        /// In addition, we store margins to help lay out elements on the screen.
        /// </summary>
        private void CalculateMargins()
        {
            // The RectangleF holds x, y, width and height, giving a 10 pixel inset on every side.
            // When the client area is under 20 pixels, width or height goes negative.
            Margins = new RectangleF(10, 10, ClientSize.Width - 20, ClientSize.Height - 20);
        }
        #endregion

        #region Method: FolderSelected
        /// <summary>
        /// Fires the OnFolderSelected event in case someone wants to hook up to it.
        /// </summary>
        /// <param name="folder">The selected folder</param>
        protected void FireFolderSelected(FolderObject folder)
        {
            // If a handler throws, the remaining handlers in the invocation list are not called.
            // The exception is discarded here so mouse handling goes on.
            if (OnFolderSelected != null)
            {
                try
                {
                    OnFolderSelected(this, new FolderSelectedEventArgs(folder));
                }
                catch (Exception) { } // In case one of the subscribers will throw an exception.
            }
        }
        #endregion

        #region Method: DrawView(graphics)
        protected virtual void DrawView(Graphics graphics)
        {
        }
        #endregion

        #region Method: DrawLabelBox(graphics, label, rect)
        /// <summary>
        /// Draws a label box filling the given rectangle, with the text
        /// centered inside it.
        /// </summary>
        /// <param name="graphics">The surface to draw on</param>
        /// <param name="label">The text of the label</param>
        /// <param name="rect">The rectangle of the label box</param>
        protected void DrawLabelBox(Graphics graphics, string label, RectangleF rect)
        {
            // Fill before drawing the border, so the fill does not paint over the outline.
            graphics.FillRectangle(LabelBackgroundBrush, rect);
            graphics.DrawRectangle(LabelLinePen, rect.X, rect.Y, rect.Width, rect.Height);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            graphics.DrawString(label, LabelFont, LabelTextBrush, rect, sf);
            sf.Dispose();
        }
        #endregion

        /// <summary>
        /// Draws a title, this should be centered in the top of the screen automatically,
        /// and in a large font preferably.
        /// </summary>
        protected virtual void DrawTitle(Graphics graphics, string title)
        {
            SizeF titleSize = MeasureTitle(graphics, title);
            float x = (ClientSize.Width - titleSize.Width) / 2;
            // Drawn at the control's Margin.Top. PieView.CalculateSizes reserves space using the
            // same Margin.Top, so both must change together.
            graphics.DrawString(title, TitleFont, TitleBrush, x, Margin.Top);
        }


        /// <summary>
        /// Measure a title, normally called once to see how much room it needs, then 
        /// pass in the Size to use when drawing.
        /// </summary>
        protected virtual SizeF MeasureTitle(Graphics graphics, string title)
        {
            return graphics.MeasureString(title, TitleFont);
        }

        #region RecalculatePercentages

        /// <summary>
        /// A list of disk object names and percentages, based on the current folder,
        /// used by various views to calculate what to display w/o the need to recalc
        /// this themselves.
        /// </summary>
        protected IList<DiskObjectPercentage> DiskObjectPercentages
        {
            get
            {
                return diskObjectPercentages;
            }
        }

        /// <summary>
        /// Recalculate the percentages, sort largest first, and group all the small ones into one.
        /// </summary>
        protected virtual void RecalculatePercentages(bool groupSmall)
        {
            // Needs a non-null CurrentFolder. The list is rebuilt from scratch each time.
            diskObjectPercentages.Clear();
            // Gather small objects together here.
            double smallPercentages = 0;
            totalSize = CurrentFolder.TotalSize;

            long reservedSpace = 0;

            // Handle special case of the root folder.
            if (CurrentFolder.IsRoot)
            {
                // On the root, the first FreeSpaceObject sets reservedSpace. When free space is
                // hidden, its size is taken out of the base. For example, a 500 GB total with 200
                // GB free makes each percentage relative to 300 GB.
                foreach(DiskObject checkFree in CurrentFolder.SubObjects) {
                    if (checkFree is FreeSpaceObject)
                    {
                        reservedSpace = checkFree.TotalSize;

                        if (DiskViewController.Controller.DisplayOptions.ShowFreeSpace == false)
                        {
                            totalSize -= reservedSpace;
                            break;
                        }
                    }
                }
            }

            // A folder with zero size, free space left out where it is hidden, adds no items. With
            // groupSmall set, the list then holds only the "<Other>" entry.
            if (totalSize > 0)
            {
                foreach (DiskObject diskObject in CurrentFolder.SubObjects)
                {
                    if (diskObject is FreeSpaceObject)
                    {
                        if (DiskViewController.Controller.DisplayOptions.ShowFreeSpace == false)
                            continue;
                    }

                    double percentage = (double)diskObject.TotalSize / totalSize;

                    // Items under 1% go into one group. For example, out of 1000 bytes, a 9 byte
                    // file is grouped and a 10 byte file gets its own entry.
                    if (groupSmall && percentage < 0.01)
                    {
                        smallPercentages += diskObject.TotalSize;
                    }
                    else
                    {
                        DiskObjectPercentage item = new DiskObjectPercentage(diskObject, percentage);
                        diskObjectPercentages.Add(item);
                    }
                }
            }

            // Sort the output
            diskObjectPercentages.Sort(new DiskObjectPercentageComparer());

            // Add the small part
            if (groupSmall)
            {
                // "<Other>" is appended after sorting, so it is always last whatever its size. It
                // is added even when it holds 0 bytes. Its empty Path keeps the right-click menu
                // off it. It is not a FolderObject, so double-clicking it does nothing.
                DiskObject otherObject = new DiskObject("<Other>", "", (long)smallPercentages, null);
                // Just in case we don't want weird "/0" stuff. A share of the same total as the
                // other items, free space left out of it where it is hidden.
                double percentage = 0;
                if (totalSize != 0)
                    percentage = smallPercentages / totalSize;
                else
                    percentage = 1.0;
                diskObjectPercentages.Add(new DiskObjectPercentage(otherObject, percentage));
            }
        }
        #endregion

        #region Event: OnFolderSelected
        public event EventHandler<FolderSelectedEventArgs> OnFolderSelected;
        #endregion

        #region Method: OnSizeChanged
        /// <summary>
        /// A new client size changes margins and layout, so the view is rebuilt on every resize.
        /// </summary>
        protected override void  OnSizeChanged(EventArgs e)
        {
 	         base.OnSizeChanged(e);
             UpdateView();
        }
        #endregion

        #region Method: OnMouseMove / OnMouseClick / OnMouseDoubleClick
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            UpdateMouseOverIndex(new PointF(e.X, e.Y));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            UpdateMouseOverIndex(new PointF(e.X, e.Y));

            // Only folders drill down. Double-clicking files, free space or "<Other>" does
            // nothing.
            if (MouseOverIndex >= 0)
            {
                DiskObject diskObject = DiskObjectPercentages[MouseOverIndex].DiskObject;
                FolderObject folder = diskObject as FolderObject;

                if (folder != null)
                {
                    FireFolderSelected(folder);
                }
            }
        }

        #region Method: OnMouseClick
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // The context menu needs a path to act on. Items without one are ignored.
            if (e.Button == MouseButtons.Right)
            {
                UpdateMouseOverIndex(new PointF(e.X, e.Y));

                if (MouseOverIndex >= 0)
                {
                    DiskObject diskObject = DiskObjectPercentages[MouseOverIndex].DiskObject;
                    if (diskObject != null && !string.IsNullOrEmpty(diskObject.Path))
                    {
                        FolderContextMenu menu = new FolderContextMenu(diskObject);
                        menu.Show(PointToScreen(e.Location));
                    }
                }
            }
        }
		#endregion

		#endregion

		#region Method: UpdateMouseOverIndex
		protected virtual void UpdateMouseOverIndex(PointF point)
        {
            int newMouseOverIndex = GetIndexUnderPoint(point);

            // Repaints only when the hovered item changes, not on every mouse move.
            if (newMouseOverIndex != MouseOverIndex)
            {
                MouseOverIndex = newMouseOverIndex;
                Refresh();
            }                   
        }
        #endregion

        #region Method: GetIndexUnderPoint
        /// <summary>
        /// Returns the index of the status entry (DiskObjectPercentages) that is under
        /// the point provided (track the mouse, for instance) -1 for none.
        /// </summary>
        protected virtual int GetIndexUnderPoint(PointF point)
        {
            // Views that do not override this never report a hovered item, so they get no
            // highlight, drill-down or context menu.
            return -1;
        }
        #endregion

        #region Method: CopyToClipboard
        /// <summary>
        /// Draws the current view onto a white bitmap and puts it on the clipboard.
        /// </summary>
        public virtual void CopyToClipboard()
        {
            // The bitmap starts transparent, so it is filled white first. The clip is set to the
            // client rectangle so label placement keeps labels inside the copied image.
            Bitmap bitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
            // The Graphics is released before the bitmap is handed to the clipboard, also when
            // drawing throws.
            using (Graphics gc = Graphics.FromImage(bitmap))
            {
                gc.FillRectangle(Brushes.White, ClientRectangle);
                gc.SetClip(ClientRectangle);
                DrawView(gc);
            }

            Clipboard.SetImage(bitmap);
        }
        #endregion
    }
}
