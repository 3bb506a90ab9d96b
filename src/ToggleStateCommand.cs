/*
 * Base for commands tied to a checkable toolbar button or menu item. Toggled reads that control's
 * Checked state, and Execute does nothing unless a subclass overrides it.
 */
namespace DiskSlicer {
    using System.Windows.Forms;

    internal abstract class ToggleStateCommand : ICommand {
        private ToolStripButton button;
        private ToolStripMenuItem menuItem;

        public bool Toggled {
            get {
                // Each constructor sets just one of the two controls and leaves the other null.
                return (button != null && button.Checked || menuItem != null && menuItem.Checked);
            }
        }

        public ToggleStateCommand (ToolStripButton button) {
            this.button = button;
        }
        
        public ToggleStateCommand (ToolStripMenuItem menuItem) {
            this.menuItem = menuItem;
        }

        public virtual void Execute () {
            
        }
    }
}
