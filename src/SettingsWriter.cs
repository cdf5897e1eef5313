/*
 * Writes devices and global settings as UTF-8 XML. WriteSettingsToFile produces the full file that
 * SettingsReader loads: a Settings root with assemblyVersion and settingsVersion attributes, then
 * the global settings, then a DeviceList with one Device element per device, each tagged with its
 * type. WriteDeviceLine writes one device's settings on a single unindented line with no
 * declaration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

namespace DaqCentral
{
    class SettingsWriter
    {
        private static readonly Encoding FileEncoding = Encoding.UTF8;
        /// <summary>
        /// Written as the settingsVersion attribute; SettingsReader only steps past it.
        /// </summary>
        private static readonly String SettingsFileVersion = "0.0";

        /// <summary>
        /// Writes the settings of a single device to path as an XML fragment, overwriting any
        /// existing file. The returned stream is left open.
        /// </summary>
        internal static Stream WriteDeviceLine(String path, IDevice device)
        {
            Stream outStream = new FileStream(path, FileMode.Create);
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.CheckCharacters = true;
            // Keeps the stream open after writer.Close so it can be returned; the caller must
            // close it.
            settings.CloseOutput = false;
            settings.Encoding = SettingsWriter.FileEncoding;
            // Fragment conformance lets the device write elements without a root element or
            // declaration.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.Indent = false;
            settings.NewLineHandling = NewLineHandling.None;
            settings.OmitXmlDeclaration = true;

            XmlWriter writer = XmlWriter.Create(outStream, settings);
            device.WriteSettings(writer);
            writer.Close();
            return outStream;
        }

        internal static void WriteSettingsToFile(String path, List<IDevice> deviceList,
                                                 GlobalSettings globalSettings)
        {
            Stream outStream = new FileStream(path, FileMode.Create);
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.CheckCharacters = true;
            settings.Encoding = SettingsWriter.FileEncoding;
            // Closing the writer also closes the FileStream; the outStream.Close at the end then
            // has no further effect.
            settings.CloseOutput = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;
            settings.Indent = true;
            settings.NewLineHandling = NewLineHandling.Replace;
            settings.OmitXmlDeclaration = false;

            XmlWriter writer = XmlWriter.Create(outStream, settings);

            writer.WriteStartDocument();

            writer.WriteStartElement("Settings");

            writer.WriteStartAttribute("assemblyVersion");
            writer.WriteValue(GlobalSettings.FullVersion);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("settingsVersion");
            writer.WriteValue(SettingsFileVersion);
            writer.WriteEndAttribute();

            globalSettings.WriteSettings(writer);

            writer.WriteStartElement("DeviceList");

            foreach (IDevice device in deviceList)
            {
                writer.WriteStartElement("Device");

                // SettingsReader compares this name against DeviceType names to decide how to load
                // the device.
                writer.WriteStartAttribute("type");
                writer.WriteValue(device.DeviceType.ToString());
                writer.WriteEndAttribute();

                device.WriteSettings(writer);
                writer.WriteEndElement();
            }

            // Ends DeviceList; the next call ends the Settings root.
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.WriteEndDocument();

            // Flushes the buffered XML to the file before it is closed.
            writer.Close();
            outStream.Close();
        }
    }
}
