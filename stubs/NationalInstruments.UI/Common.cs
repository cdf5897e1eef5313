// Stands in for National Instruments Measurement Studio (NationalInstruments.UI):
// the value types and enums that DAQ Central's displays use, written from its callers.
using System;

namespace NationalInstruments.UI
{
    /// <summary>A closed range of values, from Minimum to Maximum.</summary>
    public class Range
    {
        private readonly double _minimum;
        private readonly double _maximum;

        public Range(double minimum, double maximum)
        {
            _minimum = minimum;
            _maximum = maximum;
        }

        public double Minimum { get { return _minimum; } }
        public double Maximum { get { return _maximum; } }
    }

    public enum FormatStringMode
    {
        Numeric
    }

    /// <summary>How axis labels are written: a .NET numeric format string.</summary>
    public class FormatString
    {
        private readonly string _format;

        public FormatString(FormatStringMode mode, string format)
        {
            // Mode is ignored here; Measurement Studio uses it to read the format.
            _format = format;
        }

        internal string Format(double value)
        {
            return value.ToString(_format);
        }
    }

    public enum AxisMode
    {
        Fixed,
        AutoScaleExact
    }

    public enum ScaleInteractionMode
    {
        Unlocked,
        AutoScaleAtRangeBoundaries
    }

    [Flags]
    public enum GraphInteractionModes
    {
        EditRange = 1
    }

    public enum TankStyle
    {
        Raised3D
    }

    public enum LedBlinkMode
    {
        None,
        BlinkWhenOn
    }
}
