/*
 * Edits a level trigger's channel, mode and threshold. Each control writes straight into the
 * trigger copy held by the base class. The channel list holds the device's logical channels, and
 * the first selection is the one whose TrueName matches the trigger's channel, else the first
 * channel. A partner display, the other of start and stop, is kept on the same channel index as
 * this one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DaqCentral.Utilities;
using Omega.Daq;

namespace DaqCentral.Devices.Daq2401.Configuration.TriggersDisplay
{
    internal class LevelTriggerDisplay : TriggerDisplayGeneric<MyLevelTrigger>
    {
        private ComboBox _uxChannel;

        private LevelTriggerDisplay _partnerDisplay;

        internal LevelTriggerDisplay(MyTrigger trigger, List<LogicalChannel> channels)
            : base(trigger)
        {
            _uxChannel = new ComboBox();
            _uxChannel.DropDownStyle = ComboBoxStyle.DropDownList;
            _uxChannel.Items.AddRange(channels.ToArray());

            ComboBox uxMode = new ComboBox();
            uxMode.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (LevelTriggerMode mode in Enum.GetValues(typeof(LevelTriggerMode)))
            {
                uxMode.Items.Add(mode);
            }
            // Set before the mode handler is attached, so this initial selection writes nothing
            // back.
            uxMode.SelectedItem = _trigger.Mode;

            NumericUpDown uxThreshold = AutoControls.CreateNumericUpDown((decimal)_trigger.Threshold, 3, -10000, 10000, 80);

            _panel = AutoControls.CreateLabelControlTable(new string[] { "Channel:", "Mode:", "Threshold:" },
                new Control[] { _uxChannel, uxMode, uxThreshold });

            // Attached before the initial index is set below, so that setting stores a channel of
            // this device into the trigger. No partner is set yet during construction.
            _uxChannel.SelectedIndexChanged += delegate(object sender, EventArgs e)
            {
                _trigger.Channel = (LogicalChannel)_uxChannel.SelectedItem;
                // The inequality check ends the exchange. For example, if this display moves to
                // index 2 while the partner is at 0, the partner is set to 2, and its own handler
                // then finds the indexes equal and stops.
                if (_partnerDisplay != null && _partnerDisplay.SyncChannelIndex != SyncChannelIndex)
                {
                    _partnerDisplay.SyncChannelIndex = SyncChannelIndex;
                }
            };
            // the default level trigger's channel is not one of the device's: take the first;
            // an imported trigger's channel is another device's: take the one of the same name
            LogicalChannel current = _trigger.Channel as LogicalChannel;
            // The index is -1 when the trigger's channel is not a LogicalChannel or no name
            // matches, and either case falls back to 0. The channel list must therefore not be
            // empty, or index 0 is out of range for the combo box.
            int index = current == null ? -1 : channels.FindIndex(delegate(LogicalChannel c) { return c.TrueName == current.TrueName; });
            SyncChannelIndex = index >= 0 ? index : 0;

            uxMode.SelectedIndexChanged += delegate(object sender, EventArgs e)
            {
                _trigger.Mode = (LevelTriggerMode)uxMode.SelectedItem;
            };
            uxThreshold.ValueChanged += delegate(object sender, EventArgs e)
            {
                _trigger.Threshold = (double)uxThreshold.Value;
            };
        }

        // the level display of the other (start or stop) trigger, kept on the same channel
        internal LevelTriggerDisplay PartnerDisplay
        {
            get { return _partnerDisplay; }
            set { _partnerDisplay = value; }
        }

        internal int SyncChannelIndex
        {
            get { return _uxChannel.SelectedIndex; }
            set { _uxChannel.SelectedIndex = value; }
        }

        public override string ToString()
        {
            return "Level";
        }
    }
}
