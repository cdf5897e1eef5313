/*
 * Builds the settings view for one Daq2401Device: a channel grid, a scan entry box, thermocouple
 * units, auto calibration and an optional nickname field. The scan box shows either a rate in Hz
 * or its reciprocal, a period in seconds. A nested strategy object holds each mode's bounds,
 * labels and conversions, and a mode switch converts the current value through the old style
 * before showing it in the new one. The box limits follow the device's maximum scan rate, which is
 * refreshed whenever the settings grid reports a new maximum. Save writes every field back to the
 * device given at construction, while Lock and Unlock toggle editing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DaqCentral.Utilities;
using Omega.Daq;

namespace DaqCentral.Devices.Daq2401.Configuration
{
    class ChannelSettingsPanel : Panel
    {
        /// <summary>
        /// Raised by Save with the nickname box text; the empty default handler lets Save raise it
        /// without a null check.
        /// </summary>
        internal event VoidHandler<String> DeviceNicknameChanged = (String s) => { }; // Do nothing by default

        /// <summary>
        /// Digits shown in the scan box and in the helper text.
        /// </summary>
        private const int _DecimalPlaces = 4;
        /// <summary>
        /// Longest scan period in seconds; it sets both the smallest rate (1/3600 Hz) and the
        /// largest time (3600 sec).
        /// </summary>
        private const decimal _MaxLength = 3600;
        /// <summary>
        /// Expands to "{0:F4}", so the helper text shows four fixed decimals, e.g. 0.5 as "0.5000".
        /// </summary>
        private static readonly String _format = "{0:F" + _DecimalPlaces.ToString() + "}";

        // Provides appropriate values for scanRate 
        private abstract class ScanStyle
        {
            /// <summary>
            /// Shared single instances; the panel compares _scanStyle against them by reference.
            /// </summary>
            internal static ScanStyle Rate = new RateStyle();
            internal static ScanStyle Time = new TimeStyle();

            internal abstract String RadioText { get; }

            internal abstract String UnitText { get; }

            internal abstract decimal CalcBoxMin(double maxRate);

            internal abstract decimal CalcBoxMax(double maxRate);

            internal abstract String CalcHelperText(double maxRate);

            internal abstract decimal CalcScanDisplay(double rate);

            internal abstract double CalcScanRate(decimal display);

            private class RateStyle : ScanStyle
            {
                private const String _Units = "Hz";

                internal override string RadioText
                {
                    get { return "Scan Rate\n(scan/sec)"; }
                }

                internal override String UnitText
                {
                    get { return _Units; }
                }

                internal override decimal CalcBoxMin(double maxRate)
                {
                    // The smallest rate is one scan per _MaxLength seconds, 1/3600 Hz, whatever
                    // maxRate is.
                    return 1M / _MaxLength;
                }

                internal override decimal CalcBoxMax(double maxRate)
                {
                    return (decimal)maxRate;
                }

                internal override String CalcHelperText(double maxRate)
                {
                    return "Max rate: " + String.Format(_format, maxRate) + " Hz";
                }

                internal override decimal CalcScanDisplay(double rate)
                {
                    return (decimal)rate;
                }

                internal override double CalcScanRate(decimal display)
                {
                    return (double)display;
                }
            }

            private class TimeStyle : ScanStyle
            {
                private const String _Units = "sec";

                internal override string RadioText
                {
                    get { return "Scan Time\n(sec/scan)"; }
                }

                internal override String UnitText
                {
                    get { return _Units; }
                }

                internal override decimal CalcBoxMin(double maxRate)
                {
                    // The shortest period is the reciprocal of the maximum rate; e.g. 200 Hz gives
                    // 0.005 sec.
                    return (decimal)(1.0 / maxRate);
                }

                internal override decimal CalcBoxMax(double maxRate)
                {
                    return _MaxLength;
                }

                internal override String CalcHelperText(double maxRate)
                {
                    return "Min time: " + String.Format(_format, 1.0 / maxRate) + " sec";
                }

                internal override decimal CalcScanDisplay(double rate)
                {
                    // Converts a rate to a period; e.g. 4 Hz shows as 0.25 sec.
                    return (decimal)(1.0 / rate);
                }

                internal override double CalcScanRate(decimal display)
                {
                    // The inverse of CalcScanDisplay: 0.25 sec gives back 4 Hz.
                    return (double)(1M / display);
                }
            }
        }

        private Daq2401Device _device;
        private ScanStyle _scanStyle;
        private SettingsGrid _settingsGrid;
        private NumericUpDown _uxScanVar;
        private Label _uxHelperText;
        private double _maxRate;
        private Label _uxUnitText;
        private TextBox _uxDeviceNickname;
        private Panel _uxScanFlow;
        private Panel _uxTCUnitsFlow;
        private ComboBox _uxTCUnitsBox;
        private CheckBox _uxAutoCalCheckbox;
        private RadioButton _uxRateRadio;
        private RadioButton _uxTimeRadio;

        /// <summary>
        /// Two-way map between the combo box text ("C" or "F") and ThermocoupleUnits; it is used to
        /// show the device's units and to read the selection back in Save.
        /// </summary>
        private static TwoWayDictionary<String, ThermocoupleUnits> _tcUnits;

        static ChannelSettingsPanel()
        {
            _tcUnits = new TwoWayDictionary<string, ThermocoupleUnits>();

            _tcUnits.Add("C", ThermocoupleUnits.Celsius);
            _tcUnits.Add("F", ThermocoupleUnits.Fahrenheit);
        }

        /// <summary>
        /// If hideNickname is true, the device nickname field is not shown.
        /// </summary>
        internal ChannelSettingsPanel(Daq2401Device device, Boolean hideNickname)
        {
            _device = device;
            // Starts in rate mode; InitValuesHelper then checks the matching radio button.
            _scanStyle = ScanStyle.Rate;
            _maxRate = device.CurrentMaximumScanRate;
            
            this.AutoSize = true;

            FlowLayoutPanel scanDataGridFlow = new FlowLayoutPanel();
            scanDataGridFlow.AutoSize = true;

            _uxScanVar = new NumericUpDown();
            _uxScanVar.DecimalPlaces = _DecimalPlaces;
            _uxScanVar.Width = 80;
            _uxScanVar.TextAlign = HorizontalAlignment.Right;

            _uxRateRadio = AutoControls.CreateRadioButton(ScanStyle.Rate.RadioText);
            _uxTimeRadio = AutoControls.CreateRadioButton(ScanStyle.Time.RadioText);

            FlowLayoutPanel radioFlow = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);
            radioFlow.Controls.AddRange(new Control[] { _uxRateRadio, _uxTimeRadio });

            _uxScanFlow = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
            _uxUnitText = AutoControls.CreateLabel("");
            // Placeholder only: InitValuesHelper, through NewMaximumScanRateHandler, replaces it
            // with the style's helper text.
            _uxHelperText = AutoControls.CreateLabel(_maxRate.ToString());
            _uxHelperText.TextAlign = ContentAlignment.MiddleLeft;

            _uxScanFlow.Controls.AddRange(new Control[] { radioFlow, _uxScanVar, _uxUnitText, _uxHelperText });

            Control[] examples = new Control[] { _uxScanVar, _uxUnitText, _uxHelperText };
            foreach (Control c in examples)
            {
                Padding padding = c.Margin;
                padding.Top = 20;

                c.Margin = padding;
            }

            _uxTCUnitsBox = new ComboBox();
            _uxTCUnitsBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // Items come from the map's left keys; with DropDownList the user can pick only among
            // them, so Save can map the text back through RightLookup.
            _uxTCUnitsBox.Items.AddRange(_tcUnits.LeftKeys);
            _uxTCUnitsBox.Width = 50;

            _uxTCUnitsFlow = AutoControls.CreateLabelControlTable(new string[] { "Thermocouple Units:" }, new Control[] { _uxTCUnitsBox });

            _uxAutoCalCheckbox = AutoControls.CreateCheckbox("Auto Calibration");

            _uxDeviceNickname = new TextBox();
            _uxDeviceNickname.Text = _device.Nickname;

            Panel deviceNicknamePanel = AutoControls.CreateLabelControlTable(new string[] { "Device Nickname:" }, new Control[] { _uxDeviceNickname });

            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.FlowDirection = FlowDirection.TopDown;
            flow.AutoSize = true;
            flow.WrapContents = false; // Mono wraps an auto-sized flow into columns

            // The grid asks for a units label for each input range: thermocouple ranges get the
            // units box text at the time of the call, and other ranges get "V".
            _settingsGrid = new SettingsGrid(_device, inputRange =>
                {
                    MyInputRangeInfo info = MyInputRangeInfo.Lookup(inputRange);
                    return info.IsThermocouple ? _uxTCUnitsBox.Text : "V";
                });
            _settingsGrid.DataGridView.BackgroundColor = this.BackColor;
            _settingsGrid.FillChannels(_device);
            InitValuesHelper(_device);
            // Later maximum-rate changes from the grid reset the scan box limits and helper text
            // for whichever style is current then.
            _settingsGrid.NewMaximumScanRate += new VoidHandler<double>(NewMaximumScanRateHandler);

            // Radio buttons in one container are exclusive, so checking either one fires this
            // handler on the rate radio.
            _uxRateRadio.CheckedChanged += (sender, e) =>
            {
                ScanStyle oldStyle = _scanStyle;

                if (_uxRateRadio.Checked)
                {
                    _scanStyle = ScanStyle.Rate;
                }
                else
                {
                    _scanStyle = ScanStyle.Time;
                }

                // The box value must be read in the old style's unit; e.g. 4 in rate mode is 4 Hz,
                // which then shows as 0.25 sec. Reading it with the new style would treat it as 4
                // sec.
                UpdateScanDisplay(oldStyle.CalcScanRate(_uxScanVar.Value), _maxRate);
            };

            _uxTCUnitsBox.SelectionChangeCommitted += (sender, e) =>
                {
                    // Only user-committed selections push new units into the grid; setting Text
                    // from code, as InitValuesHelper does, does not raise
                    // SelectionChangeCommitted.
                    _settingsGrid.SetThermocoupleUnits(_uxTCUnitsBox.Text);
                };

            scanDataGridFlow.Controls.Add(_settingsGrid.DataGridView);

            // Hiding leaves the box out of the layout only: Save still writes its text, which
            // starts as the device's nickname.
            if (!hideNickname)
            {
                flow.Controls.Add(deviceNicknamePanel);
            }
            flow.Controls.AddRange(new Control[] { scanDataGridFlow, _uxScanFlow, _uxAutoCalCheckbox, _uxTCUnitsFlow });

            this.Controls.Add(flow);
        }

        /// <summary>
        /// Populates options panel using values from the passed device.
        /// </summary>
        internal void ImportSettings(Daq2401Device fromDevice)
        {
            // Copies another device's values into the view only; nothing reaches _device until
            // Save.
            _settingsGrid.FillChannels(fromDevice);
            InitValuesHelper(fromDevice);
            this.Refresh();
        }

        /// <summary>
        /// Fills the scan, thermocouple and calibration fields from the passed device.
        /// </summary>
        internal void InitValuesHelper(Daq2401Device device)
        {
            // Shows the device's rate in the current mode, with limits taken from that device's
            // maximum rate.
            UpdateScanDisplay(device.ScanRate, device.CurrentMaximumScanRate);

            // Brings the radios in line with the current style; _scanStyle itself is not changed
            // here, so an import keeps the user's chosen mode.
            if (ReferenceEquals(_scanStyle, ScanStyle.Rate))
            {
                _uxRateRadio.Checked = true;
            }
            else
            {
                _uxTimeRadio.Checked = true;
            }

            _uxTCUnitsBox.Text = _tcUnits.LeftLookup(device.ThermocoupleUnits);
            _uxAutoCalCheckbox.Checked = device.AutoCalEnabled;
        }

        /// <summary>
        /// Makes all fields non-editable.
        /// </summary>
        internal void Lock()
        {
            _uxDeviceNickname.Enabled = false;
            _settingsGrid.Lock();
            // Disabling this flow panel also disables the radios, scan box and labels inside it.
            _uxScanFlow.Enabled = false;
            _uxTCUnitsFlow.Enabled = false;
            _uxAutoCalCheckbox.Enabled = false;
        }

        /// <summary>
        /// Save settings in the view to some destination set in constructor.
        /// </summary>
        internal void Save()
        {
            // The grid is saved first. The scan value is then converted back to a rate through the
            // current style, e.g. 0.25 sec saves as 4 Hz.
            _settingsGrid.Save();
            _device.Nickname = _uxDeviceNickname.Text;
            // Listeners are notified on every save, even when the nickname is unchanged.
            DeviceNicknameChanged(_uxDeviceNickname.Text);
            _device.ThermocoupleUnits = _tcUnits.RightLookup(_uxTCUnitsBox.Text);
            _device.ScanRate = _scanStyle.CalcScanRate(_uxScanVar.Value); 
            _device.AutoCalEnabled = _uxAutoCalCheckbox.Checked;
        }

        /// <summary>
        /// Allow settings to be changed.
        /// </summary>
        internal void Unlock()
        {
            // Off the UI thread, this method queues itself with BeginInvoke and returns before the
            // controls are enabled.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new VoidHandler(Unlock));
            }
            else
            {
                _uxDeviceNickname.Enabled = true;
                _settingsGrid.Unlock();
                _uxScanFlow.Enabled = true;
                _uxTCUnitsFlow.Enabled = true;
                _uxAutoCalCheckbox.Enabled = true;
            }
        }

        private void UpdateScanDisplay(double rate, double maxRate)
        {
            // Limits for the current style must be in place before the value is checked against
            // them.
            NewMaximumScanRateHandler(maxRate);

            decimal display = _scanStyle.CalcScanDisplay(rate);

            // Clamps the value, because NumericUpDown throws when Value is set outside its limits;
            // e.g. in rate mode with a 200 Hz maximum, a stored rate of 500 shows as 200.
            if (display < _uxScanVar.Minimum)
            {
                _uxScanVar.Value = _uxScanVar.Minimum;
            }
            else if (display > _uxScanVar.Maximum)
            {
                _uxScanVar.Value = _uxScanVar.Maximum;
            }
            else
            {
                _uxScanVar.Value = display;
            }

            _uxUnitText.Text = _scanStyle.UnitText;
        }

        private void NewMaximumScanRateHandler(double maxRate)
        {
            // Kept for the radio handler, which passes it back after a mode switch.
            _maxRate = maxRate;

            _uxScanVar.Minimum = _scanStyle.CalcBoxMin(maxRate);
            _uxScanVar.Maximum = _scanStyle.CalcBoxMax(maxRate);
            _uxHelperText.Text = _scanStyle.CalcHelperText(maxRate);
        }
    }
}
