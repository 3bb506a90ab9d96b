/*
 * A command holding a zoom factor; executing it sets that factor on the given view, then calls the
 * view's UpdateView.
 */
namespace DiskSlicer {
    internal class ZoomCommand : ICommand {
        private float zoom;
        private DiskSlicer view;
        
        public ZoomCommand (float zoom, DiskSlicer view) {
            this.zoom = zoom;
            this.view = view;
        }
        
        public void Execute () {
            view.Zoom = this.zoom;
            view.UpdateView();
        }
    }
}
