/*
 * Demo variant of the 2401 device that wraps the library's demo device, reports the demo device
 * type and opens ConfigView with its flag set to true.
 */
using DaqCentral.Devices.Daq2401.Configuration;
using Omega.Daq.Daq2401;

namespace DaqCentral.Devices.Daq2401 {
	internal class Daq2401Demo : Daq2401Device {
	    internal Daq2401Demo(string serialNumber)
			: base(new Omega.Daq.Daq2401.Daq2401Demo(serialNumber)) {

		}

		public override DaqCentral.DeviceType DeviceType {
			get {
				return DaqCentral.DeviceType.DAQUSB2401DEMO;
			}
		}

		public override ConfigurationForm CreateConfigurationForm() {
			return new ConfigView(this, true);
		}
	}
}
