/*
 * A toggle command, bound to a menu item or toolbar button, copying its toggled state into the
 * controller's ShowFreeSpace setting.
 */
namespace DiskSlicer {
	using System.Windows.Forms;
	class ShowFreeSpaceCommand : ToggleStateCommand {
		public ShowFreeSpaceCommand(ToolStripMenuItem menuItem) : base(menuItem) { }
		public ShowFreeSpaceCommand(ToolStripButton button) : base(button) { }
		public override void Execute() {
			DiskViewController.Controller.ShowFreeSpace = this.Toggled;
		}
	}
}
