/*
 * Options panel that adds one decimal-places spinner to the shared discrete options layout. The
 * base builds its controls from the paired TableStrings and TableControls arrays, and the
 * constructor takes back the first control to seed it with the starting value.
 */
using System;
using NationalInstruments.UI;


namespace DaqCentral.DataDisplay.DiscreteData {
    /// <summary>
    /// Options panel for a digital control.
    /// </summary>
    internal class DigitalOptionsPanel : DiscreteOptionsPanel {
        private System.Windows.Forms.NumericUpDown _uxDecimalPlaces;

        internal DigitalOptionsPanel(System.Collections.Generic.List<IDevice> deviceList, IChannel initialChannel,
            int initialDecimalPlaces)
            : base(deviceList, initialChannel, TableStrings, TableControls) {
            // Index 0 is the only entry of TableControls, so this cast holds only while the two
            // arrays keep their order and types.
            _uxDecimalPlaces = (System.Windows.Forms.NumericUpDown)_optionControls[0];
            _uxDecimalPlaces.Value = initialDecimalPlaces;
        }

        internal int DecimalPlaces {
            get {
                // The spinner holds a decimal, which is truncated to an int here.
                return (int)_uxDecimalPlaces.Value;
            }
        }

        private static System.Windows.Forms.Control[] TableControls {
            get {
                return new System.Windows.Forms.Control[] {
					DaqCentral.Utilities.AutoControls.CreateNumericUpDown(2, 0, 1, 6, 60),
				   };
            }
        }

        private static string[] TableStrings {
            get {
                return new string[]{
					"Decimal places:"};
            }
        }
    }
}
