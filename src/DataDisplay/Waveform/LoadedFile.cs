/*
 * Pairs a data file's location, resolved to a full path through FileInfo, with the list of column
 * names supplied for it; its display text shows only the bare file name, not the path.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DaqCentral.DataDisplay.Waveform {
    class LoadedFile {
        private FileInfo _fileInfo;
        private List<string> _columnNames;

        internal LoadedFile(string path, List<string> columnNames) {
            _fileInfo = new FileInfo(path);
            _columnNames = columnNames;
        }

        internal List<string> ColumnNames {
            get { return _columnNames; }
        }

        internal string Path {
            get { return _fileInfo.FullName; }
        }

        public override string ToString() {
            return String.Format("File: {0}", _fileInfo.Name);
        }
    }
}
