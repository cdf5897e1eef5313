// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.
using System;

namespace Omega.Daq
{
    public class ChannelConfiguration
    {
        public ChannelMode ChannelMode { get; set; }

        public InputRange InputRange { get; set; }
    }

    // A physical input (numbered from 1) read in one mode and range.
    public class Channel
    {
        private readonly int _channelNumber;
        private readonly ChannelMode _channelMode;

        public Channel(int channelNumber)
            : this(channelNumber, new ChannelConfiguration())
        {
        }

        // The configuration is copied: one configuration may serve many channels.
        public Channel(int channelNumber, ChannelConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            _channelNumber = channelNumber;
            _channelMode = configuration.ChannelMode;
            InputRange = configuration.InputRange;
        }

        public InputRange InputRange { get; set; }

        internal int ChannelNumber
        {
            get { return _channelNumber; }
        }

        internal ChannelMode ChannelMode
        {
            get { return _channelMode; }
        }
    }
}
