/*
 * Edits a Daq2401Device's data-saving settings: whether to save, file format, delimiter, time
 * style, file path and save behavior. The constructor builds a label/control table, fills it from
 * the device and wires handlers. These handlers enable the table from the checkbox, hide the
 * delimiter options for non-delimited formats and keep the file extension in step with the format.
 * Control values reach the bound device only when Save is called; ImportSettings reloads the
 * controls from another device without changing either device.
 */
namespace DaqCentral.Devices.Daq2401.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using DaqCentral.DataFile;
    using DaqCentral.Utilities;

    internal class AcqPanel : Panel
    {
        private Daq2401Device _device;

        private CheckBox _uxDataCheck;
        private TextBox _uxFileBox;
        private ComboBox _uxFileTypeBox;
        private ComboBox _uxSaveBehaviorCombo;
        private ComboBox _uxDelimiterBox;
        private ComboBox _uxTimeBox;
        private TableLayoutPanel _uxFilePanel;

        private List<Control> _delimiterControls;

        internal AcqPanel(Daq2401Device device)
        {
            _device = device;
            this.AutoSize = true;

            _uxDataCheck = AutoControls.CreateCheckbox("Save data to file?");

            _uxFileTypeBox = new ComboBox();
            _uxFileTypeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _uxFileTypeBox.Width = 100;
            _uxFileTypeBox.Items.AddRange(DataFileFormat.All());

            _uxDelimiterBox = new ComboBox();
            _uxDelimiterBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _uxDelimiterBox.Width = 100;
            _uxDelimiterBox.Items.AddRange(Delimiter.All().ToArray());

            _uxTimeBox = new ComboBox();
            _uxTimeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _uxTimeBox.Width = 100;
            _uxTimeBox.Items.AddRange(TimeStyle.All());

            _uxFileBox = new TextBox();
            _uxFileBox.Width = 400;
            Button browseButton = AutoControls.CreateButton("Browse");

            _uxSaveBehaviorCombo = new ComboBox();
            _uxSaveBehaviorCombo.Width = 200;
            _uxSaveBehaviorCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _uxSaveBehaviorCombo.Items.AddRange(SaveBehaviorInfo.Strings);

            string[] labelList = new string[] { "File type:", "Delimiter:", "Time Style:", "File:", "Save Behavior:" };
            Control[] controlList = new Control[] { _uxFileTypeBox, _uxDelimiterBox, _uxTimeBox, _uxFileBox, _uxSaveBehaviorCombo };
            // Every row gets a third column; only the File row has a real Browse button, and the
            // others get an empty label as filler.
            Control[] helpList = new Control[] { AutoControls.CreateLabel(""), AutoControls.CreateLabel(""), AutoControls.CreateLabel(""), browseButton, AutoControls.CreateLabel("") };
            _uxFilePanel = AutoControls.CreateLabelControlTable(labelList, controlList, helpList);

            // Create a list of the delimiter row controls so we can easily turn them on and off.
            _delimiterControls = new List<Control>();
            // Given the list order above, rows 1 and 2 are the Delimiter and Time Style rows, and
            // columns 0 to 2 hold each row's label, combo box and filler.
            for (int row = 1; row <= 2; row++)
            {
                for (int col = 0; col <= 2; col++)
                {
                    _delimiterControls.Add(_uxFilePanel.GetControlFromPosition(col, row));
                }
            }

            // This must run after _delimiterControls is filled, because it ends by toggling those
            // controls' visibility.
            InitDisplayHelper(_device);

            _uxDataCheck.CheckedChanged += (sender, e) => { _uxFilePanel.Enabled = _uxDataCheck.Checked; };

            // SelectionChangeCommitted fires only for user choices, not for the SelectedItem
            // assignment in InitDisplayHelper, so loading settings never rewrites the path.
            _uxFileTypeBox.SelectionChangeCommitted += (sender, e) => 
            { 
                // Layout is suspended so the visibility changes and the path update cause only one
                // relayout.
                _uxFilePanel.SuspendLayout();
                SetDelimiterVisibility();
                string path = _uxFileBox.Text;
                DataFileFormat format = (DataFileFormat)_uxFileTypeBox.SelectedItem;
                try
                {
                    // Replaces or adds the extension, e.g. C:\logs\run.txt keeps C:\logs\run and
                    // takes the new format's extension. A path with invalid characters throws
                    // ArgumentException, which is caught, and the text stays as typed.
                    path = Path.ChangeExtension(path, format.Extension);
                    _uxFileBox.Text = path;
                }
                catch (ArgumentException) { }
                _uxFilePanel.ResumeLayout();
            };

            browseButton.Click += (sender, e) =>
            {
                SaveFileDialog saveDialog;
                DataFileFormat dataFormat = (DataFileFormat)_uxFileTypeBox.SelectedItem;
                // The dialog type follows the selected format; a format other than Delimited or
                // Binary throws instead of opening a dialog.
                if (dataFormat == DataFileFormat.Delimited)
                {
                    saveDialog = (new DelimitedFileDialog<SaveFileDialog>(_uxFileBox.Text, "Delimited files")).Dialog;
                }
                else if (dataFormat == DataFileFormat.Binary)
                {
                    saveDialog = (new BinaryFileDialog<SaveFileDialog>(_uxFileBox.Text)).Dialog;
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Unrecognized DataFileFormat {0}",
                        dataFormat.ToString()));
                }
                // The path box changes only on OK, and the dialog is disposed after either answer.
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    _uxFileBox.Text = saveDialog.FileName;
                } 
                saveDialog.Dispose();
            };

            FlowLayoutPanel acqPanel = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);
            acqPanel.Controls.AddRange(new Control[] {_uxDataCheck, _uxFilePanel});
            this.Controls.Add(acqPanel);
        }

        internal void ImportSettings(Daq2401Device fromDevice)
        {
            InitDisplayHelper(fromDevice);
        }

        private void InitDisplayHelper(Daq2401Device device)
        {
            // Both are set directly because CheckedChanged does not fire when the checkbox already
            // holds the device's value, which would leave the panel's enabled state out of step.
            _uxDataCheck.Checked = _uxFilePanel.Enabled = device.DataSaveEnabled;
            _uxFileTypeBox.SelectedItem = device.DataFileFormat;
            _uxFileBox.Text = device.DataSaveFile;
            // The behavior combo holds display strings, so it is matched by text through
            // SaveBehaviorInfo rather than by item.
            _uxSaveBehaviorCombo.Text = SaveBehaviorInfo.LookupText(device.DataSaveBehavior);
            _uxDelimiterBox.SelectedItem =  device.DataDelimiter;
            _uxTimeBox.SelectedItem = device.DataTimeStyle;
            this.SetDelimiterVisibility();
        }

        internal void Save()
        {
            // Writes to the device the panel was created for, even when ImportSettings loaded the
            // values from another device.
            _device.DataSaveEnabled = _uxDataCheck.Checked;
            _device.DataSaveFile = _uxFileBox.Text;
            _device.DataFileFormat = (DataFileFormat)_uxFileTypeBox.SelectedItem;
            _device.DataSaveBehavior = SaveBehaviorInfo.LookupBehavior(_uxSaveBehaviorCombo.Text);
            _device.DataDelimiter = (Delimiter)_uxDelimiterBox.SelectedItem;
            _device.DataTimeStyle = (TimeStyle)_uxTimeBox.SelectedItem;
        }

        private void SetDelimiterVisibility()
        {
            // SelectedItem is typed as object, so this is a reference comparison that matches only
            // the DataFileFormat.Delimited instance itself.
            bool areVisible = (_uxFileTypeBox.SelectedItem == DataFileFormat.Delimited);
            foreach (Control control in _delimiterControls)
            {
                control.Visible = areVisible;
            }
        }
    }
}
