/*
 * Graphs the streamed data of one or more channels, with a name and device header above the graph
 * and a legend in the lower split pane. The constructor starts with one plot for the initial
 * channel. UpdateFromOptionsPanel throws away all plots and builds one per chosen channel.
 * UpdateData is then polled to append each channel's new points to its plot, using a PlotTracker
 * per channel to place the first point on the time axis.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using NationalInstruments.UI;
using Omega.Daq;
using NationalInstruments.UI.WindowsForms;
using DaqCentral.Utilities.TreeOptions;
using DaqCentral.Utilities;

namespace DaqCentral.DataDisplay.Waveform {
    internal class WaveformPanel : Panel {
        /// <summary>
        /// Sets the HistoryCapacity of every plot this panel creates; the options panel can change
        /// it, and the new value takes effect when the plots are rebuilt.
        /// </summary>
        private int _pointsToGraph=1000;
        private List<IDevice> _deviceList;

        private WaveformGraph uxWaveform;
        private Legend uxLegend;
        private Label uxName;
        private Label uxDeviceName;

        /// <summary>
        /// Channels polled by UpdateData. The options panel replaces this list as a whole, and only
        /// channels that also have an entry in _plotLookup get drawn.
        /// </summary>
        private List<IChannel> _updateableChannels;
        /// <summary>
        /// Maps each shown channel to its plot and a count of points already appended; its keys
        /// also seed the channel list of the next options panel.
        /// </summary>
        private Dictionary<IChannel, PlotTracker> _plotLookup;

        private object _lockUpdate = new object();

        internal WaveformPanel(List<IDevice> deviceList, IChannel initialChannel)
            : this(deviceList, initialChannel, "Waveform Name") {
        }

        internal WaveformPanel(List<IDevice> deviceList, IChannel initialChannel, string name) {
            _deviceList = deviceList;
            _updateableChannels = new List<IChannel>(new IChannel[] { initialChannel });

            AutoSize = true;
            MinimumSize = new System.Drawing.Size(400, 200);
            Dock = DockStyle.Fill;

            //configure the graph control
            uxWaveform = new WaveformGraph();
            // BeginUpdate and EndUpdate bracket the axis and plot setup so the graph redraws once
            // at the end rather than after each change.
            uxWaveform.BeginUpdate();
            uxWaveform.Dock = DockStyle.Fill;
            uxWaveform.UseColorGenerator = true;
            YAxis yAxis = new YAxis();
            uxWaveform.YAxes.Add(yAxis);
            XAxis xAxis = new XAxis();
            uxWaveform.XAxes.Add(xAxis);
            uxWaveform.InteractionMode = GraphInteractionModes.EditRange;
            xAxis.MajorDivisions.LabelFormat = new FormatString(FormatStringMode.Numeric, "0.0000");
            xAxis.Mode = AxisMode.AutoScaleExact;
            xAxis.InteractionMode = ScaleInteractionMode.Unlocked;
            // The y scale takes the initial channel's suggested range and is Fixed, so it does not
            // follow channels chosen later in the options.
            yAxis.Range = new NationalInstruments.UI.Range(initialChannel.SuggestedRange.Minimum, initialChannel.SuggestedRange.Maximum);
            yAxis.Mode = AxisMode.Fixed;
            yAxis.InteractionMode = ScaleInteractionMode.AutoScaleAtRangeBoundaries;

            //configure the plot
            uxWaveform.Plots.Clear();
            WaveformPlot plot = new WaveformPlot();
            plot.HistoryCapacity = _pointsToGraph;
            uxWaveform.Plots.Add(plot);

            uxWaveform.EndUpdate();

            _plotLookup = new Dictionary<IChannel, PlotTracker>();
            // The tracker starts at zero points so that the first UpdateData call bringing data
            // sets this plot's x origin.
            _plotLookup.Add(initialChannel, new PlotTracker(0, plot));

            //configure the legend
            uxLegend = new Legend();
            uxLegend.Dock = DockStyle.Fill;
            uxLegend.Items.Add(new LegendItem(plot, String.Format("{0} ({1})", initialChannel.ToString(), initialChannel.UnitsLabel)));

            uxName = AutoControls.CreateLabel(name);
            string deviceName = "";
            if (initialChannel.ParentDevice!=null) {
                deviceName = "[" + initialChannel.ParentDevice.ToString() + "]";
            } else {
                deviceName = "[Device]";
            }
            uxDeviceName = AutoControls.CreateLabel(deviceName);

            TableLayoutPanel uxTable = AutoControls.CreateTableLayoutPanel(1, 2, TableLayoutPanelGrowStyle.FixedSize);
            uxTable.BorderStyle = System.Windows.Forms.BorderStyle.None;
            uxTable.Dock = DockStyle.Fill;

            // The graph and its header sit in the first pane and the legend in the second, with
            // the splitter 300 pixels in.
            SplitContainer split = new SplitContainer {Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle, SplitterDistance = 300};
            FlowLayoutPanel flow = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
            flow.Controls.AddRange(new Control[] { uxName, uxDeviceName });
            uxTable.Controls.AddRange(new Control[] { flow, uxWaveform });

            split.Panel1.Controls.Add(uxTable);
            split.Panel2.Controls.Add(uxLegend);

            Controls.Add(split);
        }

        internal DaqCentral.Utilities.TreeOptions.ITreeOptionsPanel CreateOptionsPanel() {
            List<IChannel> channels = new List<IChannel>(_plotLookup.Keys);
            return new WaveformOptionsPanel(_deviceList, uxName.Text, channels, _pointsToGraph);
        }

        public override string ToString() {
            return uxName.Text;
        }

        internal void UpdateFromOptionsPanel(WaveformOptionsPanel optionsPanel) {
            uxName.Text = optionsPanel.WaveformName;
            // The device label is rebuilt from the options panel's SelectedDevice text rather than
            // from the channels' parent devices.
            uxDeviceName.Text = "["+optionsPanel.SelectedDevice+"]";
            _pointsToGraph = optionsPanel.PointsToGraph;
            _updateableChannels = optionsPanel.UpdateableChannels;

            uxWaveform.BeginUpdate();
            // All data, plots, trackers and legend items are cleared so every chosen channel
            // starts with a fresh plot, count and x origin.
            uxWaveform.ClearData();
            uxWaveform.Plots.Clear();
            _plotLookup.Clear();
            uxLegend.Items.Clear();
            foreach (IChannel channel in _updateableChannels) {
                WaveformPlot plot = new WaveformPlot();
                // Dictionary.Add throws if the options list holds the same channel twice.
                _plotLookup.Add(channel, new PlotTracker(0, plot));
                plot.HistoryCapacity = _pointsToGraph;
                uxWaveform.Plots.Add(plot);
                LegendItem item = new LegendItem(plot, String.Format("{0} ({1})", channel.ToString(), channel.UnitsLabel));
                uxLegend.Items.Add(item);
            }

            uxWaveform.EndUpdate();
        }

        /// <summary>
        /// Only channels that have a tracker are drawn, and only when AllDisplayData reports data.
        /// On a channel's first non-empty batch, the plot's start is set to increment times the
        /// channel's stored total. For example, an increment of 0.01 with 500 stored points places
        /// the first point at x = 5.
        /// </summary>
        internal void UpdateData() {
            PlotTracker tracker;
            List<double> displayData;
            foreach (IChannel channel in _updateableChannels) {
                if (_plotLookup.ContainsKey(channel)) {
                    tracker = _plotLookup[channel];
                    if (channel.AllDisplayData(out displayData)) {
                        if (tracker.TotalDisplayed == 0 && displayData.Count > 0) {
                            tracker.Plot.DefaultStart = channel.Increment * channel.GetTotalStored();
                        }
                        // The increment is set on every batch, before the append, so the points
                        // appended next are spaced by the channel's current increment.
                        tracker.Plot.DefaultIncrement = channel.Increment;
                        // The count keeps growing past HistoryCapacity; it is only ever tested
                        // against zero.
                        tracker.TotalDisplayed += displayData.Count;
                        tracker.Plot.PlotYAppend(displayData.ToArray());
                    }
                }
            }
        }

        //simple helper class for book-keeping to keep track of how many points we've graphed for each waveform
        private class PlotTracker {
            int _totalDisplayed;
            WaveformPlot _plot;

            internal PlotTracker(int totalDisplayed, WaveformPlot plot) {
                _totalDisplayed = totalDisplayed;
                _plot = plot;
            }

            internal int TotalDisplayed {
                get { return _totalDisplayed; }
                set { _totalDisplayed = value; }
            }

            internal WaveformPlot Plot {
                get { return _plot; }
            }
        }
    }
}
