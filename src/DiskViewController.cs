/*
 * Ties one report to a set of drawing views and the GUI. Initialize builds the single instance.
 * Its constructor subscribes to the report's start, finish and folder-updated events, creates one
 * view per ViewType and routes their folder-selected events back here, so a pick in the tree moves
 * the main view and a pick in a chart moves the tree. SetCurrentView swaps the main view and
 * carries the current folder over. Load swaps in a deserialized report and repeats the
 * constructor's event and tree-view wiring, and Save pauses generation while serializing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace DiskSlicer
{
    class DiskViewController : IController
    {
        #region Members

        /// <summary>
        /// Set only by Initialize, so Controller returns null until then; the views read the
        /// display options through Controller.
        /// </summary>
        private static DiskViewController controller;
        private IDiskViewGui gui;

        /// <summary>
        /// Written by the report-started handler and read by the report-finished handler to compute
        /// the elapsed time shown in the GUI.
        /// </summary>
        DateTime timeStarted;

        DisplayOptionStruct displayOptions = new DisplayOptionStruct();

        /// <summary>
        /// Holds one view per ViewType; Load replaces the Tree entry, so a reference taken before a
        /// load still points to the old tree view.
        /// </summary>
        Dictionary<ViewType, DiskSlicer> views = new Dictionary<ViewType, DiskSlicer>();

        /// <summary>
        /// Which view we are currently using, this is referenced enough times that we
        /// got performance gains over using the Dictionary object.
        /// </summary>
        DiskSlicer currentView;

        /// <summary>
        /// The current report, either the result of an actual run or loaded from a file.
        /// </summary>
        FolderSpaceReport currentReport;

        #endregion

        #region Static Methods

        /// <summary>
        /// Must run before Controller is used; a second call builds a new controller with new views
        /// and a new report.
        /// </summary>
        public static void Initialize(IDiskViewGui gui)
        {
            controller = new DiskViewController(gui);
        }

        #region Property: Controller

        public static IController Controller
        {
            get
            {
                return controller;
            }
        }
        #endregion


        #endregion


        #region Property: DisplayOptions
        public DisplayOptionStruct DisplayOptions
        {
            get
            {
                return displayOptions;
            }
            set
            {
                displayOptions = value;
            }
        }
        #endregion


        #region Constructor

        private DiskViewController(IDiskViewGui gui)
        {
            this.gui = gui;

            currentReport = new FolderSpaceReport();
            currentReport.OnReportStarted += new EventHandler(currentReport_OnReportStarted);
            currentReport.OnReportFinished += new EventHandler(currentReport_OnReportFinished);
            currentReport.OnFolderUpdated += new EventHandler<FolderUpdatedEventArgs>(currentReport_OnFolderUpdated);

            views[ViewType.Bar] = new BarView();
            views[ViewType.Tree] = new FolderListView(currentReport);
            views[ViewType.Pie] = new PieView();
            views[ViewType.Pie3D] = new Pie3DView();
            views[ViewType.Report] = new ReportView();
            // The tree's selections go to DiskViewController_OnFolderSelected, which moves the
            // main view, and the chart views go to DiskViewController_OnViewFolderSelected, which
            // moves the tree; the report view gets no handler.
            views[ViewType.Tree].OnFolderSelected += new EventHandler<FolderSelectedEventArgs>(DiskViewController_OnFolderSelected);
            views[ViewType.Bar].OnFolderSelected += new EventHandler<FolderSelectedEventArgs>(DiskViewController_OnViewFolderSelected);
            views[ViewType.Pie].OnFolderSelected += new EventHandler<FolderSelectedEventArgs>(DiskViewController_OnViewFolderSelected);
            views[ViewType.Pie3D].OnFolderSelected += new EventHandler<FolderSelectedEventArgs>(DiskViewController_OnViewFolderSelected);

            // Runs while gui.View may still be null, which SetCurrentView checks for; Pie3D
            // becomes the starting view.
            SetCurrentView(ViewType.Pie3D);

            gui.SetDrives(Utils.GetDriveList(), Utils.GetDefaultDrive());
        }

        #region Method: currentReport_OnFolderUpdated
        void currentReport_OnFolderUpdated(object sender, FolderUpdatedEventArgs args)
        {
            // Report events can arrive off the UI thread, so the update goes through Invoke on the
            // view when InvokeRequired is true.
            if (gui.View.InvokeRequired)
                gui.View.Invoke(new MethodInvoker(OnFolderUpdated_Implementation));
            else
                OnFolderUpdated_Implementation();
        }

        void OnFolderUpdated_Implementation() {
            gui.View.UpdateView();
            gui.DataDirty = true;
        }
		#endregion

		#region Method: DiskViewController_OnFolderSelected
        // when one of the main views broadcast
		void DiskViewController_OnFolderSelected(object sender, FolderSelectedEventArgs args)
        {
            // The main view shows the folder picked in the tree, and the GUI's path follows it.
            gui.View.CurrentFolder = args.Folder;
            gui.SetPath(args.Folder.Path);
        }
		#endregion

		#region Method: DiskViewController_OnViewFolderSelected
        // one of the nested views broadcasted
		void DiskViewController_OnViewFolderSelected(object sender, FolderSelectedEventArgs args)
        {
            // We want to select the tree, so we can change it's path, position etc.
            gui.LeftView.CurrentFolder = args.Folder;
            gui.SetPath(args.Folder.Path);
        }
		#endregion

		#region Method: currentReport_OnReportFinished

		/// <summary>
		/// Elapsed time is measured from the timeStarted that the report-started handler stored.
		/// </summary>
		private void currentReport_OnReportFinished(object sender, EventArgs args) {
            gui.SetGuiState(GuiState.Idle);
            gui.SetElapsedTime(DateTime.Now - timeStarted);
        }
        #endregion

        #region Method: currentReport_OnReportStarted
        void currentReport_OnReportStarted(object sender, EventArgs args)
        {
            timeStarted = DateTime.Now;
        }
        #endregion
        #endregion

        #region Property: ShowFreeSpace
        public bool ShowFreeSpace
        {
            get
            {
                return displayOptions.ShowFreeSpace;
            }
            set
            {
                // The views' RecalculatePercentages reads this flag through
                // Controller.DisplayOptions, so it has to be stored before the current view is
                // updated.
                displayOptions.ShowFreeSpace = value;
                currentView.UpdateView();
            }
        }
        #endregion

        #region ViewController
        #region Method: RunCommand
        public void RunCommand(ICommand command) {
            if (command != null)
                command.Execute();
        }
        #endregion

        #region Method: SetCurrentView
        public void SetCurrentView(ViewType viewType) {

            // The folder is read from the outgoing view before gui.View is replaced, so the new
            // view opens on the same folder; it stays null on the first call.
            FolderObject path = null;

            if (gui.View != null) {
                path = gui.View.CurrentFolder;
            }

            // Just to make sure
            DiskSlicer view = views[viewType];

            // Load the tree for the view
            DiskSlicer treeView = views[ViewType.Tree];
            currentView = views[viewType];
            gui.View = view;
            gui.LeftView = treeView;
            // Each view keeps its own Zoom, so the GUI's zoom value is reset from the incoming
            // view.
            gui.Zoom = currentView.Zoom;

            // This will trigger the UpdateView method
            view.CurrentFolder = path;
        }
        #endregion
        #endregion

        #region GeneratorController
        #region Method: Start
        public void Start(string drive) {
            ReportGenerationOptions options = new ReportGenerationOptions();
            options.Drive = drive;

            // The options carry only the drive, and the GUI enters the running state after
            // StartGeneration returns.
            currentReport.StartGeneration(options);
            gui.SetGuiState(GuiState.ReportRunning);
        }
        #endregion

        #region Method: Stop
        public void Stop() {
            currentReport.StopGeneration();
        }
        #endregion

        public bool Load(string filename) {

            XmlSerializer serializer = new XmlSerializer(typeof(FolderSpaceReport));

            StreamReader sr = null;
            try {

                sr = new StreamReader(filename);

                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are refused and no resolver is set, so the file can't pull in external
                // entities or documents while it is deserialized.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(sr, settings))
                {
                    // If Deserialize throws, currentReport keeps the previous report. A document
                    // that is malformed or not a session throws InvalidOperationException, which
                    // turns into false like the file errors below.
                    currentReport = (FolderSpaceReport)serializer.Deserialize(reader);
                }

                // The serializer doesn't restore the folder parent references.
                if (currentReport.Root != null)
                {
                    // Passing null leaves the root without a parent, which is where AddToSize
                    // stops passing size changes upward.
                    currentReport.Root.AssignParentToChildren(null);
                }

                // Restore the events
                currentReport.OnReportStarted += new EventHandler(currentReport_OnReportStarted);
                currentReport.OnReportFinished += new EventHandler(currentReport_OnReportFinished);
                currentReport.OnFolderUpdated += new EventHandler<FolderUpdatedEventArgs>(currentReport_OnFolderUpdated);

                // Replace the treeview with a new one that's got the current report to reference.
                views[ViewType.Tree] = new FolderListView(currentReport);
                // Wired to the same handler as in the constructor; the chart views are kept and
                // still hold whatever folder they were showing.
                views[ViewType.Tree].OnFolderSelected += new EventHandler<FolderSelectedEventArgs>(DiskViewController_OnFolderSelected);

                gui.LeftView = views[ViewType.Tree];

                currentReport.MarkAllFoldersAsDirty();

                // No exceptions, so return true
                return true;

            } 
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                return false;
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            finally {
                // The reader is closed on every path, whether loading succeeded or failed.
                if (sr != null) {
                    sr.Close();
                }
            }
        }


        #region Method: Save
        public bool Save(string filename) {

            // Returns before the try, so neither PauseGeneration nor ContinueGeneration runs.
            if (currentReport == null) {
                return false;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(FolderSpaceReport));

            StreamWriter sw = null;
            try {
                sw = new StreamWriter(filename);
                // Generation is paused while the serializer walks the report, and the finally
                // block calls ContinueGeneration whether serialization succeeds or fails.
                currentReport.PauseGeneration();
                serializer.Serialize(sw, currentReport);

                return true;

            } catch (UnauthorizedAccessException) {
                // Each listed file or permission failure becomes false; other exception types
                // reach the caller after the finally block.
                return false;
            }
            catch (System.IO.DirectoryNotFoundException) {
                return false;
            }
            catch (System.IO.PathTooLongException) {
                return false;
            }
            catch (System.IO.IOException) {
                return false;
            }
            catch (System.Security.SecurityException) {
                return false;
            }
            finally {
                if (sw != null) {
                    sw.Close();
                }

                currentReport.ContinueGeneration();
            }
        }
        #endregion
        #endregion
    }
}
