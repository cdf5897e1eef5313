/*
 * Known device types, and what a device offers: status with a change event, selected channels,
 * acquisition start and stop returning MyError, display data, a configuration form, and XML
 * settings.
 */
using System.Collections.Generic;
using System.Xml;
using DaqCentral.Utilities;

namespace DaqCentral
{
    internal enum DeviceType
    {
        DAQUSB2401,
        DAQUSB2401DEMO
    }

    internal interface IDevice
    {
        event VoidHandler<DeviceStatus> DeviceStatusChanged;

        DeviceStatus DeviceStatus { get; }
        DeviceType DeviceType { get; }
        bool IsAcquiring { get; }
        List<IChannel> SelectedChannels { get; }

        ConfigurationForm CreateConfigurationForm();
        void DeleteDisplayData();
        void GrabDisplayData();
        bool IsSameDeviceAs(IDevice otherDevice);
        MyError StartAcquisition();
        MyError StopAcquisition();
        void WriteSettings(XmlWriter writer);
    }
}
