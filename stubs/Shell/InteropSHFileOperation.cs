// Stand-in for the Windows shell's file operation (SHFileOperation), which these machines lack,
// with only the members that DiskSlicer calls. FO_DELETE removes the file or folder that pFrom
// names; with FOF_ALLOWUNDO it moves it into the user's trash folder instead, the counterpart of
// the recycle bin: $XDG_DATA_HOME/Trash/files, else ~/.local/share/Trash/files.
using System;
using System.IO;

namespace Shell
{
    public class InteropSHFileOperation
    {
        public enum FO_Func
        {
            FO_DELETE
        }

        public struct FILEOP_FLAGS
        {
            public bool FOF_ALLOWUNDO;
        }

        public string pFrom;
        public FO_Func wFunc;
        public FILEOP_FLAGS fFlags;

        /// <summary>
        /// Runs the operation; a failure throws IOException (or UnauthorizedAccessException).
        /// </summary>
        public void Execute()
        {
            if (!fFlags.FOF_ALLOWUNDO)
            {
                if (Directory.Exists(pFrom))
                    Directory.Delete(pFrom, true);
                else
                    File.Delete(pFrom);
                return;
            }

            string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            if (string.IsNullOrEmpty(dataHome))
                dataHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share");
            string trash = Path.Combine(dataHome, "Trash/files");
            Directory.CreateDirectory(trash);

            string name = Path.GetFileName(pFrom.TrimEnd(Path.DirectorySeparatorChar));
            string target = Path.Combine(trash, name);
            for (int i = 2; File.Exists(target) || Directory.Exists(target); i++)
                target = Path.Combine(trash, name + "." + i);

            if (!Directory.Exists(pFrom))
                File.Move(pFrom, target);
            else
            {
                try
                {
                    Directory.Move(pFrom, target);
                }
                catch (IOException)
                {
                    // A folder cannot be renamed onto another mount: copy it, then remove it.
                    CopyFolder(pFrom, target);
                    Directory.Delete(pFrom, true);
                }
            }
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
        }
    }
}
