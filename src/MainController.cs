/*
 * Coordinates the main window: the constructor subscribes to the view's requests, and the class
 * keeps the known devices, the open display windows and the open configuration windows. A 200 ms
 * UI timer drives display refresh while any device acquires. Device detection runs on a background
 * thread when the window is first shown or on request, merging connected hardware, one demo device
 * and settings saved from the last session into the device list. Closing the window stops
 * acquisitions and writes the devices and global settings back to that last-used file. Starting
 * and stopping acquisition locks and unlocks each device's configuration window and starts or
 * stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DaqCentral.DataDisplay;
using DaqCentral.DataDisplay.DiscreteData;
using DaqCentral.DataDisplay.Waveform;
using DaqCentral.DataExport;
using DaqCentral.Devices.Daq2401;
using DaqCentral.Devices.Daq2401.Configuration;
using DaqCentral.Utilities;
using Omega.Daq;

namespace DaqCentral {
    class MainController : IMainController {
        /// <summary>
        /// The last-used settings file sits in the per-user local application data folder;
        /// detection reads it and closing the window writes it.
        /// </summary>
        static readonly string LastUsedSettingsPath = Application.LocalUserAppDataPath + @"\LastUsedSettings" + SettingsInfo.FileExtension;

        IMainView _view;
        List<IDevice> _deviceList = new List<IDevice>();
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread.
        /// </summary>
        System.Windows.Forms.Timer _displayTimer = new System.Windows.Forms.Timer();
        List<IDataDisplayController> _displayList = new List<IDataDisplayController>();
        /// <summary>
        /// At most one configuration window per device; the entry is removed when that window
        /// closes.
        /// </summary>
        Dictionary<IDevice, ConfigurationForm> _configWindows = new Dictionary<IDevice, ConfigurationForm>();
        GlobalSettings _globalSettings = new GlobalSettings();

        internal MainController(IMainView view) {
            // 200 ms gives about five display refreshes per second while acquiring.
            _displayTimer.Interval = 200;
            _displayTimer.Tick += new EventHandler(_displayTimer_Tick);

            _view = view;
            _view.Shown += new EventHandler(_view_Shown);
            _view.AboutBoxRequest += delegate() { _view.ShowADialog(new AboutBox()); };
            _view.CheckForUpdatesRequest += delegate() { _view.ShowADialog(new UpdatesForm()); };
            _view.ConfigureRequest += new VoidHandler<IDevice>(_view_ConfigureRequest);
            _view.AcquisitionStartRequest += new VoidHandler<IDevice>(_view_AcquisitionStartRequest);
            _view.AcquisitionStopRequest += new VoidHandler<IDevice>(_view_AcquisitionStopRequest);
            // Each detection request starts its own new thread.
            _view.DetectDeviceRequest += delegate() { Thread t = new Thread(DetectDeviceThread); t.Start(); };
            _view.OpenConfig += new VoidHandler<string>(_view_OpenConfig);
            _view.SaveConfigAs += new VoidHandler<string>(_view_SaveConfigAs);
            _view.ShowExportRequest += new EventHandler(_view_ShowExportRequest);
            _view.ShowGaugesRequest += delegate() { AddDisplayController(new MultipleDiscreteController<GaugePanel>("Gauges", "Gauge Options", _deviceList)); };
            _view.ShowBarsRequest += delegate() { AddDisplayController(new MultipleDiscreteController<BarPanel>("Bars", "Bar Options", _deviceList)); };
            _view.ShowDigitalsRequest += delegate() { AddDisplayController(new MultipleDiscreteController<DigitalPanel2>("Digital", "Digital Options", _deviceList)); };
            _view.ShowTableRequest += delegate() { AddDisplayController(new TableController(_deviceList)); };
            _view.ShowWaveformRequest += delegate() { AddDisplayController(new WaveformController(_deviceList)); };
            _view.ViewClosing += new EventHandler(_view_ViewClosing);
        }

        private void DetectDeviceThread() {
            _view.Lock();
            _view.SetStatusMessage("Detecting devices");

            //fetch the list of devices connected to the system
            List<Device> connectedDevices = new List<Device>(Device.FindConnectedDevices());

            // The list lock is held through the whole merge, so the timer tick, which takes the
            // same lock, never walks the list while it changes.
            lock (_deviceList) {
                //delete device from _deviceList if it's not in the list of connected devices
                bool simulatorFound = false;
                // The demo device is always kept and its presence noted; a real device is kept
                // only if its serial number matches a connected device.
                _deviceList.RemoveAll(delegate(IDevice currentDevice) {
                     //check whether the device is in the device list
                     //if return true, it will be deleted from _deviceLIst
                    bool found = false;
                    if (currentDevice.DeviceType == DeviceType.DAQUSB2401DEMO) {
                        found = true;
                        simulatorFound = true;
                    } else {
                        foreach (Device connected in connectedDevices) {
                            // A temporary Daq2401Real built from the serial number exists only to
                            // be compared with IsSameDeviceAs.
                            Daq2401Real temp = new DaqCentral.Devices.Daq2401.Daq2401Real(connected.SerialNumber);
                            if (currentDevice.IsSameDeviceAs(temp)) {
                                found = true;
                                break;
                            }
                        }
                    }
                    return !found;
                });

                //add device into _deviceList if it is found but not in the _deviceList
                List<IDevice> newDevices = new List<IDevice>();
                // Connected devices that match no listed device become new entries.
                foreach (Device connected in connectedDevices) {
                    bool found = false;
                    IDevice temp = new DaqCentral.Devices.Daq2401.Daq2401Real(connected.SerialNumber);
                    foreach (IDevice current in _deviceList) {
                        if (temp.IsSameDeviceAs(current)) {
                            found = true;
                            break;
                        }
                    }

                    if (!found) {
                        newDevices.Add(temp);
                    }
                }
                // A demo is added only when none was kept, so a single demo is listed after
                // detection.
                if (!simulatorFound) {
                    newDevices.Add(new Daq2401Demo("DAQ2401DEMO"));
                }

                //try to find previous files
                SettingsReader reader = new SettingsReader();
                {
                    List<IDevice> savedDevices = new List<IDevice>();

                    //try to read the settings
                    try {
                        // Reading the file also loads the global settings; saved devices then
                        // replace matching new entries so their saved configuration returns, while
                        // devices already listed keep their current settings.
                        savedDevices = reader.ReadSettingsFromFile(LastUsedSettingsPath, _globalSettings);

                        //if success, update the newDevices
                        foreach (IDevice s in savedDevices) {
                            for (int i = 0; i < newDevices.Count; i++) {
                                if (newDevices[i].IsSameDeviceAs(s)) {
                                    newDevices[i] = s;
                                }
                            }
                        }
                    } catch (Exception) { }

                    // Status handlers are attached only to the newly added devices.
                    SetDeviceStatusHandler(newDevices);

                    _deviceList.AddRange(newDevices);
                    // The view receives a copy, so it does not hold the same list object as
                    // _deviceList.
                    _view.FillDeviceList(new List<IDevice>(_deviceList));

                    _view.SetStatusMessage("");
                    _view.Unlock();
                }
            }
        }

        /// <summary>
        /// Each acquiring device's data is grabbed, every display updated, then the data deleted,
        /// so displays read only between those two calls; two acquiring devices and three displays
        /// give six UpdateData calls per tick.
        /// </summary>
        void _displayTimer_Tick(object sender, EventArgs e) {
            lock (_deviceList) {
                foreach (IDevice device in _deviceList) {
                    if (device.IsAcquiring) {
                        device.GrabDisplayData();
                        foreach (IDataDisplayController display in _displayList) {
                            display.UpdateData();
                        }
                        device.DeleteDisplayData();
                    }
                }
            }
        }

        void _view_ViewClosing(object sender, EventArgs e) {
            // The timer is stopped first so no refresh runs while devices are being stopped.
            _displayTimer.Stop();

            foreach (IDevice device in _deviceList) {
                if (device.IsAcquiring) {
                    device.StopAcquisition();
                }
            }

            //when share / public folder write permission is not allowed, close silently, the import function cannnot find the last used setting file
            try {
                SettingsWriter.WriteSettingsToFile(LastUsedSettingsPath, _deviceList, _globalSettings);
            } catch (Exception) { }
        }

        void _view_Shown(object sender, EventArgs e) {
            Thread t = new Thread(DetectDeviceThread);
            t.Start();
        }

        void _view_OpenConfig(string filePath) {
            // A configuration file is opened only when no device is acquiring; it replaces the
            // whole device list rather than merging into it.
            Predicate<IDevice> pred = delegate(IDevice dev) { return !dev.IsAcquiring; };
            if (_deviceList.TrueForAll(pred)) {
                SettingsReader reader = new SettingsReader();
                try {
                    List<IDevice> deviceList = reader.ReadSettingsFromFile(filePath, _globalSettings);
                    _deviceList = deviceList;
                    SetDeviceStatusHandler(_deviceList);
                    _view.FillDeviceList(deviceList);
                } catch (Exception e) {
                    _view.ShowErrorBox("Error Opening Config File", "Error opening config file: " + e.ToString());
                }
            } else {
                _view.ShowErrorBox("Error Opening Config File", "Please stop all running acquisitions before opening a configuration file.");
            }
        }

        void _view_SaveConfigAs(string filePath) {
            try {
                //overwrite the existing file
                SettingsWriter.WriteSettingsToFile(filePath, _deviceList, _globalSettings);
            } catch (Exception e) {
                _view.ShowErrorBox("Error Saving Config File", e.ToString());
            }
        }

        /// <summary>
        /// A new export controller is made each time, prefilled from the global settings, and it
        /// writes the user's choices back into them.
        /// </summary>
        void _view_ShowExportRequest(object sender, EventArgs e) {
            ExportController controller = new ExportController(_globalSettings);
            _view.ShowADialog(controller.Form);
        }

        //go through all devices and check whether they are acquiring
        //when all items have been checked, there is still no running device, then stop the timer
        //unlock the device config window if its device is not actually acquiring
        void AcquisitionStopHelper() {
            // The timer stops only when no device is acquiring, including when the device list is
            // empty; configuration windows of idle devices are unlocked either way.
            bool maybeStop = true;
            foreach (IDevice d in _deviceList) {
                if (d.IsAcquiring) {
                    maybeStop = false;
                } else {
                    if (_configWindows.ContainsKey(d)) {
                        _configWindows[d].Unlock();
                    }
                }
            }

            if (maybeStop) {
                _displayTimer.Stop();
            }
        }

        #region device config
        void _view_AcquisitionStartRequest(IDevice device) {
            // At least one selected channel is required; otherwise a message box is shown and
            // nothing starts.
            if (device.SelectedChannels.Count >= 1) {
            MyError error = device.StartAcquisition();
            if (!error.IsError) {
                _displayTimer.Start();
                    if (_configWindows.ContainsKey(device)) {
                        _configWindows[device].Lock();
                }
            } else {
                _view.DisplayError(error);
                }
            } else {
                NoChannelsMessageBox.Show(_view.Form);
            }
        }

        /// <summary>
        /// Whether the timer stops is decided afterwards by rechecking every device.
        /// </summary>
        void _view_AcquisitionStopRequest(IDevice device) {
            device.StopAcquisition();
            AcquisitionStopHelper();
        }

        void _view_ConfigureRequest(IDevice device) {
            // A second configure request for the same device brings the open window forward
            // instead of opening another.
            if (_configWindows.ContainsKey(device)) {
                _configWindows[device].BringToFront();
                return;
            }

            ConfigurationForm confForm = device.CreateConfigurationForm();
            _configWindows.Add(device, confForm);
            confForm.DeviceNicknameChanged += delegate(string nickname) { _view.RedrawDeviceList(); };
            // Removing the entry on closing lets the next request create a fresh form.
            confForm.FormClosing += delegate(object sender, FormClosingEventArgs e) { _configWindows.Remove(device); };

            // A form opened during acquisition starts locked, matching what a start request does
            // to an open window.
            if (device.IsAcquiring) {
                confForm.Lock();
            }

            // ShowDialog blocks here until the form is closed.
            confForm.ShowDialog();
            //not using ShowADialog because otherwise the statusBar of the main window will not be updated
            //when user is modifying the configuration
        }
        #endregion

        #region add display controller
        private void AddDisplayController(IDataDisplayController controller) {
            // The controller is listed before its form is shown, so the next tick updates it, and
            // it is removed when the form closes, so a closed window stops receiving updates.
            _displayList.Add(controller);
            Form displayForm = controller.Form;
            displayForm.StartPosition = FormStartPosition.CenterScreen; //Bug found in test 5.0, seems the display window has no parent
            displayForm.Show();
            //display form's own close function
            displayForm.FormClosing += delegate(object sender, FormClosingEventArgs e) { _displayList.Remove(controller); };
        }
        #endregion

        #region device status
        void SetDeviceStatusHandler(IEnumerable<IDevice> list) {
            foreach (IDevice d in list) {
                // Every status change goes to the view; a NotConnected change first rechecks
                // acquisitions, unlocking windows and possibly stopping the timer.
                d.DeviceStatusChanged += delegate(DeviceStatus status) {
                    if (DeviceStatus.NotConnected == status) {
                        AcquisitionStopHelper();
                        //When it is show, the user can stop the acquisitition, then close this window
                        //the acquisition.stop() of that device will not be invoked at the configurationForm.Closed
                        //to prevent this, when the auto stop is because of the unplug device, call the stop function in the mainController
                    }
                    _view.SetDeviceStatus(status);
                };
            }
        }
        #endregion
    }
}
