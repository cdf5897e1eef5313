/*
 * Builds a fixed-size About dialog that cannot be maximized or resized, showing the product title
 * and the current display version.
 */
namespace DaqCentral
{
    using System.Windows.Forms;
    using DaqCentral.Utilities;

    internal class AboutBox
        : Form
    {
        internal AboutBox()
            : base()
        {
            Text = "About";
            Size = new System.Drawing.Size(200, 100);
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;

            Label titleLabel = AutoControls.CreateLabel("Northwind DAQ Central");
            string versionString = "Version: " + GlobalSettings.DisplayVersion;
            Label versionLabel = AutoControls.CreateLabel(versionString);
            // The top-down flow places the title above the version line.
            Panel infoPanel = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);
            infoPanel.Controls.AddRange(new Control[] {titleLabel, versionLabel});
            Controls.Add(infoPanel);
        }
    }
}
