/*
 * Represents one analog input of a Daq2401Device as a named, displayable channel whose data lives
 * in the parent device. The constructor builds a fixed name from the channel number and input
 * mode. It picks the units label from the range's MyInputRangeInfo entry and sets neutral defaults
 * for scale, offset and range status. Data queries, start time and increment are forwarded to the
 * parent device, and the channel passes itself so the device can select its data.
 */
using System;
using System.Collections.Generic;
using Omega.Daq;

namespace DaqCentral.Devices.Daq2401
{
    abstract class LogicalChannel : Channel, IChannel, IDisplayableChannel
    {
        private bool _differential;

        private string _nickname;

        private bool _on;

        private readonly string _trueName;

        private double _userScale;
        private double _userOffset;


        private Daq2401Device _parentDevice;

        private RangeStatus _rangeStatus;

        private string _unitsLabel;

        internal LogicalChannel(int channelNumber,
                ChannelConfiguration configuration, Daq2401Device parentDevice)
            : base(channelNumber, configuration)
        {
            _parentDevice = parentDevice;
            _differential = false;
            _on = false;
            // The true name is "AN" plus the channel number, with a one-letter mode suffix
            // appended below, so channel 3 in differential mode becomes "AN3D"; a mode not listed
            // in the switch adds no suffix.
            _trueName = "AN" + channelNumber.ToString();
            string channelMode = "";
            switch (configuration.ChannelMode)
            {
                case ChannelMode.DifferentialInput:
                    channelMode = "D";
                    break;
                case ChannelMode.GroundReferencedSingleEndedInput:
                    channelMode = "H";
                    break;
                case ChannelMode.SingleEndedInput:
                    channelMode = "L";
                    break;
            }

            // The units can be directly derived from the range.
            MyInputRangeInfo rangeInfo = MyInputRangeInfo.Lookup(InputRange);
            // Lookup throws ArgumentException for a range it has no entry for, so such a channel
            // cannot be constructed; thermocouple ranges get "C" and every other listed range gets
            // "V".
            if (rangeInfo.IsThermocouple)
            {
                _unitsLabel = "C";
            }
            else
            {
                _unitsLabel = "V";
            }

            _trueName += channelMode;

            // The nickname starts equal to the true name and can be changed later while the true
            // name stays fixed; ToString shows the nickname.
            _nickname = _trueName;

            // Scale 1 and offset 0 are the identity settings; this class only stores them and
            // applies neither.
            _userScale = 1.0;

            _userOffset = 0.0;

            _rangeStatus = RangeStatus.Ok;
        }

        /// <summary>
        /// In this class this is false, since _differential is only set in the constructor;
        /// DifferentialChannel overrides it to return true.
        /// </summary>
        internal virtual bool Differential
        {
            get
            {
                return _differential;
            }
        }

        public double Increment
        {
            get 
            {
                return _parentDevice.Increment;
            }
        }

        internal String Nickname
        {
            get
            {
                return _nickname;
            }
            set
            {
                _nickname = value;
            }
        }

        public IDevice ParentDevice
        {
            get 
            {
                return _parentDevice;
            }
        }

        public RangeStatus RangeStatus
        {
            get 
            {
                return _rangeStatus;
            }
            set
            {
                _rangeStatus = value;
            }
        }

        public DateTime StartTime
        {
            get 
            {
                return _parentDevice.StartTime;
            }
        }

        /// <summary>
        /// The range is looked up on every call, so a later change to InputRange is followed; for
        /// thermocouple ranges this gives the 0 to 100 auto range rather than the full sensor
        /// limits.
        /// </summary>
        public Range SuggestedRange
        {
            get
            {
                MyInputRangeInfo rangeInfo =
                    MyInputRangeInfo.Lookup(InputRange);
                return rangeInfo.AutoRange;
            }
        }

        #region Omega.Daq Channel Members

        internal bool On
        {
            get
            {
                return _on;
            }
            set
            {
                _on = value;
            }
        }

        internal string TrueName
        {
            get
            {
                return _trueName;
            }
        }

        public string UnitsLabel
        {
            get
            {
                return _unitsLabel;
            }
            set
            {
                _unitsLabel = value;
            }
        }

        internal double UserScale
        {
            get
            {
                return _userScale;
            }
            set
            {
                _userScale = value;
            }
        }

        internal double UserOffset
        {
            get
            {
                return _userOffset;
            }
            set
            {
                _userOffset = value;
            }
        }

        #endregion Omega.Daq Channel Members

        #region IChannel Members

        /// <summary>
        /// The parent device receives this channel, fills dataList and reports success; LatestValue
        /// works the same way, while GetTotalStored asks the device for its count without naming a
        /// channel.
        /// </summary>
        public virtual bool AllDisplayData(out List<double> dataList)
        {
            return _parentDevice.AllDisplayData(this, out dataList);
        }

        public string FormatToDefault(double data)
        {
            // Rounds half away from zero to six decimals, then formats with exactly six digits, so
            // 0.1234567 gives "0.123457" and 2.5 gives "2.500000".
            return Math.Round(data, 6, MidpointRounding.AwayFromZero).ToString("0.000000");
        }

        public virtual int GetTotalStored()
        {
            return _parentDevice.GetTotalStored();
        }

        public virtual bool LatestValue(out double data)
        {
            return _parentDevice.LatestValue(this, out data);
        }

        #endregion IChannel Members

        #region Object Overrides

        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        /// <returns>
        /// A string representation of this object.
        /// </returns>
        public override string ToString()
        {
            return Nickname;
        }

        #endregion Object Overrides
    }

    /// <summary>
    /// Reports itself as differential and otherwise behaves like LogicalChannel.
    /// </summary>
    class DifferentialChannel : LogicalChannel
    {
        internal DifferentialChannel(int channelNumber,
        ChannelConfiguration configuration,
        SingleEndedChannel highChannel, SingleEndedChannel lowChannel,
        Daq2401Device parentDevice)
            : base(channelNumber, configuration, parentDevice)
        {
        }

        internal override bool Differential
        {
            get
            {
                return true;
            }
        }
    }
}
