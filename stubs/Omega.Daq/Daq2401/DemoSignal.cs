// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.
using System;

namespace Omega.Daq.Daq2401
{
    // What the demo unit reads on one channel: a slow sine whose period and
    // phase depend on the input and mode, so that every channel differs.
    // Voltage ranges swing over 80% of the range; thermocouple ranges read a
    // room temperature between 20.5 and 29.5 degrees Celsius (type B: a hot 600).
    internal sealed class DemoSignal
    {
        private readonly int _slot;
        private readonly InputRange _range;
        private readonly ThermocoupleUnits _units;

        // Reads the channel's number, mode and range now.
        internal DemoSignal(Channel channel, ThermocoupleUnits units)
        {
            _slot = (channel.ChannelNumber - 1) * 3 + (int)channel.ChannelMode;
            _range = channel.InputRange;
            _units = units;
        }

        internal double ValueAt(double seconds)
        {
            double period = 5.0 + 1.0 * _slot;
            double wave = Math.Sin(2.0 * Math.PI * seconds / period + 0.9 * _slot);

            double fullScale = VoltageFullScale(_range);
            if (fullScale == 0.0)
            {
                // type B reads only hot work (its range starts above room temperature)
                double celsius = (_range == InputRange.TCTypeB ? 600.0 : 25.0) + (_slot % 5 - 2) + 2.5 * wave;
                return _units == ThermocoupleUnits.Fahrenheit ? celsius * 9.0 / 5.0 + 32.0 : celsius;
            }
            double min = -fullScale;
            double max = fullScale;
            return (min + max) / 2.0 + 0.8 * (max - min) / 2.0 * wave;
        }

        // Volts either side of zero; 0 for thermocouple ranges.
        private static double VoltageFullScale(InputRange range)
        {
            switch (range)
            {
                case InputRange.BiPolar10Volts: return 10.0;
                case InputRange.BiPolar5Volts: return 5.0;
                case InputRange.BiPolar2Point5Volts: return 2.5;
                case InputRange.BiPolar2Volts: return 2.0;
                case InputRange.BiPolar1Volt: return 1.0;
                case InputRange.BiPolar500MilliVolts: return 0.5;
                case InputRange.BiPolar250MilliVolts: return 0.25;
                case InputRange.BiPolar125MilliVolts: return 0.125;
                case InputRange.BiPolar75MilliVolts: return 0.075;
                case InputRange.BiPolar30MilliVolts: return 0.030;
                default: return 0.0;
            }
        }
    }
}
