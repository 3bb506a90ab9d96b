/*
 * Command that, when executed, asks the shared DiskViewController to switch to the view type it
 * was given.
 */
namespace DiskSlicer {
    internal class ChangeViewCommand : ICommand {
        private ViewType viewType;
        
        public ChangeViewCommand (ViewType view) {
            viewType = view;
        }
        
        public void Execute () {
            DiskViewController.Controller.SetCurrentView(viewType);
        }
    }
}
