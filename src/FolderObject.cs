using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DiskSlicer
{
    /// <summary>
    /// Represents a folder on disk
    /// </summary>

	[Serializable]
    public class FolderObject: DiskObject
    {
        /// <summary>
        /// Size counts only the files held directly here; subfolderSize holds the total of every
        /// nested folder, so TotalSize is their sum.
        /// </summary>
        long subfolderSize;
        long totalSubObjects;
        List<DiskObject> subObjects = new List<DiskObject>();
        bool dirty;


        /// <summary>
        /// Gets or sets the number of objects in the folder and all its subfolders
        /// </summary>
        public long TotalSubObjectCount
        {
            get { return totalSubObjects; }
            set { totalSubObjects = value; }
        }


        /// <summary>
        /// Gets the total size of the current folder including all subfolders
        /// </summary>
        public override long TotalSize
        {
            get
            {
                return Size + SubfolderSize;
            }
        }


        /// <summary>
        /// Gets the combined size of subfolders
        /// </summary>
        public long SubfolderSize
        {
            get { return subfolderSize; }
            set { subfolderSize = value; }
        }


        /// <summary>
        /// Returns a list of DiskObjects within the folder
        /// </summary>
        public List<DiskObject> SubObjects
        {
            get { return subObjects; }
        }




		/// <summary>
		/// Identifies this folder as updated
		/// </summary>
        internal bool Dirty
        {
            get { return dirty; }
            set { dirty = value; }
        }


        /// <summary>
        /// Raised only by AddToSubfolderSize, once for each folder along the chain.
        /// </summary>
        internal event EventHandler<FolderUpdatedEventArgs> OnFolderUpdated;

        internal bool IsRoot
        {
            get { return Parent == null; }
        }


		/// <summary>
		/// Creates a new FolderObject and adds it to its parent
		/// </summary>
		/// <param name="name"></param>
		/// <param name="path"></param>
		/// <param name="parent"></param>
        public FolderObject(string name, string path, FolderObject parent)
            :base(name, path, 0, parent)
        {
            if (parent != null)
            {
                // The new folder is empty at this point, so this adds 0 to the parent's sizes and
                // 1 to its object counts.
                parent.AddSubfolder(this);
            }            
        }

		public FolderObject()
		{
		}

		/// <summary>
		/// Adds a new folder to the SubObjects list and updates SubfolderSize
		/// </summary>
		/// <param name="folder"></param>
		public void AddSubfolder(FolderObject folder)
		{
			subObjects.Add(folder);
			// Takes the folder's whole total, so one added with existing content passes it all
			// upward; a folder of 10 file bytes and 40 subfolder bytes adds 50.
			AddToSubfolderSize(folder.Size + folder.SubfolderSize);
			// Counts the folder itself plus everything below it.
			AddToSubObjectCount(1 + folder.TotalSubObjectCount);
		}

		/// <summary>
		/// Adds a new file to the SubObjects list and updates Size
		/// </summary>
		/// <param name="file"></param>
		public void AddFile(DiskObject file)
		{
			subObjects.Add(file);
			// File bytes go to Size, not SubfolderSize, and Size is not passed to the parent here.
			AddToSize(file.Size);
			AddToSubObjectCount(1);
		}

		/// <summary>
		/// Adds the summand to Subfolder size
		/// </summary>
		/// <param name="size"></param>
		public void AddToSubfolderSize(long size)
		{
			subfolderSize += size;
			if (Parent != null)
			{
				// Walks up to the root, so each ancestor gets the same amount; a change of 100
				// deep in the tree adds 100 at every level.
				Parent.AddToSubfolderSize(size);
			}

			// Fires after the parents, so this folder's handler runs after those of its ancestors.
			FireChanged();

		}


		/// <summary>
		/// Updates the object count of the folder and all its parents
		/// </summary>
		/// <param name="count"></param>
		public void AddToSubObjectCount(long count)
		{
			totalSubObjects += count;
			if (Parent != null)
			{
				Parent.AddToSubObjectCount(count);
			}
		}



		private void FireChanged()
		{
			EventHandler<FolderUpdatedEventArgs> handler = OnFolderUpdated;
			if (handler != null)
			{
				// An exception from a handler is written to the trace and not rethrown, so it
				// cannot stop the size update.
				try
				{
					FolderUpdatedEventArgs e = new FolderUpdatedEventArgs();
					e.AddFolder(this);
					handler(this, e);
				}
				catch
				{
					Trace.WriteLine("Unhandled exception");
				}
			}
		}
        /// <summary>
        /// Sets this folder's parent, then each child's parent to this folder, rebuilding the whole
        /// tree's Parent links from the top down.
        /// </summary>
        public override void AssignParentToChildren(FolderObject parent)
        {            
            Parent = parent;            
            foreach (DiskObject o in subObjects)
            {
                o.AssignParentToChildren(this);
            }
        }
    }
}
