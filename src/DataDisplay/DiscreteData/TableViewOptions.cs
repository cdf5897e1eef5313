/*
 * Builds a small form that lets the user pick one device from a list, with OK and Cancel buttons.
 * The form's DialogResult starts as Cancel and the buttons set it to OK or Cancel. A caller that
 * shows the form and then reads DialogResult and SelectedDevice therefore sees Cancel unless OK
 * was clicked.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DaqCentral.Utilities;

namespace DaqCentral.DataDisplay.DiscreteData
{
    class TableViewOptions
    {
        private Form _uxForm;
        private ComboBox _uxDeviceBox;

        internal TableViewOptions(string title, Icon icon, List<IDevice> deviceList)
        {
            _uxForm = new Form();
            _uxForm.AutoSize = true;
            _uxForm.DialogResult = DialogResult.Cancel;
            _uxForm.StartPosition = FormStartPosition.CenterParent;
            _uxForm.Text = title;
            _uxForm.Icon = icon;

            _uxDeviceBox = new ComboBox();
            _uxDeviceBox.DropDownStyle = ComboBoxStyle.DropDownList;

            Panel deviceSelectionPanel = AutoControls.CreateLabelControlTable(new string[] { "Device:" },
                                                                              new Control[] { _uxDeviceBox });

            Button okButton = AutoControls.CreateButton("OK");
            Button cancelButton = AutoControls.CreateButton("Cancel");

            Panel buttonPanel = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
            buttonPanel.Controls.AddRange(new Control[] { okButton, cancelButton });

            Panel contextPanel = AutoControls.CreateTableLayoutPanel(1, 2,
                TableLayoutPanelGrowStyle.FixedSize);

            // The first device is preselected when the list is non-empty; with an empty list
            // nothing is selected.
            _uxDeviceBox.Items.AddRange(deviceList.ToArray());
            if (_uxDeviceBox.Items.Count > 0)
            {
                _uxDeviceBox.SelectedIndex = 0;
            }

            // On a form shown with ShowDialog, setting DialogResult closes it, so the buttons need
            // no explicit Close.
            okButton.Click += (sender, e) =>
            {
                _uxForm.DialogResult = DialogResult.OK;
            };

            cancelButton.Click += (sender, e) =>
            {
                _uxForm.DialogResult = DialogResult.Cancel;
            };

            contextPanel.Controls.AddRange(new Control[] { deviceSelectionPanel, buttonPanel });
            _uxForm.Controls.Add(contextPanel);
        }

        internal Form Form
        {
            get { return _uxForm; }
        }

        internal IDevice SelectedDevice
        {
            get
            {
                // Returns null when nothing is selected.
                return _uxDeviceBox.SelectedItem as IDevice;
            }
        }
    }
}
