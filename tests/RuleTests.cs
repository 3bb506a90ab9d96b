/*
 * Checks single rules through the program's own types while the main window is open: size
 * formatting, folder totals reaching ancestors, pie shares with free space and small items, the
 * bare title, zoom limits, report rows and pie hit testing. Each test runs under the invariant
 * culture, so decimal points in formatted text are fixed, and the previous culture is put back
 * afterwards.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace DiskSlicer.Tests
{
    /// <summary>
    /// The rules the jobs rest on, each through the path that uses it.
    /// </summary>
    [TestFixture]
    public class RuleTests : FormFixture
    {
        /// <summary>
        /// The thread's culture from before the test, restored in teardown.
        /// </summary>
        private CultureInfo culture;

        [SetUp]
        public void UseTheInvariantCulture()
        {
            culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [TearDown]
        public void RestoreTheCulture()
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }

        [Test]
        public void SizeToStringTakesEachUnitFromNineTenthsOfIt()
        {
            Assert.AreEqual("0.00KB", Utils.SizeToString(0));
            Assert.AreEqual("0.49KB", Utils.SizeToString(500));
            // Each unit starts at 0.9 of it: 943718 bytes is just under 0.9 MB (943718.4), so it
            // stays 921.60KB, while 943719 becomes 0.90MB.
            Assert.AreEqual("921.60KB", Utils.SizeToString(943718));
            Assert.AreEqual("0.90MB", Utils.SizeToString(943719));
            Assert.AreEqual("0.93GB", Utils.SizeToString(1000000000));
            Assert.AreEqual("1.50TB", Utils.SizeToString(1649267441664));
            Assert.AreEqual("f:\\ (1.50GB)", Utils.NameAndSizeToString("f:\\", 1610612736));
        }

        [Test]
        public void FolderSizesAndCountsReachEveryAncestor()
        {
            FolderObject root = new FolderObject("r", "/r", null);
            FolderObject a = new FolderObject("a", "/r/a", root);
            FolderObject b = new FolderObject("b", "/r/a/b", a);
            b.AddFile(new DiskObject("f", "/r/a/b/f", 100, b));
            a.AddFile(new DiskObject("g", "/r/a/g", 10, a));
            // Adding the 100-byte file to b raises b, a and root alike, since each folder was
            // created with its parent.
            Assert.AreEqual(100, b.TotalSize);
            Assert.AreEqual(110, a.TotalSize);
            Assert.AreEqual(110, root.TotalSize);
            // Four objects below root: folders a and b and files f and g.
            Assert.AreEqual(4, root.TotalSubObjectCount);

            // A folder added with content passes its whole total and count up.
            FolderObject full = new FolderObject("full", "/full", null);
            full.AddFile(new DiskObject("h", "/full/h", 40, full));
            root.AddSubfolder(full);
            Assert.AreEqual(150, root.TotalSize);
            // 6 is the earlier 4 plus full itself and its file h; 150 is 110 plus h's 40.
            Assert.AreEqual(6, root.TotalSubObjectCount);
        }

        [Test]
        public void PercentagesLeaveHiddenFreeSpaceOutAndGroupItemsUnderOnePercent()
        {
            // 1000 bytes used beside 1000 free; c and d are under 1% of the used bytes.
            FolderObject root = new FolderObject("r", "/r", null);
            root.AddFile(new FreeSpaceObject(root, 1000));
            root.AddFile(new DiskObject("b", "/r/b", 290, root));
            root.AddFile(new DiskObject("c", "/r/c", 6, root));
            // Folder a joins root through its constructor; its 700-byte file still counts, though
            // the file's own parent is null.
            new FolderObject("a", "/r/a", root).AddFile(new DiskObject("f", "/r/a/f", 700, null));
            root.AddFile(new DiskObject("d", "/r/d", 4, root));
            Gui.Click(form, "toolStripButtonPie");
            form.View.CurrentFolder = root;
            // Without free space the shares are of the 1000 used bytes, largest first: a 700, b
            // 290, and c and d, each under 1%, merged into <Other> at 10/1000.
            Assert.AreEqual(new string[] { "a 0.7", "b 0.29", "<Other> 0.01" }, Gui.Percentages(form));

            DiskViewController.Controller.ShowFreeSpace = true;
            // With free space shown the total is 2000, so each share halves and free space leads
            // at 1000/2000.
            Assert.AreEqual(new string[] { "<Free Space> 0.5", "a 0.35", "b 0.145", "<Other> 0.005" }, Gui.Percentages(form));
        }

        [Test]
        public void TitleStaysBareWithoutASessionFile()
        {
            // Marking the data changed adds no mark to the title when no session file has been
            // saved or opened.
            form.DataDirty = true;
            Assert.AreEqual("DiskSlicer", form.Text);
        }

        [Test]
        public void ZoomIsKeptBetweenATenthAndTwo()
        {
            TrackBar bar = Gui.Get<TrackBar>(form, "trackBarZoom");
            // The track bar holds tenths: 5.0 is clamped to 2.0 and shown as 20, 0 is raised to
            // 0.1 and shown as 1, and moving the bar to 0 still leaves a zoom of 0.1 on both the
            // form and its view.
            form.Zoom = 5.0;
            Assert.AreEqual(20, bar.Value);
            Assert.AreEqual(2.0, form.Zoom);
            form.Zoom = 0;
            Assert.AreEqual(1, bar.Value);
            bar.Value = 0;
            Assert.AreEqual(0.1, form.Zoom);
            Assert.AreEqual(0.1f, form.View.Zoom);
        }

        [Test]
        public void ReportRowsCutLongNamesAndCountOnlyFolders()
        {
            FolderObject root = new FolderObject("r", "/r", null);
            root.AddFile(new DiskObject("a-name-of-thirty-letters-long", "/r/x", 1536, root));
            FolderObject sub = new FolderObject("sub", "/r/sub", root);
            sub.AddFile(new DiskObject("f", "/r/sub/f", 512, sub));
            Gui.Click(form, "toolStripButtonReport");
            form.View.CurrentFolder = root;
            // The report is the text of the view's first control, split into lines with carriage
            // returns dropped.
            string[] lines = form.View.Controls[0].Text.Replace("\r", "").Split('\n');
            // 1536 plus 512 bytes is 2048, shown as 2.00KB.
            Assert.AreEqual("r (2.00KB)", lines[0]);
            // Three objects: the long-named file, sub and its file f.
            Assert.AreEqual("Total Objects: 3", lines[2]);
            // The 29-letter name is cut to its first 23 letters plus '...'; a file shows --- where
            // a folder shows its count, and 1536 of 2048 bytes is 75%.
            Assert.AreEqual("a-name-of-thirty-letter...         1.50KB       1.50KB              ---   75%", lines[7]);
            // sub counts its one file; 512 of 2048 bytes is 25%.
            Assert.AreEqual("sub                                0.50KB       0.50KB                1   25%", lines[8]);
        }

        [Test]
        public void PieFindsTheSliceUnderAPoint()
        {
            FolderObject root = new FolderObject("r", "/r", null);
            root.AddFile(new DiskObject("a", "/r/a", 750, root));
            root.AddFile(new DiskObject("b", "/r/b", 250, root));
            Gui.Click(form, "toolStripButtonPie");
            form.View.CurrentFolder = root;
            // The view's centre and radius are read from its fields, so the points below follow
            // the pie wherever it is laid out.
            PointF centre = Gui.Get<PointF>(form.View, "pieCenter");
            float radius = Gui.Get<float>(form.View, "radius");
            // a runs clockwise from 3 o'clock to 12, b from 12 to 3.
            Assert.AreEqual(0, IndexAt(centre.X - radius / 2, centre.Y));
            // Up and right of the centre lies in b's quarter.
            Assert.AreEqual(1, IndexAt(centre.X + radius / 2, centre.Y - radius / 2));
            // Just past the radius on the right is outside the pie.
            Assert.AreEqual(-1, IndexAt(centre.X + radius + 2, centre.Y));
            Assert.AreEqual(-1, IndexAt(centre.X, centre.Y - radius / 2));
        }

        private int IndexAt(float x, float y)
        {
            // Calls the view's hit test with the point and returns the slice index it gives.
            return (int)Gui.Call(form.View, "GetIndexUnderPoint", new PointF(x, y));
        }
    }
}
