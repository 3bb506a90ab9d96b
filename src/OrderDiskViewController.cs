namespace DiskSlicer {
    using System;
    
    /// <summary>
    /// Carries the folder chosen in a view so listeners can react to the selection; the folder is
    /// passed through as given.
    /// </summary>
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

    /// <summary>
    /// Stores a zoom factor and applies it to one view, then redraws that view so the new zoom
    /// shows at once.
    /// </summary>
    internal class ZoomCommand : ICommand {
        private float zoom;
        private DiskSlicer view;
        
        public ZoomCommand (float zoom, DiskSlicer view) {
                        this.zoom = zoom;
            this.view = view;
        }
        
        public void Execute () {
                        view.Zoom = this.zoom;
            view.UpdateView();
        }
    }

    /// <summary>
    /// Reads the drive from the GUI only when executed, so the drive chosen at that moment is the
    /// one scanned.
    /// </summary>
    internal class StartCommand : ICommand {
        private IController controller;
        private IDiskViewGui gui;
        
        public StartCommand (IController controller, IDiskViewGui gui) {
                        this.controller = controller;
            this.gui = gui;
        }
        
        public void Execute () {
                        string drive = gui.CurrentDrive;
            controller.Start (drive);
        }
    }

    /// <summary>
    /// Value type, so each copy holds its own ShowFreeSpace flag.
    /// </summary>
    internal struct DisplayOptionStruct {
        private bool showFreeSpace;

        public bool ShowFreeSpace {
            get {
                return showFreeSpace;
            }
            set {
                showFreeSpace = value;
            }
        }
    }
}
