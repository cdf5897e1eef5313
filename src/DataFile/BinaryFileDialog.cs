using DaqCentral.Utilities;
using System.Windows.Forms;

namespace DaqCentral.DataFile
{
    /// <summary>
    /// This makes an Open File Dialog to select a data file.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class BinaryFileDialog<T> : MyFileDialog<T>
        where T : FileDialog, new()
    {
        /// <summary>
        /// No initial path. The filter is always the binary data-file descriptor and extension.
        /// </summary>
        internal BinaryFileDialog() : this("") { }

        internal BinaryFileDialog(string initialFilePath)
            : base(initialFilePath, 
          DataFileFormat.Binary.FileDescriptor,
          DataFileFormat.Binary.Extension)
        {}
    }
}
