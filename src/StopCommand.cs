/*
 * Command that, when executed, calls Stop on the controller it was built with.
 */
namespace DiskSlicer {
    internal class StopCommand : ICommand {
        private IController controller;
        
        public StopCommand (IController controller) {
            this.controller = controller;
        }
        
        public void Execute () {
            controller.Stop();
        }
    }
}
