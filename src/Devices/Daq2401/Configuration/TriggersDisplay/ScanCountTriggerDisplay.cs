/*
 * Builds the configuration panel for a scan-count trigger: a single labelled numeric box bound to
 * the trigger's Count. The box is first set from the trigger's existing count, or to 100 if that
 * count falls outside the box's range, in which case 100 is also written back to the trigger.
 * Every later edit in the box is copied straight to the trigger.
 */
using System;
using System.Windows.Forms;
using DaqCentral.Utilities;

namespace DaqCentral.Devices.Daq2401.Configuration.TriggersDisplay {
    class ScanCountTriggerDisplay : TriggerDisplayGeneric<MyScanCountTrigger> {
        private const int DefaultCount = 100;

        internal ScanCountTriggerDisplay(MyTrigger trigger)
            : base(trigger) {
            //create the controls
            NumericUpDown uxCount = AutoControls.CreateNumericUpDown(1, 0, 1, int.MaxValue, 50);
            _panel = AutoControls.CreateLabelControlTable(new string[] { "Scans:" }, new Control[] { uxCount });

            //default value
            int currentValue = _trigger.Count;
            if (currentValue >= uxCount.Minimum && currentValue <= uxCount.Maximum) {
                uxCount.Value = currentValue;
            } else {
                uxCount.Value = DefaultCount;
                _trigger.Count = DefaultCount;
            }

            //add custom event handler
            uxCount.ValueChanged += delegate(object sender, EventArgs e) {
                // NumericUpDown.Value is decimal, so it is rounded and cast to give the int Count.
                _trigger.Count = (int)Math.Round(uxCount.Value, 0);
            }; 
        }

        public override string ToString() {
            return "Scan Count";
        }
    }
}
