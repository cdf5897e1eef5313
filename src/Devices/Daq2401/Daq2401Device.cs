/*
 * Models one eight-pair input device and drives its acquisition. The constructor builds 24 logical
 * channels, a low, a high and a differential for each physical pair, indexed by name and by pair.
 * StartAcquisition resolves the save path, connects, disarms, then programs the scan group, scan
 * rate, auto-calibration and both triggers, and arms. It then hands the resulting FIFO, the
 * selected channels and the DataStore to a Distributor, which fills the store and the data file.
 * GrabDisplayData moves store contents into DisplayData for LatestValue and AllDisplayData. Every
 * status change goes through OnDeviceStatusChanged, which raises DeviceStatusChanged.
 */
using System;
using System.Xml;
using DaqCentral;
using System.Collections.Generic;
using Omega.Daq.Daq2401;
using Omega.Daq;
using System.IO;
using System.Windows.Forms;
using DaqCentral.Utilities;
using DaqCentral.DataFile;

namespace DaqCentral.Devices.Daq2401 {
    // this class handles all communication with the device, all of it's
    // internal data, and all of the internal logic; it is the source of
    // all truth for this device
    internal abstract class Daq2401Device : IDevice {

        #region device settings file

        /// <summary>
        /// Written by WriteSettings as the deviceSettingsVersion attribute of the DeviceSettings
        /// element.
        /// </summary>
        private static readonly string DeviceSettingsVersion = "0.0";

        #endregion

        #region constructor

        /// <summary>
        /// Field initializers have already created the channel lists and lookups. _baseDevice must
        /// be assigned first, because SerialNumber reads from it.
        /// </summary>
        internal Daq2401Device(Daq2401Base baseDevice) {
            _baseDevice = baseDevice;

            // MaximumScanRate is the constant 1000, so a new device starts at 1000 whatever
            // channels are later selected.
            _scanRate = this.MaximumScanRate;

            // ToString falls back to the serial number anyway, so this only makes the nickname
            // visible as an editable default.
            _nickname = this.SerialNumber;

            // With a manual stop trigger, StartAcquisition installs a do-nothing stop callback, so
            // acquisition ends only through IDevice.StopAcquisition.
            _startTrigger = new MyManualTrigger();
            _stopTrigger = new MyManualTrigger();


            // setup configurations for the 24 logical channels (8 pairs)

            ChannelConfiguration diffConfig = new ChannelConfiguration();
            // Each of the three configuration objects is passed to all eight channels of its kind,
            // and every kind starts on the type K thermocouple range.
            diffConfig.ChannelMode = ChannelMode.DifferentialInput;
            diffConfig.InputRange = InputRange.TCTypeK;

            ChannelConfiguration seLowConfig = new ChannelConfiguration();
            seLowConfig.ChannelMode = ChannelMode.SingleEndedInput;
            seLowConfig.InputRange = InputRange.TCTypeK;

            ChannelConfiguration seHighConfig = new ChannelConfiguration();
            seHighConfig.ChannelMode = ChannelMode.GroundReferencedSingleEndedInput;
            seHighConfig.InputRange = InputRange.TCTypeK;


            // Pairs are numbered 1 to 8. Channels are appended as low, high, differential per
            // pair, so AllLogicalChannels runs L1, H1, D1, L2 … and ends with 24 entries, matching
            // NumberLogicalChannels.
            for (int i = 1; i <= NumberNumberedChannels; ++i) {
                SingleEndedChannel LowChannel = new SingleEndedChannel(i, seLowConfig, null, null, this);
                SingleEndedChannel HighChannel = new SingleEndedChannel(i, seHighConfig, LowChannel, null, this);
                DifferentialChannel DiffChannel = new DifferentialChannel(i, diffConfig, HighChannel, LowChannel, this);

                _allLogicalChannels.Add(LowChannel);
                _allLogicalChannels.Add(HighChannel);
                _allLogicalChannels.Add(DiffChannel);

                // TrueName must differ across all 24 channels; Dictionary.Add throws
                // ArgumentException on a duplicate key and would abort construction.
                _channelLookup.Add(LowChannel.TrueName, LowChannel);
                _channelLookup.Add(HighChannel.TrueName, HighChannel);
                _channelLookup.Add(DiffChannel.TrueName, DiffChannel);

                // create a pair object and add it to our internal lookups
                PhysicalPair pair = new PhysicalPair(LowChannel, HighChannel, DiffChannel);
                // Every one of the three channels maps to the same pair, so any channel can find
                // its pair; WriteSettings indexes Pairs with each channel and relies on this.
                _allPairs.Add(pair);
                _pairLookup.Add(LowChannel, pair);
                _pairLookup.Add(HighChannel, pair);
                _pairLookup.Add(DiffChannel, pair);
            }


            // create the data storage
            _store = new DataStore();
            // The Distributor appends scans to _store during acquisition, and GrabDisplayData
            // later moves them into _displayData.
            _displayData = new DisplayData();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Builds a new list on each call, always with eight entries in pair order, whether or not
        /// the pairs are combined.
        /// </summary>
        internal List<LogicalChannel> AllDifferentialChannels {
            get {
                List<LogicalChannel> diffs = new List<LogicalChannel>();
                foreach (PhysicalPair pair in _allPairs) {
                    diffs.Add(pair.Differential);
                }
                return diffs;
            }
        }

        // all input channels, independent of whether a pair is combined
        internal List<LogicalChannel> AllLogicalChannels {
            get {
                return _allLogicalChannels;
            }
        }

        /// <summary>
        /// SelectedChannels holds only channels that are on, so each adds one reading, and a
        /// thermocouple range adds one more for cold junction. Example: three selected channels,
        /// two on thermocouple ranges, gives 5 readings, so 1000 / 5 = 200.
        /// </summary>
        internal double CurrentMaximumScanRate {
            get {
                List<LogicalChannel> channels = this.SelectedChannels;
                int activeChannelCount = 0;
                foreach (var channel in channels) {
                    if (channel.On) {
                        ++activeChannelCount;
                    }

                    // if it's a thermocouple, we get an extra reading of CJC (cold junction compensated)
                    MyInputRangeInfo myInputRangeInfo = MyInputRangeInfo.Lookup(channel.InputRange);
                    if (myInputRangeInfo.IsThermocouple) {
                        ++activeChannelCount;
                    }
                }
                // Guards the division when nothing is selected; the result is then the full 1000.
                if (activeChannelCount == 0) {// always at least 1
                    activeChannelCount = 1;
                }
                return this.MaximumScanRate / activeChannelCount;
            }
        }

        internal Delimiter DataDelimiter {
            get {
                return _dataDelimiter;
            }
            set {
                _dataDelimiter = value;
            }
        }

        internal DataFileFormat DataFileFormat {
            get {
                return _dataFileType;
            }
            set {
                _dataFileType = value;
            }
        }

        internal SaveBehavior DataSaveBehavior {
            get {
                return _saveBehavior;
            }
            set {
                _saveBehavior = value;
            }
        }

        /// <summary>
        /// When false, StartAcquisition skips the overwrite prompt and time stamp, and the
        /// Distributor writes through a NullWriter.
        /// </summary>
        internal bool DataSaveEnabled {
            get {
                return _dataSaveEnabled;
            }
            set {
                _dataSaveEnabled = value;
            }
        }

        /// <summary>
        /// A blank or whitespace-only path falls back to DefaultDataSaveFile, so the getter never
        /// returns an empty name while _saveFile stays "".
        /// </summary>
        internal string DataSaveFile {
            get {
                if (!String.IsNullOrEmpty(_saveFile.Trim())) {
                    return _saveFile;
                }
                else {
                    return DefaultDataSaveFile;
                }
            }
            set {
                _saveFile = value;
            }
        }

        internal TimeStyle DataTimeStyle {
            get {
                return _dataTimeStyle;
            }
            set {
                _dataTimeStyle = value;
            }
        }

        /// <summary>
        /// Built from the desktop folder and ToString(). For example, nickname Rig gives
        /// &lt;Desktop&gt;/Rig.bin. The extension is .bin whatever DataFileFormat is set.
        /// </summary>
        private string DefaultDataSaveFile {
            get {
                return Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + Path.DirectorySeparatorChar + this.ToString() + ".bin";
            }
        }

        /// <summary>
        /// The setter only stores the value; OnDeviceStatusChanged is the path that also notifies
        /// listeners.
        /// </summary>
        public DeviceStatus DeviceStatus {
            get {
                return _deviceStatus;
            }
            set {
                _deviceStatus = value;
            }
        }

        /// <summary>
        /// Read from the store, which StartAcquisition sizes from the scan rate; the Distributor
        /// writes this value into the file's timing info.
        /// </summary>
        internal double Increment {
            get {
                return _store.Increment;
            }
        }

        /// <summary>
        /// Set to true only after the Distributor has started, and StartAcquisition refuses to run
        /// while it is true.
        /// </summary>
        public bool IsAcquiring {
            get {
                return _isAcquiring;
            }
            internal set {
                _isAcquiring = value;
            }
        }

        internal bool IsConnected {
            get {
                return _baseDevice.IsConnected;
            }
        }

        /// <summary>
        /// A combined pair contributes only its differential; otherwise it contributes its low and
        /// high. Example: three combined and five separate pairs give 3 + 10 = 13 channels, so the
        /// count ranges from 8 to 16.
        /// </summary>
        internal List<LogicalChannel> LogicallyAvailableChannels {
            get {
                List<LogicalChannel> channels = new List<LogicalChannel>();
                foreach (PhysicalPair pair in _allPairs) {
                    if (pair.IsCombined) {
                        channels.Add(pair.Differential);
                    }
                    else {// not combined
                        channels.Add(pair.Low);
                        channels.Add(pair.High);
                    }
                }
                return channels;
            }
        }

        /// <summary>
        /// Fixed at 1000; CurrentMaximumScanRate divides this among the readings per scan.
        /// </summary>
        internal double MaximumScanRate {
            get {
                return 1000;
            }
        }

        internal string Nickname {
            get {
                return _nickname;
            }
            set {
                _nickname = value;
            }
        }

        // pairs indexed by lows, highs, differentials
        internal Dictionary<LogicalChannel, PhysicalPair> Pairs {
            get {
                return _pairLookup;
            }
        }

        internal double ScanRate {
            get {
                return _scanRate;
            }
            set {
                _scanRate = value;
            }
        }

        /// <summary>
        /// Same filtering as the internal SelectedChannels, typed for the interface; order follows
        /// pair order.
        /// </summary>
        List<IChannel> IDevice.SelectedChannels {
            get {
                List<LogicalChannel> all = this.LogicallyAvailableChannels;
                List<IChannel> on = new List<IChannel>(all.Count);
                foreach (LogicalChannel channel in all) {
                    if (channel.On) {
                        on.Add(channel);
                    }
                }
                return on;
            }
        }

        /// <summary>
        /// Order matters: it becomes the scan group order, and the Distributor treats value j of
        /// each raw scan as belonging to entry j of this list.
        /// </summary>
        internal List<LogicalChannel> SelectedChannels {
            get {
                List<LogicalChannel> all = this.LogicallyAvailableChannels;
                List<LogicalChannel> on = new List<LogicalChannel>(all.Count);
                foreach (LogicalChannel channel in all) {
                    if (channel.On) {
                        on.Add(channel);
                    }
                }
                return on;
            }
        }

        internal string SerialNumber {
            get {
                return this._baseDevice.SerialNumber;
            }
        }

        /// <summary>
        /// Set by the Distributor through SetStartTime when it reads the first scan, not when
        /// StartAcquisition returns.
        /// </summary>
        internal DateTime StartTime {
            get {
                return _store.StartTime;
            }
        }

        internal MyTrigger StartTrigger {
            get {
                return _startTrigger;
            }
            set {
                _startTrigger = value;
            }
        }

        internal MyTrigger StopTrigger {
            get {
                return _stopTrigger;
            }
            set {
                _stopTrigger = value;
            }
        }

        /// <summary>
        /// Not stored here; reads and writes pass straight through to the base device.
        /// </summary>
        internal ThermocoupleUnits ThermocoupleUnits {
            get {
                return _baseDevice.ThermocoupleUnits;
            }
            set {
                _baseDevice.ThermocoupleUnits = value;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// dataList is assigned before the check so the out value is always defined; if the display
        /// data is not valid, the &amp;&amp; skips the lookup and the result is false with an empty
        /// list.
        /// </summary>
        internal bool AllDisplayData(LogicalChannel channel, out List<double> dataList) {
            dataList = new List<double>();
            return _displayData.Valid && _displayData.AllDisplayData(channel, out dataList);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        internal LogicalChannel ChannelByTrueName(string trueName) {
            LogicalChannel channel = null;
            if (_channelLookup.ContainsKey(trueName)) {
                channel = _channelLookup[trueName];
            }
            return channel;
        }

        public void DeleteDisplayData() {
            this._displayData.ClearData();
        }

        internal int GetTotalStored() {
            return _store.GetTotalStored();
        }

        /// <summary>
        /// Replaces the display snapshot with the table taken from the store; LatestValue and
        /// AllDisplayData read only this snapshot.
        /// </summary>
        public void GrabDisplayData() {
            _displayData.SetData(_store.CopyAndDeleteDataTable());
        }

        // interface methods clearly indicate the interface
        bool IDevice.IsSameDeviceAs(IDevice otherDevice) {
            // A match needs the same DeviceType, another Daq2401Device, and the same serial
            // number; each failing step returns false.
            if (this.DeviceType == otherDevice.DeviceType) {
                Daq2401Device otherDaq2401Device = otherDevice as Daq2401Device;
                if (otherDaq2401Device != null) {
                    if (this.SerialNumber == otherDaq2401Device.SerialNumber) {
                        return true;
                    }
                    else return false;
                }
                else return false;
            }
            return false;
        }

        /// <summary>
        /// Yields false with data 0 when the display data is not valid.
        /// </summary>
        internal bool LatestValue(LogicalChannel channel, out double data) {
            data = 0;
            return _displayData.Valid && _displayData.LatestValue(channel, out data);
        }

        /// <summary>
        /// Sends the rate to the hardware only; the ScanRate property is unchanged, and
        /// StartAcquisition sends ScanRate again.
        /// </summary>
        internal DaqError SetScanRate(double scanRate) {
            return _baseDevice.SetScanRate(scanRate);
        }

        #endregion

        #region private methods

        /// <summary>
        /// The field is updated before the event fires, so a listener that reads DeviceStatus sees
        /// the new value. The event starts with an empty delegate, so it is never null.
        /// </summary>
        private void OnDeviceStatusChanged(DeviceStatus status) {
            _deviceStatus = status;
            this.DeviceStatusChanged(status);
        }

        /// <summary>
        /// Every exit after the Thinking status either succeeds or passes through the Error label,
        /// which sets a final status.
        /// </summary>
        MyError IDevice.StartAcquisition() {
            // always return after calling OnDeviceStatusChanged, except at boot
            // started with a lock-out check, might as well use it
            MyError err = MyError.NoError;
            if (this.IsAcquiring) {
                // Returns before any status change, so the current Acquiring status is left as it
                // is.
                return Daq2401Error.AlreadyAcquiring;
            }

            // Shown while the path is resolved, which may block on the message box and file
            // dialog.
            OnDeviceStatusChanged(DeviceStatus.Thinking);

            // start with the true filename, then fix if necessary
            string path = this.DataSaveFile;
            // Path choices apply only when saving; otherwise path keeps the resolved DataSaveFile
            // value, which the Distributor does not use.
            if (this.DataSaveEnabled) {// don't prompt overwrite if we're not going to save anyway
                if (this.DataSaveBehavior == SaveBehavior.PromptOverwrite) {
                    FileInfo fileInfo = new FileInfo(path);
                    if (fileInfo.Exists) {
                        // Answering Yes keeps the path and overwrites the file. Answering No opens
                        // a save dialog, and cancelling it ends with DataFileCreation.
                        if (MessageBox.Show("File exists.  Overwrite?", "File exists", MessageBoxButtons.YesNo) == DialogResult.No) {
                            BinaryFileDialog<SaveFileDialog> dlg = new BinaryFileDialog<SaveFileDialog>(path);
                            if (dlg.Dialog.ShowDialog() == DialogResult.OK) {
                                // The chosen file is stored back so it persists in settings and is
                                // offered on the next start.
                                this.DataSaveFile = dlg.Dialog.FileName;
                                path = dlg.Dialog.FileName;
                            }
                            else {
                                err = Daq2401Error.DataFileCreation;
                                goto Error;
                            }
                        }
                    }
                }
                else if (this.DataSaveBehavior == SaveBehavior.AddTimeStamp) {

                    // Inserts a space and a stamp of the form yyyy-MMdd-HHmm-ss before the
                    // extension, so run.bin becomes run <stamp>.bin. DataSaveFile itself is
                    // unchanged, so each start builds a fresh stamp, and two starts in the same
                    // second get the same name.
                    string dir = Path.GetDirectoryName(path);
                    string simple = Path.GetFileNameWithoutExtension(path);
                    string ext = Path.GetExtension(path);
                    string timeStamp = DateTime.Now.ToString("yyyy-MMdd-HHmm-ss");

                    path = dir + Path.DirectorySeparatorChar + simple + " " + timeStamp + ext;
                }
            }

            // The && short-circuits, so Connect is called only when the device is not connected.
            if (!_baseDevice.IsConnected && _baseDevice.Connect().IsError) {
                err = Daq2401Error.ConnectionOpen;
                goto Error;
            }

            // we don't actually use the software trigger, but we can't unset it explicitly,
            // so here we just overwrite it; the manual trigger internally doesn't do anything
            _baseDevice.SetStopTrigger(Trigger.CreateSoftwareManual());


            // The device is disarmed before its scan group, rate, calibration and triggers are
            // reprogrammed.
            if (_baseDevice.Disarm().IsError) {
                err = Daq2401Error.Disarm;
                goto Error;
            }

            // This one list is passed to the scan group, the store and the Distributor, so column
            // order stays aligned across all three.
            List<LogicalChannel> selected = this.SelectedChannels;
            List<Channel> newScanGroup = new List<Channel>(selected.Count);
            foreach (LogicalChannel channel in selected) {
                newScanGroup.Add(channel);
            }

            if (_baseDevice.SetScanGroup(newScanGroup).IsError) {
                err = Daq2401Error.CommScanGroup;
                goto Error;
            }

            // Sends the user-set ScanRate as is; it is not limited to CurrentMaximumScanRate here.
            if (_baseDevice.SetScanRate(this.ScanRate).IsError) {
                err = Daq2401Error.CommScanRate;
                goto Error;
            }

            if (_baseDevice.SetAutoCalibration(this.AutoCalEnabled).IsError) {
                err = Daq2401Error.CommSelfCal;
                goto Error;
            }


            // Fresh API triggers are built from the trigger settings on every start.
            Trigger myStart = StartTrigger.CreateApiTrigger();
            Trigger myStop = StopTrigger.CreateApiTrigger();

            // create callback to update UI
            myStart.Callback = delegate {
                // Runs when the start trigger fires, moving the status from WaitingForStartTrigger
                // to Acquiring.
                OnDeviceStatusChanged(DeviceStatus.Acquiring);
            };

            if (_baseDevice.SetStartTrigger(myStart).IsError) {
                err = Daq2401Error.StartTrigger;
                goto Error;
            }

            // The exact type is compared, so a subclass of MyManualTrigger would take the else
            // branch and stop automatically.
            if (StopTrigger.GetType() == typeof(MyManualTrigger)) {
                myStop.Callback = delegate { /* do nothing, it'll get caught when trying to write instead */ };
            }
            else {
                myStop.Callback = delegate {
                    // An automatic stop stops the Distributor and disconnects, but does not
                    // disarm.
                    StopAcquisitionHelper();
                };

            }

            // This replaces the software manual stop trigger set earlier.
            if (_baseDevice.SetStopTrigger(myStop).IsError) {
                err = Daq2401Error.StopTrigger;
                goto Error;
            }

            // Set before Arm because the start trigger can fire as soon as the device is armed; if
            // Arm fails, the Error label overrides this status.
            OnDeviceStatusChanged(DeviceStatus.WaitingForStartTrigger);
            StreamingFifo fifo;
            // Arm supplies the FIFO that the Distributor reads scans from.
            if (_baseDevice.Arm(out fifo).IsError) {
                err = Daq2401Error.Arm;
                goto Error;
            }


            // if there are no errors so far, we're good for data acquisition
            if (!err.IsError) {

                // update data store size and labels based on current selection
                _store.SetChannelsClearData(selected, this.ScanRate);


                // start distribution
                _distributor = new Distributor(fifo, selected, _store, this.DataSaveEnabled, path, this.DataFileFormat, this.DataDelimiter, this.DataTimeStyle);
                // Start creates the file writer and writes the header. File and path exceptions
                // map to DataFileCreation; anything else maps to StreamingSetup.
                try {
                    _distributor.Start();
                }
                catch (Exception e) {
                    if (e is ArgumentException || e is NotSupportedException || e is ArgumentNullException || e is System.Security.SecurityException || e is FileNotFoundException || e is IOException || e is DirectoryNotFoundException || e is PathTooLongException || e is UnauthorizedAccessException) {
                        err = Daq2401Error.DataFileCreation;
                    }
                    else {
                        err = Daq2401Error.StreamingSetup;
                    }
                    goto Error;
                }


                // Set only once streaming is running, so a failed start leaves IsAcquiring false.
                this.IsAcquiring = true;

                return MyError.NoError;
            }

            // Reached from every failure after the Thinking status. Distributor.Stop only sets a
            // request flag; the reader finishes its current batch and then closes the file.
            Error:
            // if there's an error, we are connected and trying to pass a message; make a good faith effort
            // to turn off the device so subsequent operations (e.g. controlled disconnection from the device)
            // are able to work

            if (_distributor != null) {
                _distributor.Stop();
            }

            // errors ignored due to desperation of the situation
            _baseDevice.Disarm();
            _baseDevice.Disconnect();

            // Status follows the real connection state after Disconnect, so ConnectedNotAcquiring
            // appears only if disconnecting did not take effect.
            if (_baseDevice.IsConnected) {
                OnDeviceStatusChanged(DeviceStatus.ConnectedNotAcquiring);
            }
            else {
                OnDeviceStatusChanged(DeviceStatus.NotConnected);
            }
            return err;
        }

        #region STOP METHODS

        // called by the stop trigger callback; handles automatic stop
        // scenario from within the device
        protected MyError StopAcquisitionHelper() {
            // Runs inside the stop trigger callback. On a successful disconnect it clears
            // IsAcquiring and reports NotConnected.
            MyError err = MyError.NoError;


            if (_distributor != null) {
                _distributor.Stop();
            }

            if (_baseDevice.Disconnect().IsError) {
                // here, we're screwed; if we can't disconnect from the device after all work is done,
                // we're hosed; the only thing that clears this up is to physically unplug the device
                err = Daq2401Error.Disconnection;
                goto Error;
            }
            else {
                this.IsAcquiring = false;
                OnDeviceStatusChanged(DeviceStatus.NotConnected);
                return MyError.NoError;
            }


            Error:
            if (this.IsAcquiring) {
                // IsAcquiring has not been cleared on this path, so a failed disconnect during
                // acquisition reports Acquiring.
                OnDeviceStatusChanged(DeviceStatus.Acquiring);
            }
            else if (_baseDevice.IsConnected) {
                OnDeviceStatusChanged(DeviceStatus.ConnectedNotAcquiring);
            }
            else {
                OnDeviceStatusChanged(DeviceStatus.NotConnected);
            }

            return err;
        }

        /// <summary>
        /// Manual stop. It reconnects if needed so Disarm can reach the hardware, ignores every
        /// result, and always returns NoError with the status NotConnected.
        /// </summary>
        MyError IDevice.StopAcquisition() {
            OnDeviceStatusChanged(DeviceStatus.Thinking);

            if (!_baseDevice.IsConnected) {
                _baseDevice.Connect();
            }

            // stop, stopping is idempotent
            _baseDevice.Disarm();

            // This only requests the stop; on its next tick the read timer drains the scans then
            // in the FIFO and closes the file, possibly after this method returns.
            if (_distributor != null) {
                _distributor.Stop();
            }

            // disconnect ignore success or failure
            _baseDevice.Disconnect();

            // Cleared whatever the hardware calls returned, so StartAcquisition can run again.
            IsAcquiring = false;
            OnDeviceStatusChanged(DeviceStatus.NotConnected);
            return MyError.NoError;
        }

        #endregion

        /// <summary>
        /// Also names the default save file; a blank nickname falls back to the serial number.
        /// </summary>
        public override string ToString() {
            if (String.IsNullOrEmpty(_nickname.Trim())) {
                return this.SerialNumber;
            }
            else {
                return this.Nickname;
            }
        }

        /// <summary>
        /// Writes one DeviceSettings element; the caller's writer must be at a position where an
        /// element is allowed. Element order follows the statements below.
        /// </summary>
        void IDevice.WriteSettings(XmlWriter writer) {
            writer.WriteStartElement("DeviceSettings");
            writer.WriteStartAttribute("deviceSettingsVersion");
            writer.WriteValue(DeviceSettingsVersion);
            writer.WriteEndAttribute();

            writer.WriteStartElement("SerialNumber");
            writer.WriteValue(this.SerialNumber);
            writer.WriteEndElement();

            writer.WriteStartElement("Nickname");
            writer.WriteValue(this.Nickname);
            writer.WriteEndElement();

            writer.WriteStartElement("ScanRate");
            writer.WriteValue(this.ScanRate);
            writer.WriteEndElement();

            writer.WriteStartElement("AutoCalibrationEnabled");
            writer.WriteValue(this.AutoCalEnabled);
            writer.WriteEndElement();

            writer.WriteStartElement("DataDelimiter");
            // The delimiter, file format and time style are saved by their IDs, while enums such
            // as SaveBehavior are saved by name.
            writer.WriteValue(this.DataDelimiter.SettingsID);
            writer.WriteEndElement();

            writer.WriteStartElement("DataFileFormat");
            writer.WriteValue(this.DataFileFormat.ID);
            writer.WriteEndElement();

            writer.WriteStartElement("DataSaveEnabled");
            writer.WriteValue(this.DataSaveEnabled);
            writer.WriteEndElement();

            writer.WriteStartElement("DataSaveFile");
            // The getter substitutes the default path, so a blank setting is saved as the desktop
            // default.
            writer.WriteValue(this.DataSaveFile);
            writer.WriteEndElement();

            writer.WriteStartElement("DataSaveBehavior");
            writer.WriteValue(this.DataSaveBehavior.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("DataTimeStyle");
            writer.WriteValue(this.DataTimeStyle.SettingsId);
            writer.WriteEndElement();

            writer.WriteStartElement("StartTrigger");
            // The type attribute comes first, then the trigger writes its own content inside the
            // element.
            writer.WriteStartAttribute("type");
            writer.WriteValue(this.StartTrigger.SettingsAttributeName);
            writer.WriteEndAttribute();
            this.StartTrigger.WriteSettings(this, writer);
            writer.WriteEndElement();

            writer.WriteStartElement("StopTrigger");
            writer.WriteStartAttribute("type");
            writer.WriteValue(this.StopTrigger.SettingsAttributeName);
            writer.WriteEndAttribute();
            this.StopTrigger.WriteSettings(this, writer);
            writer.WriteEndElement();

            writer.WriteStartElement("ThermocoupleUnits");
            writer.WriteValue(this.ThermocoupleUnits.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ChannelList");
            // All 24 channels are written, including channels that are off or hidden by their
            // pair's combined state.
            List<LogicalChannel> channels = this.AllLogicalChannels;
            foreach (LogicalChannel channel in channels) {
                writer.WriteStartElement("Channel");
                writer.WriteStartAttribute("trueName");
                writer.WriteValue(channel.TrueName);
                writer.WriteEndAttribute();

                writer.WriteStartElement("Nickname");
                writer.WriteValue(channel.Nickname);
                writer.WriteEndElement();

                writer.WriteStartElement("On");
                writer.WriteValue(channel.On);
                writer.WriteEndElement();

                writer.WriteStartElement("UserScale");
                writer.WriteValue(channel.UserScale);
                writer.WriteEndElement();

                writer.WriteStartElement("UserOffset");
                writer.WriteValue(channel.UserOffset);
                writer.WriteEndElement();

                writer.WriteStartElement("PairIsCombined");
                // Each channel's pair is found through the lookup, so the combined flag is
                // repeated for all three channels of a pair.
                writer.WriteValue(this.Pairs[channel].IsCombined);
                writer.WriteEndElement();

                writer.WriteStartElement("InputRange");
                writer.WriteValue(channel.InputRange.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("UnitsLabel");
                writer.WriteValue(channel.UnitsLabel);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        #endregion

        #region device settings properties

        /// <summary>
        /// Starts true and is sent to the hardware on every StartAcquisition.
        /// </summary>
        internal bool AutoCalEnabled {
            get {
                return _autoCalEnabled;
            }
            set {
                _autoCalEnabled = value;
            }
        }

        #endregion

        #region abstract methods

        /// <summary>
        /// Each concrete device supplies its own configuration form.
        /// </summary>
        public abstract ConfigurationForm CreateConfigurationForm();

        #endregion

        #region abstract properties

        /// <summary>
        /// IsSameDeviceAs compares this value before comparing serial numbers.
        /// </summary>
        public abstract DeviceType DeviceType {
            get;
        }

        #endregion

        #region fields

        /// <summary>
        /// All hardware calls, and the serial number and thermocouple units, go through this
        /// object.
        /// </summary>
        private Daq2401Base _baseDevice;
        private bool _isAcquiring;

        /// <summary>
        /// Replaced each time StartAcquisition gets as far as streaming; every stop path only
        /// requests a stop on it.
        /// </summary>
        private Distributor _distributor;

        // containers for data
        private DataStore _store;
        private DisplayData _displayData;

        private double _scanRate;

        private bool _dataSaveEnabled;
        /// <summary>
        /// Starts as "" so the Trim call in DataSaveFile has a string to work on.
        /// </summary>
        private string _saveFile = "";
        private SaveBehavior _saveBehavior;

        private string _nickname;

        private MyTrigger _startTrigger;
        private MyTrigger _stopTrigger;

        /// <summary>
        /// Capacities match the fixed 24 channels and 8 pairs filled by the constructor.
        /// </summary>
        private List<LogicalChannel> _allLogicalChannels = new List<LogicalChannel>(NumberLogicalChannels);
        private List<PhysicalPair> _allPairs = new List<PhysicalPair>(NumberNumberedChannels);
        private Dictionary<LogicalChannel, PhysicalPair> _pairLookup = new Dictionary<LogicalChannel, PhysicalPair>(NumberLogicalChannels);
        private Dictionary<string, LogicalChannel> _channelLookup = new Dictionary<string, LogicalChannel>(NumberLogicalChannels);

        /// <summary>
        /// Defaults in effect until changed: not connected, binary files, comma delimiter, elapsed
        /// time style.
        /// </summary>
        private DeviceStatus _deviceStatus = DeviceStatus.NotConnected;
        private DataFileFormat _dataFileType = DataFileFormat.Binary;
        private Delimiter _dataDelimiter = Delimiter.Comma;
        private TimeStyle _dataTimeStyle = TimeStyle.ElapsedTime;
        private bool _autoCalEnabled = true;

        #endregion

        #region delegates

        // multicast delegate where the host class doesn't know about its
        // listeners (namely the UI); only called at this class's discretion
        public event VoidHandler<DeviceStatus> DeviceStatusChanged = delegate { };

        #endregion

        #region constants

        /// <summary>
        /// 24 = 8 pairs × 3 logical channels each.
        /// </summary>
        private const int NumberLogicalChannels = 24;
        private const int NumberNumberedChannels = 8;

        #endregion
    }
    
}
