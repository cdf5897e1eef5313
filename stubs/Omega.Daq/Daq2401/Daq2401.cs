// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.

namespace Omega.Daq.Daq2401
{
    // A real DAQ-2401 on USB, by serial number. This stand-in has no USB
    // transport, so no unit is ever attached and Connect fails.
    public class Daq2401 : Daq2401Base
    {
        public Daq2401(string serialNumber)
            : base(serialNumber)
        {
        }

        internal override DaqError OpenConnection()
        {
            return DaqError.Fail("No DAQ-2401 with serial number " + SerialNumber + " is attached.");
        }

        internal override DaqError BeginStreaming(out StreamingFifo fifo)
        {
            fifo = null;
            return DaqError.Fail("Unit " + SerialNumber + " is not connected.");
        }

        internal override void EndStreaming()
        {
        }
    }
}
