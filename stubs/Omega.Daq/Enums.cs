// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.

namespace Omega.Daq
{
    public enum ChannelMode
    {
        DifferentialInput,
        SingleEndedInput,
        GroundReferencedSingleEndedInput
    }

    // The first value is the default of a new Channel or ChannelConfiguration.
    public enum InputRange
    {
        BiPolar10Volts,
        BiPolar5Volts,
        BiPolar2Point5Volts,
        BiPolar2Volts,
        BiPolar1Volt,
        BiPolar500MilliVolts,
        BiPolar250MilliVolts,
        BiPolar125MilliVolts,
        BiPolar75MilliVolts,
        BiPolar30MilliVolts,
        TCTypeB,
        TCTypeE,
        TCTypeJ,
        TCTypeK,
        TCTypeN,
        TCTypeR,
        TCTypeS,
        TCTypeT
    }

    public enum LevelTriggerMode
    {
        Rising,
        Falling
    }

    public enum ThermocoupleUnits
    {
        Celsius,
        Fahrenheit
    }
}
