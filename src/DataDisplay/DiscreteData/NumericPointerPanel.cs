/*
 * Base for discrete displays drawn on a NumericPointer gauge, with the units always shown in the
 * header. It builds a NumericPointerOptionsPanel seeded with the gauge's current range and the
 * remembered decimal places, then applies that panel's choices back. Applying options first runs
 * the base channel switch, which resets the range to the new channel's suggested range. Only after
 * that is the user's range applied, so a valid user range wins.
 */
using System.Windows.Forms;
using DaqCentral.Utilities.TreeOptions;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace DaqCentral.DataDisplay.DiscreteData {
    /// <summary>
    /// Serves as a parent class for all DiscreteDataView implementations that use a numeric pointer.
    /// </summary>
    internal abstract class NumericPointerPanel : DiscreteDataPanel {
        private NumericPointer uxPointer;
        /// <summary>
        /// This value is only stored and passed back into the next options panel; nothing in these
        /// classes formats the display with it.
        /// </summary>
        private int _decimalPlaces;

        internal NumericPointerPanel(NumericPointer numericPointer, IChannel channel)
            : base(numericPointer, channel, true) {
            uxPointer = _control as NumericPointer;
        }

        public override ITreeOptionsPanel CreateOptionsPanel() {
            return new NumericPointerOptionsPanel(_deviceList, _channel, uxPointer.Range.Minimum, uxPointer.Range.Maximum, _decimalPlaces);
        }

        protected override void EnactOptions(DiscreteOptionsPanel optionsForm) {
            base.EnactOptions(optionsForm);
            NumericPointerOptionsPanel ptrPanel = optionsForm as NumericPointerOptionsPanel;
            
            if (ptrPanel != null) {
                double min = ptrPanel.Minimum;
                double max = ptrPanel.Maximum;
                _decimalPlaces = ptrPanel.DecimalPlaces;
                // A range whose minimum is not below its maximum, such as 5 to 5, is ignored,
                // leaving the suggested range that SetChannel just set.
                if(min<max) {
                    uxPointer.Range = new NationalInstruments.UI.Range(min, max);
                }
            }
        }

        public override void SetChannel(IChannel channel) {
            base.SetChannel(channel);
            uxPointer.Range = new NationalInstruments.UI.Range(channel.SuggestedRange.Minimum, channel.SuggestedRange.Maximum);
        }
    }
}
