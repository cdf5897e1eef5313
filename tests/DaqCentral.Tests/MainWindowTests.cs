/*
 * Runs the main window with real device detection. It checks that the demo unit is listed once,
 * even when a second detection overlaps the one started on show. It then checks that a later
 * detection refills the list without duplicates, and that closing the window writes a last-used
 * settings file a new window reads back. The file's path comes from a private static field of
 * MainController and is deleted before and after the test.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DaqCentral.Devices.Daq2401;
using Xunit;

namespace DaqCentral.Tests
{
    public class MainWindowTests
    {
        static readonly string LastUsed = (string)typeof(MainController)
            .GetField("LastUsedSettingsPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        static ListBox ShowAndDetect(MainView view)
        {
            view.Show();
            ListBox list = Ui.Find<ListBox>(view).Single();
            // An enabled, non-empty list marks detection as finished; the wait limit is 10.
            Assert.True(Ui.WaitUntil(() => list.Items.Count > 0 && list.Enabled, 10), "no device detected");
            return list;
        }

        [Fact]
        public void StartDetectsDemoUnitDetectAgainKeepsOneAndCloseWritesLastUsedSettings()
        {
            Ui.Delete(LastUsed);
            try
            {
                MainView view = new MainView();
                ToolStripItem detect = view.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                    .SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Text == "Detect Devices");
                view.Show();
                detect.PerformClick();    // a second detection while the start's runs
                ListBox list = ShowAndDetect(view);
                // The condition is never true, so this always waits the full limit, giving the
                // overlapping detection time to add any extra entry before the count is checked.
                Ui.WaitUntil(() => false, 1);
                Assert.Equal("DAQ2401DEMO", list.Items.Cast<object>().Single().ToString());

                // Clearing the selection lets the wait below tell that the new detection
                // reselected the first item.
                list.SelectedIndex = -1;
                detect.PerformClick();
                Assert.True(Ui.WaitUntil(() => list.SelectedIndex == 0 && list.Enabled, 10), "detection did not refill the list");
                Assert.Single(list.Items);

                ((Daq2401Device)list.Items[0]).LogicallyAvailableChannels[0].Nickname = "kept";
                view.Close();

                MainView second = new MainView();
                ListBox secondList = ShowAndDetect(second);
                Assert.Equal("kept", ((Daq2401Device)secondList.Items[0]).LogicallyAvailableChannels[0].Nickname);
                second.Close();
            }
            finally
            {
                Ui.Delete(LastUsed);
            }
        }
    }
}
