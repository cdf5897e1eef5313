/*
 * Holds the header fields of a data file as plain settable properties, filled by a reader and used
 * by consumers such as the exporter. Strings and lists start empty rather than null, so a new
 * instance can be read without null checks, and the start time defaults to DateTime's zero value.
 * NumberOfColumns is stored on its own; nothing here keeps it in step with the lengths of the name
 * or unit lists.
 */
using System;
using System.Collections.Generic;

namespace DaqCentral.DataFile {
    class HeaderContents {
        private string _assemblyVersion = "";
        private string _dataFileVersion = "";
        private List<string> _nicknames = new List<string>();
        private DateTime _startTime = new DateTime();
        private List<string> _trueNames = new List<string>();
        private List<string> _units = new List<string>();
        /// <summary>
        /// Seconds between successive samples; the exporter converts it to ticks with
        /// TicksPerSecond.
        /// </summary>
        private double _increment;
        private int _numberOfColumns;

        internal string AssemblyVersion {
            get { return _assemblyVersion; }
            set { _assemblyVersion = value; }
        }
        internal string DataFileVersion {
            get { return _dataFileVersion; }
            set { _dataFileVersion = value; }
        }
        internal double Increment {
            get { return _increment; }
            set { _increment = value; }
        }
        internal List<string> Nicknames {
            get { return _nicknames; }
            set { _nicknames = value; }
        }
        internal int NumberOfColumns {
            get { return _numberOfColumns; }
            set { _numberOfColumns = value; }
        }
        internal DateTime StartTime {
            get { return _startTime; }
            set { _startTime = value; }
        }
        internal List<string> TrueNames {
            get { return _trueNames; }
            set { _trueNames = value; }
        }
        internal List<string> Units {
            get { return _units; }
            set { _units = value; }
        }
    }
}
