/*
 * Constant descriptor and extension strings that name the binary data file type.
 */
namespace DaqCentral.DataFile
{
    internal static class BinaryFileInfo
    {
        internal static string FileDescriptor
        {
            get { return "Data files"; }
        }

        internal static string FileExtension
        {
            get { return ".bin"; }
        }
           
    }
}
