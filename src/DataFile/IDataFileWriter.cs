/*
 * Operations of a data file writer: header, start time and sample increment, single values, and
 * close.
 */
using System;

namespace DaqCentral.DataFile
{
    internal interface IDataFileWriter
    {
        void Close();
        void WriteData(double data);
        void WriteHeader();
        void WriteTimingInfo(DateTime startTime, double increment);
    }
}
