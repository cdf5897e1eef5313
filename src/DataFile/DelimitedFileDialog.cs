/*
 * Specializes the generic file dialog wrapper for delimited data files: every constructor passes
 * the delimited format's extension, and all but the last also pass its descriptor; the
 * parameterless one starts with an empty initial path.
 */
using System.Windows.Forms;
using DaqCentral.Utilities;

namespace DaqCentral.DataFile {
    class DelimitedFileDialog<T> : MyFileDialog<T>
        where T : FileDialog, new() {

        internal DelimitedFileDialog()
            :this("") {
        }

        internal DelimitedFileDialog(string initialFilePath)
            : base(initialFilePath, DataFileFormat.Delimited.FileDescriptor, DataFileFormat.Delimited.Extension) {
        }

        internal DelimitedFileDialog(string initialFilePath, string customDescriptor)
            :base(initialFilePath, customDescriptor, DataFileFormat.Delimited.Extension) {
        }
    }
}
