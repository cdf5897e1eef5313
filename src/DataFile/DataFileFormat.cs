/*
 * Defines a fixed set of data file formats, each with a numeric ID, a file extension, a descriptor
 * and a display name. Each instance registers itself in a static ID table when it is constructed,
 * so All and Lookup see exactly the instances declared as static fields. Lookup falls back to
 * Binary for any unknown ID.
 */
using System;
using Omega.Daq;
using System.Collections.Generic;

namespace DaqCentral.DataFile
{
    class DataFileFormat
    {
        /// <summary>
        /// Must be declared before Binary and Delimited: static initializers run in text order, and
        /// the constructor adds to this dictionary, so it has to exist first.
        /// </summary>
        private static Dictionary<int, DataFileFormat> _lookup = new Dictionary<int, DataFileFormat>();

        internal static DataFileFormat Binary = new DataFileFormat(0, ".bin", "Data files", "Binary");
        internal static DataFileFormat Delimited = new DataFileFormat(1, ".csv", "Exported files", "Delimited (.csv)");

        private int _id;
        private String _extension;
        private String _fileDescriptor;
        private String _displayString;

        private DataFileFormat(int id, String extension, String fileDescriptor, String displayString)
        {
            _id = id;
            _extension = extension;
            _fileDescriptor = fileDescriptor;
            _displayString = displayString;

            // Dictionary.Add throws on a repeated key, so each format needs its own ID.
            _lookup.Add(id, this);
        }

        internal String Extension
        {
            get { return _extension; }
        }

        internal String FileDescriptor
        {
            get { return _fileDescriptor; }
        }

        internal int ID
        {
            get { return _id; }
        }

        internal static DataFileFormat[] All()
        {
            DataFileFormat[] result = new DataFileFormat[_lookup.Values.Count];
            _lookup.Values.CopyTo(result, 0);

            return result;
        }

        internal static DataFileFormat Lookup(int id)
        {
            if (_lookup.ContainsKey(id))
            {
                return _lookup[id];
            }
            else
            {
                // E.g. Lookup(7) returns Binary, as does any ID not registered above.
                return DataFileFormat.Binary;
            }
        }

        public override string ToString()
        {
            return _displayString;
        }
    }
}
