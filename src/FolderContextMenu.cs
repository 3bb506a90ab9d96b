/*
 * Context menu for one disk object with a single Delete item. Clicking it sends the object's path
 * to a shell delete with undo allowed, then marks the object as deleted.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace DiskSlicer
{
    class FolderContextMenu : ContextMenuStrip
    {
        DiskObject mDiskObject;
        private System.Windows.Forms.ToolStripMenuItem _deleteMenuItem;

        public FolderContextMenu(DiskObject diskObject)
        {
            mDiskObject = diskObject;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this._deleteMenuItem = new ToolStripMenuItem();
            this.Items.AddRange(new ToolStripItem[] { _deleteMenuItem });
            
            this._deleteMenuItem.Name = "Delete";
            this._deleteMenuItem.Text = "Delete";
            this._deleteMenuItem.Click += new EventHandler(_deleteMenuItem_Click);
        }

        void _deleteMenuItem_Click(object sender, EventArgs e)
        {
            string path = mDiskObject.Path;
            try
            {
                // A path that no longer exists is skipped silently, and IsDeleted is left
                // unchanged.
                if (Directory.Exists(path) || File.Exists(path))
                {
                    Shell.InteropSHFileOperation fileOperation = new Shell.InteropSHFileOperation();
                    fileOperation.pFrom = path;
                    fileOperation.wFunc = Shell.InteropSHFileOperation.FO_Func.FO_DELETE;
                    fileOperation.fFlags.FOF_ALLOWUNDO = true;
                    fileOperation.Execute();
                    // Read by the tree (grey node, no menu) and saved with the session.
                    mDiskObject.IsDeleted = true;
                }
            }
            catch (IOException)
            {
                // If Execute throws an IOException, IsDeleted is not set, because that assignment
                // comes after the call.
                MessageBox.Show("There was an error deleting the folder");
            }
        }
    }
}
