/*
 * Shows a channel's latest value as a filled tank gauge. The tank is passed to the numeric-pointer
 * base, which adds the header labels and options handling. The tank's scale starts at the
 * channel's suggested range, and each call to UpdateData pushes the newest reading into the gauge.
 */
using Omega.Daq;
using NationalInstruments.UI;
using System.Drawing;
using NationalInstruments.UI.WindowsForms;
using System;


namespace DaqCentral.DataDisplay.DiscreteData {
    internal class BarPanel : NumericPointerPanel {
        private Tank uxTank;

        public BarPanel() : this(NullChannel.Null) {
        }

        internal BarPanel(IChannel channel)
            : base(new Tank(), channel) {
                // The base class keeps the tank only as a Control, so it is cast back here to
                // reach the tank-specific properties set below.
                uxTank = _control as Tank;

                uxTank.TankStyle = TankStyle.Raised3D;
                uxTank.Range = new NationalInstruments.UI.Range(channel.SuggestedRange.Minimum, channel.SuggestedRange.Maximum);
                uxTank.Size = new System.Drawing.Size(100, 200);
                uxTank.FillBackColor = Color.White;
                uxTank.FillColor = Color.MidnightBlue;
        }

        public override bool UpdateData() {
            double measurement;
            if (_channel.LatestValue(out measurement)) {
                // Readings outside the current range are clamped to its edge, so with a range of 0
                // to 10 a reading of 12 shows as 10. When the channel has no latest value, the
                // method returns false and the tank keeps its old value.
                if (measurement < uxTank.Range.Minimum) {
                    uxTank.Value = uxTank.Range.Minimum;
                } else if (measurement > uxTank.Range.Maximum) {
                    uxTank.Value = uxTank.Range.Maximum;
                } else {
                    uxTank.Value = measurement;
                }
                return true;
            }
            return false;
        }
    }
}
