/*
 * Maps each supported input range to its limits, a suggested display range and a rule that
 * classifies a reading as in range, out of range or an open thermocouple. A static constructor
 * builds one shared instance per range, and Lookup is the way callers reach them; it throws for
 * any range not listed. Each instance chooses its checking rule when constructed, so
 * GetRangeStatus just calls the stored delegate.
 */
using System;
using System.Collections.Generic;
using Omega.Daq;

namespace DaqCentral.Devices.Daq2401
{
    class MyInputRangeInfo
    {
        private delegate RangeStatus RangeStatusDelegate(double data);

        // The static constructor fills a dictionary by which individual
        // instances of this class are accessed.
        private static Dictionary<InputRange, MyInputRangeInfo> _lookup;
        static MyInputRangeInfo()
        {
            // An input range without an entry in the dictionary makes
            // Lookup report at runtime that it is not supported.
            _lookup = new Dictionary<InputRange, MyInputRangeInfo>();
            // Voltage ranges use their own limits as the auto range; the thermocouple entries
            // below pass 0 to 100 as the auto range instead.
            _lookup.Add(InputRange.BiPolar125MilliVolts, new MyInputRangeInfo(-0.125, 0.125));
            _lookup.Add(InputRange.BiPolar250MilliVolts, new MyInputRangeInfo(-0.25, 0.25));
            _lookup.Add(InputRange.BiPolar30MilliVolts, new MyInputRangeInfo(-30.0 / 1000.0, 30.0 / 1000.0));
            _lookup.Add(InputRange.BiPolar500MilliVolts, new MyInputRangeInfo(-0.5, 0.5));
            _lookup.Add(InputRange.BiPolar75MilliVolts, new MyInputRangeInfo(-0.075, 0.075));
            // For thermocouple types, there is a need for user-defined limits
            // in addition to the automatic limits.
            _lookup.Add(InputRange.TCTypeE, new MyInputRangeInfo(-454.0, 1832.0, 0.0, 100.0, true));
            _lookup.Add(InputRange.TCTypeJ, new MyInputRangeInfo(-346.0, 2192.0, 0.0, 100.0, true));
            _lookup.Add(InputRange.TCTypeK, new MyInputRangeInfo(-454.0, 2502.0, 0.0, 100.0, true));
            _lookup.Add(InputRange.TCTypeN, new MyInputRangeInfo(-454.0, 2372.0, 0.0, 100.0, true));
            _lookup.Add(InputRange.TCTypeR, new MyInputRangeInfo(-58.0, 3214.0, 0.0, 100.0, true));
            _lookup.Add(InputRange.TCTypeS, new MyInputRangeInfo(-58.0, 3214.0, 0.0, 100.0, true));
            _lookup.Add(InputRange.TCTypeT, new MyInputRangeInfo(-454.0, 752.0, 0.0, 100.0, true));
            _lookup.Add(InputRange.TCTypeB, new MyInputRangeInfo(32.0, 3308.0, 0.0, 100.0, true));
            _lookup.Add(InputRange.BiPolar1Volt, new MyInputRangeInfo(-1.0, 1.0));
            _lookup.Add(InputRange.BiPolar10Volts, new MyInputRangeInfo(-10.0, 10.0));
            _lookup.Add(InputRange.BiPolar2Volts, new MyInputRangeInfo(-2.0, 2.0));
            _lookup.Add(InputRange.BiPolar2Point5Volts, new MyInputRangeInfo(-2.5, 2.5));
            _lookup.Add(InputRange.BiPolar5Volts, new MyInputRangeInfo(-5.0, 5.0));
        }

        private double _min;

        private double _max;

        private double _minExtended;

        private double _maxExtended;

        private Range _autoRange;

        private RangeStatusDelegate _rangeStatus;

        private bool _isThermocouple;

        /// <summary>
        /// Fraction by which voltage limits are widened on each side: for the 125 mV range, -0.125
        /// becomes -0.1375 and 0.125 becomes 0.1375.
        /// </summary>
        private readonly double _Headroom = 0.10;


        private MyInputRangeInfo(double min, double max)
            :this(min, max, min, max, false)
        {   
        }

        private MyInputRangeInfo(double min, double max, bool isTC)
            : this(min, max, min, max, isTC)
        {
        }

        private MyInputRangeInfo(double min, double max,
            double autoMin, double autoMax, bool isTC)
        {
            _min = min;
            _max = max;
            // Math.Abs makes the headroom push each limit outward whatever its sign: a min of 32
            // becomes 28.8 and a min of -10 becomes -11.
            _minExtended = min - Math.Abs(min * _Headroom);
            _maxExtended = max + Math.Abs(max * _Headroom);
            _isThermocouple = isTC;
            _autoRange = new Range(autoMin, autoMax);
            if (isTC)
            {
                // Thermocouple ranges check for an open sensor first and then fall through to the
                // same limit check as voltage ranges.
                _rangeStatus = new RangeStatusDelegate(ThermocoupleRangeStatus);
            }
            else
            {
                _rangeStatus = new RangeStatusDelegate(VoltageRangeStatus);
            }
        }

        internal Range AutoRange
        {
            get
            {
                return _autoRange;
            }
        }

        internal bool IsThermocouple
        {
            get
            {
                return _isThermocouple;
            }
        }

        internal RangeStatus GetRangeStatus(double value)
        {
            return _rangeStatus(value);
        }


        /// <summary>
        /// Returns the shared instance, so all channels on one range use the same object.
        /// </summary>
        internal static MyInputRangeInfo Lookup(InputRange range)
        {
            if (_lookup.ContainsKey(range))
            {
                return _lookup[range];
            }
            else
            {
                throw new ArgumentException(
                    string.Format("Behavior for Input Range {0} is not implemented.",
                        range.ToString()));
            }
        }

        private RangeStatus VoltageRangeStatus(double value)
        {
            // Thermocouple readings are checked against the exact sensor limits and voltage
            // readings against the widened ones, so 10.5 on the 10 V range is Ok because the
            // extended max is 11, while 11.5 is OutOfRange; a NaN reading fails both comparisons
            // and is OutOfRange.
            double min = IsThermocouple ? _min : _minExtended;
            double max = IsThermocouple ? _max : _maxExtended;
            if (value >= min && value <= max)
            {
                return RangeStatus.Ok;
            }
            else 
            {
                return RangeStatus.OutOfRange;
            }
        }

        private RangeStatus ThermocoupleRangeStatus(double value)
        {
            // Double.MaxValue marks an open thermocouple and is reported before the limit check,
            // which would otherwise call it OutOfRange.
            if (value == Double.MaxValue)
            {
                return RangeStatus.ThermocoupleOpen;
            }
            return VoltageRangeStatus(value);
        }
    }
}
