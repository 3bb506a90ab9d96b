/*
 * Builds a plain-text report of the current folder and shows it in a read-only, fixed-width
 * RichTextBox that fills the control. UpdateView rebuilds the whole text on each call from
 * CurrentFolder and the DiskObjectPercentages list, then keeps the box's zoom in step with Zoom;
 * CopyToClipboard copies the report text.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Globalization;

namespace DiskSlicer
{
    class ReportView: DiskSlicer
    {
        RichTextBox textBox;
		/// <summary>
		/// Lower bound for Zoom; UpdateView raises any smaller value to this before assigning it to
		/// ZoomFactor.
		/// </summary>
		private const float minZoom = 0.015873017f;
        
        public ReportView() : base(ViewType.Report)
        {
            textBox = new RichTextBox();
            base.Controls.Add(textBox);
            textBox.Dock = DockStyle.Fill;

            textBox.ReadOnly = true;
            textBox.BackColor = ColorTable.BackgroundColor;
            textBox.WordWrap = false;
            textBox.ScrollBars = RichTextBoxScrollBars.Both;
            textBox.Font = new Font("Courier New", 10);
        }

        public override void UpdateView()
        {
            base.UpdateView();
            // With no current folder the box keeps its previous text.
            if (CurrentFolder == null)
            {
                return;
            }

            // Must run before the row loop, which reads the DiskObjectPercentages list it fills.
            RecalculatePercentages(false);

            string header = Utils.NameAndSizeToString(CurrentFolder.Name, CurrentFolder.TotalSize);

            StringBuilder sb = new StringBuilder();
            sb.Append(header);

            sb.Append("\r\n\r\n");
            
            string txt = string.Format(CultureInfo.CurrentCulture, "Total Objects: {0:N0}\r\n", CurrentFolder.TotalSubObjectCount);
            sb.Append(txt);

            txt = string.Format(CultureInfo.CurrentCulture, "Total Size: {0:N0} bytes ({1})\r\n", CurrentFolder.TotalSize, Utils.SizeToString(CurrentFolder.TotalSize));
            sb.Append(txt);

            sb.Append("\r\n");

            string colHeaders = "Name                              Size      Total Size        Subobjects    %\r\n";
            string colHeaderLines = "-----------------------------------------------------------------------------\r\n";
            sb.Append(colHeaders + colHeaderLines);

            for (int i = 0; i < DiskObjectPercentages.Count; i++)
            {
                DiskObjectPercentage item = DiskObjectPercentages[i];

                string name = item.DiskObject.Name;
                // Names are cut to fit the 26-wide column: a 30-character name becomes its first
                // 23 characters plus "...", exactly 26.
                if (name.Length > 26)
                {
                    name = name.Substring(0, 23) + "...";
                }
                // Percentage is a fraction scaled by 100, so 0.25 prints as " 25%"; files have no
                // subobject count and show "---".
                txt = string.Format(CultureInfo.CurrentCulture, "{0,-26}       {1,8}     {2,8}         {3,8}  {4,3:N0}%\r\n", 
                    name,
                    Utils.SizeToString(item.DiskObject.Size),
                    Utils.SizeToString(item.DiskObject.TotalSize),
                    item.DiskObject is FolderObject ?
                            ((FolderObject)item.DiskObject).TotalSubObjectCount.ToString("N0", CultureInfo.CurrentCulture) :
                            "---",
                    100d * item.Percentage);
                sb.Append(txt);
            }


            textBox.Text = sb.ToString();

            // ZoomFactor is only reassigned when it differs from Zoom.
            if (textBox.ZoomFactor != Zoom)
            {
                if (Zoom < minZoom)
                {
                    Zoom = minZoom;
                }
                textBox.ZoomFactor = Zoom;
            }
        }




        public override void CopyToClipboard()
        {
            textBox.SelectAll();
            textBox.Copy();
            // Clears the select-all selection once the text is on the clipboard.
            textBox.Select(0, 0);
        }
    }
}
