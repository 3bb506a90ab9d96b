using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace DiskSlicer.Tests
{
    /// <summary>
    /// Opens the main window before each test and closes it after.
    /// </summary>
    [RequiresSTA]
    public abstract class FormFixture
    {
        internal MainForm form;

        [SetUp]
        public void OpenForm()
        {
            form = Gui.Open();
        }

        [TearDown]
        public void CloseForm()
        {
            form.Dispose();
        }
    }

    /// <summary>
    /// Drives the program as a user would: MainForm's own controls and handlers, reached by name,
    /// and a small drive (a bind-mounted scratch folder that tests/run.sh names) of known content.
    /// </summary>
    internal static class Gui
    {
        public static string Drive
        {
            get { return Environment.GetEnvironmentVariable("DISKSLICER_TEST_DRIVE"); }
        }

        /// <summary>
        /// Lays the drive out anew: big/ (600000 bytes and inner/ with 100000), mid/ (250000),
        /// tiny/ (2000) and note.txt (3000): 955000 bytes, of which tiny and note.txt are under 1%.
        /// </summary>
        public static void FillDrive()
        {
            Assert.IsNotNull(Drive, "DISKSLICER_TEST_DRIVE names no drive; run tests/run.sh");
            foreach (string folder in Directory.GetDirectories(Drive))
                Directory.Delete(folder, true);
            foreach (string file in Directory.GetFiles(Drive))
                File.Delete(file);
            Write("big/big.bin", 600000);
            Write("big/inner/inner.bin", 100000);
            Write("mid/mid.bin", 250000);
            Write("tiny/tiny.bin", 2000);
            Write("note.txt", 3000);
        }

        private static void Write(string name, int size)
        {
            string path = Path.Combine(Drive, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[size]);
        }

        public static MainForm Open()
        {
            MainForm form = new MainForm();
            form.Show();
            Pump();
            return form;
        }

        /// <summary>
        /// Chooses the drive in the drive list and clicks the Start menu item or button.
        /// </summary>
        public static void Start(MainForm form, string drive, string item)
        {
            ToolStripComboBox drives = Get<ToolStripComboBox>(form, "toolStripComboBoxDrives");
            drives.SelectedIndex = FindDrive(drives, drive);
            Click(form, item);
        }

        /// <summary>
        /// Starts a scan of the drive and waits for it to end.
        /// </summary>
        public static void Analyze(MainForm form, string drive)
        {
            Start(form, drive, "toolStripButtonStart");
            ToolStripButton start = Get<ToolStripButton>(form, "toolStripButtonStart");
            WaitFor(delegate { return start.Enabled; });
        }

        public static int FindDrive(ToolStripComboBox drives, string drive)
        {
            for (int i = 0; i < drives.Items.Count; i++)
                if (((string)drives.Items[i]).StartsWith(drive + " - "))
                    return i;
            Assert.Fail(drive + " is not in the drive list");
            return -1;
        }

        public static TreeView Tree(MainForm form)
        {
            return (TreeView)form.LeftView.Controls[0];
        }

        public static TreeNode Node(MainForm form, string name)
        {
            foreach (TreeNode node in Tree(form).Nodes[0].Nodes)
                if (((FolderObject)node.Tag).Name == name)
                    return node;
            return null;
        }

        /// <summary>
        /// The items of the shown view's list, each as its name and share.
        /// </summary>
        public static string[] Percentages(MainForm form)
        {
            IList list = (IList)form.View.GetType().GetProperty("DiskObjectPercentages",
                BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form.View, null);
            string[] texts = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
                texts[i] = list[i].ToString();
            return texts;
        }

        /// <summary>
        /// Presses the button that 'find' picks in an open window, once one is shown; so a test
        /// answers a modal box instead of waiting on it.
        /// </summary>
        public static void PressWhenShown(Func<Form, Button> find)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    Button button = find(open);
                    if (button != null)
                    {
                        timer.Dispose();
                        button.PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
        }

        public static void Click(MainForm form, string item)
        {
            Get<ToolStripItem>(form, item).PerformClick();
            Pump();
        }

        public static T Get<T>(object owner, string field)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (info != null)
                    return (T)info.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        /// <summary>
        /// Calls a method that is not public, as the program's own handlers do.
        /// </summary>
        public static object Call(object owner, string method, params object[] args)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (info != null)
                    return info.Invoke(owner, args);
            }
            throw new MissingMethodException(owner.GetType().Name, method);
        }

        /// <summary>
        /// Runs the message loop for a moment, so that Invoke and BeginInvoke calls from the scan
        /// thread are carried out.
        /// </summary>
        public static void Pump()
        {
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public static void WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > 120)
                    Assert.Fail("timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Pump();
        }
    }
}
