/*
 * A DiskObject labelled "<Free Space>" whose size is a drive's free space, held under a root
 * folder.
 */
namespace DiskSlicer {
    using System;
    
    [Serializable]
    public class FreeSpaceObject : DiskObject {
        public FreeSpaceObject (FolderObject root, long freeSpace) : base ("<Free Space>", "", freeSpace, root) {
        
        }
		
		public FreeSpaceObject () : base () {
		
		}
    }
}
