/*
 * Shows the latest reading of each selected channel of one device in a read-only grid with device,
 * channel, value and units columns. The constructor builds the grid inside a panel and fills it
 * from the first device that has selected channels. The options button lets the user pick another
 * device, which rebuilds the rows. Each row is a nested TableRow bound to one channel, and an
 * update pass asks every row to refresh its own value cell.
 */
namespace DaqCentral.DataDisplay.DiscreteData
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    internal class TableView : MultipleDeviceView, IDataDisplayView
    {
        private const string _Title = "Table";
        private const string _OptionsTitle = "Table Options";

        private List<IDevice> _deviceList;

        private Panel _uxPanel;
        private DataGridView _uxGrid;

        internal TableView(List<IDevice> deviceList)
            : base(_Title, _OptionsTitle, deviceList)
        {
            _deviceList = deviceList;
            // A fixed border and no maximize button keep the user from resizing the window away
            // from the size the grid produces.
            this.Form.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Form.MaximizeBox = false;

            //Create the grid and add columns.
            _uxGrid = new DataGridView();
            _uxGrid.BorderStyle = BorderStyle.None;
            _uxGrid.AutoSize = true;
            // With no blank new-row entry, the grid holds only rows added by SetDevice, which the
            // update loop casts to TableRow.
            _uxGrid.AllowUserToAddRows = false;
            _uxGrid.MultiSelect = false;
            _uxGrid.RowHeadersVisible = false;
            _uxGrid.Dock = DockStyle.Fill;
            _uxGrid.Columns.Add(CreateReadOnlyColumn("Device"));
            _uxGrid.Columns.Add(CreateReadOnlyColumn("Channel"));
            _uxGrid.Columns.Add(CreateReadOnlyColumn("Value"));
            _uxGrid.Columns.Add(CreateReadOnlyColumn("Units"));

            _uxPanel = new Panel();
            _uxPanel.AutoSize = true;
            _uxPanel.Dock = DockStyle.Fill;
            _uxPanel.MinimumSize = new Size(405, 200); // Mono does not size the panel to its docked grid

            // Set the device to the first device with selected channels.
            foreach (IDevice device in deviceList)
            {
                // If no device has selected channels, SetDevice is never called and the table
                // starts with no rows.
                if (device.SelectedChannels.Count > 0)
                {
                    SetDevice(device);
                    break;
                }
            }

            _uxPanel.Controls.Add(_uxGrid);
            SetMainPanel(_uxPanel);
        }

        Form IDataDisplayView.Form
        {
            get
            {
                return this.Form;
            }
        }

        // Helper that creates template for DataGridView.
        private DataGridViewColumn CreateReadOnlyColumn(string columnName)
        {
            DataGridViewColumn column = new DataGridViewTextBoxColumn();
            column.Name = columnName;
            column.ReadOnly = true;
            return column;
        }

        // Helper that adds a device to the table.
        private void SetDevice(IDevice device)
        {
            // Clearing first makes a device switch replace the rows instead of adding to them.
            _uxGrid.Rows.Clear();
            foreach (IChannel channel in device.SelectedChannels)
            {
                DataGridViewRow newRow = new TableRow(_uxGrid, channel);
                _uxGrid.Rows.Add(newRow);
            }
        }

        void IDataDisplayView.UpdateData()
        {
            foreach (TableRow row in _uxGrid.Rows)
            {
                row.UpdateData();
            }
        }

        protected override void uxOptionsButton_Click(object sender, EventArgs e)
        {
            // The icon is loaded from the embedded resource on every click and disposed along with
            // the options form once the dialog closes.
            Icon icon = new Icon(Assembly.GetExecutingAssembly()
                .GetManifestResourceStream(DataViewWithOptions._iconResourcePath));
            TableViewOptions tableOptions = new TableViewOptions(_OptionsTitle, icon, _deviceList);

            // The table is rebuilt only when the user confirms and a device was actually chosen;
            // cancelling leaves the current rows in place.
            if (tableOptions.Form.ShowDialog(this.Form) == DialogResult.OK
                && tableOptions.SelectedDevice != null)
            {
                this.SetDevice(tableOptions.SelectedDevice);
            }
            tableOptions.Form.Dispose();
            icon.Dispose();
        }

        private class TableRow : DataGridViewRow
        {
            private IChannel _channel;
            internal TableRow(DataGridView template, IChannel channel)
            {
                _channel = channel;
                // CreateCells uses the grid as a template, so the row gets one cell per column;
                // the Value cell stays empty until the first successful update.
                this.CreateCells(template, new Object[] { channel.ParentDevice.ToString(), 
                                                            channel.ToString(),
                                                            "",
                                                            channel.UnitsLabel });
            }

            internal IChannel Channel { get { return _channel; } }

            internal void UpdateData()
            {
                double latestValue = double.NaN;
                // When no latest value is available the cell keeps its previous text, so the last
                // reading stays on screen.
                if (_channel.LatestValue(out latestValue))
                {
                    RangeStatus status = _channel.RangeStatus;
                    string valueString = "";
                    // An in-range reading is shown as a formatted number; any other range status
                    // shows that status's message instead.
                    if (status == RangeStatus.Ok)
                    {
                        valueString = _channel.FormatToDefault(latestValue);
                    }
                    else
                    {
                        valueString = status.Message;
                    }
                    // Index 2 is the Value column, the third column added in the constructor.
                    Cells[2].Value = valueString;
                }
            }
        }
    }
}
