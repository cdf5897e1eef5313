/*
 * Writes a binary data file: WriteHeader must come first, then timing and data values as the
 * caller supplies them, then Close. Subclasses supply the column count and column names part of
 * the header.
 */
using System.IO;
using System;
using System.Text;

namespace DaqCentral.DataFile
{
    internal abstract class BinaryFileWriter 
        : IDataFileWriter
    {
        internal static readonly string DataFileVersion = "0.1";
        private static readonly Encoding FileEncoding = Encoding.UTF8;

        private Stream _stream;
        private BinaryWriter _writer;

        internal BinaryFileWriter(string filePath)
        {
            // FileMode.Create replaces any existing file at the path.
            _stream = new FileStream(filePath, FileMode.Create);
            _writer = new BinaryWriter(_stream, FileEncoding);
        }

        public void WriteHeader()
        {
            // Strings are written length-prefixed in UTF-8, in this order: application version,
            // file format version, then the subclass column fields.
            _writer.Write(GlobalSettings.FullVersion);
            _writer.Write(DataFileVersion);
            this.WriteColumnCount(_writer);
            this.WriteColumnNamesNicknames(_writer);
        }

        public void WriteData(double data)
        {
            _writer.Write(data);
        }

        public void WriteTimingInfo(DateTime time, double increment)
        {
            _writer.Write(time.Ticks);
            _writer.Write(increment);
        }

        public void Close()
        {
            _writer.Close();
        }

        protected abstract void WriteColumnCount( BinaryWriter writer);
        protected abstract void WriteColumnNamesNicknames( BinaryWriter writer);
    }
}
