/*
 * Builds the options panel for a waveform display: a name box, a device drop-down, a checked list
 * of that device's selected channels, and a scan-count spinner, laid out as a label/control table.
 * The constructor pre-selects the device that owns the first of selectedChannels and checks the
 * matching channels; with no channels given, it selects the first device. Changing the device
 * refills the channel list, and editing the name raises ChangeName through the changeName
 * delegate. Callers read the chosen name, device, count and checked channels back through the
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DaqCentral.Utilities;
namespace DaqCentral.DataDisplay.Waveform {
internal class WaveformOptionsPanel : DaqCentral.Utilities.TreeOptions.ITreeOptionsPanel {
private ComboBox uxDevices;

private CheckedListBox uxChannels;

private NumericUpDown _uxPointsToGraph;

private List<IDevice> _deviceList;

private TextBox _uxName;

private Panel _uxPanel;

/// <summary>
/// Starts as an empty handler so it can be invoked with no subscribers and no null check; the
/// ChangeName accessors add to and remove from this delegate.
/// </summary>
private VoidHandler<string> changeName = delegate(string e) {
		return;
	};

internal WaveformOptionsPanel(List<IDevice> deviceList, string initialName, List<IChannel> selectedChannels, int initialPointsToGraph) {
	_deviceList = deviceList;
	_uxPanel = new Panel();
	_uxPanel.Size = new Size(10, 10);
	_uxPanel.AutoSize = true;
	uxDevices = new ComboBox();
	uxDevices.DropDownStyle = ComboBoxStyle.DropDownList;
	uxDevices.Items.AddRange(deviceList.ToArray());
	uxChannels = new CheckedListBox();
	// Pre-selection follows the first given channel's device; if that device is not in deviceList,
	// no device is selected and the channel list stays empty.
	if (selectedChannels.Count > 0) {
		IDevice device = selectedChannels[0].ParentDevice;
		if (deviceList.Contains(device)) {
			uxDevices.SelectedItem = device;
			uxChannels.Items.Clear();
			// The list holds the device's SelectedChannels rather than all of its channels, so a
			// given channel that is not among them cannot be checked.
			uxChannels.Items.AddRange(device.SelectedChannels.ToArray());
			for (int i = 0; i < uxChannels.Items.Count; i++) {
				IChannel channel = uxChannels.Items[i] as IChannel;
				if (selectedChannels.Contains(channel)) {
					uxChannels.SetItemChecked(i, true);
				}
			}
		}
	} else if (deviceList.Count > 0) {
		uxDevices.SelectedItem = deviceList[0];
		uxChannels.Items.Clear();
		uxChannels.Items.AddRange(deviceList[0].SelectedChannels.ToArray());
	}
	Button loadBtn = new Button();
	loadBtn.AutoSize = true;
	loadBtn.Text = "Load from file";
	loadBtn.Click += new EventHandler(uxLoadButton_Click);
	loadBtn.Enabled = false;
	loadBtn.Visible = false;
	_uxPointsToGraph = AutoControls.CreateNumericUpDown(1000, 0, 1, decimal.MaxValue, 80);
	// An initial value outside the spinner's range makes NumericUpDown throw
	// ArgumentOutOfRangeException.
	_uxPointsToGraph.Value = initialPointsToGraph;
	_uxName = new TextBox();
	_uxName.TextAlign = HorizontalAlignment.Left;
	_uxName.Text = initialName;
	string[] labels = new string[] {"Name:", "Device:", "Channels:", "Scans to graph:"};
	Control[] controls = new Control[] {_uxName, uxDevices, uxChannels, _uxPointsToGraph};
	_uxPanel.Controls.Add(AutoControls.CreateLabelControlTable(labels, controls));
	// The handler is attached after the initial selection, so setting SelectedItem above does not
	// refill the channel list a second time.
	uxDevices.SelectedIndexChanged += new EventHandler(uxDevices_SelectedIndexChanged);
	// Every edit forwards the whole current text to the ChangeName subscribers.
	_uxName.TextChanged += delegate(object sender, EventArgs e) {
		this.changeName(_uxName.Text);
	};
}

/// <summary>
/// Replaces the channel list with the newly selected device's channels, so checks made on the
/// previous list are lost.
/// </summary>
private void uxDevices_SelectedIndexChanged(object sender, EventArgs e) {
	uxChannels.Items.Clear();
	object selectedItem = (sender as ComboBox).SelectedItem;
	uxChannels.Items.AddRange((selectedItem as IDevice).SelectedChannels.ToArray());
}

/// <summary>
/// Reads a binary data file's header and, if that succeeds, puts the file at the top of the
/// drop-down and lists its channel nicknames; a header error leaves the controls unchanged.
/// </summary>
private void uxLoadButton_Click(object sender, EventArgs e) {
	OpenFileDialog diag = new DataFile.BinaryFileDialog<OpenFileDialog>().Dialog;
	if (diag.ShowDialog() == DialogResult.OK) {
		DataFile.BinaryFileReader reader = new DataFile.BinaryFileReader(diag.FileName);
		DataFile.HeaderContents hc;
		if (!reader.ReadHeaderInfo(out hc).IsError) {
			List<string> chanNicknames = hc.Nicknames;
			LoadedFile file = new LoadedFile(diag.FileName, chanNicknames);
			uxDevices.Items.Insert(0, file);
			uxDevices.SelectedIndex = 0;
			// Clearing after the selection change replaces whatever the selection handler listed
			// with the file's nicknames.
			uxChannels.Items.Clear();
			uxChannels.Items.AddRange(chanNicknames.ToArray());
		}
	}
}

/// <summary>
/// Wraps the text of each checked item, in list order, as a DisplayableChannel; the list is empty
/// when nothing is checked.
/// </summary>
internal List<IDisplayableChannel> DisplayableChannels {
	get {
		List<IDisplayableChannel> names = new List<IDisplayableChannel>();
		foreach (object item in uxChannels.CheckedItems) {
			names.Add(new DisplayableChannel(item.ToString()));
		}
		return names;
	}
}

internal int PointsToGraph {
	get {
		// The cast drops any fractional part of the spinner's decimal value.
		return (int)_uxPointsToGraph.Value;
	}
}

internal IDevice SelectedDevice {
	get {
		// Null only when the drop-down is empty; with items but no selection, SelectedItem is
		// itself null.
		if (uxDevices.Items.Count >= 1) {
			return (IDevice)uxDevices.SelectedItem;
		} else {
			return null;
		}
	}
}

/// <summary>
/// Returns the checked items as channels only while the selection is an IDevice; otherwise it
/// returns an empty list.
/// </summary>
internal List<IChannel> UpdateableChannels {
	get {
		IDevice selectedDevice = uxDevices.SelectedItem as IDevice;
		if (selectedDevice != null) {
			List<IChannel> chans = new List<IChannel>();
			foreach (object item in uxChannels.CheckedItems) {
				chans.Add(item as IChannel);
			}
			return chans;
		} else {
			return new List<IChannel>(0);
		}
	}
}

internal string WaveformName {
	get {
		return _uxName.Text;
	}
}

#region ITreeOptionsPanel Members
/// <summary>
/// Explicit interface event whose accessors forward subscriptions to the changeName delegate fired
/// by the name box.
/// </summary>
event VoidHandler<string> DaqCentral.Utilities.TreeOptions.ITreeOptionsPanel.ChangeName {
	add {
		changeName += value;
	}
	remove {
		changeName -= value;
	}
}
Panel DaqCentral.Utilities.TreeOptions.ITreeOptionsPanel.Panel {
	get {
		return _uxPanel;
	}
}
#endregion
}
}
