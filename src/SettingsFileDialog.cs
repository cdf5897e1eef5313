/*
 * Specializes the shared file-dialog wrapper for settings files by supplying their descriptor and
 * extension; the parameterless constructor starts with an empty path.
 */
using System.Windows.Forms;

namespace DaqCentral
{
    internal class SettingsFileDialog<T>
        : DaqCentral.Utilities.MyFileDialog<T> where T : FileDialog, new()
    {
        internal SettingsFileDialog() : this("") { }

        internal SettingsFileDialog(string initialFilePath)
            : base(initialFilePath, SettingsInfo.FileDescriptor, SettingsInfo.FileExtension)
        {
        }
    }
}
