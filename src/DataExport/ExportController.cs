/*
 * Converts a binary data file into a delimited text file on a background thread and reports
 * progress and completion back to an export view. ExportRequest stores the chosen paths, delimiter
 * and time style in the shared GlobalSettings, then starts an ExportWorker whose ProgressChanged
 * and Done events are forwarded to the view. The worker reads the header and all samples, then
 * writes a start-time line, a column-name line, a units line and one row per time step, each row
 * led by a time cell. Both events are raised on the worker's thread, not the thread that called
 * ExportRequest.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using DaqCentral.DataFile;
using DaqCentral.Utilities;

namespace DaqCentral.DataExport {
    class ExportController {
        private IExportView _view;

        //There is information about some names/path in the GlobalSettings
        //when the user opens the ExportWindow, then click the "Export" button
        //the information in the ExportWindow needs to be stored in here
        GlobalSettings _globalSettings;

        /// <summary>
        /// The view opens prefilled with the paths, delimiter and time style from the last export
        /// stored in the global settings, centred on its parent.
        /// </summary>
        internal ExportController(GlobalSettings globalSettings) {
            _globalSettings = globalSettings;
            ExportView exportView = new ExportView(this, globalSettings.ExportInputPath, globalSettings.ExportOutputPath,
                                                    globalSettings.ExportDelimiter, globalSettings.ExportTimeStyle);
            exportView.StartPosition = FormStartPosition.CenterParent;
            _view = exportView;
        }

        /// <summary>
        /// The as cast yields null if the view is not a Form.
        /// </summary>
        internal Form Form {
            get { return _view as Form; }
        }

        //two methods used by export window to start / cancel the exportation
        internal void ExportRequest(string fromFile, string toFile, Delimiter delimiter, TimeStyle timeStyle) {
            // The choices are saved before the worker starts, so they are kept for the next export
            // even if this one fails.
            _globalSettings.ExportInputPath = fromFile;
            _globalSettings.ExportOutputPath = toFile;
            _globalSettings.ExportDelimiter = delimiter;
            _globalSettings.ExportTimeStyle = timeStyle;

            // delimiter.Value is the string written between fields on every output line.
            ExportWorker worker = new ExportWorker(fromFile, toFile, delimiter.Value, timeStyle);
            
            worker.ProgressChanged += new VoidHandler<int>(worker_ProgressChanged);
            worker.Done += new VoidHandler<MyError>(worker_Done);

            // ExportStarting runs before the thread starts, so the view is prepared before any
            // progress or Done event can arrive.
            _view.ExportStarting();
            worker.Go();
        }

        private void worker_ProgressChanged(int progressPercentage) {
            _view.SetProgress(progressPercentage);
        }

        private void worker_Done(MyError param) {
            _view.ExportDone(param);
        }




        /// <summary>
        /// One-shot worker: the thread is created in the constructor and Go starts it, so each
        /// instance runs one conversion and Go is called once.
        /// </summary>
        private class ExportWorker {
            //global parameters
            private string _fromFile, _toFile, _delimiter;
            private TimeStyle _timeStyle;
            private Thread _convertThread;

            /// <summary>
            /// Both events start with an empty handler, so raising them needs no null check even
            /// when nothing is subscribed.
            /// </summary>
            internal event VoidHandler<MyError> Done = delegate(MyError e) { };
            internal event VoidHandler<int> ProgressChanged = delegate(int e) { };

            internal ExportWorker(string fromFile, string toFile, string delimiter, TimeStyle timeStyle) {
                _fromFile = fromFile;
                _toFile = toFile;
                _delimiter = delimiter;
                _timeStyle = timeStyle;
                _convertThread = new Thread(ConvertThread);
            }

            internal void Go() {
                _convertThread.Start();
            }

            private void ConvertThread() {
                FileStream fileStream = null;
                StreamWriter writer = null;
                MyError error;
                try {
                    try {
                        //output stream
                        fileStream = new FileStream(_toFile, FileMode.Create);
                        // UTF8Encoding(false) writes UTF-8 with no byte order mark at the start of
                        // the file.
                        writer = new StreamWriter(fileStream, new UTF8Encoding(false));
                    } catch { //file open for writing (toFile)
                        // If the output file cannot be created, OutputFile is reported and the
                        // method returns; the finally block still closes a stream that did open.
                        Done(ExportError.OutputFile);
                        return;
                    }

                    BinaryFileReader reader = new BinaryFileReader(_fromFile);

                    //record the header contents
                    HeaderContents headerContents;
                    error = reader.ReadHeaderInfo(out headerContents);
                    if (error.IsError) {
                        Done(error);
                        return;
                    }
                    List<string> nicknames = headerContents.Nicknames;
                    List<string> unitList = headerContents.Units;
                    // Increment is in seconds and becomes 100 ns ticks: 0.001 s times 10,000,000
                    // gives 10,000 ticks, one millisecond per row, rounded to the nearest whole
                    // tick.
                    double increment100Ns = headerContents.Increment * TimeSpan.TicksPerSecond;
                    long incrementLong = (long)Math.Round(increment100Ns, 0);
                    TimeSpan span = new TimeSpan(incrementLong);

                    List<double> data;
                    error = reader.ReadData(out data);
                    if (error.IsError) {
                        Done(error);
                        return;
                    }

                    // Samples are interleaved, one value per column per time step, so the column
                    // count sets how many values make up one row.
                    int columns = nicknames.Count;

                    // With no columns there is no row length to lay values out by, so the export
                    // stops with NoColumns.
                    if (columns < 1) {
                        Done(ExportError.NoColumns);
                        return;
                    }

                    //write useful header info
                    writer.Write("Start Time" + _delimiter + headerContents.StartTime.ToString() + Environment.NewLine);

                    //write the first section
                    writer.Write(_timeStyle.DelimitedColumnHeaders(_delimiter, true));
                    // Names are joined with the delimiter, with none after the last, following the
                    // time-style header cells.
                    for (int i = 0; i < nicknames.Count; i++) {
                        writer.Write(nicknames[i]);
                        if (i + 1 < nicknames.Count) {
                            writer.Write(_delimiter);
                        }
                    }
                    writer.Write(Environment.NewLine);

                    // The units line gets the same time-style prefix as the header line, so its
                    // cells line up under the right columns.
                    writer.Write(_timeStyle.DelimitedUnits(_delimiter, true));
                    //write the second section
                    for (int i = 0; i < unitList.Count; i++) {
                        writer.Write(unitList[i]);
                        if (i + 1 < unitList.Count) {
                            writer.Write(_delimiter);
                        }
                    }
                    writer.Write(Environment.NewLine);

                    //write the third section, write the data time by time
                    int nextToFill = 0;
                    int dataCount = data.Count;
                    // Progress is reported about ten times: 2,500 values give an interval of 250,
                    // so reports come at i = 0, 250 … 2,250, giving 0 %, 10 % … 90 %; fewer than
                    // 10 values report on every value.
                    int interval = (dataCount >= 10) ? dataCount / 10 : 1;

                    DateTime currTime = headerContents.StartTime;
                    
                    // nextToFill is the position within the current row; at position 0 a time cell
                    // is written and currTime advances, so 6 values over 3 columns give rows at
                    // StartTime and StartTime plus one span.
                    for (int i = 0; i < dataCount; i++) {
                        //at the start of the line, need to calculate the time
                        if (nextToFill == 0) {
                            writer.Write(_timeStyle.DelimitedTime(headerContents.StartTime, currTime, _delimiter, true));
                            currTime += span;
                        }

                        // Invariant culture always writes a period as the decimal mark, whatever
                        // the machine's locale, so numbers don't depend on regional settings.
                        writer.Write(data[i].ToString(System.Globalization.CultureInfo.InvariantCulture));

                        ++nextToFill;
                        if (nextToFill < columns) {
                            writer.Write(_delimiter);
                        } else { //reach the end of a line
                            writer.Write(Environment.NewLine);
                            //reset the counter
                            nextToFill = 0;
                        } //finish writing a line

                        //notify the progress
                        if (i % interval == 0) {
                            // i * 100L is computed as long, so large value counts cannot overflow
                            // int before dividing; completion itself is signalled by Done, not a
                            // 100 % report.
                            ProgressChanged((int)(i * 100L / dataCount));
                        }
                    } //end of all data
                } finally {
                    // Closing the writer before the stream flushes buffered text; this also runs
                    // on every early return above.
                    if (writer != null) {
                        writer.Close();
                    }
                    if (fileStream != null) {
                        fileStream.Close();
                    }
                }
                // Success is reported only after all rows are written and both objects closed.
                Done(MyError.NoError);
            }
        }
    }
}
