/*
 * Builds the main window of a disk-usage viewer and routes its menu and toolbar clicks to a shared
 * controller as command objects. The constructor creates the controls, initializes the static
 * DiskViewController with this form, and then maps each clickable item to an ICommand. Most clicks
 * go through OnCommand to controller.RunCommand. Session open and save go to the controller's Load
 * and Save, and the form tracks the file name and an unsaved-changes flag to build the window
 * title and the prompt on close. State updates that may come from another thread (elapsed time,
 * GUI state) are marshalled onto the UI thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DiskSlicer
{
	internal class MainForm : Form, IDiskViewGui
	{
		private IContainer components;
		private ToolStripContainer toolStripContainer1;
		private MenuStrip menuStrip1;
		private SplitContainer splitContainer;
		private StatusStrip statusStrip1;
		private TrackBar trackBarZoom;
		private ToolStripMenuItem fileToolStripMenuItem1;
		private ToolStripMenuItem exitToolStripMenuItem1;
		private ToolStripMenuItem fileToolStripMenuItem2;
		private ToolStripMenuItem openSessionToolStripMenuItem1;
		private ToolStripMenuItem saveSessionToolStripMenuItem1;
		private ToolStripMenuItem saveSessionAsToolStripMenuItem;
		private ToolStripMenuItem exitToolStripMenuItemExit;
		private ToolStripMenuItem editToolStripMenuItem1;
		private ToolStripMenuItem copyToolStripMenuItem1;
		private ToolStripMenuItem viewToolStripMenuItem1;
		private ToolStripMenuItem pieToolStripMenuItem;
		private ToolStripMenuItem Pie3DToolStripMenuItem;
		private ToolStripMenuItem barToolStripMenuItem;
		private ToolStripMenuItem reportToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStripMenuItem showFreeSpaceToolStripMenuItem;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem aboutToolStripMenuItem;
		private ToolStrip toolStrip1;
		private ToolStripComboBox toolStripComboBoxDrives;
		private ToolStripButton toolStripButtonStart;
		private ToolStripButton toolStripButtonStop;
		private ToolStrip toolStrip2;
		private ToolStripButton toolStripButtonPie;
		private ToolStripButton toolStripButton3DPie;
		private ToolStripButton toolStripButtonBar;
		private ToolStripButton toolStripButtonReport;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton toolStripButtonShowFree;
		private ToolStripMenuItem scanToolStripMenuItem;
		private ToolStripMenuItem startAnalysisDriveToolStripMenuItem;
		private ToolStripMenuItem stopAnalysisToolStripMenuItem;
		private ToolStripStatusLabel toolStripStatusLabel;
		private ToolStripButton toolStripButtonOpen;
		private ToolStripButton ToolStripButtonSave;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripStatusLabel toolStripStatusLabelPath;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripButton toolStripButtonCopy;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripButton toolStripButtonDonate;
		
		/// <summary>
		/// Taken from DiskViewController after Initialize(this). All commands, loads, saves and the
		/// stop on close go through it.
		/// </summary>
		private IController controller;
		
		public MainForm() 
		{
			InitializeComponent();
			
			// Initialize must run before Controller is read. SetupCommands needs that controller,
			// so these three steps stay in this order after InitializeComponent has created the
			// items the map uses as keys.
			DiskViewController.Initialize(this);
			controller = DiskViewController.Controller;
			
			SetupCommands();
			// Keeps the designer title ("DiskSlicer") as the base for every title that
			// CreateWindowTitle builds later.
			windowTitle = this.Text;
		}
			
		private void SetupCommands()
		{
			// Each toolbar button gets its own command instance. The matching menu items below
			// reuse the same instance, so menu and button run the same command object.
			commandMap[toolStripButtonPie] = new ChangeViewCommand(ViewType.Pie);
			commandMap[toolStripButton3DPie] = new ChangeViewCommand(ViewType.Pie3D);
			commandMap[toolStripButtonReport] = new ChangeViewCommand(ViewType.Report);
			commandMap[toolStripButtonBar] = new ChangeViewCommand(ViewType.Bar);
			commandMap[toolStripButtonStart] = new StartCommand(controller,this);
			commandMap[toolStripButtonStop] = new StopCommand(controller);
			commandMap[toolStripButtonShowFree] = new ShowFreeSpaceCommand(toolStripButtonShowFree);
			commandMap[toolStripButtonCopy] = new CopyCommand(this);
			
			commandMap[pieToolStripMenuItem] = commandMap[toolStripButtonPie];
			commandMap[Pie3DToolStripMenuItem] = commandMap[toolStripButton3DPie];
			commandMap[barToolStripMenuItem] = commandMap[toolStripButtonBar];
			commandMap[reportToolStripMenuItem] = commandMap[toolStripButtonReport];
			// Show Free Space gets a separate instance for the menu item, because the command is
			// built around the item whose check state it belongs to.
			commandMap[showFreeSpaceToolStripMenuItem] = new ShowFreeSpaceCommand(showFreeSpaceToolStripMenuItem);
			commandMap[startAnalysisDriveToolStripMenuItem] = commandMap[toolStripButtonStart];
			commandMap[stopAnalysisToolStripMenuItem] = commandMap[toolStripButtonStop];
			commandMap[copyToolStripMenuItem1] = commandMap[toolStripButtonCopy];
		}
		
		/// <summary>
		/// Checks only the button and menu item for the view's ViewType and unchecks the other
		/// three of each kind.
		/// </summary>
		private void SetViewState(DiskSlicer view)
		{
			toolStripButtonPie.Checked = view.ViewType == ViewType.Pie;
			toolStripButton3DPie.Checked = view.ViewType == ViewType.Pie3D;
			toolStripButtonBar.Checked = view.ViewType == ViewType.Bar;
			toolStripButtonReport.Checked = view.ViewType == ViewType.Report;
			
			pieToolStripMenuItem.CheckState = (view.ViewType == ViewType.Pie) ? CheckState.Checked : CheckState.Unchecked;
			Pie3DToolStripMenuItem.CheckState = (view.ViewType == ViewType.Pie3D) ? CheckState.Checked : CheckState.Unchecked;
			barToolStripMenuItem.CheckState = (view.ViewType == ViewType.Bar) ? CheckState.Checked : CheckState.Unchecked;
			reportToolStripMenuItem.CheckState = (view.ViewType == ViewType.Report) ? CheckState.Checked : CheckState.Unchecked;
		}
		
		/// <summary>
		/// The click sender is the dictionary key. A sender without an entry throws
		/// NotSupportedException, and an entry whose value is null is skipped without error.
		/// </summary>
		private void OnCommand(object sender, EventArgs e)
		{
			if(commandMap.ContainsKey(sender))
			{
				ICommand command = commandMap[sender];
				if(command != null)
				{
					controller.RunCommand(command);
				}
			}
			else
			{
				throw new NotSupportedException();
			}
		}
		
		// VIEWS
		public DiskSlicer View
		{
			get
			{
				// Returns the first control in the right panel cast to DiskSlicer, or null when
				// the panel is empty or holds another type.
				if(splitContainer.Panel2.Controls.Count >0)
				{
					return splitContainer.Panel2.Controls[0] as DiskSlicer;
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Clearing first keeps at most one view in the panel. The value must not be null,
				// since its Dock and ViewType are read right after the add.
				splitContainer.Panel2.Controls.Clear();
				splitContainer.Panel2.Controls.Add(value);
				value.Dock = DockStyle.Fill;
				SetViewState(value);
			}
		}
		
		public DiskSlicer LeftView
		{
			// Reads index 0 directly, so the left panel must already hold a control.
			get { return splitContainer.Panel1.Controls[0] as DiskSlicer; }
			set
			{
				splitContainer.Panel1.Controls.Clear();
				splitContainer.Panel1.Controls.Add(value);
				value.Dock = DockStyle.Fill;
				
			}
		}
		
		// Elapsed time
		public void SetElapsedTime(TimeSpan elapsed)
		{
			// Invoke blocks the calling thread until the label has been updated on the UI thread.
			if (InvokeRequired)
			{
				SetElapsedTimeMethod method = new SetElapsedTimeMethod(SetElapsedTime_Implementation);
				Invoke(method, new object[] {elapsed});
			}
			else
			{
				SetElapsedTime_Implementation(elapsed);
			}
		}
		
		public void SetPath(string path)
		{
			toolStripStatusLabelPath.Text = path;
		}
		
		
		private delegate void SetElapsedTimeMethod(TimeSpan span);
		
		private void SetElapsedTime_Implementation(TimeSpan elapsed)
		{
			// Hours come from TotalHours, so they do not wrap at a day. For 1 day 2:03:04 the
			// label shows "26h3m4s".
			string text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}h{1}m{2}s",
			                            (int)elapsed.TotalHours, elapsed.Minutes, elapsed.Seconds);
			toolStripStatusLabel.Text = text;
		}
		
		// Gui State
		
		public void SetGuiState(GuiState state)
		{
			// Same marshalling pattern as SetElapsedTime, so a worker thread can switch the GUI
			// state.
			if (InvokeRequired)
			{
				SetGuiStateMethod method = new SetGuiStateMethod(SetGuiState_Implementation);
				Invoke(method, new object[]{ state });
			}
			else
			{
				SetGuiState_Implementation(state);
			}
		}
		private delegate void SetGuiStateMethod(GuiState state);
		
		private void SetGuiState_Implementation(GuiState state)
		{
			// Idle enables Start and Open, and ReportRunning enables Stop. Any other state
			// disables all three, while Bar and Pie stay enabled in every state.
			startAnalysisDriveToolStripMenuItem.Enabled = ( state == GuiState.Idle);
			stopAnalysisToolStripMenuItem.Enabled = ( state == GuiState.ReportRunning);
			openSessionToolStripMenuItem1.Enabled = ( state == GuiState.Idle);
			
			toolStripButtonBar.Enabled = true;
			toolStripButtonPie.Enabled = true;
			toolStripButtonStart.Enabled = ( state == GuiState.Idle);
			toolStripButtonStop.Enabled = ( state == GuiState.ReportRunning);
			toolStripButtonOpen.Enabled = ( state == GuiState.Idle);
			
			// The text is set only when analysis starts. For other states the label keeps its last
			// text, such as an elapsed time.
			if(state == GuiState.ReportRunning)
			{
				toolStripStatusLabel.Text = "Analyzing...";	
			}
		}
		
		// Drives
		public void SetDrives(DriveLabel[] driveLabels, string defaultDrive)
		{
			// After Clear, nothing is selected unless some entry's Drive equals defaultDrive. If
			// several entries match, the last one stays selected.
			toolStripComboBoxDrives.Items.Clear();
			foreach(DriveLabel dl in driveLabels)
			{
				// CurrentDrive reads the drive back by splitting at the first space, so this
				// "drive - label" layout must stay in step with it.
				string text = dl.Drive + " - " + dl.Label;
				int index = toolStripComboBoxDrives.Items.Add(text);
				if(dl.Drive == defaultDrive)
				{
					toolStripComboBoxDrives.SelectedIndex = index;
				}
			}
		}
		
		public string CurrentDrive
		{
			get
			{
				// Takes the text before the first space, the drive as written by SetDrives. For
				// "C: - System" it returns "C:". With no drive chosen there is none.
				int index = toolStripComboBoxDrives.Text.IndexOf(' ');
				if(index < 0)
				{
					return null;
				}
				return toolStripComboBoxDrives.Text.Substring(0,index);
			}
		}
		
		public double Zoom
		{
			get
			{
				// The track bar runs from 0 to 20 in tenths, so 15 gives 1.5. Position 0 would
				// give 0, which is raised to 0.1.
				double zoom = trackBarZoom.Value/10.0;
				if(zoom <= 0)
				{
					zoom = 0.1;	
				}
				return zoom;
			}
			set
			{
				double val = value;
				if(val <=0)
				{
					val = 0.1;
				}
				else if(val > 2.0)
				{
					val = 2.0;
				}
				// The value is clamped to 0.1..2.0 and truncated to a tenth: 0.25 becomes position
				// 2 and 3.0 becomes 20. A changed position raises ValueChanged and so runs
				// OnZoomChanged.
				trackBarZoom.Value = (int)(val * 10);
			}
		}
		
		
		/// <summary>
		/// Write-only. Setting it adds or removes the trailing "*" in the title, but only once a
		/// session file name is known.
		/// </summary>
		public bool DataDirty
		{
			set
			{
				Text = CreateWindowTitle(windowTitle, filename, value);
				dirty = value;
			}
			
		}
		
		// EVENTS
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Designer layout. Most items are wired to OnCommand. The two Show Free Space items have
		/// handlers that first sync each other, and Open, Save, Save As, Exit, About and Donate
		/// have direct handlers.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
			toolStripContainer1 = new ToolStripContainer();
			trackBarZoom = new TrackBar();
			splitContainer = new SplitContainer();
			statusStrip1 = new StatusStrip();
			toolStripStatusLabel = new ToolStripStatusLabel();
			toolStripStatusLabelPath = new ToolStripStatusLabel();
			menuStrip1 = new MenuStrip();
			fileToolStripMenuItem2 = new ToolStripMenuItem();
			saveSessionAsToolStripMenuItem = new ToolStripMenuItem();
			toolStripSeparator3 = new ToolStripSeparator();
			exitToolStripMenuItemExit = new ToolStripMenuItem();
			editToolStripMenuItem1 = new ToolStripMenuItem();
			scanToolStripMenuItem = new ToolStripMenuItem();
			viewToolStripMenuItem1 = new ToolStripMenuItem();
			toolStripSeparator7 = new ToolStripSeparator();
			helpToolStripMenuItem = new ToolStripMenuItem();
			aboutToolStripMenuItem = new ToolStripMenuItem();
			toolStrip1 = new ToolStrip();
			toolStripSeparator2 = new ToolStripSeparator();
			toolStripComboBoxDrives = new ToolStripComboBox();
			toolStripSeparator4 = new ToolStripSeparator();
			toolStrip2 = new ToolStrip();
			toolStripSeparator1 = new ToolStripSeparator();
			fileToolStripMenuItem1 = new ToolStripMenuItem();
			exitToolStripMenuItem1 = new ToolStripMenuItem();
			openSessionToolStripMenuItem1 = new ToolStripMenuItem();
			saveSessionToolStripMenuItem1 = new ToolStripMenuItem();
			copyToolStripMenuItem1 = new ToolStripMenuItem();
			startAnalysisDriveToolStripMenuItem = new ToolStripMenuItem();
			stopAnalysisToolStripMenuItem = new ToolStripMenuItem();
			pieToolStripMenuItem = new ToolStripMenuItem();
			Pie3DToolStripMenuItem = new ToolStripMenuItem();
			barToolStripMenuItem = new ToolStripMenuItem();
			reportToolStripMenuItem = new ToolStripMenuItem();
			showFreeSpaceToolStripMenuItem = new ToolStripMenuItem();
			toolStripButtonOpen = new ToolStripButton();
			ToolStripButtonSave = new ToolStripButton();
			toolStripButtonCopy = new ToolStripButton();
			toolStripButtonStart = new ToolStripButton();
			toolStripButtonStop = new ToolStripButton();
			toolStripButtonDonate = new ToolStripButton();
			toolStripButtonPie = new ToolStripButton();
			toolStripButton3DPie = new ToolStripButton();
			toolStripButtonBar = new ToolStripButton();
			toolStripButtonReport = new ToolStripButton();
			toolStripButtonShowFree = new ToolStripButton();
			toolStripContainer1.ContentPanel.SuspendLayout();
			toolStripContainer1.TopToolStripPanel.SuspendLayout();
			toolStripContainer1.SuspendLayout();
			((ISupportInitialize)trackBarZoom).BeginInit();
			splitContainer.SuspendLayout();
			statusStrip1.SuspendLayout();
			menuStrip1.SuspendLayout();
			toolStrip1.SuspendLayout();
			toolStrip2.SuspendLayout();
			SuspendLayout();
			// 
			// toolStripContainer1
			// 
			toolStripContainer1.ContentPanel.Controls.Add(trackBarZoom);
			toolStripContainer1.ContentPanel.Controls.Add(splitContainer);
			toolStripContainer1.ContentPanel.Controls.Add(statusStrip1);
			toolStripContainer1.ContentPanel.Size = new Size(620, 367);
			toolStripContainer1.Dock = DockStyle.Fill;
			toolStripContainer1.Location = new Point(0, 0);
			toolStripContainer1.Name = "toolStripContainer1";
			toolStripContainer1.Size = new Size(620, 416);
			toolStripContainer1.TabIndex = 0;
			toolStripContainer1.Text = "toolStripContainer1";
			toolStripContainer1.TopToolStripPanel.Controls.Add(menuStrip1);
			toolStripContainer1.TopToolStripPanel.Controls.Add(toolStrip1);
			toolStripContainer1.TopToolStripPanel.Controls.Add(toolStrip2);
			// 
			// trackBarZoom
			// 
			trackBarZoom.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			trackBarZoom.AutoSize = false;
			trackBarZoom.Location = new Point(444, 339);
			trackBarZoom.Maximum = 20;
			trackBarZoom.Name = "trackBarZoom";
			trackBarZoom.Size = new Size(152, 20);
			trackBarZoom.TabIndex = 2;
			trackBarZoom.TabStop = false;
			trackBarZoom.TickFrequency = 2;
			trackBarZoom.Value = 10;
			trackBarZoom.ValueChanged += new EventHandler(OnZoomChanged);
			// 
			// splitContainer
			// 
			splitContainer.BorderStyle = BorderStyle.Fixed3D;
			splitContainer.Dock = DockStyle.Fill;
			splitContainer.Location = new Point(0, 0);
			splitContainer.Name = "splitContainer";
			splitContainer.Size = new Size(620, 335);
			splitContainer.SplitterDistance = 136;
			splitContainer.SplitterWidth = 2;
			splitContainer.TabIndex = 1;
			// 
			// statusStrip1
			// 
			statusStrip1.AutoSize = false;
			statusStrip1.Items.AddRange(new ToolStripItem[] {
				toolStripStatusLabel,
				toolStripStatusLabelPath});
			statusStrip1.Location = new Point(0, 335);
			statusStrip1.Name = "statusStrip1";
			statusStrip1.Size = new Size(620, 32);
			statusStrip1.TabIndex = 0;
			statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabel
			// 
			toolStripStatusLabel.Name = "toolStripStatusLabel";
			toolStripStatusLabel.Size = new Size(38, 27);
			toolStripStatusLabel.Text = "Ready";
			// 
			// toolStripStatusLabelPath
			// 
			toolStripStatusLabelPath.Name = "toolStripStatusLabelPath";
			toolStripStatusLabelPath.Size = new Size(567, 27);
			toolStripStatusLabelPath.Spring = true;
			toolStripStatusLabelPath.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// menuStrip1
			// 
			menuStrip1.Dock = DockStyle.None;
			menuStrip1.Items.AddRange(new ToolStripItem[] {
				fileToolStripMenuItem2,
				editToolStripMenuItem1,
				scanToolStripMenuItem,
				viewToolStripMenuItem1,
				helpToolStripMenuItem});
			menuStrip1.Location = new Point(0, 0);
			menuStrip1.Name = "menuStrip1";
			menuStrip1.Size = new Size(620, 24);
			menuStrip1.TabIndex = 1;
			menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem2
			// 
			fileToolStripMenuItem2.DropDownItems.AddRange(new ToolStripItem[] {
				openSessionToolStripMenuItem1,
				saveSessionToolStripMenuItem1,
				saveSessionAsToolStripMenuItem,
				toolStripSeparator3,
				exitToolStripMenuItemExit});
			fileToolStripMenuItem2.Name = "fileToolStripMenuItem2";
			fileToolStripMenuItem2.Size = new Size(35, 20);
			fileToolStripMenuItem2.Text = "&File";
			// 
			// saveSessionAsToolStripMenuItem
			// 
			saveSessionAsToolStripMenuItem.Name = "saveSessionAsToolStripMenuItem";
			saveSessionAsToolStripMenuItem.Size = new Size(202, 22);
			saveSessionAsToolStripMenuItem.Text = "&Save Session As...";
			saveSessionAsToolStripMenuItem.Click += new EventHandler(OnSaveAs);
			// 
			// toolStripSeparator3
			// 
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new Size(199, 6);
			// 
			// exitToolStripMenuItemExit
			// 
			exitToolStripMenuItemExit.Name = "exitToolStripMenuItemExit";
			exitToolStripMenuItemExit.ShortcutKeys = Keys.Alt | Keys.F4;
			exitToolStripMenuItemExit.Size = new Size(202, 22);
			exitToolStripMenuItemExit.Text = "E&xit";
			exitToolStripMenuItemExit.Click += new EventHandler(OnFileExit);
			// 
			// editToolStripMenuItem1
			// 
			editToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
				copyToolStripMenuItem1});
			editToolStripMenuItem1.Name = "editToolStripMenuItem1";
			editToolStripMenuItem1.Size = new Size(37, 20);
			editToolStripMenuItem1.Text = "&Edit";
			// 
			// scanToolStripMenuItem
			// 
			scanToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				startAnalysisDriveToolStripMenuItem,
				stopAnalysisToolStripMenuItem});
			scanToolStripMenuItem.Name = "scanToolStripMenuItem";
			scanToolStripMenuItem.Size = new Size(57, 20);
			scanToolStripMenuItem.Text = "&Analyze";
			// 
			// viewToolStripMenuItem1
			// 
			viewToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
				pieToolStripMenuItem,
				Pie3DToolStripMenuItem,
				barToolStripMenuItem,
				reportToolStripMenuItem,
				toolStripSeparator7,
				showFreeSpaceToolStripMenuItem});
			viewToolStripMenuItem1.Name = "viewToolStripMenuItem1";
			viewToolStripMenuItem1.Size = new Size(41, 20);
			viewToolStripMenuItem1.Text = "&View";
			// 
			// toolStripSeparator7
			// 
			toolStripSeparator7.Name = "toolStripSeparator7";
			toolStripSeparator7.Size = new Size(203, 6);
			// 
			// helpToolStripMenuItem
			// 
			helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				aboutToolStripMenuItem});
			helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			helpToolStripMenuItem.Size = new Size(40, 20);
			helpToolStripMenuItem.Text = "&Help";
			// 
			// aboutToolStripMenuItem
			// 
			aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			aboutToolStripMenuItem.ShortcutKeys = Keys.F1;
			aboutToolStripMenuItem.Size = new Size(145, 22);
			aboutToolStripMenuItem.Text = "&About...";
			aboutToolStripMenuItem.Click += new EventHandler(OnAbout);
			// 
			// toolStrip1
			// 
			toolStrip1.Dock = DockStyle.None;
			toolStrip1.Items.AddRange(new ToolStripItem[] {
				toolStripButtonOpen,
				ToolStripButtonSave,
				toolStripButtonCopy,
				toolStripSeparator2,
				toolStripComboBoxDrives,
				toolStripButtonStart,
				toolStripButtonStop,
				toolStripSeparator4,
				toolStripButtonDonate});
			toolStrip1.Location = new Point(3, 24);
			toolStrip1.Name = "toolStrip1";
			toolStrip1.Size = new Size(285, 25);
			toolStrip1.TabIndex = 2;
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new Size(6, 25);
			// 
			// toolStripComboBoxDrives
			// 
			toolStripComboBoxDrives.DropDownStyle = ComboBoxStyle.DropDownList;
			toolStripComboBoxDrives.Name = "toolStripComboBoxDrives";
			toolStripComboBoxDrives.Size = new Size(121, 25);
			// 
			// toolStripSeparator4
			// 
			toolStripSeparator4.Name = "toolStripSeparator4";
			toolStripSeparator4.Size = new Size(6, 25);
			// 
			// toolStrip2
			// 
			toolStrip2.Dock = DockStyle.None;
			toolStrip2.Items.AddRange(new ToolStripItem[] {
				toolStripButtonPie,
				toolStripButton3DPie,
				toolStripButtonBar,
				toolStripButtonReport,
				toolStripSeparator1,
				toolStripButtonShowFree});
			toolStrip2.Location = new Point(294, 24);
			toolStrip2.Name = "toolStrip2";
			toolStrip2.Size = new Size(164, 25);
			toolStrip2.TabIndex = 3;
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(6, 25);
			// 
			// fileToolStripMenuItem1
			// 
			fileToolStripMenuItem1.Name = "fileToolStripMenuItem1";
			fileToolStripMenuItem1.Size = new Size(35, 20);
			fileToolStripMenuItem1.Text = "&File";
			// 
			// exitToolStripMenuItem1
			// 
			exitToolStripMenuItem1.Name = "exitToolStripMenuItem1";
			exitToolStripMenuItem1.Size = new Size(162, 22);
			exitToolStripMenuItem1.Text = "E&xit";
			// 
			// openSessionToolStripMenuItem1
			// 
			openSessionToolStripMenuItem1.Image = global::DiskSlicer.Properties.Resources.Open;
			openSessionToolStripMenuItem1.ImageTransparentColor = Color.Magenta;
			openSessionToolStripMenuItem1.Name = "openSessionToolStripMenuItem1";
			openSessionToolStripMenuItem1.ShortcutKeys = Keys.Control | Keys.O;
			openSessionToolStripMenuItem1.Size = new Size(202, 22);
			openSessionToolStripMenuItem1.Text = "&Open Session...";
			openSessionToolStripMenuItem1.Click += new EventHandler(OnOpen);
			// 
			// saveSessionToolStripMenuItem1
			// 
			saveSessionToolStripMenuItem1.Image = global::DiskSlicer.Properties.Resources.Save;
			saveSessionToolStripMenuItem1.ImageTransparentColor = Color.Magenta;
			saveSessionToolStripMenuItem1.Name = "saveSessionToolStripMenuItem1";
			saveSessionToolStripMenuItem1.ShortcutKeys = Keys.Control | Keys.S;
			saveSessionToolStripMenuItem1.Size = new Size(202, 22);
			saveSessionToolStripMenuItem1.Text = "&Save Session";
			saveSessionToolStripMenuItem1.Click += new EventHandler(OnSave);
			// 
			// copyToolStripMenuItem1
			// 
			copyToolStripMenuItem1.Image = global::DiskSlicer.Properties.Resources.Copy;
			copyToolStripMenuItem1.ImageTransparentColor = Color.Magenta;
			copyToolStripMenuItem1.Name = "copyToolStripMenuItem1";
			copyToolStripMenuItem1.ShortcutKeys = Keys.Control | Keys.C;
			copyToolStripMenuItem1.Size = new Size(149, 22);
			copyToolStripMenuItem1.Text = "&Copy";
			copyToolStripMenuItem1.Click += new EventHandler(OnCommand);
			// 
			// startAnalysisDriveToolStripMenuItem
			// 
			startAnalysisDriveToolStripMenuItem.Image = global::DiskSlicer.Properties.Resources.StartButton;
			startAnalysisDriveToolStripMenuItem.ImageTransparentColor = Color.Magenta;
			startAnalysisDriveToolStripMenuItem.Name = "startAnalysisDriveToolStripMenuItem";
			startAnalysisDriveToolStripMenuItem.ShortcutKeys = Keys.F5;
			startAnalysisDriveToolStripMenuItem.Size = new Size(142, 22);
			startAnalysisDriveToolStripMenuItem.Text = "&Analyze";
			startAnalysisDriveToolStripMenuItem.Click += new EventHandler(OnCommand);
			// 
			// stopAnalysisToolStripMenuItem
			// 
			stopAnalysisToolStripMenuItem.Image = global::DiskSlicer.Properties.Resources.StopButton;
			stopAnalysisToolStripMenuItem.ImageTransparentColor = Color.Magenta;
			stopAnalysisToolStripMenuItem.Name = "stopAnalysisToolStripMenuItem";
			stopAnalysisToolStripMenuItem.ShortcutKeys = Keys.F6;
			stopAnalysisToolStripMenuItem.Size = new Size(142, 22);
			stopAnalysisToolStripMenuItem.Text = "&Stop";
			stopAnalysisToolStripMenuItem.Click += new EventHandler(OnCommand);
			// 
			// pieToolStripMenuItem
			// 
			pieToolStripMenuItem.Image = global::DiskSlicer.Properties.Resources.Pie;
			pieToolStripMenuItem.ImageTransparentColor = Color.Magenta;
			pieToolStripMenuItem.Name = "pieToolStripMenuItem";
			pieToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.D1;
			pieToolStripMenuItem.Size = new Size(206, 22);
			pieToolStripMenuItem.Text = "&Pie";
			pieToolStripMenuItem.Click += new EventHandler(OnCommand);
			// 
			// Pie3DToolStripMenuItem
			// 
			Pie3DToolStripMenuItem.Image = global::DiskSlicer.Properties.Resources.Pie3D;
			Pie3DToolStripMenuItem.ImageTransparentColor = Color.Magenta;
			Pie3DToolStripMenuItem.Name = "Pie3DToolStripMenuItem";
			Pie3DToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.D2;
			Pie3DToolStripMenuItem.Size = new Size(206, 22);
			Pie3DToolStripMenuItem.Text = "&3-D Pie";
			Pie3DToolStripMenuItem.Click += new EventHandler(OnCommand);
			// 
			// barToolStripMenuItem
			// 
			barToolStripMenuItem.Image = global::DiskSlicer.Properties.Resources.Bar;
			barToolStripMenuItem.ImageTransparentColor = Color.Magenta;
			barToolStripMenuItem.Name = "barToolStripMenuItem";
			barToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.D3;
			barToolStripMenuItem.Size = new Size(206, 22);
			barToolStripMenuItem.Text = "&Bar";
			barToolStripMenuItem.Click += new EventHandler(OnCommand);
			// 
			// reportToolStripMenuItem
			// 
			reportToolStripMenuItem.Image = global::DiskSlicer.Properties.Resources.Report;
			reportToolStripMenuItem.ImageTransparentColor = Color.Magenta;
			reportToolStripMenuItem.Name = "reportToolStripMenuItem";
			reportToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.D4;
			reportToolStripMenuItem.Size = new Size(206, 22);
			reportToolStripMenuItem.Text = "&Report";
			reportToolStripMenuItem.Click += new EventHandler(OnCommand);
			// 
			// showFreeSpaceToolStripMenuItem
			// 
			showFreeSpaceToolStripMenuItem.CheckOnClick = true;
			showFreeSpaceToolStripMenuItem.Image = global::DiskSlicer.Properties.Resources.Free;
			showFreeSpaceToolStripMenuItem.ImageTransparentColor = Color.Magenta;
			showFreeSpaceToolStripMenuItem.Name = "showFreeSpaceToolStripMenuItem";
			showFreeSpaceToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.F;
			showFreeSpaceToolStripMenuItem.Size = new Size(206, 22);
			showFreeSpaceToolStripMenuItem.Text = "&Show Free Space";
			showFreeSpaceToolStripMenuItem.Click += new EventHandler(OnMenuShowFreeSpaceCommand);
			// 
			// toolStripButtonOpen
			// 
			toolStripButtonOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonOpen.Image = global::DiskSlicer.Properties.Resources.Open;
			toolStripButtonOpen.ImageTransparentColor = Color.Magenta;
			toolStripButtonOpen.Name = "toolStripButtonOpen";
			toolStripButtonOpen.Size = new Size(23, 22);
			toolStripButtonOpen.Text = "Open";
			toolStripButtonOpen.Click += new EventHandler(OnOpen);
			// 
			// ToolStripButtonSave
			// 
			ToolStripButtonSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
			ToolStripButtonSave.Image = global::DiskSlicer.Properties.Resources.Save;
			ToolStripButtonSave.ImageTransparentColor = Color.Magenta;
			ToolStripButtonSave.Name = "ToolStripButtonSave";
			ToolStripButtonSave.Size = new Size(23, 22);
			ToolStripButtonSave.Text = "Save";
			ToolStripButtonSave.Click += new EventHandler(OnSave);
			// 
			// toolStripButtonCopy
			// 
			toolStripButtonCopy.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonCopy.Image = global::DiskSlicer.Properties.Resources.Copy;
			toolStripButtonCopy.ImageTransparentColor = Color.Magenta;
			toolStripButtonCopy.Name = "toolStripButtonCopy";
			toolStripButtonCopy.Size = new Size(23, 22);
			toolStripButtonCopy.Text = "Copy";
			toolStripButtonCopy.Click += new EventHandler(OnCommand);
			// 
			// toolStripButtonStart
			// 
			toolStripButtonStart.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonStart.Image = global::DiskSlicer.Properties.Resources.StartButton;
			toolStripButtonStart.ImageTransparentColor = Color.Magenta;
			toolStripButtonStart.Name = "toolStripButtonStart";
			toolStripButtonStart.Size = new Size(23, 22);
			toolStripButtonStart.Text = "Start";
			toolStripButtonStart.Click += new EventHandler(OnCommand);
			// 
			// toolStripButtonStop
			// 
			toolStripButtonStop.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonStop.Enabled = false;
			toolStripButtonStop.Image = global::DiskSlicer.Properties.Resources.StopButton;
			toolStripButtonStop.ImageTransparentColor = Color.Magenta;
			toolStripButtonStop.Name = "toolStripButtonStop";
			toolStripButtonStop.Size = new Size(23, 22);
			toolStripButtonStop.Text = "Stop";
			toolStripButtonStop.Click += new EventHandler(OnCommand);
			// 
			// toolStripButtonDonate
			// 
			toolStripButtonDonate.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonDonate.Image = global::DiskSlicer.Properties.Resources.Donate;
			toolStripButtonDonate.ImageTransparentColor = Color.Magenta;
			toolStripButtonDonate.Name = "toolStripButtonDonate";
			toolStripButtonDonate.Size = new Size(23, 22);
			toolStripButtonDonate.Text = "Donate";
			toolStripButtonDonate.Click += new EventHandler(OnDonate);
			// 
			// toolStripButtonPie
			// 
			toolStripButtonPie.Checked = true;
			toolStripButtonPie.CheckState = CheckState.Checked;
			toolStripButtonPie.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonPie.Image = global::DiskSlicer.Properties.Resources.Pie;
			toolStripButtonPie.ImageTransparentColor = Color.Magenta;
			toolStripButtonPie.Name = "toolStripButtonPie";
			toolStripButtonPie.Size = new Size(23, 22);
			toolStripButtonPie.Text = "Pie";
			toolStripButtonPie.Click += new EventHandler(OnCommand);
			// 
			// toolStripButton3DPie
			// 
			toolStripButton3DPie.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButton3DPie.Image = global::DiskSlicer.Properties.Resources.Pie3D;
			toolStripButton3DPie.ImageTransparentColor = Color.Magenta;
			toolStripButton3DPie.Name = "toolStripButton3DPie";
			toolStripButton3DPie.Size = new Size(23, 22);
			toolStripButton3DPie.Text = "3-D Pie";
			toolStripButton3DPie.Click += new EventHandler(OnCommand);
			// 
			// toolStripButtonBar
			// 
			toolStripButtonBar.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonBar.Image = global::DiskSlicer.Properties.Resources.Bar;
			toolStripButtonBar.ImageTransparentColor = Color.Magenta;
			toolStripButtonBar.Name = "toolStripButtonBar";
			toolStripButtonBar.Size = new Size(23, 22);
			toolStripButtonBar.Text = "Bar";
			toolStripButtonBar.Click += new EventHandler(OnCommand);
			// 
			// toolStripButtonReport
			// 
			toolStripButtonReport.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonReport.Image = global::DiskSlicer.Properties.Resources.Report;
			toolStripButtonReport.ImageTransparentColor = Color.Magenta;
			toolStripButtonReport.Name = "toolStripButtonReport";
			toolStripButtonReport.Size = new Size(23, 22);
			toolStripButtonReport.Text = "Report";
			toolStripButtonReport.Click += new EventHandler(OnCommand);
			// 
			// toolStripButtonShowFree
			// 
			toolStripButtonShowFree.CheckOnClick = true;
			toolStripButtonShowFree.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonShowFree.Image = (Image)resources.GetObject("toolStripButtonShowFree.Image");
			toolStripButtonShowFree.ImageTransparentColor = Color.Magenta;
			toolStripButtonShowFree.Name = "toolStripButtonShowFree";
			toolStripButtonShowFree.Size = new Size(23, 22);
			toolStripButtonShowFree.Text = "Show Free Space";
			toolStripButtonShowFree.Click += new EventHandler(OnToolbarShowFreeSpaceCommand);
			// 
			// MainForm
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(620, 416);
			Controls.Add(toolStripContainer1);
			Icon = (Icon)resources.GetObject("$this.Icon");
			MainMenuStrip = menuStrip1;
			Name = "MainForm";
			Text = "DiskSlicer";
			FormClosing += new FormClosingEventHandler(OnClosing);
			toolStripContainer1.ContentPanel.ResumeLayout(false);
			toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			toolStripContainer1.TopToolStripPanel.PerformLayout();
			toolStripContainer1.ResumeLayout(false);
			toolStripContainer1.PerformLayout();
			((ISupportInitialize)trackBarZoom).EndInit();
			splitContainer.ResumeLayout(false);
			statusStrip1.ResumeLayout(false);
			statusStrip1.PerformLayout();
			menuStrip1.ResumeLayout(false);
			menuStrip1.PerformLayout();
			toolStrip1.ResumeLayout(false);
			toolStrip1.PerformLayout();
			toolStrip2.ResumeLayout(false);
			toolStrip2.PerformLayout();
			ResumeLayout(false);
		}
		
		
		/// <summary>
		/// Like OnCommand but with no key check, so an unmapped sender throws KeyNotFoundException
		/// from the dictionary.
		/// </summary>
		private void OnStartCommand(object sender, EventArgs e)
		{		
				ICommand command = commandMap[sender];
				if(command != null)
				{
					controller.RunCommand(command);
				}
		}
		
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Mono docks the top panel at one row's height and only then grows it to fit both
			// tool strips, so the content panel would stay over the second row.
			toolStripContainer1.TopToolStripPanel.AutoSize = false;
			toolStripContainer1.PerformLayout();
			// Mono also keeps the buttons after the drive list where the first, narrow layout
			// left them, over Open, Save and Copy.
			toolStrip1.PerformLayout();
		}
		
		private void OnClosing(object sender, FormClosingEventArgs e)
		{
			// The prompt is only shown for a session that already has a file. Cancel keeps the
			// form open. Yes saves before closing, and keeps the form open when the save fails.
			if(filename != null && dirty)
			{
				DialogResult result = MessageBox.Show("Do you want to save the current session?","Save file?",
				              MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
				              RightToLeft == RightToLeft.Yes ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0 );
				switch(result)
				{
					case DialogResult.Cancel:
						e.Cancel = true;
						return;
					case DialogResult.Yes:
						if(!DoSave(filename))
						{
							e.Cancel = true;
							return;
						}
						break;
				}
			}
			
			// Reached whenever the close is not cancelled, including No and a successful Yes, so a
			// running analysis is told to stop before the form goes away.
			controller.RunCommand(new StopCommand(controller));			
		}
		
		private void OnZoomChanged(object sender, EventArgs e)
		{
			// The Zoom property keeps position 0 at 0.1.
			controller.RunCommand(new ZoomCommand((float)Zoom, View));
		}
		
		/// <summary>
		/// CheckOnClick toggles only the clicked control, so the menu twin is synced before the
		/// command runs.
		/// </summary>
		private void OnToolbarShowFreeSpaceCommand(object sender, EventArgs e)
		{
			showFreeSpaceToolStripMenuItem.CheckState = toolStripButtonShowFree.Checked ? CheckState.Checked : CheckState.Unchecked;
			OnCommand(sender, e);
		}
		
		private void OnMenuShowFreeSpaceCommand(object sender, EventArgs e)
		{
			// Mirror of the toolbar handler: copies the menu item's new check state to the button.
			toolStripButtonShowFree.Checked = showFreeSpaceToolStripMenuItem.CheckState == CheckState.Checked;
			OnCommand(sender, e);
		}
		
		// File  items
		
		private void OnFileExit(object sender, EventArgs e)
		{
			Close();
		}
		
		///////////////////////////////
		const string filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
		/// <summary>
		/// Null until a session is opened or saved. While null, the title has no file part and
		/// closing shows no save prompt.
		/// </summary>
		private string filename;
		private string windowTitle;
		private bool dirty;
		Dictionary<object, ICommand> commandMap = new Dictionary<object, ICommand>();

		/// <summary>
		/// For title "DiskSlicer", file "C:\data\scan.xml" and dirty set, the result is "DiskSlicer
		/// - scan.xml*".
		/// </summary>
		private static string CreateWindowTitle(string title, string filename, bool dirty)
		{
			if(filename == null)
			{
				return title;
			}
			return title + " - " + Path.GetFileName(filename) + (dirty ? "*" : "");
		}
		
		
		private void OnOpen(object sender, EventArgs e)
		{
			using(OpenFileDialog d = new OpenFileDialog())
			{
				d.Filter = filter;			
				if(d.ShowDialog() == DialogResult.OK)
				{
					bool successful = false;
					try
					{
						// The finally restores the cursor even when Load throws. The exception
						// itself still propagates.
						Cursor = Cursors.WaitCursor;
						successful = controller.Load(d.FileName);
					}
					finally
					{
						Cursor = Cursors.Default;
					}
					if(successful)
					{
						// The file name and clean state are stored only after a successful load,
						// and the new data is redrawn in the current view.
						filename = d.FileName;
						dirty = false;
						Text = CreateWindowTitle(windowTitle, filename, false);
						View.UpdateView();
					}
					else
					{
						MessageBox.Show("Could not open file","Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, 
						                MessageBoxDefaultButton.Button1,
						                RightToLeft == RightToLeft.Yes ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0 );
					}
				} 
			}
		}
		
		private void OnSave(object sender, EventArgs e)
		{
			DoSave(filename);
		}
		
		private void OnSaveAs(object sender, EventArgs e)
		{
			DoSaveAs();
		}
		
		/// <summary>
		/// The parameter shadows the field. A null name goes to Save As. The result is true only
		/// when the save succeeded, which OnClosing uses to decide whether to cancel.
		/// </summary>
		private bool DoSave(string filename)
		{
			if(filename == null)
			{
				return DoSaveAs();
			}
			Cursor = Cursors.WaitCursor;
			try
			{
				if(!controller.Save(filename))
				{
					MessageBox.Show("There was an error saving the file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning,
					                MessageBoxDefaultButton.Button1,
					                RightToLeft == RightToLeft.Yes ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0 );
					return false;
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
			
			dirty = false;
			// Stores the name only after success, so a failed Save As keeps the earlier file.
			this.filename = filename;
			Text = CreateWindowTitle(windowTitle, filename, false);
			return true;
		}
		
		/// <summary>
		/// Returns false when the dialog is cancelled, and otherwise returns the result of the
		/// save.
		/// </summary>
		private bool DoSaveAs()
		{
			using(SaveFileDialog d = new SaveFileDialog())
			{
				d.Filter = filter;
				if(d.ShowDialog() == DialogResult.OK)
				{
					return DoSave(d.FileName);
				}
			}
			return false;
		}
		
		// Help Items
		private void OnAbout(object sender, EventArgs e)
		{
			AboutForm form = new AboutForm();
			// Modal. The form is disposed by hand because a form shown with ShowDialog is not
			// disposed on close.
			form.ShowDialog();
			form.Dispose();
		}
		
		private void OnDonate(object sender, EventArgs e)
		{
			string url = "http://www.slicer-downloads.example/software/diskslicer";
			bool bad = false;
			try
			{
				// Hands the address to the shell to open. Only the three exception types below
				// turn into the generic message, and any other exception propagates.
				System.Diagnostics.Process.Start(url);
			}
			catch(Win32Exception)
			{
				bad = true;
			}
			catch(ObjectDisposedException)
			{
				bad = true;
			}
			catch(FileNotFoundException)
			{
				bad = true;
			}
			if(bad)
			{
				MessageBox.Show("There was an error processing this command");	
			}

		}
		
	}
}
