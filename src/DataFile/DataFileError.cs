/*
 * Defines two shared data-file error values, one for a file that cannot be opened and one for an
 * unsupported file version, each passing a name and message to MyError.
 */
#region Using Directives
using System;
#endregion

namespace DaqCentral.DataFile
{
    class DataFileError : MyError
    {
        #region Fields
        static internal DataFileError FileOpenError = new DataFileError("Data File Open Error", "Unable to open data file.");
        static internal DataFileError FileVersion = new DataFileError("Data File Version Error", "The data file is a version not supported by this application.");
        #endregion

        #region Constructors
        /// <summary>
        /// Private, so new instances can only be created inside this class, as the two static
        /// fields do.
        /// </summary>
        private DataFileError(string name, string message)
            : base(name, message)
        {
        }
        #endregion
    }
}
