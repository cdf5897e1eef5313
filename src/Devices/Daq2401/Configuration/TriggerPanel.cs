using System.Collections.Generic;
using System.Windows.Forms;
using DaqCentral.Devices.Daq2401.Configuration.TriggersDisplay;
using DaqCentral.Utilities;
namespace DaqCentral.Devices.Daq2401.Configuration {
/// <summary>
/// Shows the start and stop trigger selectors and writes the chosen triggers back to the device
/// only when Save is called.
/// </summary>
internal class TriggerPanel : Panel {
private TriggerSelector startSelector;

private TriggerSelector stopSelector;

internal TriggerPanel(Daq2401Device device) {
	AutoSize = true;
	InitHelper(device);
}

private void InitHelper(Daq2401Device device) {
	//The Panel return by TriggerDisplay.Panel is always filling the entire
	// form, no matter how big we make it. Putting that panel inside a flow
	// layout panel works around that problem.
	FlowLayoutPanel uxAll = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);
	//Start controls
	List<TriggerDisplay> startOptions = new List<TriggerDisplay>();
	// Manual comes first so it stays selected when the device's trigger matches none of these
	// displays, since TriggerSelector falls back to index 0.
	startOptions.Add(new ManualTriggerDisplay(device.StartTrigger));
	LevelTriggerDisplay startLevelDisplay = new LevelTriggerDisplay(device.StartTrigger, device.AllLogicalChannels);
	startOptions.Add(startLevelDisplay);
	startOptions.Add(new DateTimeTriggerDisplay(device.StartTrigger));
	startSelector = new TriggerSelector("Start Trigger", startOptions);
	//Stop controls
	List<TriggerDisplay> stopOptions = new List<TriggerDisplay>();
	stopOptions.Add(new ManualTriggerDisplay(device.StopTrigger));
	LevelTriggerDisplay stopLevelDisplay = new LevelTriggerDisplay(device.StopTrigger, device.AllLogicalChannels);
	stopOptions.Add(stopLevelDisplay);
	stopOptions.Add(new DateTimeTriggerDisplay(device.StopTrigger));
	// Only the stop side offers time span and scan count triggers.
	stopOptions.Add(new TimeSpanTriggerDisplay(device.StopTrigger));
	stopOptions.Add(new ScanCountTriggerDisplay(device.StopTrigger));
	stopSelector = new TriggerSelector("Stop Trigger", stopOptions);
	//Relate the level trigger controls to each other
	startLevelDisplay.PartnerDisplay = stopLevelDisplay;
	stopLevelDisplay.PartnerDisplay = startLevelDisplay;
	//Make sure we're syncing on the same channel
	if (startSelector.MyTrigger.GetType() ==typeof(MyLevelTrigger)) {
		stopLevelDisplay.SyncChannelIndex = startLevelDisplay.SyncChannelIndex;
	} else {
		startLevelDisplay.SyncChannelIndex = stopLevelDisplay.SyncChannelIndex;
	}
	//Add all children to the UI.
	uxAll.Controls.AddRange(new Control[] {startSelector.Panel, stopSelector.Panel});
	this.Controls.Add(uxAll);
}

internal void ImportSettings(Daq2401Device fromDevice) {
	// Disposing a child removes it from Controls, so this loop ends once the old layout is gone.
	while (this.Controls.Count > 0) {
		this.Controls[0].Dispose();
	}
	InitHelper(fromDevice);
}

internal void Save(Daq2401Device device) {
	// Takes the trigger of whichever display is selected in each combo; edits made in the other
	// displays are dropped.
	device.StartTrigger = startSelector.MyTrigger;
	device.StopTrigger = stopSelector.MyTrigger;
}
}
}
