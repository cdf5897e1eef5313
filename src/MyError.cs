/*
 * Named error result with a message; success is signalled by the shared NoError instance.
 */
namespace DaqCentral
{
    internal class MyError
    {
        private string _name;
        private string _message;

        internal MyError(string name, string message)
        {
            _name = name;
            _message = message;
        }

        internal string Name
        {
            get { return _name; }
        }

        internal string Message
        {
            get { return _message; }
        }

        internal bool IsError
        {
            get
            {
                // This is a reference comparison: a new MyError("", "") still reports IsError as
                // true, and only NoError itself reports false.
                return !(this == MyError.NoError);
            }
        }

        internal static MyError NoError = new MyError("", "");
    }
}
