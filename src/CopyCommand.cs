/*
 * Command that, when executed, calls CopyToClipboard on the view held by the given GUI.
 */
namespace DiskSlicer {
    internal class CopyCommand : ICommand {
        private IDiskViewGui gui;
        
        public CopyCommand (IDiskViewGui gui) {
            this.gui = gui;
        }
        
        public void Execute () {
            gui.View.CopyToClipboard();
        }
    }
}
