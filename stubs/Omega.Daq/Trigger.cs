// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.
using System;

namespace Omega.Daq
{
    internal enum TriggerKind
    {
        Manual,
        DateTime,
        TimeSpan,
        ScanCount,
        Level
    }

    // When an acquisition starts or stops. The device calls Callback, on its
    // own thread, when the trigger fires.
    public sealed class Trigger
    {
        private Trigger(TriggerKind kind)
        {
            Kind = kind;
        }

        public Action Callback { get; set; }

        internal TriggerKind Kind { get; private set; }
        internal DateTime When { get; private set; }
        internal TimeSpan Span { get; private set; }
        internal int Count { get; private set; }
        internal Channel Channel { get; private set; }
        internal LevelTriggerMode Mode { get; private set; }
        internal double Threshold { get; private set; }

        // Fires on Arm as a start trigger; never fires as a stop trigger.
        public static Trigger CreateSoftwareManual()
        {
            return new Trigger(TriggerKind.Manual);
        }

        public static Trigger CreateSoftwareDateTime(DateTime when)
        {
            Trigger trigger = new Trigger(TriggerKind.DateTime);
            trigger.When = when.Kind == DateTimeKind.Utc ? when.ToLocalTime() : when;
            return trigger;
        }

        // Stop only: fires this long after the start.
        public static Trigger CreateSoftwareTimeSpan(TimeSpan span)
        {
            Trigger trigger = new Trigger(TriggerKind.TimeSpan);
            trigger.Span = span;
            return trigger;
        }

        // Stop only: fires once this many scans have been streamed.
        public static Trigger CreateSoftwareScanCount(int count)
        {
            Trigger trigger = new Trigger(TriggerKind.ScanCount);
            trigger.Count = count;
            return trigger;
        }

        // Threshold in the device's thermocouple units.
        public static Trigger CreateSoftwareTemperatureLevel(Channel channel, LevelTriggerMode mode, double threshold)
        {
            return CreateLevel(channel, mode, threshold);
        }

        // Threshold in volts.
        public static Trigger CreateHardwareVoltageLevel(Channel channel, LevelTriggerMode mode, double threshold)
        {
            return CreateLevel(channel, mode, threshold);
        }

        private static Trigger CreateLevel(Channel channel, LevelTriggerMode mode, double threshold)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            Trigger trigger = new Trigger(TriggerKind.Level);
            trigger.Channel = channel;
            trigger.Mode = mode;
            trigger.Threshold = threshold;
            return trigger;
        }
    }
}
