/*
 * Groups the three logical channels tied to one physical input pair (low, high and differential)
 * with a settable flag that says whether the pair is combined. A new pair starts combined, and
 * only IsCombined can change after construction.
 */
using DaqCentral.Utilities;

namespace DaqCentral.Devices.Daq2401
{
    class PhysicalPair
    {
        private LogicalChannel _high;
        private LogicalChannel _low;
        private LogicalChannel _diff;

        private bool _isCombined;

        internal PhysicalPair(LogicalChannel low, LogicalChannel high, LogicalChannel diff)
        {
            _high = high;
            _low = low;
            _diff = diff;
            _isCombined = true;
        }

        internal LogicalChannel High
        {
            get { return _high; }
        }

        internal LogicalChannel Low
        {
            get { return _low; }
        }

        internal LogicalChannel Differential
        {
            get { return _diff; }
        }

        internal bool IsCombined
        {
            get { return _isCombined; }
            set { _isCombined = value; }
        }
    }
}
