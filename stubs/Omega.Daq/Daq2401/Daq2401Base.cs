// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.
using System;
using System.Collections.Generic;

namespace Omega.Daq.Daq2401
{
    // A DAQ-2401 unit: eight analog inputs, configured while connected and
    // disarmed, then armed to stream scans into a StreamingFifo.
    public abstract class Daq2401Base : Device
    {
        internal const int InputCount = 8;
        internal const double MaximumScanRate = 1000.0;

        private readonly object _sync = new object();
        private bool _connected;
        private bool _armed;
        private List<Channel> _scanGroup = new List<Channel>();
        private double _scanRate = 100.0;
        private bool _autoCalibration = true;
        private ThermocoupleUnits _thermocoupleUnits = ThermocoupleUnits.Celsius;
        private Trigger _startTrigger = Trigger.CreateSoftwareManual();
        private Trigger _stopTrigger = Trigger.CreateSoftwareManual();

        internal Daq2401Base(string serialNumber)
            : base(serialNumber)
        {
        }

        public bool IsConnected
        {
            get { lock (_sync) { return _connected; } }
        }

        public ThermocoupleUnits ThermocoupleUnits
        {
            get { lock (_sync) { return _thermocoupleUnits; } }
            set { lock (_sync) { _thermocoupleUnits = value; } }
        }

        // Settings the unit streams with; read while armed.
        internal List<Channel> ScanGroup { get { return _scanGroup; } }
        internal double ScanRate { get { return _scanRate; } }
        internal bool AutoCalibration { get { return _autoCalibration; } }
        internal Trigger StartTrigger { get { return _startTrigger; } }
        internal Trigger StopTrigger { get { return _stopTrigger; } }

        public DaqError Connect()
        {
            lock (_sync)
            {
                if (_connected)
                {
                    return DaqError.NoError;
                }
                DaqError error = OpenConnection();
                if (!error.IsError)
                {
                    _connected = true;
                }
                return error;
            }
        }

        // Disarms first; disconnecting an unconnected unit does nothing.
        public DaqError Disconnect()
        {
            lock (_sync)
            {
                StopArmed();
                _connected = false;
                return DaqError.NoError;
            }
        }

        public DaqError Disarm()
        {
            lock (_sync)
            {
                if (!_connected)
                {
                    return NotConnected();
                }
                StopArmed();
                return DaqError.NoError;
            }
        }

        public DaqError Arm(out StreamingFifo fifo)
        {
            fifo = null;
            lock (_sync)
            {
                DaqError error = CheckConfigurable();
                if (error.IsError)
                {
                    return error;
                }
                if (_scanGroup.Count == 0)
                {
                    return DaqError.Fail("The scan group is empty.");
                }
                error = BeginStreaming(out fifo);
                _armed = !error.IsError;
                return error;
            }
        }

        public DaqError SetScanGroup(List<Channel> channels)
        {
            lock (_sync)
            {
                DaqError error = CheckConfigurable();
                if (error.IsError)
                {
                    return error;
                }
                if (channels == null || channels.Count == 0)
                {
                    return DaqError.Fail("A scan group needs at least one channel.");
                }
                foreach (Channel channel in channels)
                {
                    error = CheckChannel(channel);
                    if (error.IsError)
                    {
                        return error;
                    }
                }
                _scanGroup = new List<Channel>(channels);
                return DaqError.NoError;
            }
        }

        public DaqError SetScanRate(double scanRate)
        {
            lock (_sync)
            {
                DaqError error = CheckConfigurable();
                if (error.IsError)
                {
                    return error;
                }
                if (!(scanRate > 0.0 && scanRate <= MaximumScanRate))
                {
                    return DaqError.Fail("Scan rate " + scanRate + " is outside (0, " + MaximumScanRate + "] scans per second.");
                }
                _scanRate = scanRate;
                return DaqError.NoError;
            }
        }

        public DaqError SetAutoCalibration(bool enabled)
        {
            lock (_sync)
            {
                DaqError error = CheckConfigurable();
                if (!error.IsError)
                {
                    _autoCalibration = enabled;
                }
                return error;
            }
        }

        // Manual, date/time or level.
        public DaqError SetStartTrigger(Trigger trigger)
        {
            lock (_sync)
            {
                DaqError error = CheckTrigger(trigger);
                if (!error.IsError && (trigger.Kind == TriggerKind.TimeSpan || trigger.Kind == TriggerKind.ScanCount))
                {
                    error = DaqError.Fail("A " + trigger.Kind + " trigger can only stop an acquisition.");
                }
                if (!error.IsError)
                {
                    _startTrigger = trigger;
                }
                return error;
            }
        }

        public DaqError SetStopTrigger(Trigger trigger)
        {
            lock (_sync)
            {
                DaqError error = CheckTrigger(trigger);
                if (!error.IsError)
                {
                    _stopTrigger = trigger;
                }
                return error;
            }
        }

        // Opens the USB connection to the unit.
        internal abstract DaqError OpenConnection();

        // Starts streaming with the settings above; called connected and disarmed.
        internal abstract DaqError BeginStreaming(out StreamingFifo fifo);

        internal abstract void EndStreaming();

        private void StopArmed()
        {
            if (_armed)
            {
                EndStreaming();
                _armed = false;
            }
        }

        private DaqError NotConnected()
        {
            return DaqError.Fail("Unit " + SerialNumber + " is not connected.");
        }

        private DaqError CheckConfigurable()
        {
            if (!_connected)
            {
                return NotConnected();
            }
            if (_armed)
            {
                return DaqError.Fail("Unit " + SerialNumber + " is armed; disarm it first.");
            }
            return DaqError.NoError;
        }

        private static DaqError CheckChannel(Channel channel)
        {
            if (channel == null)
            {
                return DaqError.Fail("A channel is missing.");
            }
            if (channel.ChannelNumber < 1 || channel.ChannelNumber > InputCount)
            {
                return DaqError.Fail("Channel " + channel.ChannelNumber + " is not an input of this unit (1 to " + InputCount + ").");
            }
            if (!Enum.IsDefined(typeof(ChannelMode), channel.ChannelMode) || !Enum.IsDefined(typeof(InputRange), channel.InputRange))
            {
                return DaqError.Fail("Channel " + channel.ChannelNumber + " has an unknown mode or input range.");
            }
            return DaqError.NoError;
        }

        private DaqError CheckTrigger(Trigger trigger)
        {
            DaqError error = CheckConfigurable();
            if (error.IsError)
            {
                return error;
            }
            if (trigger == null)
            {
                return DaqError.Fail("The trigger is missing.");
            }
            if (trigger.Kind == TriggerKind.Level)
            {
                return CheckChannel(trigger.Channel);
            }
            if (trigger.Kind == TriggerKind.TimeSpan && trigger.Span < TimeSpan.Zero)
            {
                return DaqError.Fail("A time span trigger needs a span of zero or more.");
            }
            return DaqError.NoError;
        }
    }
}
