using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DaqCentral.Devices.Daq2401;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DaqCentral.Tests
{
    // What the tests share: pumping the UI thread, finding controls, a demo unit with channels on.
    internal static class Ui
    {
        // Pumps the message queue (BeginInvoke, WinForms timers) until the condition holds.
        internal static bool WaitUntil(Func<bool> condition, double seconds)
        {
            // A WaitUntil that times out returns false without throwing, so callers have to check
            // the state they wait for.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                // Without this, BeginInvoke callbacks from worker threads and WinForms timer ticks
                // never run on the test thread.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        // Runs the action, answers the modal dialog that it opens and returns that dialog once the action is done.
        internal static Form AnswerDialog(Action open, Action<Form> answer)
        {
            // The snapshot keeps forms that were already open from being taken for the new dialog.
            List<Form> before = new List<Form>(Application.OpenForms.Cast<Form>());
            Form dialog = null;
            // A WinForms timer ticks inside the message loop that ShowDialog runs, so it fires
            // while open() is still blocked.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !before.Contains(f));
                if (dialog != null)
                {
                    // Stopped before answer, so a second tick can't answer the same dialog again.
                    timer.Stop();
                    answer(dialog);
                }
            };
            timer.Start();
            open();
            timer.Dispose();
            // This is null if no new modal form appeared before open() returned.
            return dialog;
        }

        internal static List<T> Find<T>(Control root) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control child in root.Controls)
            {
                if (child is T)
                {
                    found.Add((T)child);
                }
                // Recurses into every container; a parent comes before its own children.
                found.AddRange(Find<T>(child));
            }
            return found;
        }

        // A demo unit at 100 scans/s whose first channels are on, named ch0, ch1, ...
        internal static Daq2401Demo Demo(int channelsOn)
        {
            Daq2401Demo device = new Daq2401Demo("DAQ2401DEMO");
            device.ScanRate = 100;
            for (int i = 0; i < channelsOn; i++)
            {
                // channelsOn must not exceed the number of logically available channels.
                device.LogicallyAvailableChannels[i].On = true;
                device.LogicallyAvailableChannels[i].Nickname = "ch" + i;
            }
            return device;
        }

        // Runs the action with every thread writing numbers with a decimal comma.
        internal static void WithCommaDecimals(Action action)
        {
            CultureInfo was = Thread.CurrentThread.CurrentCulture;
            // The default also covers threads started from now on, such as the export's worker
            // thread.
            CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                action();
            }
            finally
            {
                // Setting null makes new threads use the system culture again.
                CultureInfo.DefaultThreadCurrentCulture = null;
                Thread.CurrentThread.CurrentCulture = was;
            }
        }

        internal static string TempPath(string extension)
        {
            // A fresh GUID per call keeps runs apart. TempPath("") names a directory that is never
            // created.
            return Path.Combine(Path.GetTempPath(), "daqtest-" + Guid.NewGuid().ToString("N") + extension);
        }

        internal static void Delete(params string[] paths)
        {
            foreach (string path in paths)
            {
                // Missing files are skipped, so cleanup copes with files a test never created or
                // already deleted.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }
    }
}
