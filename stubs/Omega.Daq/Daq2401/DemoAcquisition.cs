// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Omega.Daq.Daq2401
{
    // One armed run of the demo unit. The unit samples every 1/scanRate
    // seconds from the moment it is armed; a timer thread catches up with
    // the clock every tick. Until the start trigger fires samples are only
    // checked against it; from then on each sample is queued as a scan until
    // the stop trigger fires. Callbacks run on the timer thread.
    internal sealed class DemoAcquisition
    {
        private const int TickMilliseconds = 50;

        private readonly object _sync = new object();
        private readonly Stopwatch _clock;
        private readonly DemoSignal[] _scanGroup;
        private readonly double _scanRate;
        private readonly Trigger _start;
        private readonly Trigger _stop;
        private readonly DemoSignal _startLevel;
        private readonly DemoSignal _stopLevel;
        private readonly StreamingFifo _fifo = new StreamingFifo();

        private double _armTime;
        private DateTime _armDateTime;
        private Timer _timer;
        private long _sampleIndex;
        private bool _started;
        private bool _finished;
        private long _startIndex;
        private long _scansQueued;
        private double _startPrevious = double.NaN;
        private double _stopPrevious = double.NaN;

        internal DemoAcquisition(Stopwatch clock, List<Channel> scanGroup, double scanRate, ThermocoupleUnits units, Trigger start, Trigger stop)
        {
            _clock = clock;
            _scanGroup = new DemoSignal[scanGroup.Count];
            for (int i = 0; i < _scanGroup.Length; ++i)
            {
                _scanGroup[i] = new DemoSignal(scanGroup[i], units);
            }
            _scanRate = scanRate;
            _start = start;
            _stop = stop;
            if (start.Kind == TriggerKind.Level)
            {
                _startLevel = new DemoSignal(start.Channel, units);
            }
            if (stop.Kind == TriggerKind.Level)
            {
                _stopLevel = new DemoSignal(stop.Channel, units);
            }
        }

        internal StreamingFifo Fifo
        {
            get { return _fifo; }
        }

        internal void Start()
        {
            lock (_sync)
            {
                _armTime = _clock.Elapsed.TotalSeconds;
                _armDateTime = DateTime.Now;
                _timer = new Timer(Tick, null, Timeout.Infinite, Timeout.Infinite);
                _timer.Change(0, Timeout.Infinite);
            }
        }

        // No scans are queued and no callbacks called after this returns,
        // except those of a tick already past its sampling.
        internal void Stop()
        {
            lock (_sync)
            {
                Finish();
            }
        }

        private void Finish()
        {
            if (!_finished)
            {
                _finished = true;
                _timer.Dispose();
            }
        }

        private void Tick(object state)
        {
            Action startCallback = null;
            Action stopCallback = null;
            lock (_sync)
            {
                if (_finished)
                {
                    return;
                }
                double now = _clock.Elapsed.TotalSeconds;
                while (!_finished)
                {
                    long index = _sampleIndex;
                    double t = _armTime + index / _scanRate;
                    if (t > now)
                    {
                        break;
                    }
                    ++_sampleIndex;

                    if (!_started)
                    {
                        if (!StartFires(t))
                        {
                            continue;
                        }
                        _started = true;
                        _startIndex = index;
                        startCallback = _start.Callback;
                    }

                    if (StopFiresBeforeScan(index, t))
                    {
                        stopCallback = _stop.Callback;
                        Finish();
                        break;
                    }

                    double[] scan = new double[_scanGroup.Length];
                    for (int i = 0; i < scan.Length; ++i)
                    {
                        scan[i] = _scanGroup[i].ValueAt(t);
                    }
                    _fifo.Enqueue(scan);
                    ++_scansQueued;

                    if (StopFiresAfterScan(t))
                    {
                        stopCallback = _stop.Callback;
                        Finish();
                    }
                }
            }

            if (startCallback != null)
            {
                startCallback();
            }
            if (stopCallback != null)
            {
                stopCallback();
            }

            // Next tick only once the callbacks are done, so they keep their order.
            lock (_sync)
            {
                if (!_finished)
                {
                    _timer.Change(TickMilliseconds, Timeout.Infinite);
                }
            }
        }

        private DateTime DateTimeAt(double t)
        {
            return _armDateTime.AddSeconds(t - _armTime);
        }

        private bool StartFires(double t)
        {
            switch (_start.Kind)
            {
                case TriggerKind.Manual:
                    return true;
                case TriggerKind.DateTime:
                    return DateTimeAt(t) >= _start.When;
                case TriggerKind.Level:
                    return Crosses(_start, _startLevel, t, ref _startPrevious);
                default:
                    return false;
            }
        }

        private bool StopFiresBeforeScan(long index, double t)
        {
            switch (_stop.Kind)
            {
                case TriggerKind.DateTime:
                    return DateTimeAt(t) >= _stop.When;
                case TriggerKind.TimeSpan:
                    return (index - _startIndex) / _scanRate >= _stop.Span.TotalSeconds;
                case TriggerKind.ScanCount:
                    return _scansQueued >= _stop.Count;
                default:
                    return false;
            }
        }

        // The scan on which a level is crossed or the count is reached is the last one.
        private bool StopFiresAfterScan(double t)
        {
            switch (_stop.Kind)
            {
                case TriggerKind.ScanCount:
                    return _scansQueued >= _stop.Count;
                case TriggerKind.Level:
                    return Crosses(_stop, _stopLevel, t, ref _stopPrevious);
                default:
                    return false;
            }
        }

        // Rising: previous < threshold <= current; Falling: previous > threshold >= current.
        private static bool Crosses(Trigger trigger, DemoSignal signal, double t, ref double previous)
        {
            double current = signal.ValueAt(t);
            bool crossed = trigger.Mode == LevelTriggerMode.Rising
                ? previous < trigger.Threshold && trigger.Threshold <= current
                : previous > trigger.Threshold && trigger.Threshold >= current;
            previous = current;
            return crossed;
        }
    }
}
