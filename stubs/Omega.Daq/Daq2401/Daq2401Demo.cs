// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.
using System.Diagnostics;

namespace Omega.Daq.Daq2401
{
    // The SDK's simulated DAQ-2401: it always connects, and when armed it
    // streams computed signals (see DemoAcquisition) under its triggers.
    public class Daq2401Demo : Daq2401Base
    {
        // The unit's clock; the simulated signals are functions of it.
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private DemoAcquisition _acquisition;

        public Daq2401Demo(string serialNumber)
            : base(serialNumber)
        {
        }

        internal override DaqError OpenConnection()
        {
            return DaqError.NoError;
        }

        internal override DaqError BeginStreaming(out StreamingFifo fifo)
        {
            _acquisition = new DemoAcquisition(_clock, ScanGroup, ScanRate, ThermocoupleUnits, StartTrigger, StopTrigger);
            fifo = _acquisition.Fifo;
            _acquisition.Start();
            return DaqError.NoError;
        }

        internal override void EndStreaming()
        {
            if (_acquisition != null)
            {
                _acquisition.Stop();
                _acquisition = null;
            }
        }
    }
}
