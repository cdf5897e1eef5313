/*
 * Edits a date and time trigger with a DateTimePicker in the base panel. The picker starts at the
 * trigger's value and writes every change straight back to it. ToString names the trigger type.
 */
using Omega.Daq;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DaqCentral.Devices.Daq2401.Configuration.TriggersDisplay
{
    class DateTimeTriggerDisplay : TriggerDisplayGeneric<MyDateTimeTrigger>
    {
        internal DateTimeTriggerDisplay(MyTrigger trigger)
            : base(trigger)
        {
            DateTimePicker uxPicker = new DateTimePicker();
            uxPicker.Format = DateTimePickerFormat.Custom;
            // Month abbreviation, day and year, then 12-hour time with seconds and AM or PM.
            uxPicker.CustomFormat = "MMM dd, yyyy - hh:mm:ss tt";
            uxPicker.Value = _trigger.Value;
            uxPicker.ValueChanged += delegate(Object sender, EventArgs e)
            {
                _trigger.Value = uxPicker.Value;
            };

            _panel.Controls.AddRange(new Control[] { uxPicker });
        }

        public override string ToString()
        {
            return "Date/Time";
        }
    }
}
