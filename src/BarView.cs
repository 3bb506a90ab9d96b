/*
 * Draws the current folder's items as horizontal bars under the report title, one row per item,
 * each bar's length scaled to the first item's size. UpdateView lays out an L-shaped axis from the
 * margins and the title height, then Recalculate turns the base class's percentage list into
 * cached bar rectangles and eight size ticks. Painting only reads those cached results.
 * GetIndexUnderPoint maps a mouse point back to a bar index, so the hovered bar can be drawn
 * enlarged.
 */
using System.Collections.Generic;

namespace DiskSlicer {
    using System.Windows.Forms;
    using System.Drawing;
    internal class BarView : DiskSlicer {
#region PRIVATE MEMBERS
        /// <summary>
        /// Eight tick labels with their x positions, built by Recalculate only when there are
        /// items.
        /// </summary>
        private LegendInfoStruct[] legendPositions;
        /// <summary>
        /// Axis corners: [0] at the bottom margin, [1] and [2] at the two ends of a horizontal line
        /// below the title; bars hang below that line.
        /// </summary>
        private PointF[] linePoints = new PointF[3];
        /// <summary>
        /// One entry per percentage item, in the same order, so an index here is also the hover
        /// index.
        /// </summary>
        private List<FolderBarStruct> folderBars = new List<FolderBarStruct>();
#endregion

        public BarView() : base(ViewType.Bar) { }

        public override void UpdateView() {
            base.UpdateView();
            Graphics graphics = this.CreateGraphics();
            SizeF size = this.MeasureTitle(graphics, this.ReportTitle);
            graphics.Dispose();
            this.linePoints[0] = new PointF(this.Margins.Left, this.Margins.Bottom);
            // The horizontal axis sits two title heights plus one pixel below the top margin,
            // leaving room for the title and for the legend labels drawn just above the axis.
            float y = this.Margins.Top + 2 * size.Height + 1;
            this.linePoints[1] = new PointF(this.Margins.Left, y);

            this.linePoints[2] = new PointF(this.Margins.Right, y);
            // recalculate size and position of bars
            this.Recalculate();
            // Refresh comes after Recalculate so the repaint draws the new layout.
            this.Refresh();
        }

        protected override void DrawView(Graphics graphics) {
            base.DrawView(graphics);
            this.DrawTitle(graphics, this.ReportTitle);
            // axes
            this.DrawEdges(graphics);
            if (this.CurrentFolder != null) {
                // bars
                this.DrawBars(graphics);
                // legend
                this.DrawLegend(graphics);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            this.DrawView(e.Graphics);
        }

        protected virtual void DrawEdges(Graphics graphics) {
            graphics.DrawLines(this.LabelLinePen, this.linePoints);
        }

        protected virtual void DrawBars(Graphics graphics) {
            int ci = 0;
            // Every bar starts one pixel right of the vertical axis, the same left edge
            // GetIndexUnderPoint tests against.
            float x = this.linePoints[0].X + 1;
            for (int i = 0; i < this.folderBars.Count; i++) {
                FolderBarStruct bar = folderBars[i];
                Color color;
                // Free space gets its own fixed color and does not advance the palette index, so
                // the other bars keep consecutive colors, wrapping after the last palette entry.
                if (bar.DiskObject is FreeSpaceObject) {
                    color = ColorTable.FreeSpaceColor;
                } else {
                    color = ColorTable.Colors[ci];
                    ci = (ci + 1) % ColorTable.Colors.Count;
                }
                Brush b = new SolidBrush(color);
                RectangleF rectangle = new RectangleF(x, bar.Y, bar.Width, bar.Height);
                RectangleF zoomedRect = new RectangleF(rectangle.Location, rectangle.Size);
                float zoomFactor = 0.05F;
                // Inflate grows each side by 5%, then X is put back so the hovered bar keeps its
                // left edge: a 100x50 bar becomes 110x55, reaching 10 further right and 2.5 higher
                // and lower.
                zoomedRect.Inflate(zoomFactor * zoomedRect.Width, zoomFactor * zoomedRect.Height);
                zoomedRect.X = rectangle.X;
                RectangleF drawnBarRect = rectangle;
                if (i == this.MouseOverIndex) {
                    drawnBarRect = zoomedRect;
                }
                graphics.FillRectangle(b, drawnBarRect);
                graphics.DrawRectangle(this.LabelLinePen, drawnBarRect.X, drawnBarRect.Y, drawnBarRect.Width, drawnBarRect.Height);
                string name_n_size = Utils.NameAndSizeToString(bar.DiskObject.Name, bar.DiskObject.TotalSize);
                SizeF labelSize = graphics.MeasureString(name_n_size, this.LabelFont);
                // The label starts 5 pixels inside the bar's left edge and is centered vertically
                // on the unzoomed bar.
                RectangleF labelRect = new RectangleF(new PointF(x + 5, (bar.Y + (bar.Height - labelSize.Height) / 2)), labelSize);
                this.DrawLabelBox(graphics, name_n_size, labelRect);
                b.Dispose();
            }
        }

        protected virtual void DrawLegend(Graphics graphics) {
            float y = this.linePoints[2].Y - 1;
            StringFormat sf = new StringFormat();
            // Far on both axes puts each label's bottom-right corner at its tick, so the text sits
            // above the axis and ends at the tick.
            sf.LineAlignment = StringAlignment.Far;
            sf.Alignment = StringAlignment.Far;
            for (int i = 0; i < this.legendPositions.Length; i++) {
                graphics.DrawString(this.legendPositions[i].Label, this.LabelFont, this.LabelTextBrush, new PointF(this.legendPositions[i].Position, y), sf);
            }
            sf.Dispose();
        }

        private void Recalculate() {
            this.folderBars.Clear();
            if (this.CurrentFolder == null) {
                return;
            }
            // True groups the items under 1% into one "<Other>" bar.
            this.RecalculatePercentages(true);
            if (this.DiskObjectPercentages != null && this.DiskObjectPercentages.Count > 0) {
                // Widths are scaled against the first item's size, so that item spans the full
                // axis width.
                long btotal = this.DiskObjectPercentages[0].DiskObject.TotalSize;
                float xtotal = this.linePoints[2].X - this.linePoints[1].X;
                float ytotal = this.linePoints[0].Y - this.linePoints[1].Y;
                // Each row gets an equal share of the axis height times Zoom, minus a 10-pixel
                // gap: 300 pixels, 5 items and Zoom 1 give 50-pixel bars placed 60 apart.
                float height = (this.Zoom * ytotal / this.DiskObjectPercentages.Count) - 10;
                float ypos = this.linePoints[1].Y + 1;
                // for the folders...
                float width = 0;
                foreach (DiskObjectPercentage p in this.DiskObjectPercentages) {
                    // With xtotal 400 and btotal 1000, an item of 250 gets a 100-pixel bar.
                    width = (float)(xtotal * ((double)p.DiskObject.TotalSize / btotal));
                    FolderBarStruct bar = new FolderBarStruct(p.DiskObject, ypos, width, height);
                    this.folderBars.Add(bar);
                    ypos += (height + 10);
                }
                // for the legend...
                this.legendPositions = new LegendInfoStruct[8];
                for (int i = 0; i < this.legendPositions.Length; i++) {
                    // Ticks fall at 1/8 through 8/8 of the first item's size, so with btotal 1000
                    // they label 125, 250 and so on up to 1000.
                    float v = (i + 1) * 0.125F;
                    long value = (long)(v * btotal);
                    string str = Utils.SizeToString(value);
                    // The position is that share of the axis width from its left end, as the bars.
                    float pos = this.linePoints[1].X + v * xtotal;
                    this.legendPositions[i] = new LegendInfoStruct(str, pos);
                }
            }
        }

        /// <summary>
        /// Tests each bar's unzoomed rectangle and returns the first hit, or -1; the extra area of
        /// an enlarged hovered bar does not count.
        /// </summary>
        protected override int GetIndexUnderPoint(PointF point) {
            float left = this.linePoints[0].X + 1;
            for (int i = 0; i < this.folderBars.Count; i++) {
                // first cheks if y position is correct
                if (point.Y >= this.folderBars[i].Y && point.Y <= (this.folderBars[i].Y + this.folderBars[i].Height)) {
                    // then checks if x position is correct
                    if (point.X >= left && point.X <= left + this.folderBars[i].Width) {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Cached layout of one bar; x is not stored because every bar shares the same left edge.
        /// </summary>
        private struct FolderBarStruct {
            private DiskObject diskObject;
            public DiskObject DiskObject {
                get { return this.diskObject; }
            }
            private float y;
            public float Y {
                get { return this.y; }
            }
            private float width;
            public float Width {
                get { return this.width; }
            }
            private float height;
            public float Height {
                get { return this.height; }
            }
            public FolderBarStruct(DiskObject diskObject, float y, float width, float height) {
                this.diskObject = diskObject;
                this.height = height;
                this.y = y;
                this.width = width;
            }
        }
        private struct LegendInfoStruct {
            private string label;
            public string Label {
                get { return this.label; }
            }
            private float position;
            public float Position {
                get { return this.position; }
            }
            public LegendInfoStruct(string label, float position) {
                this.label = label;
                this.position = position;
            }
        }
    }
}
