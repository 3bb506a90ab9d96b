using System;
using System.Windows.Forms;

namespace DiskSlicer
{
    internal static class Program
    {
        /// <summary>
        /// The program's start: runs the main window until it closes.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
