/*
 * Loads a saved settings XML file and rebuilds the device list from it, optionally also filling a
 * GlobalSettings object. Both public methods use one helper that scans the file once.
 * GlobalSettings elements go to the passed object when requested. Each Device element under
 * DeviceList whose type attribute names a DAQUSB2401 or DAQUSB2401DEMO device is deserialized, and
 * devices of any other type are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DaqCentral.Utilities;
using DaqCentral.Devices.Daq2401.Settings;

namespace DaqCentral
{
    class SettingsReader
    {
        private XmlReaderSettings _settings;

        internal SettingsReader()
        {
            _settings = new XmlReaderSettings();
            _settings.CheckCharacters = true;
            _settings.ConformanceLevel = ConformanceLevel.Document;
            // With CloseInput false, closing the reader leaves the FileStream open, so the helper
            // closes it itself in finally.
            _settings.CloseInput = false;
            _settings.ValidationType = ValidationType.DTD;
        }

        internal List<IDevice> ReadDeviceListFromFile(String path)
        {
            // A fresh GlobalSettings only fills the parameter; with readGlobalSettings false,
            // nothing is read into it.
            return ReadSettingsHelper(path, false, new GlobalSettings());
        }

        internal List<IDevice> ReadSettingsFromFile(String path, GlobalSettings globalSettings)
        {
            return ReadSettingsHelper(path, true, globalSettings);
        }

        private List<IDevice> ReadSettingsHelper(String path, bool readGlobalSettings,
                                                 GlobalSettings globalSettings)
        {
            List<IDevice> deviceList = new List<IDevice>();

            Stream inStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            XmlReader xmlInput = XmlReader.Create(inStream, _settings);
            try
            {

                /* Assumption of Settings file version = 0.0 */

                xmlInput.Read(); // Move to Document node
                xmlInput.ReadToFollowing("Settings"); // Move to Settings node

                // Advance to settingsVersion attribute
                if (xmlInput.MoveToAttribute("settingsVersion"))
                {
                    // Both attributes are only visited and the reader is returned to the Settings
                    // element; their values are not used.
                    xmlInput.MoveToElement();
                }

                // Advance to assemblyVersion attribute
                if (xmlInput.MoveToAttribute("assemblyVersion"))
                {
                    xmlInput.MoveToElement();
                }

                while (xmlInput.Read())
                {
                    if (xmlInput.IsStartElement("GlobalSettings")
                        && readGlobalSettings == true)
                    {
                        XmlReader subInput = xmlInput.ReadSubtree();
                        globalSettings.ReadSettings(subInput);
                    }
                    else if (xmlInput.IsStartElement("DeviceList"))
                    {                    
                        // The subtree reader stays within DeviceList; closing it positions the
                        // outer reader on DeviceList's end tag.
                        XmlReader subInput = xmlInput.ReadSubtree();

                        while (subInput.Read())
                        {
                            if (subInput.IsStartElement("Device"))
                            {
                                if (subInput.MoveToAttribute("type"))
                                {
                                    // Compares against the DeviceType names that SettingsWriter
                                    // stores; the demo type below passes true as ReadDevice's
                                    // second argument.
                                    if (subInput.ReadContentAsString() == DeviceType.DAQUSB2401.ToString())
                                    {
                                        // Steps back from the attribute to the Device element so
                                        // that ReadSubtree covers the whole element.
                                        subInput.MoveToElement();
                                        IDevice device = Deserialize.ReadDevice(subInput.ReadSubtree(), false);
                                        // Null results are dropped, so the list holds only
                                        // non-null devices.
                                        if (device != null) deviceList.Add(device);
                                    }
                                    else if (subInput.ReadContentAsString() == DeviceType.DAQUSB2401DEMO.ToString())
                                    {
                                        subInput.MoveToElement();
                                        IDevice device = Deserialize.ReadDevice(subInput.ReadSubtree(), true);
                                        if (device != null) deviceList.Add(device);
                                    }
                                }
                            }
                        }
                    
                        subInput.Close();
                    }
                }
            }
            finally
            {
                // Both are closed even if parsing throws; the exception still reaches the caller.
                xmlInput.Close();
                inStream.Close();
            }

            return deviceList;
        }
    }
}
