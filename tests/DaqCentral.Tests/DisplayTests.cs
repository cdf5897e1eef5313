/*
 * Feeds each kind of data display from a running one-channel demo device and checks what it shows.
 * Feed shows the display's form and starts acquisition. It then polls GrabDisplayData until the
 * first channel reports a latest value, pushes that to the display with UpdateData, and stops
 * acquisition. Tests read the shown value back from the display's controls, often through private
 * fields or members fetched by reflection, and compare it with the number format each display
 * uses. Other tests shrink digital readouts to nothing, change decimal places through option
 * panels, and remove displays in options dialogs to check that dialogs and removed panels are
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DaqCentral.DataDisplay;
using DaqCentral.DataDisplay.DiscreteData;
using DaqCentral.DataDisplay.Waveform;
using DaqCentral.Devices.Daq2401;
using NationalInstruments.UI.WindowsForms;
using Xunit;

namespace DaqCentral.Tests
{
    // Each display is fed as the main window's timer feeds it: GrabDisplayData, then UpdateData.
    public class DisplayTests
    {
        /// <summary>
        /// Binding flags for the private instance fields, properties and methods read by reflection
        /// throughout these tests.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own demo device and
        /// device list.
        /// </summary>
        readonly Daq2401Demo _device = Ui.Demo(1);
        readonly List<IDevice> _devices;

        public DisplayTests()
        {
            // Display controllers take the list of devices to show; here the list holds only the
            // one demo device.
            _devices = new List<IDevice> { _device };
        }

        // Shows the display while the device acquires, feeds it once and returns the latest value fed.
        double Feed(IDataDisplayController display)
        {
            LogicalChannel channel = _device.LogicallyAvailableChannels[0];
            // The 0 is only a starting value, overwritten when LatestValue succeeds.
            double latest = 0;
            display.Form.Show();
            Assert.False(((IDevice)_device).StartAcquisition().IsError);
            try
            {
                // Each attempt grabs display data before asking for the latest value, the same
                // order the main window's timer uses; the assertion fails if no value arrives
                // within the wait limit.
                Assert.True(Ui.WaitUntil(() => { _device.GrabDisplayData(); return channel.LatestValue(out latest); }, 5));
                display.UpdateData();
            }
            finally
            {
                ((IDevice)_device).StopAcquisition();
            }
            return latest;
        }

        [Theory]
        [InlineData("Gauges")]
        [InlineData("Bars")]
        [InlineData("Digital")]
        public void DiscreteDisplayShowsTheLatestScan(string kind)
        {
            // The kind chooses the panel type and is also passed as the controller's first
            // argument.
            IDataDisplayController display = kind == "Gauges"
                ? (IDataDisplayController)new MultipleDiscreteController<GaugePanel>(kind, "Options", _devices)
                : kind == "Bars"
                    ? (IDataDisplayController)new MultipleDiscreteController<BarPanel>(kind, "Options", _devices)
                    : new MultipleDiscreteController<DigitalPanel2>(kind, "Options", _devices);
            double latest = Feed(display);
            if (kind == "Digital")
            {
                DigitalPanel2 digital = Ui.Find<DigitalPanel2>(display.Form).Single();
                // The digital readout keeps its text in a private field: two decimals plus " C",
                // e.g. a latest value of 21.456 must show "21.46 C".
                Assert.Equal(latest.ToString("0.00") + " C", typeof(DigitalPanel2).GetField("_text", Hidden).GetValue(digital));
            }
            else
            {
                // Gauges and bars hold the fed value in their single NumericPointer, which must
                // equal it exactly.
                Assert.Equal(latest, Ui.Find<NumericPointer>(display.Form).Single().Value);
            }
            display.Form.Close();
        }

        [Fact]
        public void DigitalReadoutsKeepAUsableFontWhenResizedDownToNothing()
        {
            // Mono hands an exception in a resize handler to Application.ThreadException
            List<Exception> thrown = new List<Exception>();
            // Exceptions are recorded rather than rethrown so the test can check them all after
            // both readouts have been resized.
            ThreadExceptionEventHandler record = (sender, e) => thrown.Add(e.Exception);
            Application.ThreadException += record;
            try
            {
                foreach (IDataDisplayController display in new IDataDisplayController[] {
                    new MultipleDiscreteController<DigitalPanel2>("Digital", "Options", _devices),
                    new MultipleDiscreteController<DigitalPanel>("Digital", "Options", _devices) })
                {
                    display.Form.Show();
                    // Each display has exactly one discrete panel, and it is given the first
                    // channel before its readout control is resized.
                    DiscreteDataPanel panel = Ui.Find<DiscreteDataPanel>(display.Form).Single();
                    panel.SetChannel(_device.LogicallyAvailableChannels[0]);
                    Control readout = (Control)typeof(DiscreteDataPanel).GetField("_control", Hidden).GetValue(panel);
                    // Growing the readout first and then shrinking it to an empty size makes the
                    // font fitting run on a zero area; the font height must stay positive
                    // afterwards.
                    readout.Size = new Size(300, 200);
                    readout.Size = Size.Empty;
                    Assert.True(readout.Font.GetHeight() > 0);
                    display.Form.Close();
                }
            }
            finally
            {
                // Unhooking in finally keeps the static event from holding this handler after the
                // test.
                Application.ThreadException -= record;
            }
            Assert.Empty(thrown);
        }

        [Fact]
        public void DigitalReadoutsWithUnitsTakeNewDecimalPlaces()
        {
            foreach (IDataDisplayController display in new IDataDisplayController[] {
                new MultipleDiscreteController<DigitalPanel2>("Digital", "Options", _devices),
                new MultipleDiscreteController<DigitalPanel>("Digital", "Options", _devices) })
            {
                // The value is rounded to two places the way the readout shows it, so the expected
                // text is the shown value padded to four places. For example, 21.456 shows as
                // 21.46 and must then read "21.4600 C".
                double shown = Math.Round(Feed(display), 2, MidpointRounding.AwayFromZero);
                DiscreteDataPanel panel = Ui.Find<DiscreteDataPanel>(display.Form).Single();
                panel.UpdateFromOptions(new DigitalOptionsPanel(_devices, _device.LogicallyAvailableChannels[0], 4));
                // DigitalPanel2 keeps its text in a private field, while DigitalPanel puts it in
                // its readout control's Text.
                string text = panel is DigitalPanel2 ? (string)typeof(DigitalPanel2).GetField("_text", Hidden).GetValue(panel)
                    : ((Control)typeof(DiscreteDataPanel).GetField("_control", Hidden).GetValue(panel)).Text;
                Assert.Equal(shown.ToString("0.0000") + " C", text);
                display.Form.Close();
            }
        }

        [Fact]
        public void FewerDecimalPlacesRoundTheRangeAsShown()
        {
            // Range 1.25 to 15.75 with two decimal places.
            NumericPointerOptionsPanel options = new NumericPointerOptionsPanel(_devices, _device.LogicallyAvailableChannels[0], 1.25, 15.75, 2);
            // Lowering the last spinner to one decimal place must round the range to 1.3 and 15.8;
            // 1.3 rather than 1.2 shows that midpoints round away from zero, not to even.
            Ui.Find<NumericUpDown>(options).Last().Value = 1;
            Assert.Equal(new[] { 1.3, 15.8 }, new[] { options.Minimum, options.Maximum });
        }

        [Fact]
        public void OptionsDialogsAndTheDisplaysRemovedThereAreDisposed()
        {
            Form table = ((IDataDisplayController)new TableController(_devices)).Form;
            table.Show();
            // The table's only button opens its options dialog; closing that dialog unanswered
            // must dispose it.
            Assert.True(Ui.AnswerDialog(Ui.Find<Button>(table).Single().PerformClick, dialog => dialog.Close()).IsDisposed);
            table.Close();

            foreach (IDataDisplayController display in new IDataDisplayController[] {
                new MultipleDiscreteController<GaugePanel>("Gauges", "Options", _devices), new WaveformController(_devices) })
            {
                display.Form.Show();
                // The gauge or waveform panel is captured before the options dialog removes it, so
                // its disposal can be checked afterwards.
                Control shown = Ui.Find<Control>(display.Form).First(c => c is GaugePanel || c is WaveformPanel);
                Form options = Ui.AnswerDialog(Ui.Find<Button>(display.Form).First().PerformClick, dialog =>
                {
                    TreeView tree = Ui.Find<TreeView>(dialog).Single();
                    tree.SelectedNode = tree.Nodes[0];
                    // With the first tree node selected, the second button removes that display
                    // before OK confirms.
                    Ui.Find<Button>(dialog)[1].PerformClick();    // remove
                    Ui.Find<Button>(dialog).Single(b => b.Text == "OK").PerformClick();
                });
                Assert.True(options.IsDisposed);
                // A display removed in the options dialog must be disposed, not just hidden.
                Assert.True(shown.IsDisposed);
                display.Form.Close();
            }
        }

        [Fact]
        public void TableShowsTheLatestScan()
        {
            IDataDisplayController display = new TableController(_devices);
            double latest = Feed(display);
            // One channel is on, so the table has exactly one row.
            DataGridViewRow row = Ui.Find<DataGridView>(display.Form).Single().Rows.Cast<DataGridViewRow>().Single();
            // Columns are device name, channel nickname, value to six decimals, and units.
            Assert.Equal(new object[] { "DAQ2401DEMO", "ch0", latest.ToString("0.000000"), "C" }, row.Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray());
            display.Form.Close();
        }

        [Fact]
        public void WaveformPlotsTheGrabbedScans()
        {
            IDataDisplayController display = new WaveformController(_devices);
            double latest = Feed(display);
            List<double> grabbed;
            // AllDisplayData returns every scan grabbed for the channel, which the plot must hold
            // point for point.
            Assert.True(_device.LogicallyAvailableChannels[0].AllDisplayData(out grabbed));

            // the stand-in graph keeps its points in internal members
            WaveformGraph graph = Ui.Find<WaveformGraph>(((WaveformView)display.Form).Subviews[0]).Single();
            // The plots collection's private Items list must hold exactly one plot for the one
            // channel.
            WaveformPlot plot = ((List<WaveformPlot>)graph.Plots.GetType().GetProperty("Items", Hidden).GetValue(graph.Plots)).Single();
            int count = (int)typeof(WaveformPlot).GetProperty("Count", Hidden).GetValue(plot);
            Assert.Equal(grabbed.Count, count);
            // The last plotted point's Y is the latest value fed.
            Assert.Equal(latest, typeof(WaveformPlot).GetMethod("Y", Hidden).Invoke(plot, new object[] { count - 1 }));
            // The spacing between points must be 0.01, compared to nine decimal places.
            Assert.Equal(0.01, plot.DefaultIncrement, 9);
            display.Form.Close();
        }
    }
}
