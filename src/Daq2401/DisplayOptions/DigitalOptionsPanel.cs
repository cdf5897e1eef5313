using DaqCentral.Utilities;
using Omega.Daq;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DaqCentral.DataDisplay.DiscreteData
{
    class DigitalOptionsPanel :	DiscreteOptionsPanel
    {
        protected NumericUpDown _digitalPlacesBox;
        private TableLayoutPanel _optionsTable;

        internal DigitalOptionsPanel(List<IDevice> devices, IChannel restoreChannel, int decimalPlaces)
            : base(devices, restoreChannel)
        {
            _digitalPlacesBox = AutoControls.CreateNumericUpDown(decimalPlaces, 0, 0, 12, 60);

            _optionsTable = AutoControls.CreateTableLayoutPanel(1, 1, TableLayoutPanelGrowStyle.AddRows);

            string[] labels;
            Control[] controls;

            if (_specifyDevice)
            {
                labels = new string[] { "Decimal places" };
                controls = new Control[] { _digitalPlacesBox };
            }
            else
            {
                labels = new string[] { "Device", "Decimal places" };
                controls = new Control[] { _deviceBox, _digitalPlacesBox };
            }

            _optionsTable = AutoControls.CreateLabelControlTable(labels, controls);

            Controls.Add(_optionsTable);
        }

        public int DecimalPlaces { get { return (int)_digitalPlacesBox.Value; } }
    }
}
