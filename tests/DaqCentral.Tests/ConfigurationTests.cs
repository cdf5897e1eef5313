/*
 * Drives the demo device's configuration form the way a user would. Each test builds the form from
 * the device, shows it, and finds the grid, combo boxes and buttons by type and text through
 * Ui.Find. It edits those controls and then clicks OK, Cancel or Import. Assertions read the
 * device's channels, channel pairs and triggers afterwards, checking that only OK writes the
 * form's state into the device. Two private panels of ConfigView are reached by reflection so a
 * second demo device's settings can be imported straight into them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DaqCentral.Devices.Daq2401;
using DaqCentral.Devices.Daq2401.Configuration;
using Omega.Daq;
using Xunit;

namespace DaqCentral.Tests
{
    public class ConfigurationTests
    {
        // Turns the first grid row on with a nickname and picks Scan Count as the stop trigger, then clicks the button.
        static void EditAndClick(Daq2401Device device, string button)
        {
            // Each call builds a fresh form from the device, so the second call's form can only
            // show what the first call actually stored.
            Form form = device.CreateConfigurationForm();
            form.Show();
            DataGridView grid = Ui.Find<DataGridView>(form).Single();
            grid.Rows[0].Cells["On/Off"].Value = "On";
            grid.Rows[0].Cells["Nickname"].Value = "inlet";
            // The stop-trigger box is told apart as the one combo box that offers a "Scan Count"
            // item; Single fails the test if there are none or several.
            ComboBox stop = Ui.Find<ComboBox>(form).Single(c => c.Items.Cast<object>().Any(i => i.ToString() == "Scan Count"));
            // The index is looked up by item text because the items are compared through ToString;
            // a missing item gives -1, which would clear the selection instead of picking it.
            stop.SelectedIndex = stop.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "Scan Count");
            Ui.Find<Button>(form).Single(b => b.Text == button).PerformClick();
            // Both disposing and hiding count as the form having closed after the click.
            Assert.True(form.IsDisposed || !form.Visible);
        }

        [Fact]
        public void OkStoresChannelAndTriggerSettingsCancelStoresNothing()
        {
            Daq2401Demo device = new Daq2401Demo("DAQ2401DEMO");
            // After Cancel, the first channel is still off and the stop trigger is still a
            // MyManualTrigger, so none of the edits reached the device.
            EditAndClick(device, "Cancel");
            Assert.False(device.LogicallyAvailableChannels[0].On);
            Assert.IsType<MyManualTrigger>(device.StopTrigger);

            // The same edits followed by OK must reach the device: channel on, nickname stored,
            // and a scan-count stop trigger.
            EditAndClick(device, "OK");
            LogicalChannel channel = device.LogicallyAvailableChannels[0];
            Assert.True(channel.On);
            Assert.Equal("inlet", channel.Nickname);
            Assert.IsType<MyScanCountTrigger>(device.StopTrigger);
        }

        // Picks an item in a combo box cell of the grid as a user does.
        static void Pick(DataGridView grid, int row, string column, string item)
        {
            // The cast below relies on the grid opening an edit when the combo cell becomes
            // current, so EditingControl is that cell's ComboBox.
            grid.CurrentCell = grid.Rows[row].Cells[column];
            ComboBox box = (ComboBox)grid.EditingControl;
            box.SelectedIndex = box.Items.IndexOf(item);
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
            // protected raiser is invoked by reflection to run the handlers that react to a user's
            // choice.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
            // Ending the edit commits the picked item to the cell, so the grid's value matches
            // what was chosen.
            grid.EndEdit();
        }

        [Fact]
        public void SplittingAPairAndJoiningItAgainIsStoredAsShownOnOk()
        {
            Daq2401Demo device = new Daq2401Demo("DAQ2401DEMO");
            Form form = device.CreateConfigurationForm();
            form.Show();
            DataGridView grid = Ui.Find<DataGridView>(form).Single();
            // Row 0 starts as the AN1D pair; splitting it and then giving it a thermocouple range
            // must rejoin it, so the row shows AN1D as Differential again.
            Pick(grid, 0, "Single/Diff", "Single-Ended");
            Pick(grid, 0, "Range", "TC K");    // a thermocouple joins the pair again
            Assert.Equal(new object[] { "AN1D", "Differential" }, new[] { grid.Rows[0].Cells["Channel"].Value, grid.Rows[0].Cells["Single/Diff"].Value });
            Ui.Find<Button>(form).Single(b => b.Text == "OK").PerformClick();
            Assert.True(device.Pairs[device.ChannelByTrueName("AN1D")].IsCombined);

            form = device.CreateConfigurationForm();
            form.Show();
            grid = Ui.Find<DataGridView>(form).Single();
            // Split row 0, make row 1 differential, then split row 0 again; the last pick leaves
            // the pair split, and OK must store it as not combined.
            Pick(grid, 0, "Single/Diff", "Single-Ended");
            Pick(grid, 1, "Single/Diff", "Differential");
            Pick(grid, 0, "Single/Diff", "Single-Ended");
            Ui.Find<Button>(form).Single(b => b.Text == "OK").PerformClick();
            Assert.False(device.Pairs[device.ChannelByTrueName("AN1D")].IsCombined);
        }

        [Fact]
        public void ImportedSettingsAreStoredIntoTheConfiguredDeviceOnOk()
        {
            Daq2401Demo device = new Daq2401Demo("DAQ2401DEMO");
            // A second demo device supplies the settings to import; its start trigger watches that
            // device's own AN3D.
            Daq2401Demo saved = Ui.Demo(1);
            saved.StartTrigger = new MyLevelTrigger(saved.ChannelByTrueName("AN3D"), LevelTriggerMode.Rising, 1.5);
            Form form = device.CreateConfigurationForm();
            form.Show();
            ((ChannelSettingsPanel)typeof(ConfigView).GetField("_channelSettingsPanel", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(form)).ImportSettings(saved);
            TriggerPanel triggers = (TriggerPanel)typeof(ConfigView).GetField("_triggersPanel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            // Importing trigger settings must replace the panel's first child control and dispose
            // of the old one.
            Control replaced = triggers.Controls[0];
            triggers.ImportSettings(saved);
            Assert.True(replaced.IsDisposed);
            Ui.Find<Button>(form).Single(b => b.Text == "OK").PerformClick();
            Assert.True(device.LogicallyAvailableChannels[0].On);
            // Nickname "ch0" comes from the imported device, so OK stored the imported channel
            // settings.
            Assert.Equal("ch0", device.LogicallyAvailableChannels[0].Nickname);

            // re-opened and OK again, the level trigger stays on the configured device's AN3D
            form = device.CreateConfigurationForm();
            form.Show();
            // The Import button opens a dialog that is closed unanswered; the dialog must be
            // disposed afterwards.
            Form import = Ui.AnswerDialog(Ui.Find<Button>(form).Single(b => b.Text == "Import").PerformClick, dialog => dialog.Close());
            Assert.True(import.IsDisposed);
            Ui.Find<Button>(form).Single(b => b.Text == "OK").PerformClick();
            // Assert.Same requires the trigger to hold the configured device's own AN3D object,
            // not the saved device's channel carried over by the import.
            Assert.Same(device.ChannelByTrueName("AN3D"), ((MyLevelTrigger)device.StartTrigger).Channel);
        }
    }
}
