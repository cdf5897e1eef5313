using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DaqCentral.Utilities;
using NationalInstruments.UI.WindowsForms;
using NationalInstruments.UI;

namespace DaqCentral.Devices.Daq2401.Configuration {
    /// <summary>
    /// A dialog to facilitate importing settings from one device to another. Brings up an open file dialog
    /// to specify a saved settings xml, then lets the user pick the device to copy from.
    /// </summary>
    internal class ImportDialog {
        private const string _Instructions = "Use this screen to copy settings from one device to" +
                                     " another. Settings can be copied from any previously saved settings file.";

        private Form _uxForm;

        private ListBox _uxDeviceList;

        internal ImportDialog() {
            //initialize a form
            _uxForm = new Form();
            // Starts at 1x1 and lets AutoSize grow the form to fit its content.
            _uxForm.Size = new Size(1, 1);
            _uxForm.AutoSize = true;
            _uxForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            _uxForm.Text = "Import Settings";

            //label, button, and dialog to let the user choose a file to load
            Label uxInstructionsLabel = new Label();
            uxInstructionsLabel.Text = _Instructions;
            uxInstructionsLabel.AutoSize = true;
            uxInstructionsLabel.MaximumSize = new Size(300, 500);
            uxInstructionsLabel.MinimumSize = new Size(300, 45); // Mono sizes the wrapped label as one line
            Button uxOpenButton = AutoControls.CreateButton("Open File");
            Panel uxOpenPanel = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
            uxOpenPanel.Controls.AddRange(new Control[] { AutoControls.CreateLabel("1.)"), uxOpenButton });

            //list of devices to copy from, subject to the use of file settings
            _uxDeviceList = new ListBox();

            Button uxOkButton = AutoControls.CreateButton("OK");
            Button uxCancelButton = AutoControls.CreateButton("Cancel");

            uxOpenButton.Click += (sender, e) => {
                OpenFileDialog uxOpenDialog = new SettingsFileDialog<OpenFileDialog>().Dialog;
                // Cancelling the file dialog leaves the current list untouched.
                if (uxOpenDialog.ShowDialog() == DialogResult.OK) {
                    SettingsReader settings = new SettingsReader();
                    // Only Daq2401Device entries are kept. Other device types in the file are
                    // dropped without notice.
                    List<IDevice> deviceList = settings.ReadDeviceListFromFile(uxOpenDialog.FileName);
                    List<Daq2401Device> newDeviceList = new List<Daq2401Device>();
                    foreach (IDevice d in deviceList) {
                        Daq2401Device newDevice = d as Daq2401Device;
                        if (newDevice != null) {
                            newDeviceList.Add(newDevice);
                        }
                    }
                    // Opening another file replaces the list rather than appending to it.
                    _uxDeviceList.Items.Clear();
                    _uxDeviceList.Items.AddRange(newDeviceList.ToArray());
                    // Preselects the first device so OK works without a click. An empty list
                    // leaves nothing selected.
                    if(_uxDeviceList.Items.Count>0){
                        _uxDeviceList.SelectedIndex = 0;
                    }
                }
            };

            uxOkButton.Click += (sender, e) => {
                // Setting DialogResult on a modal form also closes it.
                _uxForm.DialogResult = DialogResult.OK;
            };

            uxCancelButton.Click += (sender, e) => {
                _uxForm.DialogResult = DialogResult.Cancel;
            };

            FlowLayoutPanel uxButtonPanel = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
            uxButtonPanel.Anchor = AnchorStyles.Right;
            uxButtonPanel.Controls.AddRange(new Control[] { uxOkButton, uxCancelButton });

            FlowLayoutPanel flow = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);
            flow.Controls.AddRange(new Control[] {uxInstructionsLabel,
                uxOpenPanel, AutoControls.CreateLabel("2.) Select device to copy from:"),
                _uxDeviceList, uxButtonPanel});
            _uxForm.Controls.Add(flow);
        }

        //-----public interface----------

        internal Form Form {
            // The caller shows this form and must dispose it.
            get { return _uxForm; }
        }

        //Between the form and the following property, you can have a form that returns DialogResult.OK
        //yet a null SelectedDevice if there's nothing in the list.
        internal Daq2401Device SelectedDevice {
            // Returns null when nothing is selected, so callers must check even after OK.
            get {
                if(_uxDeviceList.SelectedItem != null) {
                    return (Daq2401Device)_uxDeviceList.SelectedItem;
                } else {
                    return null;
                }
            }
        }
    }
}
