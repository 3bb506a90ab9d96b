/*
 * Declares the GUI state enum and the interface a disk view window exposes for views, zoom, the
 * drive list, elapsed time and the current path.
 */
using System;

namespace DiskSlicer
{
    public enum GuiState : int { ReportRunning, Idle };

    interface IDiskViewGui
    {
        /// <summary>
        /// Active view
        /// </summary>
        DiskSlicer View { get; set; }
        DiskSlicer LeftView { get; set; }
        double Zoom { get; set; }
        /// <summary>
        /// Write-only: callers can set the dirty flag but cannot read it back.
        /// </summary>
        bool DataDirty { set; }
        string CurrentDrive { get; }
        void SetGuiState(GuiState state);
        void SetDrives(DriveLabel[] driveLabels, string defaultDrive);
        void SetElapsedTime(TimeSpan elapsed);
        void SetPath(string path);
    }
}
