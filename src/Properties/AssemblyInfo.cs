using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("DiskSlicer")]
[assembly: AssemblyProduct("DiskSlicer")]
[assembly: AssemblyVersion("1.0.0.0")]
// The program's classes are internal; the tests reach them through this.
[assembly: InternalsVisibleTo("DiskSlicer.Tests")]
