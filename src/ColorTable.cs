/*
 * Supplies the drawing palette: a list of 21 colors filled once by the static constructor, plus
 * fixed colors for free space and for the background. BarView uses FreeSpaceColor for the
 * free-space item and cycles through Colors by index for every other bar.
 */
using System.Collections.Generic;

namespace DiskSlicer {
    using System.Drawing;
    internal abstract class ColorTable {
        private static List<Color> colors;
        /// <summary>
        /// Returns the list itself rather than a copy; because bars take entries by index modulo
        /// Count, entry order decides which bar gets which color.
        /// </summary>
        public static IList<Color> Colors {
            get { return colors; }
        }
        public static Color FreeSpaceColor {
            get { return Color.Honeydew; }
        }
        public static Color BackgroundColor {
            get { return Color.PapayaWhip; }
        }
        /// <summary>
        /// Runs once, before the class is first used, adding the entries in a fixed order.
        /// </summary>
        static ColorTable() {
            colors = new List<Color>();
            colors.Add(Color.FromArgb(230, 115, 115));
            colors.Add(Color.FromArgb(115, 230, 115));
            colors.Add(Color.FromArgb(92, 115, 184));
            colors.Add(Color.FromArgb(230, 230, 115));
            colors.Add(Color.FromArgb(115, 69, 138));
            colors.Add(Color.FromArgb(230, 184, 115));
            colors.Add(Color.FromArgb(69, 138, 138));
            colors.Add(Color.FromArgb(255, 191, 191));
            colors.Add(Color.FromArgb(191, 255, 191));
            colors.Add(Color.FromArgb(191, 191, 255));
            colors.Add(Color.FromArgb(255, 255, 191));
            colors.Add(Color.FromArgb(234, 191, 255));
            colors.Add(Color.FromArgb(255, 230, 191));
            colors.Add(Color.FromArgb(191, 255, 255));
            colors.Add(Color.FromArgb(204, 143, 143));
            colors.Add(Color.FromArgb(114, 163, 114));
            colors.Add(Color.FromArgb(98, 86, 122));
            colors.Add(Color.FromArgb(204, 204, 143));
            colors.Add(Color.FromArgb(110, 86, 122));
            colors.Add(Color.FromArgb(204, 180, 143));
            colors.Add(Color.FromArgb(86, 122, 122));
        }
    }
}
