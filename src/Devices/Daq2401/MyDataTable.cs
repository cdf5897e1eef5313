/*
 * Stores sampled values column by column, one list of doubles per channel, reachable by position
 * for appending scans and by name for lookups. The positional list and the name dictionary share
 * the same list objects, so data added through one is visible through the other.
 */
namespace DaqCentral.Devices.Daq2401
{
    using System;
    using System.Collections.Generic;

    internal class MyDataTable
    {
        private List<List<double>> _columnList = new List<List<double>>();
        private Dictionary<string, List<double>> _lookup = new Dictionary<string, List<double>>();

        internal MyDataTable() { }

        internal MyDataTable(List<LogicalChannel> channelList)
        {
            foreach (LogicalChannel channel in channelList)
            {
                List<double> column = new List<double>();
                _columnList.Add(column);
                // Dictionary.Add throws if two channels share a TrueName.
                _lookup.Add(channel.TrueName, column);
            }
        }

        private MyDataTable(List<string> columnList)
        {
            foreach (string columnName in columnList)
            {
                List<double> column = new List<double>();
                _columnList.Add(column);
                _lookup.Add(columnName, column);
            }
        }

        internal int Count
        {
            get { return _columnList.Count; }
        }

        internal void AddRow(object[] scan)
        {
            if (scan.Length == _columnList.Count)
            {
                for (int i = 0; i < scan.Length; i++)
                {
                    // Scan values go into columns by position and must be boxed doubles, or the
                    // cast fails.
                    _columnList[i].Add((double)scan[i]);
                }
            }
            else
            {
                throw new ArgumentException("Mismatch between data table size and scan size.");
            }
        }

        internal void Clear()
        {
            // Removes the columns themselves, not just their data, so Count drops to 0 and
            // afterwards only empty scans are accepted.
            _columnList.Clear();
            _lookup.Clear();
        }

        internal bool ContainsColumnName(string name)
        {
            return _lookup.ContainsKey(name);
        }

        internal MyDataTable EmptyCopy()
        {
            List<string> nameList = new List<string>(_lookup.Keys.Count);
            foreach (string name in _lookup.Keys)
            {
                nameList.Add(name);
            }
            // The copy has the same column names but no values.
            return new MyDataTable(nameList);
        }

        internal List<double> GetColumn(string name)
        {
            if (_lookup.ContainsKey(name))
            {
                // Returns the live column list, so changes to it alter the table.
                return _lookup[name];
            }
            else
            {
                throw new ArgumentException("The data table doesn't contain an entry for that column.");
            }
        }
    }
}
