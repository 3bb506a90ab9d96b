/*
 * Lists the selectable views, with None meaning no view.
 */
namespace DiskSlicer
{
    public enum ViewType : int { None, Pie, Pie3D, Bar, Report, Tree };
}
