/*
 * Rebuilds a Daq2401 device from an XML settings stream. ReadDevice finds a DeviceSettings
 * element, reads the serial number through a subtree reader, creates a simulated or real device
 * from it, then applies each recognised setting element to that device. Triggers and the channel
 * list are handed to subtree readers. ReadChannelList matches Channel elements to the device's
 * channels by their trueName attribute, and ReadChannel applies the per-channel values. Unknown
 * elements are skipped and unparsable enum names leave the default, but malformed numbers or
 * booleans throw from the XmlReader.
 */
using System;
using System.Xml;
using DaqCentral.DataFile;
using Omega.Daq;
namespace DaqCentral.Devices.Daq2401.Settings {
internal class Deserialize {
internal static IDevice ReadDevice(XmlReader deviceTree, bool simulated) {
	Daq2401Device device = null;
	// The inner loop reads to the end of the input, so only the first DeviceSettings element
	// creates a device; if there is none, null is returned.
	while (deviceTree.Read()) {
		if (deviceTree.IsStartElement("DeviceSettings")) {
			//First, find the serial number.
			string serial = FindSerialNumber(deviceTree.ReadSubtree());
			if (simulated) {
				device = new Daq2401Demo(serial);
			} else {
				device = new Daq2401Real(serial);
			}
			// Elements are matched by name in any order; the ReadElementContentAs calls move past
			// each element they read, and unrecognised elements are simply read through.
			while (deviceTree.Read()) {
				if (deviceTree.IsStartElement("Nickname")) {
					device.Nickname = deviceTree.ReadElementContentAsString();
				} else if (deviceTree.IsStartElement("ScanRate")) {
					device.ScanRate = deviceTree.ReadElementContentAsDouble();
				} else if (deviceTree.IsStartElement("AutoCalibrationEnabled")) {
					device.AutoCalEnabled = deviceTree.ReadElementContentAsBoolean();
				} else if (deviceTree.IsStartElement("DataDelimiter")) {
					// Delimiter, file format and time style are stored as integer codes and mapped
					// back through each type's Lookup.
					device.DataDelimiter = Delimiter.Lookup(deviceTree.ReadElementContentAsInt());
				} else if (deviceTree.IsStartElement("DataFileFormat")) {
					device.DataFileFormat = DataFileFormat.Lookup(deviceTree.ReadElementContentAsInt());
				} else if (deviceTree.IsStartElement("DataSaveEnabled")) {
					device.DataSaveEnabled = deviceTree.ReadElementContentAsBoolean();
				} else if (deviceTree.IsStartElement("DataSaveFile")) {
					device.DataSaveFile = deviceTree.ReadElementContentAsString();
				} else if (deviceTree.IsStartElement("DataSaveBehavior")) {
					try {
						// Any parse failure, including an unknown name, keeps the device's
						// existing save behaviour.
						device.DataSaveBehavior = (SaveBehavior)Enum.Parse(typeof(SaveBehavior), deviceTree.ReadElementContentAsString());
					} catch (Exception) {
						//If we couldn't parse it, just leave it at the default.
					}
				} else if (deviceTree.IsStartElement("DataTimeStyle")) {
					device.DataTimeStyle = TimeStyle.Lookup(deviceTree.ReadElementContentAsInt());
				} else if (deviceTree.IsStartElement("StartTrigger")) {
					// Triggers are created only after the device exists because CreateFromSettings
					// receives it.
					device.StartTrigger = MyTrigger.CreateFromSettings(device, deviceTree.ReadSubtree());
				} else if (deviceTree.IsStartElement("StopTrigger")) {
					device.StopTrigger = MyTrigger.CreateFromSettings(device, deviceTree.ReadSubtree());
				} else if (deviceTree.IsStartElement("ThermocoupleUnits")) {
					try {
						// Unlike the save behaviour, an unknown unit name sets Celsius explicitly
						// instead of keeping the current value.
						device.ThermocoupleUnits = (ThermocoupleUnits)Enum.Parse(typeof(ThermocoupleUnits), deviceTree.ReadElementContentAsString());
					} catch (ArgumentException) {
						//We couldn't find the thermocouple units; default to Celsius. 
						device.ThermocoupleUnits = ThermocoupleUnits.Celsius;
					}
				} else if (deviceTree.IsStartElement("ChannelList")) {
					// ReadChannelList closes the subtree reader, which moves the main reader to
					// the ChannelList end tag before the loop continues.
					ReadChannelList(device, deviceTree.ReadSubtree());
				}
			}
		}
	}
	// This also closes the caller's reader, so it cannot be used after this call.
	deviceTree.Close();
	//If we haven't found a device, return null.
	return device;
}

/// <summary>
/// Only Channel elements that carry a trueName attribute are considered; a name the device does not
/// recognise skips that channel and its contents.
/// </summary>
private static void ReadChannelList(Daq2401Device device, XmlReader channelListTree) {
	while (channelListTree.Read()) {
		if (channelListTree.IsStartElement("Channel") && channelListTree.MoveToAttribute("trueName")) {
			string trueName = channelListTree.ReadContentAsString();
			//Go back to the element so we can enter subtrees.
			channelListTree.MoveToElement();
			// An element is matched to a channel by its trueName, not by its nickname.
			LogicalChannel channel = device.ChannelByTrueName(trueName);
			if (channel!=null) {
				ReadChannel(channel, device, channelListTree.ReadSubtree());
			}
		}
	}
	channelListTree.Close();
}

/// <summary>
/// Applies each known child element to the channel; PairIsCombined is written to the device's pair
/// entry for this channel rather than to the channel itself.
/// </summary>
private static void ReadChannel(LogicalChannel channel, Daq2401Device parentDevice, XmlReader channelTree) {
	while (channelTree.Read()) {
		if (channelTree.IsStartElement("Nickname")) {
			channel.Nickname = channelTree.ReadElementContentAsString();
		} else if (channelTree.IsStartElement("On")) {
			channel.On = channelTree.ReadElementContentAsBoolean();
		} else if (channelTree.IsStartElement("UserScale")) {
			channel.UserScale = channelTree.ReadElementContentAsDouble();
		} else if (channelTree.IsStartElement("UserOffset")) {
			channel.UserOffset = channelTree.ReadElementContentAsDouble();
		} else if (channelTree.IsStartElement("PairIsCombined")) {
			parentDevice.Pairs[channel].IsCombined = channelTree.ReadElementContentAsBoolean();
		} else if (channelTree.IsStartElement("InputRange")) {
			try {
				// The bare catch means any failure, not only an unknown name, keeps the default
				// range.
				channel.InputRange = (InputRange)Enum.Parse(typeof(InputRange), channelTree.ReadElementContentAsString());
			} catch {
				//The input range must be bad. Leave it at the default.
			}
		} else if (channelTree.IsStartElement("UnitsLabel")) {
			channel.UnitsLabel = channelTree.ReadElementContentAsString();
		}
	}
	channelTree.Close();
}

/// <summary>
/// Reads until the first SerialNumber element and returns its text; if there is none, the whole
/// subtree is consumed and an empty string is returned.
/// </summary>
private static string FindSerialNumber(XmlReader deviceTree) {
	while (deviceTree.Read()) {
		if (deviceTree.IsStartElement("SerialNumber")) {
			return deviceTree.ReadElementContentAsString();
		}
	}
	deviceTree.Close();
	//The serial number should come before everything else, so if we don't
	//find it, we can stop looking.
	return "";
}
}
}
