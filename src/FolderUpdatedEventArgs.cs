namespace DiskSlicer {
	using System.Collections.Generic;
	
	
	/// <summary>
	/// EventArgs to use when firing the FolderUpdated event
	/// </summary>
	public class FolderUpdatedEventArgs : System.EventArgs {
		/// <summary>
		/// This list is the same one passed in, not a copy, so adding to it changes the caller's
		/// list too.
		/// </summary>
		private IList<FolderObject> folders;

        public IList<FolderObject> Folders {
			get {
				return this.folders;
			}
		}
		
		/// <summary>
		/// Adds a folder to the list of updated folders
		/// </summary>
		/// <param name="folder">A FolderObject</param>
		public void AddFolder (FolderObject folder) {
            folders.Add(folder);
		}
		
		/// <summary>
		/// Takes the list as given with no copy and no null check.
		/// </summary>
		public FolderUpdatedEventArgs (IList<FolderObject> folderList) {
			this.folders = folderList;
		}

        public FolderUpdatedEventArgs () {
			this.folders = new List<FolderObject>();
		}
	}
}
