/*
 * Checks the view area after a drive has been analyzed. It covers switching between the pie, 3D
 * pie, bar and report views, toggling free space, keeping a separate zoom for each view, and
 * navigating folders from the tree or by double-clicking a pie slice. The SetUp fills and analyzes
 * the test drive before every test, so each test starts on a freshly scanned tree. Private view
 * fields such as radius and pieCenter are read through Gui.Get to work out expected sizes and
 * click positions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;

namespace DiskSlicer.Tests
{
    [TestFixture]
    public class ViewTests : FormFixture
    {
        [SetUp]
        public void AnalyzeTheDrive()
        {
            Gui.FillDrive();
            Gui.Analyze(form, Gui.Drive);
        }

        [Test]
        public void ViewsFollowTheirButtonsAndMenuItems()
        {
            // Selecting "mid" first lets the loop check that switching views keeps the current
            // folder.
            Gui.Tree(form).SelectedNode = Gui.Node(form, "mid");
            string[,] views = {
                { "toolStripButtonPie", "pieToolStripMenuItem" },
                { "toolStripButton3DPie", "Pie3DToolStripMenuItem" },
                { "toolStripButtonBar", "barToolStripMenuItem" },
                { "toolStripButtonReport", "reportToolStripMenuItem" } };
            ViewType[] types = { ViewType.Pie, ViewType.Pie3D, ViewType.Bar, ViewType.Report };
            // Values 0–3 click the toolbar buttons (column 0) and 4–7 the menu items (column 1).
            // clicked % 4 picks the view: for example, clicked 5 gives row 1, column 1, which is
            // Pie3DToolStripMenuItem and ViewType.Pie3D.
            for (int clicked = 0; clicked < 8; clicked++)
            {
                Gui.Click(form, views[clicked % 4, clicked / 4]);
                Assert.AreEqual(types[clicked % 4], form.View.ViewType);
                Assert.AreEqual("mid", form.View.CurrentFolder.Name);
                for (int i = 0; i < 4; i++)
                {
                    // Only the clicked view's button and menu item are checked, so the two stay in
                    // step whichever one was clicked.
                    Assert.AreEqual(i == clicked % 4, Gui.Get<ToolStripButton>(form, views[i, 0]).Checked, views[i, 0]);
                    Assert.AreEqual(i == clicked % 4, Gui.Get<ToolStripMenuItem>(form, views[i, 1]).Checked, views[i, 1]);
                }
            }
        }

        [Test]
        public void ShowFreeSpaceTogglesTheFreeSpaceItem()
        {
            Gui.Click(form, "toolStripButtonReport");
            // The report view's first child control holds the report text.
            Control report = form.View.Controls[0];
            StringAssert.DoesNotContain("<Free Space>", report.Text);

            Gui.Click(form, "toolStripButtonShowFree");
            StringAssert.Contains("<Free Space>", report.Text);
            Assert.IsTrue(Gui.Get<ToolStripMenuItem>(form, "showFreeSpaceToolStripMenuItem").Checked);

            // Turning the menu item off also unchecks the button, so both share one state.
            Gui.Click(form, "showFreeSpaceToolStripMenuItem");
            StringAssert.DoesNotContain("<Free Space>", report.Text);
            Assert.IsFalse(Gui.Get<ToolStripButton>(form, "toolStripButtonShowFree").Checked);
        }

        [Test]
        public void ZoomScalesTheViewAndEachViewKeepsItsOwn()
        {
            TrackBar zoom = Gui.Get<TrackBar>(form, "trackBarZoom");
            float radius = Gui.Get<float>(form.View, "radius");
            // The track bar value is ten times the zoom: 15 gives 1.5, and the pie radius grows by
            // that factor to within 1 pixel.
            zoom.Value = 15;
            Assert.AreEqual(1.5f, form.View.Zoom);
            Assert.AreEqual(radius * 1.5f, Gui.Get<float>(form.View, "radius"), 1f);

            Gui.Click(form, "toolStripButtonReport");
            // The report view starts at 10 (zoom 1.0) and does not take over the 15 set on the
            // other view.
            Assert.AreEqual(10, zoom.Value);
            zoom.Value = 5;
            // 5 gives a RichTextBox ZoomFactor of 0.5.
            Assert.AreEqual(0.5f, ((RichTextBox)form.View.Controls[0]).ZoomFactor);

            Gui.Click(form, "toolStripButton3DPie");
            // Returning to the 3D pie restores its own setting of 15.
            Assert.AreEqual(15, zoom.Value);
        }

        [Test]
        public void NavigateByTreeAndByDoubleClickingASlice()
        {
            Gui.Click(form, "toolStripButtonPie");
            TreeNode big = Gui.Node(form, "big");
            Gui.Tree(form).SelectedNode = big;
            Assert.AreSame(big.Tag, form.View.CurrentFolder);
            Assert.AreEqual(Gui.Drive + "/big", Gui.Get<ToolStripStatusLabel>(form, "toolStripStatusLabelPath").Text);

            // Back at the root, "mid" is the second slice: from 700000 to 950000 of 955000 bytes.
            Gui.Tree(form).SelectedNode = Gui.Tree(form).Nodes[0];
            PointF centre = Gui.Get<PointF>(form.View, "pieCenter");
            float radius = Gui.Get<float>(form.View, "radius");
            // The middle of "mid"'s slice is (700000 + 950000) / 2 = 825000 bytes, and 825000 /
            // 955000 of 2π is about 5.43 radians.
            double angle = 2 * Math.PI * 825000 / 955000;
            // The point lies half a radius from the centre along that angle, well inside the
            // slice. The handler is called directly with a two-click left-button event.
            Gui.Call(form.View, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2,
                (int)(centre.X + radius / 2 * Math.Cos(angle)), (int)(centre.Y + radius / 2 * Math.Sin(angle)), 0));
            Assert.AreEqual("mid", form.View.CurrentFolder.Name);
            // The tree selection follows the folder entered from the view.
            Assert.AreSame(form.View.CurrentFolder, Gui.Tree(form).SelectedNode.Tag);
        }
    }
}
