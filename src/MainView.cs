/*
 * The main window: a device list beside a column with a status LED and Configure, Start and Stop
 * buttons, a menu, and a status bar. Menu items and buttons raise the IMainView events, and device
 * actions carry the list's selected device or raise nothing when none is selected. Methods that
 * may be called from other threads re-post themselves with BeginInvoke. The constructor builds
 * everything and then creates a MainController with this view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DaqCentral.Utilities;
using NationalInstruments.UI.WindowsForms;

namespace DaqCentral {
    internal class MainView : Form, IMainView {
        private ListBox uxDeviceList;
        /// <summary>
        /// uxStart and uxStop are enabled by the device status, while uxConfigure is left enabled.
        /// </summary>
        private Button uxConfigure, uxStart, uxStop;
        private Led uxLed;
        private ToolStripStatusLabel uxStatus;
        private MenuStrip uxMenu;
        /// <summary>
        /// Kept so that Lock and Unlock can disable and re-enable the Device menu along with
        /// uxDevicePanel.
        /// </summary>
        private ToolStripMenuItem uxDeviceMenu;
        private TableLayoutPanel uxDevicePanel;

        internal MainView() {
            Text = "DAQ Central";
            Size = new Size(420, 300);

            uxMenu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            // The event is read inside the handler, at click time, so subscribers added after
            // construction are reached.
            file.DropDownItems.Add("Open Settings...", null, delegate { ChooseSettingsFile(new SettingsFileDialog<OpenFileDialog>().Dialog, OpenConfig); });
            file.DropDownItems.Add("Save Settings As...", null, delegate { ChooseSettingsFile(new SettingsFileDialog<SaveFileDialog>().Dialog, SaveConfigAs); });
            file.DropDownItems.Add("Export Data File...", null, delegate(object sender, EventArgs e) { ShowExportRequest(sender, e); });
            file.DropDownItems.Add("Exit", null, delegate { Close(); });
            ToolStripMenuItem displays = new ToolStripMenuItem("Displays");
            displays.DropDownItems.Add("Gauges", null, delegate { ShowGaugesRequest(); });
            displays.DropDownItems.Add("Bars", null, delegate { ShowBarsRequest(); });
            displays.DropDownItems.Add("Digital", null, delegate { ShowDigitalsRequest(); });
            displays.DropDownItems.Add("Table", null, delegate { ShowTableRequest(); });
            displays.DropDownItems.Add("Waveform", null, delegate { ShowWaveformRequest(); });
            uxDeviceMenu = new ToolStripMenuItem("Device");
            uxDeviceMenu.DropDownItems.Add("Detect Devices", null, delegate { DetectDeviceRequest(); });
            uxDeviceMenu.DropDownItems.Add("Configure...", null, delegate { OnSelectedDevice(ConfigureRequest); });
            uxDeviceMenu.DropDownItems.Add("Start", null, delegate { OnSelectedDevice(AcquisitionStartRequest); });
            uxDeviceMenu.DropDownItems.Add("Stop", null, delegate { OnSelectedDevice(AcquisitionStopRequest); });
            ToolStripMenuItem help = new ToolStripMenuItem("Help");
            help.DropDownItems.Add("Check for Updates...", null, delegate { CheckForUpdatesRequest(); });
            help.DropDownItems.Add("About", null, delegate { AboutBoxRequest(); });
            uxMenu.Items.AddRange(new ToolStripItem[] { file, displays, uxDeviceMenu, help });

            uxDeviceList = new ListBox();
            uxDeviceList.Dock = DockStyle.Fill;
            // Selecting a device shows its current status. This also runs when FillDeviceList
            // selects the first entry.
            uxDeviceList.SelectedIndexChanged += delegate {
                IDevice device = uxDeviceList.SelectedItem as IDevice;
                if (device != null) {
                    SetDeviceStatus(device.DeviceStatus);
                }
            };

            uxConfigure = AutoControls.CreateButton("Configure...");
            uxStart = AutoControls.CreateButton("Start");
            uxStop = AutoControls.CreateButton("Stop");
            uxConfigure.Click += delegate { OnSelectedDevice(ConfigureRequest); };
            uxStart.Click += delegate { OnSelectedDevice(AcquisitionStartRequest); };
            uxStop.Click += delegate { OnSelectedDevice(AcquisitionStopRequest); };
            uxLed = new Led();
            FlowLayoutPanel uxButtonFlow = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);
            uxButtonFlow.Controls.AddRange(new Control[] { uxLed, uxConfigure, uxStart, uxStop });

            // Two columns: the button column sizes to its contents, and the 100 percent list
            // column takes the width left over.
            uxDevicePanel = AutoControls.CreateTableLayoutPanel(2, 1, TableLayoutPanelGrowStyle.FixedSize);
            uxDevicePanel.AutoSize = false;
            uxDevicePanel.Dock = DockStyle.Fill;
            uxDevicePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            uxDevicePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            uxDevicePanel.Controls.AddRange(new Control[] { uxDeviceList, uxButtonFlow });

            StatusStrip uxStatusStrip = new StatusStrip();
            uxStatus = new ToolStripStatusLabel();
            uxStatusStrip.Items.Add(uxStatus);

            // Docking runs from the end of the collection: the menu takes the top, the status
            // strip the bottom, and the device panel fills what remains.
            Controls.AddRange(new Control[] { uxDevicePanel, uxStatusStrip, uxMenu });
            MainMenuStrip = uxMenu;
            // Sets the LED, Start/Stop and status text before any device is listed.
            SetDeviceStatus(DeviceStatus.NotConnected);

            FormClosing += delegate { ViewClosing(this, EventArgs.Empty); };
            // Created last, once every control and event field exists. The reference is not kept
            // here.
            new MainController(this);
        }

        #region IMainView events

        /// <summary>
        /// Starting each event with an empty delegate lets the handlers above raise it when nothing
        /// has subscribed. Field initializers run before the constructor body, so this holds from
        /// the first click.
        /// </summary>
        public event EventHandler ViewClosing = delegate { };
        public event VoidHandler AboutBoxRequest = delegate { };
        public event VoidHandler CheckForUpdatesRequest = delegate { };
        public event VoidHandler DetectDeviceRequest = delegate { };
        public event VoidHandler<IDevice> ConfigureRequest = delegate { };
        public event VoidHandler<IDevice> AcquisitionStartRequest = delegate { };
        public event VoidHandler<IDevice> AcquisitionStopRequest = delegate { };
        public event VoidHandler<string> OpenConfig = delegate { };
        public event VoidHandler<string> SaveConfigAs = delegate { };
        public event EventHandler ShowExportRequest = delegate { };
        public event VoidHandler ShowGaugesRequest = delegate { };
        public event VoidHandler ShowBarsRequest = delegate { };
        public event VoidHandler ShowDigitalsRequest = delegate { };
        public event VoidHandler ShowTableRequest = delegate { };
        public event VoidHandler ShowWaveformRequest = delegate { };

        #endregion

        #region IMainView members

        public Form Form {
            get { return this; }
        }

        public void DisplayError(MyError error) {
            ShowErrorBox(error.Name, error.Message);
        }

        /// <summary>
        /// On the UI thread, the list is replaced and its first item selected, which shows that
        /// device's status. An empty list leaves no selection and the previous status stays.
        /// </summary>
        public void FillDeviceList(List<IDevice> deviceList) {
            if (InvokeRequired) {
                BeginInvoke(new VoidHandler<List<IDevice>>(FillDeviceList), deviceList);
            } else {
                uxDeviceList.Items.Clear();
                uxDeviceList.Items.AddRange(deviceList.ToArray());
                if (uxDeviceList.Items.Count > 0) {
                    uxDeviceList.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Only the device panel and Device menu are disabled, so File, Displays and Help stay
        /// usable.
        /// </summary>
        public void Lock() {
            if (InvokeRequired) {
                BeginInvoke(new VoidHandler(Lock));
            } else {
                uxDevicePanel.Enabled = false;
                uxDeviceMenu.Enabled = false;
            }
        }

        /// <summary>
        /// Assigning each item to itself makes the ListBox re-read its text. There is no thread
        /// check here, so callers must be on the UI thread.
        /// </summary>
        public void RedrawDeviceList() {
            for (int i = 0; i < uxDeviceList.Items.Count; i++) {
                uxDeviceList.Items[i] = uxDeviceList.Items[i];
            }
        }

        public void SetDeviceStatus(DeviceStatus status) {
            if (InvokeRequired) {
                // the device may have moved on before this runs (a start trigger firing while
                // a failed start disconnects): show the selected device's status as it is then
                BeginInvoke(new VoidHandler(delegate {
                    IDevice device = uxDeviceList.SelectedItem as IDevice;
                    SetDeviceStatus(device != null ? device.DeviceStatus : status);
                }));
            } else {
                // The status object alone sets the LED and the Start and Stop buttons. Its message
                // replaces any text from SetStatusMessage.
                status.SetupLed(uxLed);
                uxStart.Enabled = status.StartButtonEnabled;
                uxStop.Enabled = status.StopButtonEnabled;
                uxStatus.Text = status.StatusBarMessage;
            }
        }

        public void SetStatusMessage(string message) {
            if (InvokeRequired) {
                BeginInvoke(new VoidHandler<string>(SetStatusMessage), message);
            } else {
                uxStatus.Text = message;
            }
        }

        /// <summary>
        /// Shown modal and centred on this window. The dialog is not disposed here.
        /// </summary>
        public void ShowADialog(Form dialog) {
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// There is no thread check, so callers must be on the UI thread. DisplayError goes through
        /// here with the error's Name as the title.
        /// </summary>
        public void ShowErrorBox(string title, string message) {
            MessageBox.Show(this, message, title);
        }

        public void Unlock() {
            if (InvokeRequired) {
                BeginInvoke(new VoidHandler(Unlock));
            } else {
                uxDevicePanel.Enabled = true;
                uxDeviceMenu.Enabled = true;
            }
        }

        #endregion

        /// <summary>
        /// The request is raised only on OK; cancelling raises nothing.
        /// </summary>
        private void ChooseSettingsFile(FileDialog dialog, VoidHandler<string> request) {
            if (dialog.ShowDialog(this) == DialogResult.OK) {
                request(dialog.FileName);
            }
        }

        /// <summary>
        /// Shared by the Device menu and the buttons. With nothing selected, no event is raised.
        /// </summary>
        private void OnSelectedDevice(VoidHandler<IDevice> request) {
            IDevice device = uxDeviceList.SelectedItem as IDevice;
            if (device != null) {
                request(device);
            }
        }
    }
}
