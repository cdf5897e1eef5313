// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.

namespace Omega.Daq
{
    public class Device
    {
        private readonly string _serialNumber;

        internal Device(string serialNumber)
        {
            _serialNumber = serialNumber;
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        // Lists the units attached over USB. This stand-in has no USB
        // transport, so no unit can be attached and the list is empty.
        public static Device[] FindConnectedDevices()
        {
            return new Device[0];
        }
    }
}
