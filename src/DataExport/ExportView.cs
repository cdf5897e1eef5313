/*
 * Dialog that collects an export request (input data file, output file, delimiter and time style),
 * hands it to the controller, and then reports progress and the outcome. Clicking Export disables
 * the button and calls ExportRequest. The controller side then reports back through SetProgress
 * and ExportDone. These calls may arrive from another thread, so each re-posts itself to the UI
 * thread with BeginInvoke. ExportDone re-enables the button, so this form can have only one
 * request pending at a time.
 */
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Drawing;
using DaqCentral.Utilities;
using DaqCentral.DataFile;
using DaqCentral.DataExport;

namespace DaqCentral.DataExport
{
    class ExportView : Form, IExportView
    {
        /// <summary>
        /// Resets the bar and status text before a new export; it touches controls directly, so it
        /// expects to be called on the UI thread.
        /// </summary>
        void IExportView.ExportStarting()
        {
            uxProgress.Value = 0;
            _uxStatusLabel.Text = "Exporting";
        }

        public void SetProgress(int progressPercentage)
        {
            // Calls from a worker thread are queued onto the UI thread and re-enter this method
            // there; BeginInvoke does not wait for the update to happen.
            if (uxProgress.InvokeRequired)
            {
                uxProgress.BeginInvoke((MethodInvoker)delegate { this.SetProgress(progressPercentage); });
            }
            else
            {
                // Values outside 0 to 100 are dropped, because ProgressBar.Value would throw
                // ArgumentOutOfRangeException for them; for example, 105 leaves the bar where it
                // was.
                if (progressPercentage >= 0 && progressPercentage <= 100)
                {
                    uxProgress.Value = progressPercentage;
                }
            }
        }

        private ExportController _controller;
        private TextBox uxInputBox;
        private TextBox uxOutputBox;
        private ProgressBar uxProgress;
        private Button uxExportButton;
        private ComboBox uxDelimiterBox;
        private Label _uxStatusLabel;
        private ComboBox _uxTimeBox;

        internal ExportView(ExportController controller,
            string inputPath, string outputPath,
            Delimiter delimiter, TimeStyle timeStyle)
        {
            _controller = controller;

            Size = new Size(600, 210);
            AutoSize = true;
            Text = "Export Data File";
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;

            uxInputBox = new TextBox();
            Button uxBrowseInput = AutoControls.CreateButton("Browse");

            uxOutputBox = new TextBox();
            Button uxBrowseOutput = AutoControls.CreateButton("Browse");

            uxInputBox.Width = uxOutputBox.Width = 400;

            uxDelimiterBox = new ComboBox();
            uxDelimiterBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are the Delimiter objects themselves, shown through their ToString display
            // text, so SelectedItem can be cast back to Delimiter on export.
            uxDelimiterBox.Items.AddRange(Delimiter.All().ToArray());
            uxDelimiterBox.Width = 100;

            _uxTimeBox = new ComboBox();
            _uxTimeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _uxTimeBox.Items.AddRange(TimeStyle.All());
            _uxTimeBox.Width = 100;

            uxProgress = new ProgressBar();
            uxProgress.Minimum = 0;
            uxProgress.Maximum = 100;
            uxProgress.Value = 0;

            uxExportButton = AutoControls.CreateButton("Export");

            _uxStatusLabel = new Label();
            _uxStatusLabel.AutoSize = true;

            // Preload starting values.
            uxInputBox.Text = inputPath;
            uxOutputBox.Text = outputPath;
            // Selecting by object works because Delimiter instances are shared statics, so the
            // passed delimiter is the same reference held in the list.
            uxDelimiterBox.SelectedItem = delimiter;
            _uxTimeBox.SelectedItem= timeStyle;

            FlowLayoutPanel inputFlow = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
            inputFlow.Controls.AddRange(new Control[] { uxInputBox, uxBrowseInput });

            FlowLayoutPanel outputFlow = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
            outputFlow.Controls.AddRange(new Control[] { uxOutputBox, uxBrowseOutput });

            FlowLayoutPanel exportFlow = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
            exportFlow.Anchor = AnchorStyles.Right;
            exportFlow.Controls.AddRange(new Control[] { uxProgress, uxExportButton });

            string[] labels = new string[] { "Data file:", "Output (.csv) file:", "Delimiter:", "Time style:" };
            Control[] controls = new Control[] { inputFlow, outputFlow, uxDelimiterBox, _uxTimeBox };

            Panel panel = AutoControls.CreateLabelControlTable(labels, controls);

            FlowLayoutPanel mainFlow = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);
            mainFlow.Controls.AddRange(new Control[] { panel, exportFlow, _uxStatusLabel });
            _uxStatusLabel.Anchor = AnchorStyles.Right;

            this.Controls.Add(mainFlow);

            uxBrowseInput.Click           += new EventHandler(uxBrowseInput_Click);
            uxBrowseOutput.Click          += new EventHandler(uxBrowseOutput_Click);
            uxExportButton.Click            += new EventHandler(uxExportButton_Click);
        }

        void uxBrowseInput_Click(object sender, EventArgs e)
        {
            // Only a confirmed choice replaces the path; cancelling keeps whatever was typed or
            // preloaded.
            OpenFileDialog dialog = new BinaryFileDialog<OpenFileDialog>().Dialog;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                uxInputBox.Text = dialog.FileName;
            }
        }

        void uxBrowseOutput_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new DelimitedFileDialog<SaveFileDialog>( "").Dialog;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                uxOutputBox.Text = dialog.FileName;
            }
        }


        void uxExportButton_Click(object sender, EventArgs e)
        {
            // The button stays disabled until ExportDone runs, which keeps a second request from
            // starting while one is in progress.
            uxExportButton.Enabled = false;

            string inputPath = uxInputBox.Text;
            string outputPath = uxOutputBox.Text;
            Delimiter delimiter = (Delimiter)uxDelimiterBox.SelectedItem;
            TimeStyle timeStyle = (TimeStyle)_uxTimeBox.SelectedItem;

            _controller.ExportRequest(inputPath, outputPath, delimiter, timeStyle);
        }

        public void ExportDone(MyError error)
        {
            // Same thread hop as SetProgress: the call is re-posted to the UI thread and the
            // method runs again there.
            if (uxExportButton.InvokeRequired)
            {
                uxExportButton.BeginInvoke(
                    (MethodInvoker)delegate { this.ExportDone(error); });
            }
            else
            {

                uxExportButton.Enabled = true;
                // The bar is filled to 100 on both success and error.
                uxProgress.Value = 100;

                // IsError compares by reference with MyError.NoError, so only that exact instance
                // counts as success.
                if (error.IsError)
                {
                    _uxStatusLabel.Text = "Export Error";
                    MessageBox.Show(error.Message, error.Name);
                }
                else
                {
                    _uxStatusLabel.Text = "Export complete";
                }
            }
        }
    }
}
