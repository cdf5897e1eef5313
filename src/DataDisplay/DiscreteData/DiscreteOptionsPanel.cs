/*
 * Builds an auto-sized options panel that pairs a device combo box, a channel combo box and any
 * caller-supplied controls with labels in a single table. Choosing a device refills the channel
 * list from that device's SelectedChannels and selects the first entry. Each channel selection
 * raises ChangeName with the channel's text. The constructor preselects the initial channel's
 * device and then the channel, and SelectedChannel reports the current choice.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using DaqCentral.Utilities;



namespace DaqCentral.DataDisplay.DiscreteData
{
    internal abstract class DiscreteOptionsPanel: Panel, DaqCentral.Utilities.TreeOptions.ITreeOptionsPanel
    {
        //-----------------------------------------------------------------------------
        // Variables

        private List<IDevice> _deviceList;

        protected Control[] _optionControls;

        private ComboBox uxDeviceList;
        private ComboBox uxChannelList;

        /// <summary>
        /// Starts as an empty delegate so it can be invoked before anyone subscribes, which happens
        /// when the constructor's own selections fire the channel handler.
        /// </summary>
        private VoidHandler<string> changeName = delegate { };






        //-- Functions --//
        //-----------------------------------------------------------------------------
        // Constructors

        internal DiscreteOptionsPanel(List<IDevice> deviceList, IChannel initialChannel, string[] optionTexts, Control[] optionControls)
            :
            base()
        {
            _deviceList = deviceList;
            _optionControls = optionControls;

            Width = 10;
            Height = 10;
            AutoSize = true;


            // Channel setup
            uxDeviceList = new ComboBox();
            uxDeviceList.DropDownStyle = ComboBoxStyle.DropDownList;
            uxDeviceList.Items.AddRange(deviceList.ToArray());
            uxDeviceList.SelectedIndexChanged += new EventHandler(uxDeviceList_SelectedIndexChanged);

            uxChannelList = new ComboBox();
            uxChannelList.DropDownStyle = ComboBoxStyle.DropDownList;
            uxChannelList.SelectedIndexChanged += delegate(object sender, EventArgs e)
            {
                changeName(uxChannelList.Text);
            };


            //--
            // Need to update list position to the current

            IDevice currentDevice = initialChannel.ParentDevice;
            // The device must be chosen before the channel: setting it raises
            // SelectedIndexChanged, which fills uxChannelList and selects its first entry. A
            // parent device missing from the list leaves both lists unselected. With no parent
            // device, the first device is used.
            if (currentDevice != null)
            {
                if (uxDeviceList.Items.Contains(currentDevice))
                    uxDeviceList.SelectedItem = currentDevice;
            }
            else if (uxDeviceList.Items.Count > 0)
                uxDeviceList.SelectedIndex = 0;

            // Replaces the default first-channel pick only when the initial channel is among the
            // device's selected channels; otherwise the first channel stays selected.
            if (uxChannelList.Items.Contains(initialChannel))
                uxChannelList.SelectedItem = initialChannel;
            //-----


            // Add options
            List<string> allTexts = new List<string>();
            // Labels pair with controls by position, so the two fixed labels come before
            // optionTexts just as the two combo boxes come before optionControls.
            allTexts.AddRange(new string[] { "Device:", "Channel:" });
            allTexts.AddRange(optionTexts);

            List<Control> allControls = new List<Control>();
            allControls.AddRange(new Control[] { uxDeviceList, uxChannelList });
            allControls.AddRange(optionControls);


            // Build and arrange options
            TableLayoutPanel optionsTable = AutoControls.CreateLabelControlTable(allTexts.ToArray(),
                                                                                 allControls.ToArray());



            // Main panel
            FlowLayoutPanel uxPanel = new FlowLayoutPanel();
            uxPanel.FlowDirection = FlowDirection.TopDown;
            uxPanel.AutoSize = true;

            uxPanel.Controls.AddRange(new Control[] { optionsTable });
            Controls.Add(uxPanel);
        }



        //-----------------------------------------------------------------------------
        // Events

        event VoidHandler<string> DaqCentral.Utilities.TreeOptions.ITreeOptionsPanel.ChangeName
        {
            add { changeName += value; }
            remove { changeName -= value; }
        }





        //-----------------------------------------------------------------------------
        // Properties

        internal IChannel SelectedChannel
        {
            get 
            { 
                if (uxChannelList.SelectedItem != null)
                    return uxChannelList.SelectedItem as IChannel;

                // With nothing selected, for example a device with no selected channels, callers
                // get NullChannel.Null rather than null.
                return NullChannel.Null;
            }
        }


        //-----------------------------------------------------------------------------
        // GUI / Panel Requirements

        Panel DaqCentral.Utilities.TreeOptions.ITreeOptionsPanel.Panel
        {
            get { return this; }
        }



        //-----------------------------------------------------------------------------
        // Event Handlers

        private void uxDeviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing and refilling means a device change always drops the previous channel
            // choice.
            List<IChannel> selected = ((IDevice)uxDeviceList.SelectedItem).SelectedChannels;
            uxChannelList.Items.Clear();
            uxChannelList.Items.AddRange(selected.ToArray());

            // Setting index 0 raises the channel list's SelectedIndexChanged, so ChangeName fires
            // with the new first channel's text.
            if (uxChannelList.Items.Count > 0)
                uxChannelList.SelectedIndex = 0;
        }
    }
}
