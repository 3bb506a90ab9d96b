// Stand-in for the outside 3-D pie chart library whose enums stand in
// src/System/Drawing/PieChart/PieChartPainter.cs: a small pie of its own, with only the members
// that Pie3DView calls. The pie fills the bounds it is given: its top face is the ellipse of the
// bounds' width and the height left above the side wall. Slices run clockwise from 0 degrees
// (3 o'clock), each its value's share of the sum, and a displaced slice moves outward along its
// middle angle.
using System.Drawing.Drawing2D;

namespace System.Drawing.PieChart
{
    public class PieChart3D
    {
        private RectangleF top;
        private float thickness;
        private Color[] colors;
        private double[] startAngles;
        private double[] sweeps;
        private string[] texts;
        private float[] displacements;
        private ShadowStyle shadowStyle;

        public PieChart3D(RectangleF bounds, decimal[] values, Color[] colors, float sliceRelativeHeight)
        {
            thickness = sliceRelativeHeight * bounds.Height;
            top = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height - thickness);
            this.colors = colors;
            decimal sum = 0;
            foreach (decimal value in values)
                sum += value;
            startAngles = new double[values.Length];
            sweeps = new double[values.Length];
            displacements = new float[values.Length];
            double angle = 0;
            for (int i = 0; i < values.Length; i++)
            {
                startAngles[i] = angle;
                sweeps[i] = sum == 0 ? 0 : (double)(values[i] / sum) * 360;
                angle += sweeps[i];
            }
        }

        public string[] Texts
        {
            set { texts = value; }
        }

        public ShadowStyle ShadowStyle
        {
            set { shadowStyle = value; }
        }

        /// <summary>
        /// How far each slice is moved out, as a share of the radius.
        /// </summary>
        public float[] SliceRelativeDisplacements
        {
            set { displacements = value; }
        }

        /// <summary>
        /// Draws the visible front side walls in darker shades, then the top faces.
        /// </summary>
        public void Draw(Graphics graphics)
        {
            for (int i = 0; i < sweeps.Length; i++)
            {
                // The front of the pie lies between 0 and 180 degrees, below its centre.
                double to = Math.Min(startAngles[i] + sweeps[i], 180);
                if (to <= startAngles[i])
                    continue;
                PointF[] upper = Arc(i, startAngles[i], to, 0);
                PointF[] lower = Arc(i, startAngles[i], to, thickness);
                Array.Reverse(lower);
                PointF[] wall = new PointF[upper.Length + lower.Length];
                upper.CopyTo(wall, 0);
                lower.CopyTo(wall, upper.Length);

                Brush brush;
                if (shadowStyle == ShadowStyle.GradualShadow)
                    brush = new LinearGradientBrush(new PointF(top.Left - top.Width, 0), new PointF(top.Right + top.Width, 0),
                                                    Darker(colors[i], 0.9), Darker(colors[i], 0.4));
                else if (shadowStyle == ShadowStyle.UniformShadow)
                    brush = new SolidBrush(Darker(colors[i], 0.7));
                else
                    brush = new SolidBrush(colors[i]);
                graphics.FillPolygon(brush, wall);
                brush.Dispose();
            }

            for (int i = 0; i < sweeps.Length; i++)
            {
                PointF[] rim = Arc(i, startAngles[i], startAngles[i] + sweeps[i], 0);
                PointF[] face = new PointF[rim.Length + 1];
                face[0] = RimPoint(i, 0, 0);
                rim.CopyTo(face, 1);
                using (Brush brush = new SolidBrush(colors[i]))
                    graphics.FillPolygon(brush, face);
                using (Pen pen = new Pen(Darker(colors[i], 0.6)))
                    graphics.DrawPolygon(pen, face);
            }
        }

        public PointF GetSliceOuterMidPosition(int i)
        {
            return RimPoint(i, startAngles[i] + sweeps[i] / 2, 1);
        }

        public string GetSliceText(int i)
        {
            return texts[i];
        }

        /// <summary>
        /// The index of the slice whose top face, displacement included, holds the point, else -1.
        /// </summary>
        public int FindPieSliceUnderPoint(PointF point)
        {
            for (int i = 0; i < sweeps.Length; i++)
            {
                PointF centre = RimPoint(i, 0, 0);
                double dx = (point.X - centre.X) / (top.Width / 2);
                double dy = (point.Y - centre.Y) / (top.Height / 2);
                if (dx * dx + dy * dy > 1)
                    continue;
                double angle = Math.Atan2(dy, dx) * 180 / Math.PI;
                if (angle < 0)
                    angle += 360;
                if (angle >= startAngles[i] && angle < startAngles[i] + sweeps[i])
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The point at the angle on slice i's top face, 'reach' of the way from its centre to its
        /// rim, with the slice's displacement added.
        /// </summary>
        private PointF RimPoint(int i, double degrees, double reach)
        {
            double angle = degrees * Math.PI / 180;
            double middle = (startAngles[i] + sweeps[i] / 2) * Math.PI / 180;
            double moved = displacements[i];
            double rx = top.Width / 2, ry = top.Height / 2;
            return new PointF((float)(top.X + rx + rx * (reach * Math.Cos(angle) + moved * Math.Cos(middle))),
                              (float)(top.Y + ry + ry * (reach * Math.Sin(angle) + moved * Math.Sin(middle))));
        }

        /// <summary>
        /// Points on slice i's rim from one angle to another, in steps of at most 2 degrees, moved
        /// down by 'drop'.
        /// </summary>
        private PointF[] Arc(int i, double from, double to, float drop)
        {
            int steps = Math.Max(1, (int)Math.Ceiling((to - from) / 2));
            PointF[] points = new PointF[steps + 1];
            for (int k = 0; k <= steps; k++)
            {
                PointF p = RimPoint(i, from + (to - from) * k / steps, 1);
                points[k] = new PointF(p.X, p.Y + drop);
            }
            return points;
        }

        private static Color Darker(Color color, double factor)
        {
            return Color.FromArgb(color.A, (int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
        }
    }
}
