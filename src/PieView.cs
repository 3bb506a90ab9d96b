using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DiskSlicer
{
    /// <summary>
    /// The is the normal 2D pie view.
    /// </summary>
    class PieView : DiskSlicer
    {
        #region Construction
        public PieView()
            : base(ViewType.Pie)
        {
        }

        /// <summary>
        /// Lets subclasses such as Pie3DView reuse this layout under their own ViewType.
        /// </summary>
        protected PieView(ViewType type)
            : base(type)
        {
        }
        #endregion

        #region Properties

        #region Property: PieRect
        /// <summary>
        /// Specifies the rect that the pie should use, for all subviews of this type
        /// that need a rectangle to draw in.
        /// 
        /// Created during CalculateSizes()
        /// </summary>
        protected RectangleF PieRect
        {
            get
            {
                return pieRect;
            }
        }
        /// <summary>
        /// A 1x1 placeholder until CalculateSizes runs.
        /// </summary>
        RectangleF pieRect = new RectangleF(1, 1, 1, 1);
        #endregion

        #region Property: PieRadius

        /// <summary>
        /// Radius of the pie
        /// </summary>
        protected float PieRadius
        {
            get
            {
                return radius;
            }
        }
        /// <summary>
        /// Space kept between the pie and the area edges. CalculateSizes takes it off both sides,
        /// and values below 1 are treated as 1.
        /// </summary>
        float pieMargin = 30;
        #endregion

        #region Property: PieCenter
        protected PointF PieCenter
        {
            get
            {
                return pieCenter;
            }
        }
        float radius = 1;
        PointF pieCenter;
        #endregion

        #region Property: PiePen
        protected Pen PiePen
        {
            get
            {
                return piePen;
            }
        }
        Pen piePen = new Pen(Color.Black);
        #endregion

        #region Property: ToolTipDistance
        /// <summary>
        /// Distance from pie center to tooltip edge
        /// 
        /// </summary>
        protected float ToolTipDistance
        {
            get
            {
                return tooltipDistance;
            }
        }
        /// <summary>
        /// Length of the label line beyond the pie rim, in pixels.
        /// </summary>
        float tooltipDistance = 20;
        #endregion
        #endregion

        #region Overridden Members

        #region Method: UpdateView
        /// <summary>
        /// UpdateView must be implemented to let the DiskSlicer class know that this
        /// object wants to do something to prepare it's items for drawing.
        /// </summary>
        public override void UpdateView()
        {
            // Order matters. CalculateSizes must run before RecalculatePercentages, because
            // Pie3DView builds its chart from the rectangle that CalculateSizes produces.
            base.UpdateView();

            if (CurrentFolder != null)
            {
                CalculateSizes();
                RecalculatePercentages(true);

                Refresh();
            }
        }
        #endregion

        #region Method : DrawView
        /// <summary>
        /// This method acutally does the drawing of the pie report.
        /// </summary>
        protected override void DrawView(Graphics graphics)
        {
            if (CurrentFolder != null && CurrentFolder.Name != null)
            {
                // HighQuality will smooth the pie edges, so it's not jaggy.
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                
                DrawTitle(graphics, ReportTitle);
                DrawPie(graphics);
            }
        }
        #endregion

        #region Method: OnPaint
        protected override void OnPaint(PaintEventArgs e)
        {
 	        DrawView(e.Graphics);
        }
        #endregion

        #region Method: DrawPie (virtual)
        protected virtual void DrawPie(System.Drawing.Graphics graphics) {
            IList<Color> colors = ColorTable.Colors;
            int colorIndex = 0;
            double currentPos = 0;
            int count = DiskObjectPercentages.Count;
            
            // An empty list draws only the title.
            if (count <= 0)
            {
                return;
            }

            // Draw each slice
            for (int i = 0; i < count; ++i)
            {
                DiskObjectPercentage doPercentage = DiskObjectPercentages[i];

                double percentage = doPercentage.Percentage;
                // GDI+ angles are in degrees, clockwise from the positive x axis. For example, a
                // fraction of 0.25 sweeps 90 degrees.
                double currentAngle = currentPos;
                double currentSweep = percentage * 360;
                Brush nextBrush = null;

                if (doPercentage.DiskObject is FreeSpaceObject)
                {
                    // Free space gets a fixed color and does not use up a palette slot, so folder
                    // colors follow sort order only.
                    nextBrush = new SolidBrush(ColorTable.FreeSpaceColor);
                }
                else
                {
                    nextBrush = new SolidBrush(colors[colorIndex]);
                    // Move index up to the next one
                    colorIndex = (colorIndex + 1) % colors.Count;
                }

                // zoom on mouse over
                RectangleF rect = new RectangleF(PieRect.Location, PieRect.Size);
                // Inflate adds 5% on each side, so a hovered 200 pixel pie is drawn 220 pixels
                // wide.
                float resizeFactor = 0.05f;
                rect.Inflate(rect.Size.Width * resizeFactor, rect.Height * resizeFactor);
                RectangleF drawRect = PieRect;
                if (i == MouseOverIndex)
                {
                    drawRect = rect;
                }
                
                // this is the slice image and the slice border
                graphics.FillPie(nextBrush, drawRect.X, drawRect.Y, drawRect.Width, drawRect.Height, (float)currentAngle, (float)currentSweep);
                graphics.DrawPie(PiePen, drawRect, (float)currentAngle, (float)currentSweep);

                DrawLabel(graphics, Utils.NameAndSizeToString(doPercentage.DiskObject.Name, doPercentage.DiskObject.TotalSize),
                    PieCenter, PieRadius, currentAngle, currentSweep);


                // Slices are laid end to end starting at 0 degrees. GetIndexUnderPoint walks them
                // in the same order.
                currentPos = currentAngle + currentSweep;

                nextBrush.Dispose();
                nextBrush = null;
            }
        }
        #endregion

        #region Method: DrawLabel

        /// <summary>
        /// Draws a label beginning from the mid of the provided slice, in a straight
        /// line away from the center.
        /// </summary>
        protected void DrawLabel(Graphics graphics, string label, PointF pieCenter, float pieRadius, double angleDegrees, double sweepDegrees)
        {
            // The point to start the line (middle of the slice).
            PointF startLine = GetWedgeCenterPoint(pieCenter, pieRadius, angleDegrees, sweepDegrees);
            // The line runs along the slice bisector, from the rim out to the rim plus
            // ToolTipDistance.
            PointF endLine = GetWedgeCenterPoint(pieCenter, pieRadius + ToolTipDistance, angleDegrees, sweepDegrees);
            DrawLabelAndLine(graphics, label, startLine, endLine);
        }
        #endregion

        #region Method: DrawLabelAndLine
        /// <summary>
        /// Draw a label at a given point beside a pie, with a line pointing to the pie piece.
        /// 
        /// Label appear relative to point of the line they are drawn with.
        /// </summary>
        protected virtual void DrawLabelAndLine(Graphics graphics, string label, PointF ptStartLine, PointF ptEndLine)
        {
            // Measure the size of the label
            SizeF labelSize = graphics.MeasureString(label, LabelFont);
            // The box is anchored at the line end. It is flipped left or up when the line points
            // that way, so it grows away from the pie.
            RectangleF rect = new RectangleF(ptEndLine, labelSize);
            
            // Reposition label to keep it outside the slices
            if (ptEndLine.X < ptStartLine.X)
                rect.Offset(-rect.Width, 0);
            if (ptEndLine.Y < ptStartLine.Y)
                rect.Offset(0, -rect.Height);

            // Add a bit of space around the label
            rect.Inflate(2, 2);

            // The line end moves by the same offset as the box, so the line still meets the box
            // after clamping.
            PointF offset = GetRectOffsetFromClipping(graphics, rect);
            rect.Offset(offset);
            ptEndLine = new PointF(ptEndLine.X + offset.X, ptEndLine.Y + offset.Y);

            graphics.DrawLine(LabelLinePen, ptStartLine, ptEndLine);

            DrawLabelBox(graphics, label, rect);
        }
        #endregion

        #region Method: GetRectOffsetFromClipping
        /// <summary>
        /// Right overflow is checked before left, and top before bottom. A rectangle larger than
        /// the clip is aligned to only one edge. The clip edge is truncated to int. For example,
        /// with clip right 400 and box right 420.5, the offset is -20.5.
        /// </summary>
        private static PointF GetRectOffsetFromClipping(Graphics graphics, RectangleF rect)
        {
            float x_offset = 0f;
            float y_offset = 0f;

            if (rect.Right > graphics.ClipBounds.Right)
            {
                x_offset = (int)graphics.ClipBounds.Right - rect.Right;
            }
            else if (rect.Left < graphics.ClipBounds.Left)
            {
                x_offset = (int)graphics.ClipBounds.Left - rect.Left;
            }
            else
            {
                x_offset = 0;
            }

            if (rect.Top < graphics.ClipBounds.Top)
            {
                y_offset = (int)graphics.ClipBounds.Top - rect.Top;
            }
            else if (rect.Bottom > graphics.ClipBounds.Bottom)
            {
                y_offset = (int)graphics.ClipBounds.Bottom - rect.Bottom;
            }
            else
            {
                y_offset = 0;
            }

            return new PointF(x_offset, y_offset);
        }
        #endregion

        #region Method: GetWedgeCenterPoint

        /// <summary>
        /// Find the center point of a wedge from a degree angle and sweep, at the given radius.
        /// 
        /// Used to calculate meeting of lines, for instance.
        /// </summary>
        private static Point GetWedgeCenterPoint(PointF pieCenter, float radius, double startAngle, double sweep)
        {
            // Translate to half angle for the middle
            double angle = (startAngle + (sweep / 2));

            // Convert to radians
            const double degreesRatio = (Math.PI / (180.0));
            double angleRad = angle * degreesRatio;

            // Screen y grows downward, so increasing angles turn clockwise, matching FillPie.
            // Coordinates are truncated to whole pixels.
            int x = (int)(pieCenter.X + (radius * Math.Cos(angleRad)));
            int y = (int)(pieCenter.Y + (radius * Math.Sin(angleRad)));

            return new Point(x, y);
        }


        #endregion

        #endregion

        #region Helper methods

        #region Method: CalculateSizes
        /// <summary>
        /// Recalculate where to put the pie according #1 to toolbar, and #2 title.
        /// </summary>
        protected virtual void CalculateSizes()
        {
            // "Tg" is measured to get a line height that covers ascenders and descenders without
            // needing the real title.
            Graphics g = CreateGraphics();

            // Use the size constraint actually used when drawing (for the title).
            SizeF titleSize = MeasureTitle(g, "Tg");
            g.Dispose();
            float clientOffset = titleSize.Height + Margin.Top;

            float side, margin;

            // The pie is square, so the smaller of the width and the height below the title limits
            // it.
            side = Math.Min(ClientSize.Width, ClientSize.Height - clientOffset);

            margin = Math.Max(1, pieMargin);

            // This is the radius. For example, a 600x500 client with a 40 pixel title band gives a
            // limit of 460, and (460 - 60) / 2 = 200 at zoom 1, so a 400 pixel pie.
            float size = (int)(Zoom * (((side - 2 * margin) / 2)));

            // Centered horizontally and centered in the space below the title.
            pieCenter = new PointF(ClientSize.Width / 2, (ClientSize.Height - clientOffset) / 2 + clientOffset);

            pieRect = new RectangleF(pieCenter.X - size, pieCenter.Y - size, size * 2, size * 2);

            radius = (pieRect.Right - pieRect.Left) / 2;
            
            // reset the center to the new pie rect to reflect the outer
            // margin.
            pieCenter = new PointF(pieRect.Left + radius, pieRect.Top + radius);
        }
        #endregion

        #region Method: GetIndexUnderPoint
        /// <summary>
        /// For the normal 2D pie views, check for a point inside the pie,
        /// then find out the angle inside the point starting from the pies center.
        /// 
        /// The angle is then used to see which slice (by degree) is underneath
        /// the point.
        /// </summary>
        protected override int GetIndexUnderPoint(PointF point)
        {
            // Check if point is inside the pie
            float deltaX = point.X - pieCenter.X;
            float deltaY = point.Y - pieCenter.Y;

            // Calculate distance from pie center to point in pie
            double distance = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

            // The enlarged hover rectangle is not counted, so only points within the normal radius
            // hit.
            if (distance > radius)
                return -1;

            // Calculate angle inside pie
            double rad = Math.Atan2(point.Y - pieCenter.Y, point.X - pieCenter.X);

            // Convert to degrees
            double deg = rad * 360 / (2 * Math.PI);
            if (deg < 0)
                deg += 360;


            // Place angle inside a slice of the pie
            double startAngle = 0;
            double sweep = 0;
            for (int i = 0; i < DiskObjectPercentages.Count; i++)
            {
                sweep = DiskObjectPercentages[i].Percentage * 360;

                // The comparisons are strict, so a point exactly on a slice boundary returns -1.
                if (deg > startAngle && deg < startAngle + sweep)
                {
                    // The angle of the current point is inside a slice
                    return i;
                }

                startAngle += sweep;
            }

            return -1;
        }
		#endregion

		#endregion
	}
}
