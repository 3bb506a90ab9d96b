namespace DiskSlicer {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Threading;

	[Serializable]
	public class FolderSpaceReport : IDisposable {
		/// <summary>
		/// Starts true, so a new report counts as not running and StartGeneration may be called.
		/// </summary>
		bool stopSignalled = true;
		FolderObject root;
		[NonSerialized]
		ReportGenerationOptions options;
		/// <summary>
		/// Not serialized, so after deserialization this field is null and pause or continue would
		/// throw.
		/// </summary>
		[NonSerialized]
		ManualResetEvent continueEvent = new ManualResetEvent(true);
		/// <summary>
		/// With MinValue the first update is always older than 200 ms, so it is sent at once.
		/// </summary>
		DateTime lastUpdateSent = DateTime.MinValue;
		List<FolderObject> updatedFoldersQueue = new List<FolderObject>();
		/// <summary>
		/// The scan thread of the last StartGeneration; it may still run for a moment after a stop.
		/// </summary>
		[NonSerialized]
		Thread thread;

		public FolderObject Root {
			get {
				return root;
			}
			set {
				root = value;
			}
		}

        public bool Running {
            get {
                return !stopSignalled;
            }
        }

        // The subscribers are not part of the report, so they are not serialized with it.
        [field: NonSerialized]
        public event EventHandler OnReportFinished;
        [field: NonSerialized]
        public event EventHandler<FolderUpdatedEventArgs> OnFolderUpdated;
        [field: NonSerialized]
        public event EventHandler OnReportStarted;
		
		public void StartGeneration (ReportGenerationOptions options) {
			// Only one scan can run at a time for each report, so a stopped scan must have ended.
			if(!this.stopSignalled || (thread != null && thread.IsAlive))
				throw new InvalidOperationException ("Thread is already running");
			if(options.Drive == null)
				throw new ArgumentException ("Drive cannot be null");
			if(!Utils.IsValidDrive(options.Drive))
				throw new InvalidOperationException ("Drive selection was not valid");
			
			// Set before the thread starts so Running is already true when this method returns.
			this.stopSignalled = false;
			this.options = options;
			thread = new Thread (new ThreadStart (ReportGenerationThread));
			// A background thread does not keep the process alive when the app exits.
			thread.IsBackground = true;
			thread.Start ();
		}
		
		public void StopGeneration () {
			// Only raises a flag; the scan thread checks it between files and folders, so the stop
			// happens soon after, not at once. A paused scan is let go so that it can stop.
			this.stopSignalled = true;
			if(!disposed)
				continueEvent.Set();
		}
		
		public void PauseGeneration () {
			// The scan blocks at the start of the next folder, not in the middle of the current
			// one.
			continueEvent.Reset();
		}

		public void ContinueGeneration () {
			continueEvent.Set();
		}

		private void ReportGenerationThread () {
			FireStarted();
			
			// This placeholder is replaced when AnalyzeFolder returns.
			root = new FolderObject(options.Drive, options.Drive, null);
			
			//Recursivly analyze all files on the root directory
            DriveInfo drive = new DriveInfo(options.Drive);
            root = AnalyzeFolder(drive.RootDirectory.FullName, null);
			
			FireDone();
		}
		
		private FolderObject AnalyzeFolder (string path, FolderObject parent) {
			//Wait till pause signal has been reset
			this.continueEvent.WaitOne();
			
			string folderName = Path.GetFileName(path);
			// A drive root such as "C:\" has no file name, so the full path is used as its name.
			if(string.IsNullOrEmpty(folderName))
				folderName = path;
			FolderObject folder = new FolderObject (folderName, path, parent);
			try {
			    if (folder.IsRoot) {
					//Add a free space object
                    folder.AddFile(new FreeSpaceObject(folder, new DriveInfo(path).TotalFreeSpace));
			    }
			    
                //Let folder object fire an event when it updates
                folder.OnFolderUpdated += new EventHandler<FolderUpdatedEventArgs>(folder_OnFolderUpdated);
			
			    //Add files in this folder
			    string[] files = Directory.GetFiles(path);
			    foreach(string file in files) {
			        //Check stop signal
			        if(this.stopSignalled)
			            break;
			                
			        long size = Utils.GetFileSize (file);
			        DiskObject diskObject = new DiskObject (Path.GetFileName(file), file, size, folder);
			        folder.AddFile (diskObject);
			    }
			    
			    //Add folders in this folder
			    string[] folders = Directory.GetDirectories (path);
			    foreach(string subFolder in folders) {
			        //Check stop signal
			        if(this.stopSignalled)
			            break;
			        
			        // A folder link (a symbolic link or a junction) is not entered, so its target is
			        // counted once and a link back up does not loop.
			        if((File.GetAttributes(subFolder) & FileAttributes.ReparsePoint) != 0)
			            continue;
			        
			        // Depth-first; the child adds itself to this folder through the parent it was
			        // given.
			        this.AnalyzeFolder (subFolder, folder);
			    }
			}
			catch (UnauthorizedAccessException) {
			    // Adds a zero-size entry so a folder that could not be read shows a note instead
			    // of looking empty.
			    DiskObject diskObject = new DiskObject ("Not allowed to access!", "", 0, folder);
			    folder.AddFile (diskObject);
			}
			catch (FileNotFoundException) {
				
			}
			catch (IOException) {
			}

			// The root is not sent here; FireDone sends the last queued batch once the scan ends.
			if (folder.Parent != null)
                FireUpdate (folder);
			return folder;
		}

		private void folder_OnFolderUpdated (object sender,	FolderUpdatedEventArgs args) {
			foreach(FolderObject folder in args.Folders) {
                FireUpdate (folder);
			}
		}

        private void FireUpdate (FolderObject folder) {
            EventHandler<FolderUpdatedEventArgs> eventhandler = OnFolderUpdated;
            // After a stop, no more updates are sent or queued.
            if(eventhandler != null && !this.stopSignalled) {
                try {
                    //Mark it as dirty to be sent to the event
                    if(!folder.Dirty) {
                        folder.Dirty = true;
                        updatedFoldersQueue.Add(folder);
                    }

                    //Throttle the event
                    if((DateTime.Now - lastUpdateSent).TotalMilliseconds > 200) {
                        //Send the event and create a new list
                        FolderUpdatedEventArgs args = new FolderUpdatedEventArgs(updatedFoldersQueue);
                        // A new list replaces the queue because the handler takes the old one
                        // without copying it.
                        updatedFoldersQueue = new List<FolderObject>(updatedFoldersQueue.Count);

                        //Fire the event
                        eventhandler(this, args);

                        //Sleep
                        Thread.Sleep(0);
                        lastUpdateSent = DateTime.Now;
                    }
                }
                catch (Exception e) {
                    // The sent folders stay marked dirty and are not queued again, so this is traced.
                    Trace.WriteLine(e);
                }
            }
        }
		
		private void FireStarted () {
            EventHandler eventhandler = OnReportStarted;
			if(eventhandler != null) {
                try {
                    //Fire it
                    eventhandler(this, EventArgs.Empty);                    
                }
                catch { }
			}
		}
		
		private void FireDone () {
			//Set no wait state and not running flag
			this.stopSignalled = true;
            EventHandler finishedHandler = OnReportFinished;
            EventHandler<FolderUpdatedEventArgs> updatedHandler = OnFolderUpdated;
            // Each event fires when it has a handler; with no update handler the queue is kept.
			try {
			    if(updatedHandler != null) {
			        //Create and fire a FolderUpdated-event
			        FolderUpdatedEventArgs args = new FolderUpdatedEventArgs (updatedFoldersQueue);
                    updatedFoldersQueue = new List<FolderObject>(updatedFoldersQueue.Count);
			        updatedHandler (this, args);
			    }

			    //Create and fire a ReportFinished-event
			    if(finishedHandler != null)
			        finishedHandler (this, EventArgs.Empty);
			}
			catch (Exception e) {
			    Trace.WriteLine(e);
			}
		}
		
		/// <summary>
		/// Marks all folders as dirty to refresh listeners
		/// </summary>
		public void MarkAllFoldersAsDirty () {
			if(root != null)
				Implementation_MarkAllFoldersAsDirty(root);

			// Sends the whole tree as one batch and raises the finished event.
			FireDone();
		}
		
		/// <summary>
		/// Marks all folders as dirty to refresh listeners (Implementation method)
		/// </summary>
		/// <param name="folder">A folder to mark dirty together with its sub folders</param>
		private void Implementation_MarkAllFoldersAsDirty (FolderObject folder) {
			folder.Dirty = true;
			updatedFoldersQueue.Add(folder);
			
			foreach(DiskObject diskObject in folder.SubObjects) {
					if(diskObject is FolderObject) {
						Implementation_MarkAllFoldersAsDirty (diskObject as FolderObject);
					}
			}
		}
        #region IDisposable Members
        // Flag: Has Dispose already been called?
        bool disposed = false;

        public void Dispose () {
            // Dispose of resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stops a running scan. Closing the wait handle means pause and continue can no longer be
        /// used; while the scan thread still runs it may wait on the handle, which is then left to
        /// the finalizer.
        /// </summary>
        private void Dispose (bool disposing) {
            if(!disposed) {
                if(disposing) {
                    StopGeneration();
                    // Free managed resources
                    if(thread == null || !thread.IsAlive)
                        continueEvent.Close();
                }
            }
            disposed = true;
        }
        #endregion
    }
}
