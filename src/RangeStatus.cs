namespace DaqCentral
{
    /// <summary>
    /// Simple enumeration where Message can be used to create displays.
    /// </summary>
    internal class RangeStatus
    {
        private string _message;

        /// <summary>
        /// Private constructor: the three static instances below are the only values, so they can
        /// be compared by reference.
        /// </summary>
        private RangeStatus(string message)
        {
            _message = message;
        }

        internal string Message
        {
            get { return _message; }
        }

        internal static RangeStatus Ok = new RangeStatus("");
        internal static RangeStatus OutOfRange = new RangeStatus("Range");
        internal static RangeStatus ThermocoupleOpen = new RangeStatus("TC Open");
    }
}
