/*
 * Shows the folders of a FolderSpaceReport as a tree and builds it up batch by batch while a scan
 * runs. The report can raise its events on its scan thread, so the proxy handlers pass them to the
 * UI thread with BeginInvoke before the tree is touched. A start event clears both the tree and
 * objectNodes. Each update batch then adds a node for a folder not yet in objectNodes, or relabels
 * the node it already has. Selecting a node reports its folder through FireFolderSelected.
 */
namespace DiskSlicer {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using global::DiskSlicer.Properties;

    internal class FolderListView : DiskSlicer {
        /// <summary>
        /// Each value is an index into the ImageList built in the constructor, so this order must
        /// match the order the images are added there.
        /// </summary>
        private enum FolderImages { 
            FolderClosed,
            FolderOpen,
            HardDrive,
        }

        /// <summary>
        /// Setting the folder also selects and scrolls to its node if an update has already added
        /// one. A change of selection raises AfterSelect, so view_AfterSelect fires
        /// FireFolderSelected for that folder.
        /// </summary>
        public override FolderObject CurrentFolder {
            set {
                base.CurrentFolder = value;
                
                if(objectNodes.ContainsKey(value)) {
                    view.SelectedNode = objectNodes[value];
                    view.SelectedNode.EnsureVisible();
                }
            }
            get {
                return base.CurrentFolder;
            }
        }
        
        private TreeView view;
        /// <summary>
        /// Maps each folder to its tree node and decides whether an update adds a node or only
        /// relabels one. It is cleared together with the tree when a report starts.
        /// </summary>
        private Dictionary<DiskObject, TreeNode> objectNodes = new Dictionary<DiskObject, TreeNode>(100000);
        
        /// <summary>
        /// The report handlers go through the proxies because the report raises OnReportStarted and
        /// OnFolderUpdated from its scan thread.
        /// </summary>
        public FolderListView (FolderSpaceReport report) : base (ViewType.Tree) {
            //Hook up to the report
            report.OnFolderUpdated += new EventHandler<FolderUpdatedEventArgs>(report_OnFolderUpdated_Proxy);
            report.OnReportStarted += new EventHandler(report_OnReportStarted_Proxy);

            //Init the TreeView
            view = new TreeView();
            this.Controls.Add(view);
            view.Dock = DockStyle.Fill;
            view.ShowRootLines = true;
            view.AfterSelect += new TreeViewEventHandler(view_AfterSelect);
            view.AfterExpand += new TreeViewEventHandler(view_AfterExpand);
            view.AfterCollapse += new TreeViewEventHandler(view_AfterCollapse);
            view.MouseClick += new MouseEventHandler(view_MouseClick);
            view.HideSelection = false;

            ImageList images = new ImageList();
            images.ImageSize = new Size(16, 16);
            images.ColorDepth = ColorDepth.Depth24Bit;
            images.TransparentColor = Color.Magenta;
            images.Images.Add(Resources.FolderClosed);
            images.Images.Add(Resources.FolderOpen);
            images.Images.Add(Resources.HardDrive);
            view.ImageList = images;
        }

        private void view_MouseClick (object sender, MouseEventArgs e) {
            switch(e.Button) {
                case MouseButtons.Right:    //Show context menu
                    // GetNodeAt gives null for a click on empty space, and then nothing happens.
                    TreeNode node = view.GetNodeAt(e.Location);
                    if(node != null) {
                        //Select the node in the TreeView
                        view.SelectedNode = node;
                        //Only show context menu for folders that are not deleted
                        FolderObject folder = node.Tag as FolderObject;
                        if(folder != null && !folder.IsDeleted) {
                            FolderContextMenu menu = new FolderContextMenu(folder);
                            // Released once it has closed and a click on it has run.
                            menu.Closed += delegate { BeginInvoke(new MethodInvoker(menu.Dispose)); };
                            // e.Location is relative to the tree, so it is turned into screen
                            // coordinates for Show.
                            Point pos = view.PointToScreen(e.Location);
                            menu.Show(pos);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Top-level nodes, including the drive root, are skipped so they keep their own icon;
        /// view_AfterExpand does the same.
        /// </summary>
        private void view_AfterCollapse (object sender, TreeViewEventArgs e) {
            //Method called after a node is collapsed.
            //If it's a sub folder we should set a closed folder-icon
            if(e.Node.Parent != null) {
                e.Node.ImageIndex = (int)FolderImages.FolderClosed;
            }
        }

        private void view_AfterExpand(object sender, TreeViewEventArgs e) {
            //Method called after a node is expanded.
            //If it's a sub folder we should set a open folder-icon
            if(e.Node.Parent != null) {
                e.Node.ImageIndex = (int)FolderImages.FolderOpen;
            }
        }

        private void view_AfterSelect(object sender, TreeViewEventArgs e) {
            //Method called after a node has been selected
            //If it's a folder-node we should update the ListView and PieCharts
            TreeNode node = e.Node;
            FolderObject folder = null;
            
            // Every node built here carries a FolderObject tag, and the type test still skips any
            // other tag.
            if(node.Tag is FolderObject) {
                folder = (FolderObject)node.Tag;

                //Fire event that a folder has been selected
                FireFolderSelected(folder);
            }
        }

        private void report_OnReportStarted_Proxy (object sender, EventArgs args) {
            // InvokeRequired is true off the UI thread. BeginInvoke queues the call and returns,
            // so the scan thread does not wait for the tree.
            if(view.InvokeRequired) {
                EventHandler handler = new EventHandler(report_OnReportStarted);
                BeginInvoke(handler, new Object[] { sender, args });
            }
            else
                report_OnReportStarted (sender, args);
        }
        
        private void report_OnFolderUpdated_Proxy (object sender, FolderUpdatedEventArgs args) {
            // Update batches get the same hand-off, so every tree change below runs on the UI
            // thread.
            if(view.InvokeRequired) {
                EventHandler<FolderUpdatedEventArgs> handler = new EventHandler<FolderUpdatedEventArgs>(report_OnFolderUpdated);
                BeginInvoke(handler, new Object[] { sender, args });
            }
            else
                report_OnFolderUpdated (sender, args);
        }
        
        private void report_OnReportStarted (object sender, EventArgs args) {
            //Clear any nodes
            view.Nodes.Clear();
            // Emptying the map along with the tree keeps the two in step, so the next scan builds
            // fresh nodes.
            objectNodes.Clear();
        }

        private void report_OnFolderUpdated (object sender, FolderUpdatedEventArgs args) {
            // Drawing is held off until EndUpdate, so a large batch repaints only once.
            view.BeginUpdate();

            TreeNode node = null;
            foreach(FolderObject folder in args.Folders) {
                // Clearing Dirty lets the report's FireUpdate queue this folder again on its next
                // change, since FireUpdate only queues folders that are not already dirty.
                folder.Dirty = false;

                if(!objectNodes.ContainsKey(folder)) {
                    //Create a new node
                    node = new TreeNode();
                    //Set the node data
                    node.Tag = folder;
                    node.Text = CreateNodeLabel(folder);
                    if(folder.IsDeleted)
                        node.ForeColor = Color.LightGray;

                    if(folder.Parent != null) {
                        //Find the parent node
                        TreeNode parentNode = null;
                        // A folder that arrives before its parent's node exists goes to the top
                        // level and stays there, because later updates only relabel it.
                        bool foundParent = objectNodes.ContainsKey(folder.Parent);
                        if(foundParent) {
                            //Update the node
                            parentNode = objectNodes[folder.Parent];
                            parentNode.Nodes.Add(node);
                            node.ImageIndex = (int)FolderImages.FolderClosed;

                            // A top-level parent is expanded so its subfolders show. Its own icon
                            // is kept because view_AfterExpand skips top-level nodes.
                            if(parentNode.Parent == null)
                                parentNode.Expand();
                        }
                        else {
                            //Orphan node. Add to root of tree
                            view.Nodes.Add(node);
                        }
                    }
                    else {
                        //Root node
                        node.SelectedImageIndex = node.ImageIndex = (int)FolderImages.HardDrive;
                        view.Nodes.Add(node);
                        // Selecting the first top-level node raises AfterSelect, so listeners get
                        // a folder as soon as the tree has one.
                        view.SelectedNode = view.Nodes[0];
                    }
                    objectNodes[folder] = node;
                }
                else {
                    //Update the node text
                    node = objectNodes[folder];
                    // The folder is relabeled because its total size changes as the scan adds to
                    // it.
                    node.Text = CreateNodeLabel(folder);
                }
            }
                
            view.EndUpdate();
        }
        
        private static string CreateNodeLabel (DiskObject diskObject) {
            return Utils.NameAndSizeToString(diskObject.Name, diskObject.TotalSize);
        }
    }
}
