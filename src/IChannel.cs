/*
 * What displays read from a channel: timing, parent device, range status and units. The value
 * readers report success through their bool result. IDisplayableChannel has no members.
 */
using System;
using System.Collections.Generic;

namespace DaqCentral
{
    internal interface IChannel
    {
        double Increment { get; }
        IDevice ParentDevice { get; }
        RangeStatus RangeStatus { get; }
        DateTime StartTime { get; }
        Range SuggestedRange { get; }
        string UnitsLabel { get; }

        bool AllDisplayData(out List<double> dataList);
        string FormatToDefault(double data);
        int GetTotalStored();
        bool LatestValue(out double data);
    }

    internal interface IDisplayableChannel
    {
    }
}
