/*
 * Trigger display for the manual trigger type; ToString supplies the name shown when the display
 * is listed in a drop-down.
 */
using System.Windows.Forms;
using DaqCentral.Utilities;

namespace DaqCentral.Devices.Daq2401.Configuration.TriggersDisplay
{
    internal class ManualTriggerDisplay : TriggerDisplayGeneric<MyManualTrigger>
    {
        internal ManualTriggerDisplay(MyTrigger trigger)
            : base(trigger)
        {}

        public override string ToString()
        {
            return "Manual";
        }
    }
}
