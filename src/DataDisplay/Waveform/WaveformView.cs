/*
 * Shows waveform graphs side by side, one WaveformPanel per column, for the given devices. The
 * window starts with one graph on the first selected channel found across the devices, under a
 * strip that holds the options button. That button opens AllWaveformOptionsForm with a
 * panel/options pair for each current graph and a factory for new graphs. On OK, the graph table
 * is rebuilt from the pairs the form returns. If no device has a selected channel when the window
 * first appears, a message is shown and the window closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DaqCentral.Utilities;
using DaqCentral.Utilities.TreeOptions;

namespace DaqCentral.DataDisplay.Waveform {
    internal class WaveformView : Form {
        private const string _IconResourcePath = "DaqCentral.icons.otheroptions.ico";
        private const string _OptionsTitle = "Waveform Options";

        /// <summary>
        /// Held by reference, so FirstSelectedChannel reads each device's selection as it stands at
        /// the time of the call.
        /// </summary>
        private List<IDevice> _deviceList;
        private List<WaveformPanel> _subviews = new List<WaveformPanel>();
        private TableLayoutPanel uxGraphPanel;

        internal WaveformView(List<IDevice> deviceList) {
            _deviceList = deviceList;
            Text = "Waveform";
            Size = new Size(800, 400);

            _subviews.Add(new WaveformPanel(deviceList, FirstSelectedChannel()));

            Button uxOptionsButton = new MyIcon(_IconResourcePath, 24, 24).CreateButton();
            uxOptionsButton.Click += new EventHandler(uxOptionsButton_Click);
            ToolTip uxToolTip = new ToolTip() { ShowAlways = true };
            uxToolTip.SetToolTip(uxOptionsButton, _OptionsTitle);

            FlowLayoutPanel uxOptionsFlow = new FlowLayoutPanel() { Dock = DockStyle.Top, Height = 40 };
            uxOptionsFlow.Controls.Add(uxOptionsButton);
            uxGraphPanel = new TableLayoutPanel() { Dock = DockStyle.Fill };
            uxGraphPanel.Controls.Add(_subviews[0]);
            // The fill panel goes in ahead of the top strip because docking is laid out from the
            // end of the collection. The strip takes the top 40 pixels first and the graphs fill
            // the rest.
            Controls.AddRange(new Control[] { uxGraphPanel, uxOptionsFlow });

            // as MultipleDeviceView: nothing to show without a selected channel
            Shown += delegate(object sender, EventArgs e) {
                if (FirstSelectedChannel() == NullChannel.Null) {
                    NoChannelsMessageBox.Show(this);
                    Close();
                }
            };
        }

        /// <summary>
        /// Returns the live list, which the options handler clears and refills in place rather than
        /// replacing.
        /// </summary>
        internal List<WaveformPanel> Subviews {
            get { return _subviews; }
        }

        /// <summary>
        /// Scans devices in list order and returns the first channel of the first device that has
        /// any selection. For example, with nothing selected on the first device and channels 3 and
        /// 5 on the second, channel 3 is returned. NullChannel.Null means there is none.
        /// </summary>
        private IChannel FirstSelectedChannel() {
            foreach (IDevice device in _deviceList) {
                if (device.SelectedChannels.Count > 0) {
                    return device.SelectedChannels[0];
                }
            }
            return NullChannel.Null;
        }

        private void uxOptionsButton_Click(object sender, EventArgs e) {
            List<ObjectPanelPair> options = new List<ObjectPanelPair>();
            foreach (WaveformPanel panel in _subviews) {
                options.Add(new ObjectPanelPair(panel, panel.CreateOptionsPanel()));
            }

            NewPairDelegate newPair = delegate() {
                WaveformPanel panel = new WaveformPanel(_deviceList, FirstSelectedChannel());
                return new ObjectPanelPair(panel, panel.CreateOptionsPanel());
            };

            Icon icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(_IconResourcePath));
            AllWaveformOptionsForm optionsForm = new AllWaveformOptionsForm(_OptionsTitle, icon, options, newPair);
            if (optionsForm.ShowDialog(this) == DialogResult.OK) {
                // Pairs are matched by reference, so graphs kept in the dialog are reused and only
                // the removed ones are disposed.
                foreach (WaveformPanel old in _subviews) {
                    if (!optionsForm.ObjectPanelPairs.Exists(pair => pair.Object == old)) {
                        old.Dispose();
                    }
                }
                _subviews.Clear();
                uxGraphPanel.Controls.Clear();
                uxGraphPanel.ColumnStyles.Clear();
                // Each column gets the same percent weight, so three pairs give three columns of a
                // third of the width each.
                uxGraphPanel.ColumnCount = optionsForm.ObjectPanelPairs.Count;
                foreach (ObjectPanelPair pair in optionsForm.ObjectPanelPairs) {
                    WaveformPanel panel = (WaveformPanel)pair.Object;
                    panel.UpdateFromOptionsPanel((WaveformOptionsPanel)pair.ITreeOptionsPanel);
                    uxGraphPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 1));
                    panel.MinimumSize = Size.Empty;
                    _subviews.Add(panel);
                    uxGraphPanel.Controls.Add(panel);
                }
            }
            // Reached after both OK and cancel.
            optionsForm.Dispose();
            icon.Dispose();
        }
    }
}
