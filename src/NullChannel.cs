/*
 * A channel with no data, shared through the static Null instance, for use where an IChannel is
 * needed without a real device. It reports no parent device, zero increment and stored count, Ok
 * range status, a 0 to 10 suggested range labelled in volts, and a minimum start time.
 */
using System;
using System.Collections.Generic;
using DaqCentral.Utilities;

namespace DaqCentral {
    class NullChannel : IChannel, IDisplayableChannel {
        public double Increment {
            get { return 0; }
        }
        IDevice IChannel.ParentDevice {
            get { return null; }
        }
        public RangeStatus RangeStatus {
            get { return DaqCentral.RangeStatus.Ok; }
        }
        public DateTime StartTime {
            get { return DateTime.MinValue; }
        }
        public Range SuggestedRange {
            get { return new Range(0.0, 10.0); }
        }
        string IChannel.UnitsLabel {
            get { return "V"; }
        }

        string IChannel.FormatToDefault(double data) {
            // Formatting uses the current culture's default number format.
            return data.ToString();
        }

        int IChannel.GetTotalStored() {
            return 0;
        }

        /// <summary>
        /// False signals no data; the list is still non-null and empty, so callers can iterate it
        /// safely.
        /// </summary>
        bool IChannel.AllDisplayData(out List<double> dataList) {
            dataList = new List<double>(0);
            return false;
        }

        bool IChannel.LatestValue(out double data) {
            data = 0.0;
            return false;
        }

        public override string ToString() {
            return "Name";
        }

        internal static NullChannel Null = new NullChannel();
    }
}
