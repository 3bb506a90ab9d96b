/*
 * Shows the pie as a 3D chart by handing the computed percentages to a PieChart3D.
 * PieView.UpdateView calls CalculateSizes before RecalculatePercentages, so rect3d, the flattened
 * pie rectangle, is ready when RecalculatePercentages builds the chart from it. DrawPie then sets
 * the displacement of the hovered slice, draws the chart and labels each slice, and hit testing is
 * also left to the chart. When there are no percentages the chart is null, and both drawing and
 * hit testing do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.PieChart;

namespace DiskSlicer
{
    /// <summary>
    /// Finally got some cool 3D Pie support!!!
    /// </summary>
    class Pie3DView : PieView
    {
        #region Members

        /// <summary>
        /// Same center and width as PieRect, flattened vertically by CalculateSizes.
        /// </summary>
        RectangleF rect3d;

        Color[] colors;
        decimal[] values;
        string[] texts;
        string[] tooltips;
        
        PieChart3D pieChart;
        float[] displacements;

        #endregion

        #region Methods: Construction

        public Pie3DView()
            : base(ViewType.Pie3D)
        {
        }

        #endregion

        #region Overridden Members

        #region Method: DrawPie
        protected override void DrawPie(Graphics graphics) {
            // Nothing is drawn when the flattened rectangle has no height, as in a client area
            // that is too small.
            if (pieChart != null && rect3d.Height > 0) {
                int len = colors.Length;

                // Zoom into the pie slice under the mouse pointer
                for (int i = 0; i < len; i++) {
                    // Only the hovered slice is pulled out, by 0.1; when MouseOverIndex is -1,
                    // every slice stays at zero.
                    if (i != MouseOverIndex) {
                        displacements[i] = 0;
                    } else {
                        displacements[i] = 0.1f;
                    }
                }
                pieChart.SliceRelativeDisplacements = displacements;
                pieChart.Draw(graphics);


                for (int i = 0; i < len; i++) {
                    PointF edge = pieChart.GetSliceOuterMidPosition(i);
                    string text = pieChart.GetSliceText(i);

                    // Draw the label outward from the slice edge, away from the pie center
                    DrawLabel(graphics, text, PieCenter, edge);
                }
            }
        }
		#endregion

		#region Method: DrawLabel
		private void DrawLabel(Graphics graphics, string label, PointF center, PointF edge) {
            // Move label pos along straight line away from pie center
            PointF deltaFromCenter = new PointF(edge.X - center.X, edge.Y - center.Y);
            // For example, an edge 30 right of and 40 below the center gives a distance of 50;
            // with ToolTipDistance 20, the offset becomes (12, 16), so the label starts 20 pixels
            // further out along the same line.
            float distance = (float)Math.Sqrt(deltaFromCenter.X * deltaFromCenter.X + deltaFromCenter.Y * deltaFromCenter.Y);
            deltaFromCenter.X *= ToolTipDistance / distance;
            deltaFromCenter.Y *= ToolTipDistance / distance;
            PointF labelPosition = new PointF(edge.X + deltaFromCenter.X, edge.Y + deltaFromCenter.Y);

            // Draw label and line
            DrawLabelAndLine(graphics, label, edge, labelPosition);
        }
		#endregion

		#region Method: CalculateSizes (overwritten from parent)
		protected override void CalculateSizes()
        {

            base.CalculateSizes();

            rect3d = PieRect;
            // A negative amount shrinks the top and the bottom equally: a height of 200 loses 40
            // on each side and leaves 120, so the center still matches PieCenter.
            rect3d.Inflate(0, (int)(0.2 * (-PieRect.Height)));

        
        }
		#endregion

		#region Method: RecalculatePercentages
		protected override void RecalculatePercentages(bool groupSmall)
        {
            base.RecalculatePercentages(groupSmall);

            int len = DiskObjectPercentages.Count;

            // With no entries the chart is set to null, which DrawPie and GetIndexUnderPoint both
            // check.
            if (len <= 0) {
                pieChart = null;
                return;
            }

            IList<Color> baseColors = ColorTable.Colors;
            int colorIndex = 0;
            double currentPos = 0;
            
            colors = new Color[len];
            values = new decimal[len];
            texts = new string[len];
            tooltips = new string[len];
            displacements = new float[len];

            for (int i = 0; i < len; i++) {
                DiskObjectPercentage doPercentage = DiskObjectPercentages[i];

                double percentage = doPercentage.Percentage;
                double currentAngle = currentPos;
                double currentSweep = percentage * 360;
                
                // The colors get an alpha of 100 for the 3d transparency
                Color nextColor;

                // Free space gets a fixed color and doesn't advance colorIndex, so the other
                // slices keep the same color sequence whether or not free space is shown.
                if (doPercentage.DiskObject is FreeSpaceObject)
                {
                    nextColor = ColorTable.FreeSpaceColor;
                }
                else
                {
                    nextColor = baseColors[colorIndex];
                    // Move index up to the next one
                    colorIndex = (colorIndex + 1) % baseColors.Count;
                }

                colors[i] = Color.FromArgb(100, nextColor);
                // Values are sweeps in degrees, so a share of 0.25 becomes 90, in the base
                // method's order: largest first, with any grouped entry last.
                values[i] = (decimal)currentSweep;
                tooltips[i] = Utils.NameAndSizeToString(doPercentage.DiskObject.Name, doPercentage.DiskObject.TotalSize);
                texts[i] = tooltips[i];
                displacements[i] = 0f;

                currentPos = currentAngle + currentSweep;
            }

            // Built from rect3d, so CalculateSizes must already have run for the current client
            // size.
            pieChart = new PieChart3D(rect3d, values, colors, 0.1f);
            pieChart.Texts = texts;
            pieChart.ShadowStyle = ShadowStyle.GradualShadow;
            pieChart.SliceRelativeDisplacements = displacements;
        }
        #endregion

        #region Method: GetIndexUnderPoint
        protected override int GetIndexUnderPoint(PointF point)
        {
            // Uses the chart's own hit test, because the flattened and displaced slices don't
            // match the angle test in PieView.
            if (pieChart != null)   
                return pieChart.FindPieSliceUnderPoint(point);
            else
                return -1;
        }
        #endregion

        #endregion
    }
}
