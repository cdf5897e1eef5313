/*
 * A logical channel that reports itself as not differential. Its constructor hands only the
 * channel number, configuration and parent device to the base.
 */
using Omega.Daq;

namespace DaqCentral.Devices.Daq2401
{
    class SingleEndedChannel : LogicalChannel
    {
        internal override bool Differential { get { return false; } }

        internal SingleEndedChannel(int channelNumber, ChannelConfiguration configuration, SingleEndedChannel partnerChannel, DifferentialChannel diffChannel, Daq2401Device parentDevice)
            : base(channelNumber, configuration, parentDevice)
        {
        }
    }
}
