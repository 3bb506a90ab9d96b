/*
 * Event data carrying the selected FolderObject, fixed at construction and exposed read-only to
 * handlers.
 */
namespace DiskSlicer {
    internal class FolderSelectedEventArgs : System.EventArgs {
        private FolderObject folder;
        
        public FolderObject Folder {
            get {
                return this.folder;
            }
        }
        
        public FolderSelectedEventArgs (FolderObject folder) {
            this.folder = folder;
        }
    }
}
