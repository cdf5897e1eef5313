/*
 * Buffers the scans of a run under one lock. AddScan appends rows, and CopyAndDeleteDataTable
 * hands the whole table to the caller while an empty copy takes its place, so every scan is handed
 * over once. SetChannelsClearData sets the columns and the time between scans, and resets all
 * counts before a run.
 */
namespace DaqCentral.Devices.Daq2401
{
    using System;
    using System.Collections.Generic;

    // holds the scans of the running acquisition until the display timer takes them
    internal class DataStore
    {
        private readonly object _lock = new object();
        private MyDataTable _dataTable = new MyDataTable();
        private double _increment;
        private DateTime _startTime;

        // scans added since the last hand-over, scans handed over before it, and all handed over
        private int _newScans;
        private int _totalStored;
        private int _handedOver;

        internal double Increment
        {
            get { return _increment; }
        }

        internal DateTime StartTime
        {
            get { return _startTime; }
        }

        internal void AddScan(object[] scan)
        {
            lock (_lock)
            {
                _dataTable.AddRow(scan);
                _newScans++;
            }
        }

        internal MyDataTable CopyAndDeleteDataTable()
        {
            lock (_lock)
            {
                // After the swap, AddScan no longer touches the returned table, so the caller can
                // read it outside the lock.
                MyDataTable table = _dataTable;
                _dataTable = table.EmptyCopy();
                // Example: handing over 5 new scans, then 3 more, leaves _totalStored at 0 and
                // then 5, and _handedOver at 5 and then 8. GetTotalStored thus gives the position
                // of the first scan in the latest table handed over.
                _totalStored = _handedOver;
                _handedOver += _newScans;
                _newScans = 0;
                return table;
            }
        }

        internal int GetTotalStored()
        {
            lock (_lock)
            {
                return _totalStored;
            }
        }

        internal void SetChannelsClearData(List<LogicalChannel> channels, double scanRate)
        {
            lock (_lock)
            {
                _dataTable = new MyDataTable(channels);
                // The increment is the time between scans: 1000 scans per second gives 0.001
                // seconds.
                _increment = 1.0 / scanRate;
                _newScans = _totalStored = _handedOver = 0;
            }
        }

        internal void SetStartTime(DateTime startTime)
        {
            _startTime = startTime;
        }
    }
}
