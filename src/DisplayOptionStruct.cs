/*
 * A value type holding one display choice: whether free space is shown.
 */
namespace DiskSlicer {
    internal struct DisplayOptionStruct {
        private bool showFreeSpace;

        public bool ShowFreeSpace {
            get {
                return showFreeSpace;
            }
            set {
                showFreeSpace = value;
            }
        }
    }
}
