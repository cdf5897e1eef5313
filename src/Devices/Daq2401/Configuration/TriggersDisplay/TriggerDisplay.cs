using System.Windows.Forms;
using DaqCentral.Utilities;

namespace DaqCentral.Devices.Daq2401.Configuration.TriggersDisplay
{
    /// <summary>
    /// One choice of a TriggerSelector: the controls that edit one kind of trigger.
    /// </summary>
    internal abstract class TriggerDisplay
    {
        internal abstract Panel Panel { get; }

        internal abstract MyTrigger MyTrigger { get; }

        // true when the device's trigger was of this display's kind
        internal abstract bool WasMatch { get; }
    }

    /// <summary>
    /// Binds a display to one trigger type T; the constraint requires T to have a parameterless
    /// constructor.
    /// </summary>
    internal abstract class TriggerDisplayGeneric<T> : TriggerDisplay
        where T : MyTrigger, new()
    {
        protected T _trigger;

        protected Panel _panel;

        private bool _wasMatch;

        internal TriggerDisplayGeneric(MyTrigger trigger)
        {
            // This is an exact type test, so a subclass of T does not count as a match.
            _wasMatch = trigger.GetType() == typeof(T);
            _trigger = MyTrigger.CopyOrCreate<T>(trigger);
            // Empty placeholder that subclasses replace with their own label and control table.
            _panel = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
        }

        internal override Panel Panel
        {
            get { return _panel; }
        }

        internal override MyTrigger MyTrigger
        {
            get { return _trigger; }
        }

        internal override bool WasMatch
        {
            get { return _wasMatch; }
        }
    }
}
