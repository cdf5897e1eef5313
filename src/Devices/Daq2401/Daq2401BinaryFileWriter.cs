/*
 * Supplies the channel-specific header fields of a binary data file, as overrides the
 * BinaryFileWriter base class calls.
 */
namespace DaqCentral.Devices.Daq2401
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DaqCentral.DataFile;

    internal class Daq2401BinaryFileWriter : BinaryFileWriter
    {
        private List<LogicalChannel> _channelList;

        internal Daq2401BinaryFileWriter(List<LogicalChannel> channelList, string filePath)
            : base(filePath)
        {
            _channelList = channelList;
        }

        protected override void WriteColumnCount(BinaryWriter writer)
        {
            // Written as a 32-bit integer.
            writer.Write(_channelList.Count);
        }

        protected override void WriteColumnNamesNicknames(BinaryWriter writer)
        {
            // Writes three length-prefixed strings per channel, in channel-list order: true name,
            // nickname and units label.
            foreach (LogicalChannel channel in _channelList)
            {
                writer.Write(channel.TrueName);
                writer.Write(channel.Nickname);
                writer.Write(channel.UnitsLabel);
            }
        }
    }
}
