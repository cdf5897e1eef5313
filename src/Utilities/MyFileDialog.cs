using System.IO;
using System.Windows.Forms;

namespace DaqCentral.Utilities
{
    /// <summary>
    /// A file dialog of type T that shows the files of one kind, starting at a given file.
    /// </summary>
    internal class MyFileDialog<T> where T : FileDialog, new()
    {
        private T _dialog;

        internal MyFileDialog(string initialFilePath, string descriptor, string extension)
        {
            _dialog = new T();
            _dialog.Filter = descriptor + " (*" + extension + ")|*" + extension;
            _dialog.DefaultExt = extension;
            _dialog.AddExtension = true;
            if (!string.IsNullOrEmpty(initialFilePath))
            {
                _dialog.InitialDirectory = Path.GetDirectoryName(initialFilePath);
                _dialog.FileName = Path.GetFileName(initialFilePath);
            }
        }

        internal T Dialog
        {
            get { return _dialog; }
        }
    }
}
