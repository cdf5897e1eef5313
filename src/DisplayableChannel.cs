/*
 * Wraps a fixed display name so it can be shown as a displayable channel through ToString.
 */
namespace DaqCentral
{
    class DisplayableChannel : IDisplayableChannel
    {
        private string _displayName;

        internal DisplayableChannel(string displayName)
        {
            _displayName = displayName;
        }

        public override string ToString()
        {
            return _displayName;
        }
    }
}
