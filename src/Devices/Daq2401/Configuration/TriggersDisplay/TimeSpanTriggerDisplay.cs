/*
 * Edits a time-span trigger as a number of seconds. The box starts at the trigger copy's
 * TotalSeconds, and every change is stored back through TimeSpan.FromSeconds, so 2.5 becomes a
 * span of two and a half seconds.
 */
using System;
using System.Windows.Forms;
using DaqCentral.Utilities;

namespace DaqCentral.Devices.Daq2401.Configuration.TriggersDisplay
{
    internal class TimeSpanTriggerDisplay : TriggerDisplayGeneric<MyTimeSpanTrigger>
    {
        internal TimeSpanTriggerDisplay(MyTrigger trigger)
            : base(trigger)
        {
            NumericUpDown uxSeconds = AutoControls.CreateNumericUpDown((decimal)_trigger.Value.TotalSeconds, 1, 0.1M, 1000000, 80);
            _panel = AutoControls.CreateLabelControlTable(new string[] { "Seconds:" }, new Control[] { uxSeconds });

            uxSeconds.ValueChanged += delegate(object sender, EventArgs e)
            {
                _trigger.Value = TimeSpan.FromSeconds((double)uxSeconds.Value);
            };
        }

        public override string ToString()
        {
            return "Time Span";
        }
    }
}
