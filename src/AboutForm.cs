/*
 * Builds a fixed dialog showing the name and assembly version; its OK button, as both accept and
 * cancel button, closes it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DiskSlicer
{
	/// <summary>
	/// The About box shown by Help > About: the program's name and version, and OK to close it.
	/// </summary>
	internal class AboutForm : Form
	{
		private Label labelName;
		private Button buttonOk;
		
		public AboutForm()
		{
			InitializeComponent();
		}
		
		private void InitializeComponent()
		{
			labelName = new Label();
			buttonOk = new Button();
			SuspendLayout();
			// 
			// labelName
			// 
			labelName.Location = new Point(12, 12);
			labelName.Name = "labelName";
			labelName.Size = new Size(236, 40);
			labelName.Text = "DiskSlicer " + typeof(AboutForm).Assembly.GetName().Version;
			labelName.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// buttonOk
			// 
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Location = new Point(92, 60);
			buttonOk.Name = "buttonOk";
			buttonOk.Size = new Size(75, 23);
			buttonOk.Text = "OK";
			// 
			// AboutForm
			// 
			AcceptButton = buttonOk;
			CancelButton = buttonOk;
			ClientSize = new Size(260, 95);
			Controls.Add(labelName);
			Controls.Add(buttonOk);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AboutForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "About DiskSlicer";
			ResumeLayout(false);
		}
	}
}
