using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace DiskSlicer 
{
    // This is used to populate the drop down combo list of all the drives on the
    // system, along with their associated labels.
    internal struct DriveLabel
    {
        string label;
        string drive;

        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        public string Drive
        {
            get { return drive; }
            set { drive = value; }
        }
    }

    abstract class Utils
    {
        // Helper function to format a name together with its size for display.
        // For instance f:\ with 1.5 GB becomes f:\ (1.50GB)
        internal static string NameAndSizeToString(string label, long size)
        {
            // Only the wrapper is culture invariant; the number from SizeToString keeps the
            // current culture's decimal separator.
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", label, SizeToString(size));        
        }

        // Show size in TB, GB, MB, or KB
        internal static string SizeToString(long size)
        {
            string suffix = "KB";
            double divisor = 1024.0;
            // Each unit starts at 0.9 of its size, so 1,000,000,000 bytes is over 966,367,641 and
            // shows as 0.93GB.
            if (size > (1024.0 * 1024.0 * 1024.0 * 1024.0 * 0.9))
            {
                divisor = 1024.0 * 1024 * 1024 * 1024;
                suffix = "TB";
            }
            else if (size > (1024.0 * 1024.0 * 1024.0 * 0.9))
            {
                divisor = 1024.0 * 1024 * 1024;
                suffix = "GB";
            }
            else if (size > (1024.0 * 1024.0 * 0.9))
            {
                divisor = 1024.0 * 1024;
                suffix = "MB";
            }
            // Anything at or below 0.9 MB stays in KB, so 500 bytes gives 0.49KB and zero gives
            // 0.00KB.
            double dSize = size / divisor;
            return string.Format(CultureInfo.CurrentCulture, "{0:F2}{1}", dSize, suffix);
        }

        // Get list of all drives
        internal static DriveLabel[] GetDriveList()
        {
            DriveInfo[] allDrives = DriveInfo.GetDrives();

            // There is one entry per drive, in the order DriveInfo returns them, and Label stays
            // null for drives that are not ready.
            DriveLabel[] driveLabels = new DriveLabel[allDrives.Length];

            for (int i = 0; i < allDrives.Length; i++)
            {
                driveLabels[i] = new DriveLabel();
                driveLabels[i].Drive = allDrives[i].Name;

                // For some silly reason, checking if a drive has a volume label can throw
                // an exception if the drive is not ready.
                // http://msdn2.microsoft.com/en-us/library/system.io.driveinfo.volumelabel.aspx
                if (allDrives[i].IsReady)
                {
                    driveLabels[i].Label = allDrives[i].VolumeLabel;
                }
            }
            return driveLabels;
        }

        // Return the drive the system directory is located on. **This won't work for 
        // volumes that are mount junctions on NTFS filesystems. eg. hd1 mounted off c:\media\hd1\
        // SystemDirectory will return c:\, not c:\media\hd1\**
        // Where there is no system directory (Mono on Linux gives ""), the root of the current
        // directory is returned instead, "/" there.
        internal static string GetDefaultDrive()
        {
            string sysDir = Environment.SystemDirectory;
            if (sysDir.Length == 0)
                sysDir = Directory.GetCurrentDirectory();
            return Path.GetPathRoot(sysDir);
        }

        // Given a drive, validate it's valid and return true if it is
        // This throws exceptions in a number of normal use cases, such
        // as when a drive is not ready, or when it's being used by
        // another application. Catch them and ignore them.
        internal static bool IsValidDrive(string drive)
        {
            if (drive == null)
                return false;

            bool found = false;

            try
            {
                DriveInfo[] di = DriveInfo.GetDrives();
                foreach (DriveInfo d in di)
                {
                    // This is a substring match, so "C:" is found in "C:\" as well as the full
                    // root.
                    if (d.Name.Contains(drive))
                    {
                        found = true;
                        break;
                    }
                }
            }
            catch (IOException)
            {
                found = false;
            }
            catch (UnauthorizedAccessException)
            {
                found = false;
            }
            return found;
        }

        // Somewhat useless wrapper to get the file size, catching the exception
        internal static long GetFileSize(string path)
        {
            // Only a long path is caught; any other exception from FileInfo reaches the caller.
            long length;
            try
            {
                FileInfo f = new FileInfo(path);
                length = f.Length;
            }
            catch (PathTooLongException)
            {
                // The file name is longer than 256 chars. It looks like Delphi 
                // applications like iTunes can create folders with super long path + 
                // file names. Until Delphi supports long names, users won't be able to
                // get into these paths by any means, so simply in this corner case
                // return a length of 0. This path form won't be reported by 
                // DiskSlicer anyway, as it only reports directories.
                length = 0;
            }
            return length;
        }

        internal static DialogResult AskYesNo(string question)
        {
            // Because the second button is the default, pressing Enter answers No.
            return MessageBox.Show(
                question, 
                "DiskSlicer",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, 
                MessageBoxDefaultButton.Button2);
        }
    }
}
