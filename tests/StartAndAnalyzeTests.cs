/*
 * Drives the main form through its toolbars, drive list and analysis to check the start-up layout,
 * the scanned folder tree, symbolic-link handling, drives holding only empty folders and stopping
 * a scan. Each test works on the inherited form. The analysis tests first fill the test drive with
 * Gui.FillDrive and run Gui.Analyze on Gui.Drive, after which the tree's single top node carries
 * the root FolderObject. UsedBytes removes the free-space entry from the root's total so byte
 * counts can be compared with the expected 955000. The stop tests read scan state from the status
 * label and the Enabled flags of the Start, Stop and Open buttons.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace DiskSlicer.Tests
{
    [TestFixture]
    public class StartAndAnalyzeTests : FormFixture
    {
        [Test]
        public void StartShowsBothToolbarsTheDrivesAndThe3DPie()
        {
            ToolStripContainer container = Gui.Get<ToolStripContainer>(form, "toolStripContainer1");
            foreach (string name in new string[] { "menuStrip1", "toolStrip1", "toolStrip2" })
            {
                ToolStrip strip = Gui.Get<ToolStrip>(form, name);
                // Each strip's bottom must not reach below the content panel's top, so no toolbar
                // or menu covers the content.
                Assert.LessOrEqual(strip.Bottom, container.ContentPanel.Top, name + " lies under the content");
                // right holds the previous item's right edge; starting at 0 only requires the
                // first item to have a non-negative left edge.
                int right = 0;
                foreach (ToolStripItem item in strip.Items)
                {
                    Assert.GreaterOrEqual(item.Bounds.Left, right, item.Name + " overlaps the item before it");
                    right = item.Bounds.Right;
                }
            }

            ToolStripComboBox drives = Gui.Get<ToolStripComboBox>(form, "toolStripComboBoxDrives");
            // The selected drive must be the entry for "/".
            Assert.AreEqual(Gui.FindDrive(drives, "/"), drives.SelectedIndex);
            Gui.FindDrive(drives, Gui.Drive);
            Assert.AreEqual(ViewType.Pie3D, form.View.ViewType);
            Assert.IsInstanceOf<Pie3DView>(form.View);
            Assert.AreEqual("Ready", Gui.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel").Text);
        }

        [Test]
        public void AnalyzeFillsTheTreeAndShowsTheRoot()
        {
            Gui.FillDrive();
            Gui.Analyze(form, Gui.Drive);

            TreeView tree = Gui.Tree(form);
            Assert.AreEqual(1, tree.Nodes.Count);
            // The root folder object is kept in the Tag of the single top node.
            FolderObject root = (FolderObject)tree.Nodes[0].Tag;
            Assert.AreSame(root, tree.SelectedNode.Tag);
            Assert.AreSame(root, form.View.CurrentFolder);
            // UsedBytes leaves out free space, so only the bytes found by the scan count.
            Assert.AreEqual(955000, UsedBytes(root));
            Assert.IsNotNull(Gui.Node(form, "big"));
            Assert.IsNotNull(Gui.Node(form, "mid"));
            Assert.AreEqual(1, Gui.Node(form, "big").Nodes.Count);
            // Once the scan has ended, the status label shows the elapsed time, such as 0h0m3s, in
            // place of "Ready".
            StringAssert.IsMatch(@"^\d+h\d+m\d+s$", Gui.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel").Text);
            Assert.IsTrue(Gui.Get<ToolStripButton>(form, "toolStripButtonOpen").Enabled);
            Assert.IsFalse(Gui.Get<ToolStripButton>(form, "toolStripButtonStop").Enabled);
        }

        [Test]
        public void AnalyzeDoesNotEnterFolderLinks()
        {
            Gui.FillDrive();
            string again = Path.Combine(Gui.Drive, "again");
            // Creates a symbolic link "again" to the folder "big" with the ln tool. Its relative
            // target resolves inside the drive folder. If the scan followed it, big's bytes would
            // be counted twice and the total would exceed 955000.
            Process.Start("ln", "-s big " + again).WaitForExit();
            try
            {
                Gui.Analyze(form, Gui.Drive);
                FolderObject root = (FolderObject)Gui.Tree(form).Nodes[0].Tag;
                Assert.AreEqual(955000, UsedBytes(root));
            }
            finally
            {
                // The link is removed in finally so it does not stay on the drive when an
                // assertion fails.
                File.Delete(again);
            }
        }

        [Test]
        public void AnalyzeEndsOnADriveOfOnlyEmptyFolders()
        {
            Gui.FillDrive();
            // Every file in every subfolder is deleted, leaving only the folder tree.
            foreach (string file in Directory.GetFiles(Gui.Drive, "*", SearchOption.AllDirectories))
                File.Delete(file);
            Gui.Analyze(form, Gui.Drive);
            string[] items = Gui.Percentages(form);
            // With no file bytes, the percentage list holds a single entry labelled "<Other> ".
            Assert.AreEqual(1, items.Length);
            StringAssert.StartsWith("<Other> ", items[0]);
        }

        /// <summary>
        /// The root must hold a FreeSpaceObject among its sub-objects, since the subtraction reads
        /// that object's Size.
        /// </summary>
        private static long UsedBytes(FolderObject root)
        {
            return root.TotalSize - root.SubObjects.Find(delegate(DiskObject o) { return o is FreeSpaceObject; }).Size;
        }

        [Test]
        public void StopEndsARunningAnalysis()
        {
            // The checks that follow expect the scan of "/" still to be running, with Start and
            // Open disabled meanwhile.
            Gui.Start(form, "/", "startAnalysisDriveToolStripMenuItem");
            Assert.AreEqual("Analyzing...", Gui.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel").Text);
            Assert.IsFalse(Gui.Get<ToolStripButton>(form, "toolStripButtonStart").Enabled);
            Assert.IsFalse(Gui.Get<ToolStripButton>(form, "toolStripButtonOpen").Enabled);

            Gui.Click(form, "toolStripButtonStop");
            ToolStripButton start = Gui.Get<ToolStripButton>(form, "toolStripButtonStart");
            // The scan ends after Stop returns, so the test waits until Start is enabled again
            // before checking Stop and the elapsed-time label.
            Gui.WaitFor(delegate { return start.Enabled; });
            Assert.IsFalse(Gui.Get<ToolStripButton>(form, "toolStripButtonStop").Enabled);
            StringAssert.IsMatch(@"^\d+h\d+m\d+s$", Gui.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel").Text);
        }

        [Test]
        public void StopEndsAPausedScanAndNoSecondStartsTillItHasEnded()
        {
            ToolStripButton start = Gui.Get<ToolStripButton>(form, "toolStripButtonStart");
            // Reads the controller's private currentReport field so the test can pause and dispose
            // the scan directly.
            FolderSpaceReport report = Gui.Get<FolderSpaceReport>(DiskViewController.Controller, "currentReport");
            Gui.Start(form, "/", "toolStripButtonStart");
            // Pausing before Stop checks that a paused scan still ends when stopped.
            report.PauseGeneration();
            DiskViewController.Controller.Stop();
            // The stopped scan waits on this thread to report its end, so it is still running.
            Assert.Throws<InvalidOperationException>(delegate { DiskViewController.Controller.Start("/"); });
            Gui.WaitFor(delegate { return start.Enabled; });

            // Disposing the report stops a running scan, which then ends as after Stop.
            Gui.Start(form, "/", "toolStripButtonStart");
            report.Dispose();
            Gui.WaitFor(delegate { return start.Enabled; });
        }
    }
}
