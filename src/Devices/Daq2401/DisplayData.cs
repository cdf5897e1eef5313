/*
 * Holds the latest data table for display and lets readers fetch a channel's whole column or its
 * last value. One lock covers the table swap, the clearing and the reads, so they do not
 * interleave.
 */
using System.Collections.Generic;

namespace DaqCentral.Devices.Daq2401
{
    internal class DisplayData
    {
        MyDataTable _dataTable;

        private readonly object _lock = new object();

        // Valid denotes whether there is real data inside this.
        private bool _valid;

        internal DisplayData()
        {
            _dataTable = new MyDataTable();
        }

        internal bool Valid
        {
            get { return _valid; }
        }

        internal void SetData(MyDataTable data)
        {
            lock (_lock)
            {
                // The table is kept by reference, not copied, so ClearData later clears this same
                // table.
                _dataTable = data;
                _valid = true;
            }
        }

        internal void ClearData()
        {
            lock (_lock)
            {
                _valid = false;
                _dataTable.Clear();
            }
        }

        internal bool AllDisplayData(LogicalChannel channel, out List<double> dataList)
        {
            string name = channel.TrueName;
            dataList = new List<double>();

            lock (_lock)
            {
                if (!_dataTable.ContainsColumnName(name))
                {
                    return false;
                }
                // A column that exists in an empty table still counts as no data, and dataList
                // stays empty.
                if (_dataTable.Count == 0)
                {
                    return false;
                }
                dataList = _dataTable.GetColumn(name);
            }
            return true;
        }

        internal bool LatestValue(LogicalChannel channel, out double data)
        {
            data = 0;
            lock (_lock)
            {
                if (_dataTable.ContainsColumnName(channel.TrueName))
                {
                    List<double> list = _dataTable.GetColumn(channel.TrueName);
                    // For a column holding [1.2, 3.4], the index is 1 and 3.4 is returned; an
                    // empty column gives -1, which leaves data at 0 and returns false.
                    int index = list.Count - 1;
                    if (index >= 0)
                    {
                        data = list[index];
                    }
                    else
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }
    }
}
