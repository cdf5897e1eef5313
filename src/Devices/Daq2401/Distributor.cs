using System.Collections.Generic;
using System;
using Omega.Daq.Daq2401;
using System.Timers;
using Omega.Daq;
using DaqCentral.DataFile;

namespace DaqCentral.Devices.Daq2401 {
    internal class Distributor : IDisposable{
        
        #region constructor

        internal Distributor(StreamingFifo fifo, List<LogicalChannel> selectedChannels, DataStore dataStore, bool saveEnabled, string path, DataFileFormat dataFileType, Delimiter delimiter, TimeStyle timeStyle) {
            _fifo = fifo;
            _selectedChannels = selectedChannels;
            _dataStore = dataStore;
            _delimiter = delimiter;
            _timeStyle = timeStyle;

            // don't autoreset so there are no race conditions on UI stop button

            // e.g. don't want a timer that already was initiated to come back and say _readTimer is not null
            _readTimer.AutoReset = false;

            // Each pass re-arms the timer at its end, so passes never overlap and the 100 ms
            // interval counts from the end of the previous pass.
            _readTimer.Enabled = false;// don't enable timer until later
            _readTimer.Elapsed += new ElapsedEventHandler(_readTimer_Elapsed);

            _saveEnabled = saveEnabled;
            _path = path;
            _dataFileType = dataFileType;
        }

        #endregion

        #region methods

        private void _readTimer_Elapsed(object sender, ElapsedEventArgs e) {

            // firmware hack
            // use local copy of _stopRequest to make sure all bytes accounted for
            bool stopRequested = _stopRequest;
            
            // The stop flag was read before this count, so the pass that closes the file has
            // drained every scan queued when the stop was seen. A later stop, or scans arriving
            // during this loop, wait for the next pass.
            int scanCount = _fifo.Count;
            for (int i = 0; i < scanCount; ++i) {
                // timestamp first to make most accurate
                if (_startOfData) {
                    _startOfData = false;
                    // The start time is taken when the first scan is dequeued, not when Start is
                    // called. Timing info is written exactly once, ahead of any data.
                    DateTime start = DateTime.Now;

                    // the stopping and start of dataStore don't need to be locked before _readTimer.Enabled
                    // = false, because we're only reading from fifo here, and it has it's own mutex to make
                    // sure this function pulls all scans off of it
                    _dataStore.SetStartTime(start);

                    // the writing of timingInfo needs to be locked with setting _fileStopped to true, because
                    // that's the situation in which two threads are making request to the same stream; otherwise
                    // once we start reading there's no other thread that can access fileWriter until we're done
                    lock (_fileLock) {
                        // just to bottleneck it in one place
                        _fileWriter.WriteTimingInfo(start, _dataStore.Increment);
                    }

                }

                // off of fifo
                double[] rawScan = _fifo.Dequeue();


                // in case there's some error where the device spits out a bad number,
                // we don't want it going through to both stores; use a temp array so that
                // we can garauntee that all data stored has the same settings applied
                // also, data store stores a local copy of the data, so we don't need to do
                // this for garauntee safe local copy (of primitive type)
                object[] convertedScan = new object[rawScan.Length];
                for (int j = 0; j < rawScan.Length; ++j) {

                    // have to range check; this is just a firmware fix, not everything is set up for considering
                    // the differential a single channel in itself
                    if (j < _selectedChannels.Count) {

                        // Only the first _selectedChannels.Count columns get range status and user
                        // scaling; any further columns are written and stored as they came.
                        LogicalChannel chan = _selectedChannels[j];
                        MyInputRangeInfo rangeInfo = MyInputRangeInfo.Lookup(chan.InputRange);
                        // Range status is judged on the device value before scaling, and the last
                        // scan of the pass decides it.
                        chan.RangeStatus = rangeInfo.GetRangeStatus(rawScan[j]);

                        // just user format with scale and offset (from device format)
                        rawScan[j] *= chan.UserScale;
                        // Example: raw 1.25 with scale 2 and offset 0.5 gives 3.0, and that value
                        // goes to both the file and the store.
                        rawScan[j] += chan.UserOffset;
                    }

                    // have to loop through reading out raw scan to ensure thread-safety while calling [];
                    // might as well store values and convert now, because the conversion is trivial
                    // does box the primitive; who cares
                    convertedScan[j] = rawScan[j];

                    // start writing now
                    // have to lock at this level, because if theres just enough lag,
                    // the timing info and first data scan can otherwise end upin a situation
                    // where the data samples are written first, then timing info, further corrupting the file
                    // don't really want to lock all writing when routine for timing info is scheduled
                    lock (_fileLock) {
                        if (!_fileStopped) {
                            _fileWriter.WriteData(rawScan[j]);
                        }
                    }
                }

                // rawScan itself was changed in place; the store gets the separate boxed array.
                _dataStore.AddScan(convertedScan);
            }

            if (!stopRequested) {
                // Re-arm only when no stop was seen at the start of this pass; otherwise the
                // writer is closed and the handler detached below.
                _readTimer.Enabled = true;
            }
            else {            
                _readTimer.Enabled = false;

                // lock not needed; this is the only thread that _can_ call writer
                _fileStopped = true;
                if (_fileWriter != null) {
                    _fileWriter.Close();
                }

                ((IDisposable)this).Dispose();
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Every path assigns a writer, so the timer handler never sees a null one. Saving off or
        /// an unknown format gets NullWriter.
        /// </summary>
        internal void Start() {

            if (_saveEnabled) {
                if (_dataFileType == DataFileFormat.Binary) {
                    _fileWriter = new Daq2401BinaryFileWriter(_selectedChannels, _path);
                }
                else if (_dataFileType == DataFileFormat.Delimited) {
                    _fileWriter = new Daq2401DelimitedFileWriter(_selectedChannels, _path, _delimiter, _timeStyle);
                }
                else {
                    // shouldn't happen
                    _fileWriter = new NullWriter();
                }
            }
            else {
                _fileWriter = new NullWriter();
            }            

            // make sure this doesn't get touched while header is being written
            // write header after initializing writer but before starting loop;
            // timing info writer written on the first loop, so that the timestamp
            // is placed after everything else
            lock (_fileLock) {
                // The header goes out before the timer is enabled, so it always precedes timing
                // info and data in the file.
                _fileStopped = false;
                _fileWriter.WriteHeader();
            }


            // start loop
            _readTimer.Enabled = true;
        }

        internal void Stop() {
            // Only sets a flag. The file is closed by the next timer pass, up to ReadInterval
            // later and after Stop has returned.
            _stopRequest = true;
        }

        #endregion

        #region private fields

        // device references
        private StreamingFifo _fifo;
        private List<LogicalChannel> _selectedChannels;
        private DataStore _dataStore;
        private IDataFileWriter _fileWriter;

        // settings, metadata
        private bool _saveEnabled;
        private string _path;
        private DataFileFormat _dataFileType;
        private Delimiter _delimiter;
        private TimeStyle _timeStyle;

        // timing
        private Timer _readTimer = new Timer(ReadInterval);
        // hack for forcefully flashing out all scans (firmware) before actually stopping
        private volatile bool _fileStopped;
        private volatile bool _stopRequest;
        private object _fileLock = new object();

        private bool _startOfData = true;

        #endregion

        #region constants

        // attempt pulls at 10 hz
        private const int ReadInterval = 100;

        #endregion

        #region IDisposable Members

        // does not actually dispose everything; things needed for writing
        // are not disposed automatically to not depend on the order of the
        // GC thread

        void IDisposable.Dispose() {
            _readTimer.Elapsed -= _readTimer_Elapsed;
        }

        #endregion
    }

}
