/*
 * Shows a channel's latest value on a gauge whose scale is set once, at construction, from the
 * channel's suggested minimum and maximum. UpdateData reads the newest value and pins anything
 * outside that scale to the nearer end.
 */
using DaqCentral.Utilities;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using System.Drawing;

namespace DaqCentral.DataDisplay.DiscreteData
{
    class GaugePanel : NumericPointerPanel
    {
        private NationalInstruments.UI.WindowsForms.Gauge uxGauge;

        public GaugePanel()
            : this(NullChannel.Null)
        { }
        
        internal GaugePanel(IChannel channel)
            : base(new Gauge(), channel)
        {
            uxGauge = _control as Gauge;
            uxGauge.Range = new NationalInstruments.UI.Range(channel.SuggestedRange.Minimum, channel.SuggestedRange.Maximum);
            uxGauge.Size = new Size(198, 155);
        }

        public override bool UpdateData()
        {
            double data;
            if (_channel.LatestValue(out data))
            {
                // Clamps to the gauge range; e.g. with a range of 0 to 100, a reading of 120 shows
                // as 100 and -5 shows as 0. False is returned only when no value is available.
                if (data < uxGauge.Range.Minimum)
                {
                    uxGauge.Value = uxGauge.Range.Minimum;
                }
                else if (data > uxGauge.Range.Maximum)
                {
                    uxGauge.Value = uxGauge.Range.Maximum;
                }
                else
                {
                    uxGauge.Value = data;
                }
                return true;
            }
            return false;
        }
    }
}
