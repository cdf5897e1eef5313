/*
 * Hosts a fixed-size dialog for configuring one Daq2401 device, with channel, trigger and data
 * tabs built from panels that each edit that device. OK saves the channel, trigger and acquisition
 * panels and then closes, while Cancel closes without saving. Import loads another device's
 * settings into the three panels but does not save them. Nickname edits in the channel panel are
 * re-raised through DeviceNicknameChanged and refresh the title. Lock and Unlock disable and
 * re-enable the panels and the button row.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DaqCentral.Utilities;
namespace DaqCentral.Devices.Daq2401.Configuration {
internal class ConfigView : ConfigurationForm {
private Daq2401Device _device;

private ChannelSettingsPanel _channelSettingsPanel;

private AcqPanel _acqPanel;

private TriggerPanel _triggersPanel;

private FlowLayoutPanel _uxButtonFlow;

/// <summary>
/// The Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe calls
/// are serialized on nicknameChanged.
/// </summary>
internal override event VoidHandler<string> DeviceNicknameChanged {
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add {
		nicknameChanged += value;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove {
		nicknameChanged -= value;
	}
}
/// <summary>
/// The empty default handler lets the form raise the event with no subscribers and no null check.
/// </summary>
private VoidHandler<string> nicknameChanged = delegate(string e) {
		return;
	};

internal ConfigView(Daq2401Device device, bool simulatorSettings) {
	_device = device;
	AutoSize = true;
	Text = "Device Configuration - " + device.ToString();
	MaximizeBox = false;
	MinimizeBox = false;
	FormBorderStyle = FormBorderStyle.FixedDialog;
	Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("DaqCentral.icons.OptionsHS.ico"));
	TabControl tabs = new TabControl();
	// The tab area is 560 pixels high with simulatorSettings and 605 without.
	tabs.Size = new Size(750, (simulatorSettings ? 560 : 605));
	//First tab - channels
	TabPage channels = new TabPage("Channels");
	_channelSettingsPanel = new ChannelSettingsPanel(device, simulatorSettings);
	channels.Controls.Add(_channelSettingsPanel);
	//Second tab - data
	TabPage data = new TabPage("Data");
	_acqPanel = new AcqPanel(device);
	data.Controls.Add(_acqPanel);
	//Third tab - triggers
	TabPage triggers = new TabPage("Triggers");
	_triggersPanel = new TriggerPanel(device);
	triggers.Controls.Add(_triggersPanel);
	Button ok = AutoControls.CreateButton("OK");
	Button cancel = AutoControls.CreateButton("Cancel");
	Button importBtn = AutoControls.CreateButton("Import");
	// Forwards the nickname to subscribers, then rebuilds the title from device.ToString() the
	// same way the constructor does.
	_channelSettingsPanel.DeviceNicknameChanged += delegate(string nickname) {
		this.nicknameChanged(nickname);
		this.Text = "Device Configuration - " + device.ToString();
	};
	// Edits reach the device only through each panel's Save, so all three panels are saved before
	// the form closes.
	ok.Click += delegate(object sender, EventArgs e) {
		_channelSettingsPanel.Save();
		_triggersPanel.Save(_device);
		_acqPanel.Save();
		Close();
	};
	cancel.Click += delegate(object sender, EventArgs e) {
		Close();
	};
	// Imported settings replace what the panels show, but nothing reaches _device until OK is
	// pressed; the dialog is disposed whether or not a device was picked.
	importBtn.Click += delegate(object sender, EventArgs e) {
		ImportDialog diag = new ImportDialog();
		diag.Form.StartPosition = FormStartPosition.CenterParent;
		diag.Form.ShowDialog(this);
		if (diag.Form.DialogResult == DialogResult.OK) {
			Daq2401Device selected = diag.SelectedDevice;
			if (selected != null) {
				_channelSettingsPanel.ImportSettings(selected);
				_triggersPanel.ImportSettings(selected);
				_acqPanel.ImportSettings(selected);
			}
		}
		diag.Form.Dispose();
	};
	// Tabs are added as channels, triggers, data, so Data is shown last even though it was built
	// second.
	tabs.Controls.AddRange(new Control[] {channels, triggers, data});
	_uxButtonFlow = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
	_uxButtonFlow.Controls.AddRange(new Control[] {importBtn, ok, cancel});
	// A fixed-size table that stacks the tabs above the right-anchored button row.
	TableLayoutPanel main = AutoControls.CreateTableLayoutPanel(1, 2, TableLayoutPanelGrowStyle.FixedSize);
	_uxButtonFlow.Anchor = AnchorStyles.Right;
	main.Controls.AddRange(new Control[] {tabs, _uxButtonFlow});
	this.Controls.Add(main);
}

/// <summary>
/// Disables editing and every button, including OK and Cancel; the channel panel does its own
/// locking.
/// </summary>
internal override void Lock() {
	_channelSettingsPanel.Lock();
	_acqPanel.Enabled = false;
	_triggersPanel.Enabled = false;
	_uxButtonFlow.Enabled = false;
}

internal override void Unlock() {
	// When called from another thread, Unlock reposts itself to the UI thread with BeginInvoke and
	// returns at once, so the controls may still be disabled when the call returns.
	if (InvokeRequired) {
		BeginInvoke(new VoidHandler(Unlock));
	} else {
		_channelSettingsPanel.Unlock();
		_acqPanel.Enabled = true;
		_triggersPanel.Enabled = true;
		_uxButtonFlow.Enabled = true;
	}
}
}
}
