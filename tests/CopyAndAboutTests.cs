/*
 * Checks two paths through the main window after a scan. Copy puts the report text on the
 * clipboard in report view and an image in bar view. Help's About box opens and is closed by its
 * OK button.
 */
using System.Windows.Forms;
using NUnit.Framework;

namespace DiskSlicer.Tests
{
    [TestFixture]
    public class CopyAndAboutTests : FormFixture
    {
        [Test]
        public void CopyPutsTheReportTextOrTheChartImageOnTheClipboard()
        {
            Gui.FillDrive();
            Gui.Analyze(form, Gui.Drive);
            Clipboard.Clear();

            Gui.Click(form, "toolStripButtonReport");
            Gui.Click(form, "toolStripButtonCopy");
            string text = Clipboard.GetText();
            StringAssert.Contains("Total Objects: 10", text);
            // 244.14KB is mid's 250000 bytes divided by 1024.
            StringAssert.Contains("244.14KB", text);
            Assert.IsFalse(Clipboard.ContainsImage());

            Gui.Click(form, "toolStripButtonBar");
            Gui.Click(form, "copyToolStripMenuItem1");
            Assert.IsTrue(Clipboard.ContainsImage());
        }

        [Test]
        public void AboutOpensAndOkClosesIt()
        {
            bool seen = false;
            // The handler is set before the click, so it can press OK while the click is still
            // showing the box.
            Gui.PressWhenShown(delegate(Form open)
            {
                seen |= open is AboutForm;
                return open is AboutForm ? (Button)open.AcceptButton : null;
            });
            Gui.Click(form, "aboutToolStripMenuItem");
            Assert.IsTrue(seen);
            foreach (Form open in Application.OpenForms)
                Assert.IsNotInstanceOf<AboutForm>(open);
        }
    }
}
