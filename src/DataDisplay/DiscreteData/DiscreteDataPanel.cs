/*
 * Base panel for single-channel displays. It lays out a one-column table with a bold channel
 * nickname over a bracketed device label in the top row and a subclass-supplied display control
 * filling the bottom row. Options flow in a fixed order: the subclass builds an options panel, and
 * UpdateFromOptions hands it to the virtual EnactOptions. EnactOptions calls SetChannel, which
 * stores the channel and rewrites the labels. The device list starts empty until SetDeviceList
 * replaces it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DaqCentral.Utilities.TreeOptions;
using System.Drawing;
using DaqCentral.Utilities;
using NationalInstruments.UI.WindowsForms;
using NationalInstruments.UI;

namespace DaqCentral.DataDisplay.DiscreteData {
    /// <summary>
    /// Abstract base class to show discrete data from a single device.
    /// </summary>
    internal abstract class DiscreteDataPanel : Panel, ISingleDiscreteDataView {
        protected List<IDevice> _deviceList;
        protected IChannel _channel;
        /// <summary>
        /// Holds the subclass's display control as a plain Control; subclasses cast it back to
        /// reach their specific type.
        /// </summary>
        protected Control _control;

        //UI element variables
        //---------------------
        Label uxDevice, uxNickname;
        Panel _uxLabelsPanel;
        TableLayoutPanel uxTable;

        /// <summary>
        /// When true, the nickname label gets the channel's units appended in parentheses, e.g.
        /// "Probe (V)".
        /// </summary>
        bool _showUnitsInHeader;

        internal DiscreteDataPanel(Control control, IChannel channel, bool showUnitsInHeader) {
            //store the items we've been passed
            _channel = channel;
            _control = control;
            
            //Initialize UI elements
            _showUnitsInHeader = showUnitsInHeader;
            // Starts as an empty list so that an options panel built before SetDeviceList still
            // receives a non-null list.
            _deviceList = new List<IDevice>(0);
            uxDevice = AutoControls.CreateLabel("");
            uxNickname = AutoControls.CreateLabel("");
            uxNickname.Font = new Font(uxNickname.Font, FontStyle.Bold); 
            _control.Dock = DockStyle.Fill;

            uxTable = new TableLayoutPanel();
            uxTable.ColumnCount = 1;
            uxTable.RowCount = 2;
            uxTable.AutoSize = true;
            uxTable.Dock = DockStyle.Fill;

            //since we don't know if the device or nickname is going to be longer, put them in a panel so we can
            //label the device below the nickname
            _uxLabelsPanel = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);
            // The labels are filled before they are added to the flow panel; a null channel here
            // gives the placeholder texts.
            SetChannelLabels(channel);
            _uxLabelsPanel.Controls.AddRange(new Control[] { uxNickname, uxDevice });

            //add the UI elements to the table
            uxTable.Controls.Add(_uxLabelsPanel, 0, 0);
            uxTable.Controls.Add(_control, 0, 1);
            this.Controls.Add(uxTable);
        }
        

        //ISingleDiscreteDataView functions
        //----------------------------------
        internal void SetDeviceList(List<IDevice> deviceList) {
            _deviceList = deviceList;
        }

        /// <summary>
        /// A null channel shows "Device" and "Name". A channel with no parent device still shows
        /// its own name, but shows "Device" instead of the bracketed device name.
        /// </summary>
        internal void SetChannelLabels(IChannel channel) {
            if(channel != null) {
                IDevice dev = channel.ParentDevice;
                if(dev != null) {
                    uxDevice.Text = "[" + channel.ParentDevice.ToString() + "]";
                } else {
                    uxDevice.Text = "Device";
                }
                string nick = channel.ToString();
                if(_showUnitsInHeader) {
                    nick += String.Format(" ({0})", channel.UnitsLabel);
                }
                uxNickname.Text = nick;
            } else {
                uxDevice.Text = "Device";
                uxNickname.Text = "Name";
            }
        }

        public virtual void SetChannel(IChannel channel) {
            _channel = channel;
            SetChannelLabels(channel);
        }

        public override string ToString() {
            return _channel.ToString();
        }

        /// <summary>
        /// An options panel of any other type is ignored, because the as-cast yields null.
        /// </summary>
        public void UpdateFromOptions(Panel optionsPanel) {
            DiscreteOptionsPanel panel = optionsPanel as DiscreteOptionsPanel;

            if (panel != null) {
                EnactOptions(panel);
            }
        }

        /// <summary>
        /// Overrides call this first so the channel and labels are switched before they apply their
        /// own settings.
        /// </summary>
        protected virtual void EnactOptions(DiscreteOptionsPanel optionsForm) {
            SetChannel(optionsForm.SelectedChannel);
        }

        //must be overridden
        //------------------
        public abstract ITreeOptionsPanel CreateOptionsPanel();
        public abstract bool UpdateData();
    }
}
