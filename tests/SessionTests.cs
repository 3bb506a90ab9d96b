/*
 * Checks saving, opening, deleting and closing against a freshly laid out and scanned drive. Each
 * test gets its own temporary folder, which also serves as the data home, so deleted items land in
 * its trash; the folder is removed after the test. Modal boxes are answered by handlers set before
 * the call that shows them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace DiskSlicer.Tests
{
    [TestFixture]
    public class SessionTests : FormFixture
    {
        /// <summary>
        /// The per-test temporary folder for session files and the trash.
        /// </summary>
        private string folder;

        [SetUp]
        public void AnalyzeTheDrive()
        {
            folder = Path.Combine(Path.GetTempPath(), "diskslicer-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            // Deleting with undo then moves items into this folder's Trash/files.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Gui.FillDrive();
            Gui.Analyze(form, Gui.Drive);
        }

        [TearDown]
        public void DeleteTheFolder()
        {
            Directory.Delete(folder, true);
        }

        [Test]
        public void DeleteMovesTheFolderToTheTrashAndTheSessionShowsItGrey()
        {
            FolderObject tiny = (FolderObject)Gui.Node(form, "tiny").Tag;
            // The Delete item of a new context menu for tiny moves the folder off the drive and
            // into the trash.
            new FolderContextMenu(tiny).Items["Delete"].PerformClick();
            Assert.IsFalse(Directory.Exists(Path.Combine(Gui.Drive, "tiny")));
            Assert.IsTrue(File.Exists(Path.Combine(folder, "Trash/files/tiny/tiny.bin")));

            string session = Path.Combine(folder, "deleted.xml");
            // Save and then Load bring back the deleted mark; the tree shows it in light grey,
            // while other folders keep their colour.
            Assert.IsTrue(DiskViewController.Controller.Save(session));
            Assert.IsTrue(DiskViewController.Controller.Load(session));
            // Pumping lets the tree be rebuilt from the loaded data before it is read.
            Gui.Pump();
            TreeNode node = Gui.Node(form, "tiny");
            Assert.IsTrue(((FolderObject)node.Tag).IsDeleted);
            Assert.AreEqual(Color.LightGray, node.ForeColor);
            Assert.AreNotEqual(Color.LightGray, Gui.Node(form, "mid").ForeColor);
        }

        [Test]
        public void SaveWritesTheTreeAndTheTitleFollowsChanges()
        {
            string session = Path.Combine(folder, "session.xml");
            Assert.IsTrue((bool)Gui.Call(form, "DoSave", session));
            // A successful save puts the file name in the title.
            Assert.AreEqual("DiskSlicer - session.xml", form.Text);
            string xml = File.ReadAllText(session);
            StringAssert.Contains("<Name>inner</Name>", xml);
            StringAssert.Contains("<Size>600000</Size>", xml);

            Gui.Analyze(form, Gui.Drive);
            // A new scan marks the data changed, adding a star after the file name.
            Assert.AreEqual("DiskSlicer - session.xml*", form.Text);

            // Saving into a folder that doesn't exist returns false.
            Assert.IsFalse(DiskViewController.Controller.Save(Path.Combine(folder, "missing/session.xml")));
        }

        [Test]
        public void OpenRestoresTheTreeAndShowsItsRoot()
        {
            string session = Path.Combine(folder, "session.xml");
            Assert.IsTrue(DiskViewController.Controller.Save(session));
            form.Dispose();
            // The window is replaced, so the tree that follows comes from Load.
            form = Gui.Open();

            Assert.IsTrue(DiskViewController.Controller.Load(session));
            Gui.Pump();
            TreeView tree = Gui.Tree(form);
            FolderObject root = (FolderObject)tree.Nodes[0].Tag;
            Assert.AreSame(root, form.View.CurrentFolder);
            // The root holds three folder nodes: big, mid and tiny.
            Assert.AreEqual(3, tree.Nodes[0].Nodes.Count);
            FolderObject big = (FolderObject)Gui.Node(form, "big").Tag;
            Assert.AreEqual(700000, big.TotalSize);
            // big totals 600000 plus inner's 100000; its count of 3 is big.bin, inner and
            // inner.bin.
            Assert.AreEqual(3, big.TotalSubObjectCount);
            Assert.AreSame(root, big.Parent);
            // A node's text starts with the folder's name, followed by more after a space.
            Assert.AreEqual("inner", Gui.Node(form, "big").Nodes[0].Text.Split(' ')[0]);

            Assert.IsFalse(DiskViewController.Controller.Load(Path.Combine(folder, "missing.xml")));
            File.WriteAllText(session, "<FolderSpaceReport><Root>");
            // Load returns false both for a missing file and for cut-off XML.
            Assert.IsFalse(DiskViewController.Controller.Load(session));
        }

        [Test]
        public void ClosingAsksToSaveUnsavedChangesAndStopsTheScan()
        {
            string sub = Path.Combine(folder, "sub");
            string session = Path.Combine(sub, "session.xml");
            Directory.CreateDirectory(sub);
            // With a session saved, the scan that follows counts as unsaved changes.
            Assert.IsTrue((bool)Gui.Call(form, "DoSave", session));
            Gui.Analyze(form, Gui.Drive);

            // Cancel in the box keeps the window open.
            Answer("Save file?", "Cancel");
            form.Close();
            Assert.IsFalse(form.IsDisposed);
            Assert.IsTrue(form.Visible);

            // Yes keeps it open too when the save fails, after the error box.
            Directory.Delete(sub, true);
            Answer("Save file?", "Yes");
            // Both answers are set before Close; the error box follows the failed save.
            Answer("Error", "OK");
            form.Close();
            Assert.IsFalse(form.IsDisposed);
            // The folder is recreated so that, at the end, the file's absence is owed to No and
            // not to a missing folder.
            Directory.CreateDirectory(sub);

            Gui.Start(form, "/", "toolStripButtonStart");
            FolderSpaceReport report = Gui.Get<FolderSpaceReport>(DiskViewController.Controller, "currentReport");
            // Start, unlike Analyze, doesn't wait, so the report read from the controller's field
            // is still running when Close is tried.
            Assert.IsTrue(report.Running);

            // No closes without saving, and the running scan is stopped.
            Answer("Save file?", "No");
            form.Close();
            Assert.IsTrue(form.IsDisposed);
            Assert.IsFalse(report.Running);
            Assert.IsFalse(File.Exists(session));
        }

        /// <summary>
        /// Presses a button of the box with this title, once it is shown.
        /// </summary>
        private static void Answer(string title, string text)
        {
            Gui.PressWhenShown(delegate(Form open)
            {
                // The window is matched by its title, then the button by its text; returning null
                // leaves the timer ticking.
                if (open.Text == title)
                    foreach (Control control in open.Controls)
                        if (control is Button && control.Text == text)
                            return (Button)control;
                return null;
            });
        }
    }
}
