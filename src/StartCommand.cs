/*
 * A command that, when executed, reads the drive currently chosen in the interface and asks the
 * controller to start on it.
 */
namespace DiskSlicer {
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
}
