// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.

namespace Omega.Daq
{
    // The result of a device call: no error, or an error with its reason.
    public sealed class DaqError
    {
        internal static readonly DaqError NoError = new DaqError(null);

        private readonly string _message;

        private DaqError(string message)
        {
            _message = message;
        }

        internal static DaqError Fail(string message)
        {
            return new DaqError(message);
        }

        public bool IsError
        {
            get { return _message != null; }
        }

        public override string ToString()
        {
            return IsError ? _message : "No error";
        }
    }
}
