/*
 * Extends DiscreteOptionsPanel with minimum, maximum and decimal-place boxes, passing the base the
 * label strings and controls defined below. The constructor takes the three boxes back from the
 * base's _optionControls by position and seeds them. It then wires handlers that keep the min and
 * max values rounded to the chosen number of decimal places.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DaqCentral.Utilities.TreeOptions;

namespace DaqCentral.DataDisplay.DiscreteData
{
    class NumericPointerOptionsPanel : DiscreteOptionsPanel, ITreeOptionsPanel
    {
        private NumericUpDown _uxDecimalPlaces, _uxMinBox, _uxMaxBox;

        // Initialize the panel given the device list, any initial (e.g. cached from previous) configuration for
        internal NumericPointerOptionsPanel(List<IDevice> deviceList, IChannel initialChannel, double initialMin, double initialMax, int initialDecimalPlaces)
            : base(deviceList, initialChannel, TableStrings, TableControls)
        {
            // Indices 0, 1 and 2 follow the order in which TableControls returns min, max and
            // decimal places; changing that order breaks these casts.
            _uxMinBox = (NumericUpDown)_optionControls[0];
            _uxMaxBox = (NumericUpDown)_optionControls[1];
            _uxDecimalPlaces = (NumericUpDown)_optionControls[2];

            // A double that is NaN or outside the decimal range makes these casts throw
            // OverflowException.
            _uxMinBox.Value = (decimal)initialMin;
            _uxMaxBox.Value = (decimal)initialMax;
            _uxDecimalPlaces.Value = initialDecimalPlaces;
            // Mono ignores the next keystroke in a box whose last update left its text as it was: end on a change
            _uxMinBox.DecimalPlaces = _uxMaxBox.DecimalPlaces = initialDecimalPlaces + 1;
            _uxMinBox.DecimalPlaces = initialDecimalPlaces;
            _uxMaxBox.DecimalPlaces = initialDecimalPlaces;

            // Values are rounded before DecimalPlaces changes. For example, 3.145 with 2 places
            // becomes 3.15, because midpoints round away from zero.
            _uxDecimalPlaces.ValueChanged += (sender, e) =>
            {
                int dc = (int)_uxDecimalPlaces.Value;
                _uxMinBox.Value = Math.Round(_uxMinBox.Value, dc, MidpointRounding.AwayFromZero);
                _uxMaxBox.Value = Math.Round(_uxMaxBox.Value, dc, MidpointRounding.AwayFromZero);
                _uxMinBox.DecimalPlaces = dc;
                _uxMaxBox.DecimalPlaces = dc;
            };

            // Keeps each entered value at the current precision. Setting Value here raises
            // ValueChanged once more, but that second rounding leaves the value as it is, so no
            // further event fires.
            EventHandler evh = (sender, e) =>
            {
                NumericUpDown box = (NumericUpDown)sender;
                box.Value = Math.Round(box.Value, (int)_uxDecimalPlaces.Value, MidpointRounding.AwayFromZero);
            };

            _uxMinBox.ValueChanged += evh;
            _uxMaxBox.ValueChanged += evh;
        }

        private NumericUpDown CreateRangeUpDown(double initialValue)
        {
            return new NumericUpDown()
            {
                DecimalPlaces = 0,
                Width = 50,
                TextAlign = HorizontalAlignment.Right,
                Minimum = decimal.MinValue,
                Maximum = decimal.MaxValue,
                Value = (decimal)initialValue
            };
        }

        internal int DecimalPlaces { get { return (int)_uxDecimalPlaces.Value; } }

        /// <summary>
        /// Setting this triggers the box's ValueChanged handler, so the stored value is rounded to
        /// the current decimal places; for example, 2.456 with 2 places reads back as 2.46.
        /// </summary>
        internal double Minimum { get { return (double)_uxMinBox.Value; } set { _uxMinBox.Value = (decimal)value; } }
        internal double Maximum { get { return (double)_uxMaxBox.Value; } set { _uxMaxBox.Value = (decimal)value; } }

        /// <summary>
        /// Builds fresh controls on every read, in the same order as the labels in TableStrings.
        /// </summary>
        private static Control[] TableControls
        {
            get
            {
                NumericUpDown minBox = Utilities.AutoControls.CreateNumericUpDown(0, 0, decimal.MinValue, decimal.MaxValue, 50);
                NumericUpDown maxBox = Utilities.AutoControls.CreateNumericUpDown(15, 0, decimal.MinValue, decimal.MaxValue, 50);
                NumericUpDown decimalPlacesBox = Utilities.AutoControls.CreateNumericUpDown(2, 0, 0, 4, 60);
                return new Control[] { minBox, maxBox, decimalPlacesBox };
            }
        }
        private static string[] TableStrings { get { return new string[] { "Min:", "Max:", "Decimal Places:" }; } }
    }
}
