/*
 * Writes channel samples as delimited text rows, each starting with time columns. WriteTimingInfo
 * must be called first: it stores the start time and sample interval and writes the start-time
 * line and the column-name and units header rows. WriteData then takes values one at a time,
 * channel by channel, and ends the line after each full scan.
 */
namespace DaqCentral.Devices.Daq2401
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DaqCentral.DataFile;

    internal class Daq2401DelimitedFileWriter : IDataFileWriter
    {
        private List<LogicalChannel> _channelList;
        private string _delimiterString;
        private TimeStyle _timeStyle;
        private StreamWriter _writer;

        private int _dataCounter;
        private DateTime _startTime = new DateTime();
        private DateTime _elapsedTime = new DateTime();
        private TimeSpan _increment = new TimeSpan();

        internal Daq2401DelimitedFileWriter(List<LogicalChannel> channelList, string filePath,
            Delimiter delimiter, TimeStyle timeStyle)
        {
            _channelList = channelList;
            _delimiterString = delimiter.Value;
            _timeStyle = timeStyle;

            Stream outStream = new FileStream(filePath, FileMode.Create);
            // FileMode.Create overwrites an existing file, and UTF8Encoding(false) writes no
            // byte-order mark.
            _writer = new StreamWriter(outStream, new System.Text.UTF8Encoding(false));
        }

        public void Close()
        {
            _writer.Close();
        }

        public void WriteData(double data)
        {
            // The first value of a row is preceded by that row's time columns; the elapsed time
            // then advances one increment for the next row.
            if (_dataCounter == 0)
            {
                _writer.Write(_timeStyle.DelimitedTime(_startTime, _elapsedTime, _delimiterString, false));
                _elapsedTime += _increment;
            }
            // Invariant culture always uses a period as the decimal separator, e.g. 1.5 never
            // becomes 1,5 on a machine with another locale.
            _writer.Write(_delimiterString + data.ToString(System.Globalization.CultureInfo.InvariantCulture));
            _dataCounter++;
            // With three channels, the third call completes the row and ends the line, and the
            // next call starts a new timed row.
            if (_dataCounter >= _channelList.Count)
            {
                _dataCounter = 0;
                _writer.Write(Environment.NewLine);
            }
        }

        public void WriteHeader()
        {
            // Nothing to write here; column headers are written with the timing info.
        }

        public void WriteTimingInfo(System.DateTime time, double increment)
        {
            _startTime = time;
            _elapsedTime = time;
            // The interval in seconds becomes 100-nanosecond ticks, e.g. 0.001 s gives 10,000
            // ticks.
            long ticks = (long)Math.Round(increment * TimeSpan.TicksPerSecond, 0);
            _increment = new TimeSpan(ticks);

            _writer.Write("Start Time" + _delimiterString + _startTime.ToString() + Environment.NewLine);
            _writer.Write(_timeStyle.DelimitedColumnHeaders(_delimiterString, false));
            for (int i = 0; i < _channelList.Count; i++)
            {
                _writer.Write(_delimiterString + _channelList[i].Nickname);
            }
            _writer.Write(Environment.NewLine);
            _writer.Write(_timeStyle.DelimitedUnits(_delimiterString, false));
            for (int i = 0; i < _channelList.Count; i++)
            {
                _writer.Write(_delimiterString + _channelList[i].UnitsLabel);
            }
            _writer.Write(Environment.NewLine);
        }
    }
}
