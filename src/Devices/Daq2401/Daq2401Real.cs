/*
 * Hardware variant of the 2401 device that wraps the library's device for a serial number, reports
 * the USB device type and opens ConfigView with its flag set to false.
 */
using System.Timers;
using DaqCentral.Devices.Daq2401.Configuration;
using Omega.Daq;
using Omega.Daq.Daq2401;

namespace DaqCentral.Devices.Daq2401 {
	internal class Daq2401Real : Daq2401Device {
        internal Daq2401Real(string serialNumber)
			: base(new Omega.Daq.Daq2401.Daq2401(serialNumber)) {
            // Once a second, the timer checks whether acquisition is running while the device is
            // no longer connected, and if so stops acquisition.
            Timer t = new Timer(1000);
            t.AutoReset = true;
            t.Elapsed += (sender, e) => { if (IsAcquiring && !IsConnected) { StopAcquisitionHelper(); } };
            t.Start();
				
		}

		public override DaqCentral.DeviceType DeviceType {
			get {
				return DaqCentral.DeviceType.DAQUSB2401;
			}
		}

		public override ConfigurationForm CreateConfigurationForm() {
			return new ConfigView(this, false);
		}
	}
}
