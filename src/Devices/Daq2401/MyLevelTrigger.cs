/*
 * Level-trigger settings (channel, mode and threshold) that produce the library trigger and
 * round-trip through XML. CreateApiTrigger builds a software temperature-level trigger when the
 * channel's input range is a thermocouple range, and a hardware voltage-level trigger otherwise.
 * Settings are written as Channel (only for logical channels, by true name), Mode and Threshold
 * elements, and read back by matching those element names.
 */
using System;
using System.Xml;
using Omega.Daq;
using Omega.Daq.Daq2401;

namespace DaqCentral.Devices.Daq2401 {
	/// <summary>
	/// This class is a wrapper around Omega.Daq.LevelTrigger objects
	/// </summary>
	internal class MyLevelTrigger : MyTrigger {
		private Omega.Daq.Channel _channel;
		private double _threshold;
		private LevelTriggerMode _mode;


		public MyLevelTrigger() : this(new Channel(1), LevelTriggerMode.Rising, 5) {}

		internal MyLevelTrigger(Omega.Daq.Channel channel, LevelTriggerMode mode, double threshold) {
			_channel = channel;
			_mode = mode;
			_threshold = threshold;
		}

		internal Channel Channel {
		    get { return _channel; }
		    set { _channel = value; }
		}

	    internal LevelTriggerMode Mode {
	        get { return _mode; }
	        set { _mode = value; }
	    }

	    internal static string SettingsAttributeNameStatic {
			get {
				return "level";
			}
		}

		internal override string SettingsAttributeName {
			get { return SettingsAttributeNameStatic; }
		}

		internal double Threshold {
		    get { return _threshold; }
		    set { _threshold = value; }
		}

		/// <summary>
		/// The copy gets a new trigger object but refers to the same Channel instance as this one.
		/// </summary>
		protected override MyTrigger Copy() {
			return new MyLevelTrigger(Channel, Mode, Threshold);
		}

		internal override Omega.Daq.Trigger CreateApiTrigger() {
			MyInputRangeInfo rangeInfo = MyInputRangeInfo.Lookup(_channel.InputRange);
			if(rangeInfo.IsThermocouple) {
				return Omega.Daq.Trigger.CreateSoftwareTemperatureLevel(_channel, _mode, _threshold);
			} else {
				return Omega.Daq.Trigger.CreateHardwareVoltageLevel(_channel, _mode, _threshold);
			}
		}

		internal override void ReadSettings(Daq2401Device device, XmlReader reader) {
			// Reads until the given reader is exhausted and skips unknown elements. An unmatched
			// true name or an unparseable Mode leaves the current value in place, while
			// non-numeric Threshold content throws.
			while (reader.Read()) {
				if (reader.IsStartElement("Channel")) {
					string trueName = reader.ReadElementContentAsString();
					LogicalChannel logical = device.ChannelByTrueName(trueName);
					if (logical != null) {
						Channel = logical;
					}
				} else if (reader.IsStartElement("Mode")) {
					try {
						this.Mode = (Omega.Daq.LevelTriggerMode)Enum.Parse(typeof(Omega.Daq.LevelTriggerMode), reader.ReadElementContentAsString());
					}catch{}
				} else if (reader.IsStartElement("Threshold")) {
					Threshold = reader.ReadElementContentAsDouble();
				}
			}
		}


		internal override void WriteSettings(Daq2401Device device, XmlWriter writer) {
			// A channel that is not a LogicalChannel is saved without a Channel element, so
			// reading it back keeps whatever channel the trigger already holds.
			LogicalChannel logical = Channel as LogicalChannel;
			if (logical != null) {
				writer.WriteStartElement("Channel");
				writer.WriteValue(logical.TrueName);
				writer.WriteEndElement();
			}
			writer.WriteStartElement("Mode");
			writer.WriteValue(Mode.ToString());
			writer.WriteEndElement();
			writer.WriteStartElement("Threshold");
			writer.WriteValue(Threshold);
			writer.WriteEndElement();
		}
	}
}
