/*
 * Runs the program's demo DAQ-2401 device through whole acquisitions and checks what comes out:
 * the status sequence under a date/time start trigger, a scan-count stop trigger that ends the run
 * on its own, binary and delimited data files read back after a run, and starts that fail because
 * the data file cannot be created. SaveTo sets up saving before a start, because the file is
 * created when StartAcquisition is called. Acquire then runs a timed acquisition and waits for the
 * file to close. Tests that leave a device acquiring or a file on disk undo it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using DaqCentral.DataFile;
using DaqCentral.Devices.Daq2401;
using Xunit;

namespace DaqCentral.Tests
{
    public class AcquisitionTests
    {
        // Starts, acquires for a while, stops, and waits for the distributor's next tick to close the file.
        static void Acquire(Daq2401Device device, int milliseconds)
        {
            // Asserting here makes a failed start fail the test at once, not later as an empty or
            // missing file.
            Assert.False(((IDevice)device).StartAcquisition().IsError);
            Thread.Sleep(milliseconds);
            ((IDevice)device).StopAcquisition();
            Thread.Sleep(400);
        }

        static void SaveTo(Daq2401Device device, DataFileFormat format, SaveBehavior behavior, string path)
        {
            device.DataSaveEnabled = true;
            device.DataFileFormat = format;
            device.DataSaveBehavior = behavior;
            device.DataSaveFile = path;
        }

        [Fact]
        public void DateTimeStartTriggerWaitsForItsTimeThenAcquires()
        {
            Daq2401Demo device = Ui.Demo(1);
            DateTime when = DateTime.Now.AddSeconds(1);
            device.StartTrigger = new MyDateTimeTrigger(when);
            List<Tuple<DeviceStatus, DateTime>> seen = new List<Tuple<DeviceStatus, DateTime>>();
            device.DeviceStatusChanged += s => { lock (seen) seen.Add(Tuple.Create(s, DateTime.Now)); };
            // The finally block stops the device even when an assertion throws, so a failed test
            // does not leave it acquiring.
            try
            {
                Assert.False(((IDevice)device).StartAcquisition().IsError);
                Assert.True(device.IsAcquiring);
                // The trigger is a second away, so the status must already be
                // WaitingForStartTrigger when StartAcquisition returns.
                Assert.Same(DeviceStatus.WaitingForStartTrigger, device.DeviceStatus);
                Assert.True(Ui.WaitUntil(() => device.DeviceStatus == DeviceStatus.Acquiring, 5));
                lock (seen)
                {
                    // The handler records every status change, so exactly these three entries in
                    // this order also rule out any extra change in between.
                    Assert.Equal(new[] { DeviceStatus.Thinking, DeviceStatus.WaitingForStartTrigger, DeviceStatus.Acquiring }, seen.Select(s => s.Item1));
                    // Allows the third change to come up to 20 ms before the trigger time, but no
                    // earlier.
                    Assert.True(seen[2].Item2 >= when.AddMilliseconds(-20), "triggered before its time");
                }
                // a second start leaves the running acquisition alone
                Assert.Same(Daq2401Error.AlreadyAcquiring, ((IDevice)device).StartAcquisition());
                Assert.Same(DeviceStatus.Acquiring, device.DeviceStatus);
            }
            finally
            {
                ((IDevice)device).StopAcquisition();
            }
        }

        [Fact]
        public void ScanCountStopTriggerEndsTheAcquisitionByItselfAfterItsScans()
        {
            Daq2401Demo device = Ui.Demo(1);
            // With 20 scans the run ends by itself; the test never calls StopAcquisition.
            device.StopTrigger = new MyScanCountTrigger(20);
            Assert.False(((IDevice)device).StartAcquisition().IsError);
            Assert.True(Ui.WaitUntil(() => !device.IsAcquiring, 5), "the acquisition did not stop");
            // After the stop trigger ends the run, the status goes back to NotConnected, the same
            // as before the start.
            Assert.Same(DeviceStatus.NotConnected, device.DeviceStatus);
            Thread.Sleep(300);
            device.GrabDisplayData();
            List<double> scans;
            Assert.True(device.LogicallyAvailableChannels[0].AllDisplayData(out scans));
            // Exactly 20 values, so no scan past the count reached the display data.
            Assert.Equal(20, scans.Count);
        }

        [Fact]
        public void BinaryDataFileOverwritesAndReadsBackHeaderAndScaledScansInChannelOrder()
        {
            Daq2401Demo device = Ui.Demo(2);
            // With scale 2 and offset 100, channel 0 reads 2 * 20.5 + 100 = 141 to 2 * 29.5 + 100
            // = 159, while channel 1, left unscaled, stays within 20.5 to 29.5.
            device.LogicallyAvailableChannels[0].UserScale = 2;    // thermocouple K reads 20.5 to 29.5 C
            device.LogicallyAvailableChannels[0].UserOffset = 100;
            string path = Ui.TempPath(".bin");
            // Writing a file first means AutoOverwrite has to replace an existing file, and the
            // header read back shows it did.
            File.WriteAllText(path, "an older file");
            SaveTo(device, DataFileFormat.Binary, SaveBehavior.AutoOverwrite, path);
            try
            {
                DateTime before = DateTime.Now;
                Acquire(device, 500);
                BinaryFileReader reader = new BinaryFileReader(path);
                HeaderContents header;
                List<double> data;
                Assert.False(reader.ReadHeaderInfo(out header).IsError);
                Assert.False(reader.ReadData(out data).IsError);
                Assert.Equal(new[] { "ch0", "ch1" }, header.Nicknames);
                Assert.Equal(new[] { "C", "C" }, header.Units);
                // 0.01 seconds between scans, which is 100 scans per second.
                Assert.Equal(0.01, header.Increment, 9);
                // The start time must fall between the moment just before Acquire and the moment
                // of this check.
                Assert.InRange(header.StartTime, before, DateTime.Now);
                // Values are stored one per channel per scan, so with two channels the count is
                // even; 20 values means at least 10 scans.
                Assert.True(data.Count >= 20 && data.Count % 2 == 0, "scans: " + data.Count);
                // Values alternate ch0, ch1 within each scan, so even indexes are the scaled
                // channel.
                for (int i = 0; i < data.Count; i += 2)
                {
                    Assert.InRange(data[i], 2 * 20.5 + 100, 2 * 29.5 + 100);
                    Assert.InRange(data[i + 1], 20.5, 29.5);
                }
            }
            finally
            {
                Ui.Delete(path);
            }
        }

        [Fact]
        public void DelimitedDataFileGetsATimeStampedNameStartTimeHeadersUnitsAndALinePerScan()
        {
            Daq2401Demo device = Ui.Demo(2);
            string dir = Ui.TempPath("");
            // The folder starts empty, so the single file found later must be the one this
            // acquisition wrote.
            Directory.CreateDirectory(dir);
            SaveTo(device, DataFileFormat.Delimited, SaveBehavior.AddTimeStamp, Path.Combine(dir, "run.csv"));
            device.DataDelimiter = Delimiter.Comma;
            device.DataTimeStyle = TimeStyle.ElapsedTime;
            try
            {
                // where the decimal separator is the delimiter, the numbers still keep to their columns
                Ui.WithCommaDecimals(() => Acquire(device, 500));
                string file = Directory.GetFiles(dir).Single();
                // The time stamp goes between the base name and the extension, as groups of 4, 4,
                // 4 and 2 digits.
                Assert.Matches(@"^run \d{4}-\d{4}-\d{4}-\d{2}\.csv$", Path.GetFileName(file));
                string[] lines = File.ReadAllLines(file);
                Assert.StartsWith("Start Time,", lines[0]);
                Assert.Equal("Elapsed Time,ch0,ch1", lines[1]);
                Assert.Equal("seconds,C,C", lines[2]);
                // Three header lines (start time, column names, units), then at least 10 scan
                // lines.
                Assert.True(lines.Length >= 3 + 10, "lines: " + lines.Length);
                for (int i = 3; i < lines.Length; i++)
                {
                    string[] fields = lines[i].Split(',');
                    // Exactly three fields per line means no number was written with a comma
                    // decimal separator, even under the comma-decimal culture.
                    Assert.Equal(3, fields.Length);
                    Assert.Equal((i - 3) * 0.01, double.Parse(fields[0], CultureInfo.InvariantCulture), 4);
                    Assert.InRange(double.Parse(fields[2], CultureInfo.InvariantCulture), 20.5, 29.5);
                }
            }
            finally
            {
                // Deleting recursively removes the time-stamped file along with the folder.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DataFileThatCannotBeCreatedEndsInDataFileCreationErrorNotConnected()
        {
            Daq2401Demo device = Ui.Demo(1);
            // a missing folder, and a folder where the file should be
            foreach (string path in new[] { Path.Combine(Ui.TempPath(""), "x.bin"), Path.GetTempPath() })
            {
                SaveTo(device, DataFileFormat.Binary, SaveBehavior.AutoOverwrite, path);
                // Compared with Assert.Same, so the error must be that very DataFileCreation
                // instance.
                Assert.Same(Daq2401Error.DataFileCreation, ((IDevice)device).StartAcquisition());
                Assert.False(device.IsAcquiring);
                // A failed start leaves the device idle and NotConnected, so the second path in
                // the loop starts from the same state as the first.
                Assert.Same(DeviceStatus.NotConnected, device.DeviceStatus);
            }
        }
    }
}
