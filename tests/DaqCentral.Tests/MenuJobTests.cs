/*
 * Covers the File and Help menu jobs. Settings are written with SettingsWriter and read back with
 * SettingsReader, and MainController's error box is checked when the opened file is not XML.
 * Binary data files are exported to delimited text through ExportController, updates are checked
 * against a local feed file named by an environment variable, and the about box's labels are
 * checked. Export reports through ExportSpy, whose Done event the test waits on; MainWindowSpy
 * lets a test raise OpenConfig without a real window. Temporary files from Ui.TempPath are deleted
 * in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DaqCentral.DataExport;
using DaqCentral.DataFile;
using DaqCentral.Devices.Daq2401;
using DaqCentral.Utilities;
using Omega.Daq;
using Xunit;

namespace DaqCentral.Tests
{
    // File menu (settings, export) and Help menu (updates, about).
    public class MenuJobTests
    {
        [Fact]
        public void SettingsFileRoundTripsDeviceChannelTriggerDataAndExportSettings()
        {
            // Every setting is moved off its default so that any field the writer or reader drops
            // shows up as a mismatch.
            Daq2401Demo device = new Daq2401Demo("DAQ2401DEMO");
            device.Nickname = "rig";
            device.ScanRate = 42.5;
            device.ThermocoupleUnits = ThermocoupleUnits.Fahrenheit;
            LogicalChannel channel = device.ChannelByTrueName("AN3H");
            // AN3H's pair is split so the single-ended state must survive the round trip.
            device.Pairs[channel].IsCombined = false;
            channel.On = true;
            channel.Nickname = "inlet";
            channel.UserScale = 2.5;
            channel.UserOffset = -1;
            channel.InputRange = InputRange.BiPolar5Volts;
            channel.UnitsLabel = "bar";
            device.StartTrigger = new MyLevelTrigger(channel, LevelTriggerMode.Falling, 1.25);
            device.StopTrigger = new MyTimeSpanTrigger(TimeSpan.FromSeconds(90));
            device.DataSaveEnabled = true;
            device.DataFileFormat = DataFileFormat.Delimited;
            device.DataDelimiter = Delimiter.Tab;
            device.DataTimeStyle = TimeStyle.Timestamp;
            device.DataSaveBehavior = SaveBehavior.PromptOverwrite;
            device.DataSaveFile = "/data/run.csv";
            GlobalSettings global = new GlobalSettings { ExportInputPath = "/data/in.bin", ExportOutputPath = "/data/out.csv", ExportDelimiter = Delimiter.Tab, ExportTimeStyle = TimeStyle.Timestamp };
            string path = Ui.TempPath(".xml");
            try
            {
                SettingsWriter.WriteSettingsToFile(path, new List<IDevice> { device }, global);
                GlobalSettings readGlobal = new GlobalSettings();
                // Single requires exactly one device to come back from a file written with one.
                Daq2401Device read = (Daq2401Device)new SettingsReader().ReadSettingsFromFile(path, readGlobal).Single();

                Assert.Equal(new object[] { "rig", 42.5, ThermocoupleUnits.Fahrenheit }, new object[] { read.Nickname, read.ScanRate, read.ThermocoupleUnits });
                LogicalChannel c = read.ChannelByTrueName("AN3H");
                // The offset is expected as -1.0, because a boxed int -1 would not equal the boxed
                // double the channel returns.
                Assert.Equal(new object[] { false, true, "inlet", 2.5, -1.0, InputRange.BiPolar5Volts, "bar" },
                    new object[] { read.Pairs[c].IsCombined, c.On, c.Nickname, c.UserScale, c.UserOffset, c.InputRange, c.UnitsLabel });
                MyLevelTrigger start = Assert.IsType<MyLevelTrigger>(read.StartTrigger);
                // The start trigger's channel is compared with the read device's own AN3H, so the
                // reader must relink the trigger to the new device's channel.
                Assert.Equal(new object[] { c, LevelTriggerMode.Falling, 1.25 }, new object[] { start.Channel, start.Mode, start.Threshold });
                Assert.Equal(TimeSpan.FromSeconds(90), Assert.IsType<MyTimeSpanTrigger>(read.StopTrigger).Value);
                Assert.Equal(new object[] { true, DataFileFormat.Delimited, Delimiter.Tab, TimeStyle.Timestamp, SaveBehavior.PromptOverwrite, "/data/run.csv" },
                    new object[] { read.DataSaveEnabled, read.DataFileFormat, read.DataDelimiter, read.DataTimeStyle, read.DataSaveBehavior, read.DataSaveFile });
                Assert.Equal(new object[] { "/data/in.bin", "/data/out.csv", Delimiter.Tab, TimeStyle.Timestamp },
                    new object[] { readGlobal.ExportInputPath, readGlobal.ExportOutputPath, readGlobal.ExportDelimiter, readGlobal.ExportTimeStyle });
            }
            finally
            {
                Ui.Delete(path);
            }
        }

        [Fact]
        public void OpeningAFileThatIsNotASettingsFileShowsTheErrorBox()
        {
            MainWindowSpy view = new MainWindowSpy();
            new MainController(view);
            string path = Ui.TempPath(".xml");
            File.WriteAllText(path, "plain text, not XML");
            try
            {
                view.Open(path);
                Assert.Equal("Error Opening Config File", view.ErrorTitle);
                // FileShare.None fails if any handle to the file is still open, so this proves the
                // reader closed it after the failure.
                using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }  // the reader let go of it
            }
            finally
            {
                Ui.Delete(path);
            }
        }

        [Fact]
        public void ExportWritesTheDataFileAsDelimitedText()
        {
            Daq2401Demo device = Ui.Demo(2);
            string from = Ui.TempPath(".bin"), to = Ui.TempPath(".csv");
            DateTime start = new DateTime(2024, 5, 6, 7, 8, 9);
            // Twelve values over two channels make six scans, 0.5 apart, so elapsed times run from
            // 0 to 2.5.
            Daq2401BinaryFileWriter writer = new Daq2401BinaryFileWriter(device.SelectedChannels, from);
            writer.WriteHeader();
            writer.WriteTimingInfo(start, 0.5);
            foreach (double value in new[] { 1.5, 2.5, 3.5, 4.5, 5.5, 6.5, 7.5, 8.5, 9.5, 10.5, 11.5, 12.5 })
            {
                writer.WriteData(value);
            }
            writer.Close();
            try
            {
                Ui.WithCommaDecimals(() =>
                {
                    ExportSpy view = new ExportSpy();
                    // another reader holds the data file open
                    using (File.Open(from, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // Export must succeed while another handle holds the input open for shared
                        // reading.
                        Assert.Same(MyError.NoError, Export(from, to, view));
                    }
                    // Header lines come first, then one row per scan: elapsed time to four
                    // decimals, then ch0 and ch1 interleaved in write order, e.g. the second scan
                    // is 0.5000,3.5,4.5.
                    Assert.Equal(new[] { "Start Time," + start, "Elapsed Time,ch0,ch1", "seconds,C,C", "0.0000,1.5,2.5", "0.5000,3.5,4.5",
                        "1.0000,5.5,6.5", "1.5000,7.5,8.5", "2.0000,9.5,10.5", "2.5000,11.5,12.5" }, File.ReadAllLines(to));
                    // Progress reported during the export must stay within 0 to 100.
                    Assert.InRange(view.MaxProgress, 0, 100);
                });
            }
            finally
            {
                Ui.Delete(from, to);
            }
        }

        [Fact]
        public void ExportOfANonDataFileAnotherVersionOrAnUncreatableOutputEndsInItsError()
        {
            string text = Ui.TempPath(".bin"), other = Ui.TempPath(".bin"), to = Ui.TempPath(".csv");
            File.WriteAllText(text, "not a data file\n");
            using (BinaryWriter writer = new BinaryWriter(File.Create(other), Encoding.UTF8))
            {
                // This header starts like a data file but carries a different file version, which
                // the reader must reject with FileVersion.
                writer.Write(GlobalSettings.FullVersion);
                writer.Write("9.9");
                writer.Write(0);
            }
            try
            {
                // A plain text file gives FileOpenError both from export and from each
                // BinaryFileReader read method.
                Assert.Same(DataFileError.FileOpenError, Export(text, to));
                List<double> data;
                List<List<double>> selected;
                Assert.Same(DataFileError.FileOpenError, new BinaryFileReader(text).ReadData(out data));
                Assert.Same(DataFileError.FileOpenError, new BinaryFileReader(text).ReadSelectedData(new List<string> { "ch0" }, out selected));
                Assert.Same(DataFileError.FileVersion, Export(other, to));
                // An output path inside Ui.TempPath(""), which the export cannot create, must end
                // in ExportError.OutputFile.
                Assert.Same(ExportError.OutputFile, Export(other, Path.Combine(Ui.TempPath(""), "out.csv")));
            }
            finally
            {
                Ui.Delete(text, other, to);
            }
        }

        static MyError Export(string from, string to, ExportSpy view = null)
        {
            // Each export gets fresh global settings, and the spy is set into the private view
            // field in place of a form.
            ExportController controller = new ExportController(new GlobalSettings());
            view = view ?? new ExportSpy();
            typeof(ExportController).GetField("_view", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, view);
            controller.ExportRequest(from, to, Delimiter.Comma, TimeStyle.ElapsedTime);
            // Export reports completion only through ExportDone, so the test waits up to 10000 ms
            // on Done.
            Assert.True(view.Done.Wait(10000), "export did not finish");
            return view.Error;
        }

        [Fact]
        public void UpdateCheckReportsANewerVersionTheLatestVersionOrAnUnreachableFeed()
        {
            string feed = Ui.TempPath(".xml");
            // The environment variable points the update checker at the local feed file.
            Environment.SetEnvironmentVariable("DAQCENTRAL_UPDATE_FEED", feed);
            try
            {
                File.WriteAllText(feed, Feed("9.9.9"));
                Assert.Equal("New version available: 9.9.9 download", CheckForUpdates());
                File.WriteAllText(feed, Feed(GlobalSettings.DisplayVersion));
                Assert.Equal("This is the latest version.", CheckForUpdates());
                File.Delete(feed);
                // With the feed file deleted, the check must report the server as unreachable.
                Assert.Equal("Unable to contact update server.", CheckForUpdates());
            }
            finally
            {
                Environment.SetEnvironmentVariable("DAQCENTRAL_UPDATE_FEED", null);
                Ui.Delete(feed);
            }
        }

        // laid out as stubs/updates/daq_central.xml, the update server's feed
        static string Feed(string version)
        {
            // A minimal RSS feed with a channel link and one item whose title carries the version.
            return "<rss>\n<channel>\n<link>https://x.example/dl/</link>\n<item><title>" + version + "</title></item>\n</channel>\n</rss>";
        }

        // The status the window ends on, followed by " download" when the Download button shows.
        static string CheckForUpdates()
        {
            using (UpdatesForm form = new UpdatesForm())
            {
                form.Show();
                // The status label is the one not showing the running version; Single requires
                // exactly one such label.
                Label status = Ui.Find<Label>(form).Single(l => !l.Text.StartsWith("You are running version"));
                Button download = Ui.Find<Button>(form).Single(b => b.Text == "Download");
                // a newer version also shows the button, by a second call from the checker's thread
                Ui.WaitUntil(() => status.Text != "Checking for updates..." && (download.Visible || !status.Text.StartsWith("New version")), 10);
                return status.Text + (download.Visible ? " download" : "");
            }
        }

        [Fact]
        public void AboutShowsTheProductAndItsVersion()
        {
            using (AboutBox about = new AboutBox())
            {
                // Labels are compared in order: the product name first, then the version line.
                Assert.Equal(new[] { "Northwind DAQ Central", "Version: " + GlobalSettings.DisplayVersion }, Ui.Find<Label>(about).Select(l => l.Text));
            }
        }

        class ExportSpy : IExportView
        {
            /// <summary>
            /// Set once the export finishes, whether it succeeded or failed.
            /// </summary>
            internal readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            internal MyError Error;
            internal int MaxProgress;

            public void ExportDone(MyError error)
            {
                Error = error;
                Done.Set();
            }

            public void ExportStarting() { }

            /// <summary>
            /// Keeps the highest percentage seen, so the test can check the range after the export
            /// ends.
            /// </summary>
            public void SetProgress(int progressPercentage) { MaxProgress = Math.Max(MaxProgress, progressPercentage); }
        }

#pragma warning disable 67 // the events the controller subscribes to but these tests don't raise
        /// <summary>
        /// Records the title of any error shown through DisplayError or ShowErrorBox; every other
        /// member does nothing.
        /// </summary>
        class MainWindowSpy : IMainView
        {
            public event EventHandler Shown, ViewClosing, ShowExportRequest;
            public event VoidHandler AboutBoxRequest, CheckForUpdatesRequest, DetectDeviceRequest, ShowGaugesRequest, ShowBarsRequest, ShowDigitalsRequest, ShowTableRequest, ShowWaveformRequest;
            public event VoidHandler<IDevice> ConfigureRequest, AcquisitionStartRequest, AcquisitionStopRequest;
            public event VoidHandler<string> OpenConfig, SaveConfigAs;
            internal string ErrorTitle;

            /// <summary>
            /// Raising OpenConfig depends on MainController having subscribed in its constructor;
            /// with no subscriber the event is null and this call throws.
            /// </summary>
            internal void Open(string path) { OpenConfig(path); }

            public Form Form { get { return null; } }
            public void DisplayError(MyError error) { ErrorTitle = error.Name; }
            public void FillDeviceList(List<IDevice> deviceList) { }
            public void Lock() { }
            public void RedrawDeviceList() { }
            public void SetDeviceStatus(DeviceStatus status) { }
            public void SetStatusMessage(string message) { }
            public void ShowADialog(Form dialog) { }
            public void ShowErrorBox(string title, string message) { ErrorTitle = title; }
            public void Unlock() { }
        }
#pragma warning restore 67
    }
}
