/*
 * Builds and runs the DataGridView in which each row edits one logical channel of a Daq2401Device:
 * nickname, units, on/off, single-ended or differential, input range, scale and offset. ColumnInfo
 * objects, keyed by ColumnName, describe each column's header, how it fills a cell from a channel
 * and the change handler it attaches to the editing control. FillChannels creates one
 * SettingsGridRow per logical channel and caches every row in _rowLookup, including rows not
 * shown, so combining or splitting a physical pair is done by inserting and removing those cached
 * rows. Every edit recounts the active channels and raises NewMaximumScanRate. The expected call
 * order is the constructor, then FillChannels, with Lock and Unlock toggling editing and Save
 * copying cell text back into the channels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Omega.Daq;

using DaqCentral.Utilities;

namespace DaqCentral.Devices.Daq2401.Configuration
{
    /// <summary>
    /// This is the grid that contains the Settings used in configuring the device.
    /// </summary>
    internal class SettingsGrid
    {
        // the view
        private DataGridView _gridView;
        /// <summary>
        /// The device whose channels the rows stay bound to and whose Pairs and MaximumScanRate are
        /// consulted. It is fixed here even when FillChannels is given a different device.
        /// </summary>
        private Daq2401Device _device;
        /// <summary>
        /// Maps every logical channel of _device to its row, whether or not the row is currently in
        /// the grid. The swap methods use it to find the hidden partner rows, and FillChannels
        /// rebuilds it.
        /// </summary>
        private Dictionary<LogicalChannel, SettingsGridRow> _rowLookup = new Dictionary<LogicalChannel, SettingsGridRow>();
        /// <summary>
        /// Asked for the default units text of an input range whenever a range is picked or reset.
        /// </summary>
        private FuncHandler<string, InputRange> _defaultUnitsCallback;
        /// <summary>
        /// Column indices that CopyCellValuesTo skips during a swap. Name and nickname stay with
        /// each row's own channel, and the single/diff cell is set explicitly after each swap.
        /// </summary>
        private readonly int[] _copyExcludes;

        #region fields for managing columns

        /// <summary>
        /// Lookups by integer grid position, in the event handlers and in CopyCellValuesTo, rely on
        /// each ColumnInfo index matching the order in which FillChannels adds the columns.
        /// </summary>
        private ColumnInfoCollection _columnInfo;
        private ColumnInfo _nameInfo;
        private ColumnInfo _nicknameInfo;
        private ColumnInfo _unitsInfo;
        private ColumnInfo _singleDiffInfo;
        private ColumnInfo _onOffInfo;
        private ColumnInfo _inputRangeInfo;
        private ColumnInfo _scaleInfo;
        private ColumnInfo _offsetInfo;

        /// <summary>
        /// Display strings for the single/diff combo box. Cell text is compared against these
        /// values, and Array fixes the order of the items in the list.
        /// </summary>
        private struct SingleDiffStrings
        {
            private const string SingleEnded = "Single-Ended";
            private const string Differential = "Differential";
            internal static string[] Array = { 
                Items.SingleEnded,
                Items.Differential
            };

            internal struct Items
            {
                internal static string SingleEnded = SingleDiffStrings.SingleEnded;
                internal static string Differential = SingleDiffStrings.Differential;
            }
        }
        
        /// <summary>
        /// Display strings for the on/off combo box, compared against cell text in
        /// CalculateNewScanRate and Save.
        /// </summary>
        private struct OnOffStrings
        {
            private const string On = "On";
            private const string Off = "Off";
            internal static string[] Array = {
                Items.On,
                Items.Off
            };

            internal struct Items
            {
                internal static string On = OnOffStrings.On;
                internal static string Off = OnOffStrings.Off;
            }
        }

        // input ranges
        private static InputRange[] _inputRanges = { InputRange.BiPolar10Volts, InputRange.BiPolar5Volts, InputRange.BiPolar2Point5Volts,
                                                      InputRange.BiPolar2Volts, InputRange.BiPolar1Volt, InputRange.BiPolar500MilliVolts,
                                                      InputRange.BiPolar250MilliVolts, InputRange.BiPolar125MilliVolts, InputRange.BiPolar75MilliVolts,
                                                      InputRange.BiPolar30MilliVolts, InputRange.TCTypeB, InputRange.TCTypeE,
                                                      InputRange.TCTypeJ, InputRange.TCTypeK, InputRange.TCTypeN,
                                                      InputRange.TCTypeR, InputRange.TCTypeS, InputRange.TCTypeT };
        /// <summary>
        /// Matched to _inputRanges by position and also used as the range combo box items. Element
        /// 0 is the fallback text in InputRangePopulate.
        /// </summary>
        private static string[] _inputRangeStrings = { "+/- 10V", "+/- 5V", "+/- 2.5V", "+/- 2V", "+/- 1V", "+/- 500mV",
                                                        "+/- 250mV", "+/- 125mV", "+/- 75mV", "+/- 30mV", "TC B", "TC E",
                                                        "TC J", "TC K", "TC N", "TC R", "TC S", "TC T" };
        /// <summary>
        /// Pairs the two arrays position by position. As the calls below use it, LeftLookup turns
        /// display text into an InputRange and RightLookup turns an InputRange back into its text.
        /// </summary>
        private static TwoWayDictionary<InputRange, string> _inputRangeLookup = new TwoWayDictionary<InputRange,string>(_inputRanges, _inputRangeStrings);

        #endregion

        // event for passing back the new scan rate
        internal event VoidHandler<double> NewMaximumScanRate = delegate(double dummy) { };

        /// <summary>
        /// Only configures the grid, its handlers and the column schema. No columns or rows exist
        /// until FillChannels is called.
        /// </summary>
        internal SettingsGrid(Daq2401Device device, FuncHandler<string, InputRange> defaultUnitsCallback)
        {
            _device = device;
            _defaultUnitsCallback = defaultUnitsCallback;

            // initialize the grid view
            _gridView = new DataGridView();
            _gridView.BorderStyle = BorderStyle.None;
            _gridView.AutoSize = true;
            _gridView.AllowUserToAddRows = false;
            _gridView.MultiSelect = false;
            _gridView.RowHeadersVisible = false;
            _gridView.Dock = DockStyle.Fill;
            _gridView.MinimumSize = new Size(725, 300); // Mono does not size the grid to its rows

            // assign delegates
            _gridView.CellEnter += new DataGridViewCellEventHandler(_gridView_CellEnter);
            // EditingControlShowing and CellEndEdit form a pair: the first registers the column's
            // handler on the editing control, and the second unregisters it when editing ends.
            _gridView.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(_gridView_EditingControlShowing);
            _gridView.CellEndEdit += new DataGridViewCellEventHandler(_gridView_CellEndEdit);
            _gridView.CurrentCellDirtyStateChanged += delegate(object sender, EventArgs e)
            {
                // Committing on every dirty change makes a combo box choice the cell's value
                // immediately, so the recount below reads the new On/Off or range text rather than
                // the old one.
                _gridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                CalculateNewScanRate();
            };
            _gridView.CellStateChanged += new DataGridViewCellStateChangedEventHandler(_gridView_CellStateChanged);
            // Mono raises no CurrentCellDirtyStateChanged while a combo box cell is edited
            _gridView.CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e) { CalculateNewScanRate(); };

            // The schema must exist before the next line reads the column indices for the copy
            // exclusions.
            InitializeColumnSchema();

            _copyExcludes = new int[] { _columnInfo[ColumnName.Name].Index, _columnInfo[ColumnName.Nickname].Index, _columnInfo[ColumnName.SingleDiff].Index };
        }

        /// <summary>
        /// Each ColumnInfo gets its ColumnName value as its index, a header, a populate function
        /// and, for the combo boxes, the item list. Only the single/diff and range columns get real
        /// change handlers; the others get empty delegates.
        /// </summary>
        private void InitializeColumnSchema()
        {
            _nameInfo = new ReadOnlyTextBoxColumnInfo((int)ColumnName.Name,
                                                       "Channel",
                                                       NamePopulate);
            _nicknameInfo = new TextBoxColumnInfo((int)ColumnName.Nickname,
                                                  "Nickname",
                                                  false,
                                                  NicknamePopulate,
                                                  delegate(object e, EventArgs f) { });
            _unitsInfo = new TextBoxColumnInfo((int)ColumnName.Units,
                                               "Units",
                                               false,
                                               UnitsPopulate,
                                               delegate(object e, EventArgs f) { });
            _onOffInfo = new ComboBoxColumnInfo((int)ColumnName.OnOff,
                                                "On/Off",
                                                OnOffStrings.Array,
                                                OnOffPopulate,
                                                delegate(object e, EventArgs f) { });
            _singleDiffInfo = new ComboBoxColumnInfo((int)ColumnName.SingleDiff,
                                                     "Single/Diff",
                                                     SingleDiffStrings.Array,
                                                     SDPopulate,
                                                     SDUpdate);
            _inputRangeInfo = new ComboBoxColumnInfo((int)ColumnName.InputRange,
                                                     "Range",
                                                     _inputRangeStrings,
                                                     InputRangePopulate,
                                                     InputRangeUpdate);
            _scaleInfo = new TextBoxColumnInfo((int)ColumnName.Scale,
                                               "Scale",
                                               true,
                                               ScalePopulate,
                                               delegate(object e, EventArgs f) { });
            _offsetInfo = new TextBoxColumnInfo((int)ColumnName.Offset,
                                                "Offset",
                                                true,
                                                OffsetPopulate,
                                                delegate(object e, EventArgs f) { });
            // Added in ColumnName order, the same order SettingsGridRow uses to build its cell
            // values.
            _columnInfo = new ColumnInfoCollection();
            _columnInfo.Add(_nameInfo);
            _columnInfo.Add(_nicknameInfo);
            _columnInfo.Add(_unitsInfo);
            _columnInfo.Add(_onOffInfo);
            _columnInfo.Add(_singleDiffInfo);
            _columnInfo.Add(_inputRangeInfo);
            _columnInfo.Add(_scaleInfo);
            _columnInfo.Add(_offsetInfo);
        }

        // for text boxes
        #region text box stuff

        private string NamePopulate(LogicalChannel channel)
        {
            return channel.TrueName;
        }

        private string NicknamePopulate(LogicalChannel channel)
        {
            return channel.Nickname;
        }

        private string UnitsPopulate(LogicalChannel channel)
        {
            return channel.UnitsLabel;
        }

        #endregion

        // for combo boxes
        #region combo box stuff

        private string SDPopulate(LogicalChannel channel)
        {
            return channel.Differential ? SingleDiffStrings.Items.Differential : SingleDiffStrings.Items.SingleEnded;
        }

        /// <summary>
        /// Runs when the single/diff editing control reports a change. It acts only on channels
        /// that are keys in _device.Pairs, and only when the chosen text differs from the channel's
        /// own Differential flag. For example, picking Single-Ended on the row of a differential
        /// channel splits it back into its low and high rows.
        /// </summary>
        private void SDUpdate(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl editControl = sender as DataGridViewComboBoxEditingControl;
            if (editControl != null)
            {
                int rowIndex = editControl.EditingControlRowIndex;
                // Grid row indices map back to the cached row objects. The cast holds because
                // FillChannels and the swaps only add SettingsGridRow instances.
                SettingsGridRow clickedRow = (SettingsGridRow)_gridView.Rows[rowIndex];
                LogicalChannel channel = clickedRow.Channel;

                // ignore this call if the channel isn't part of a pair
                if (_device.Pairs.ContainsKey(channel))
                {
                    // switch from diff to single if we need to
                    if (channel.Differential)
                    {
                        if (editControl.Text == SingleDiffStrings.Items.SingleEnded)
                        {
                            SwapDiffToSingle(clickedRow, _copyExcludes);
                            return;
                        }
                    }
                    else
                    {
                        // and visa-versa
                        if (editControl.Text == SingleDiffStrings.Items.Differential)
                        {
                            SwapSingleToDiff(clickedRow, _copyExcludes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the differential row with the pair's low and high rows at the same position.
        /// The low row receives the differential row's values, except for the excluded columns,
        /// while the high row keeps whatever it held before.
        /// </summary>
        private void SwapDiffToSingle(SettingsGridRow clickedRow, int[] copyExcludes)
        {
            PhysicalPair pair = _device.Pairs[clickedRow.Channel];
            int index = clickedRow.Index;

            SettingsGridRow lowChannelRow = _rowLookup[pair.Low];

            // transfer the cell information from the diff channel to the low channel row
            clickedRow.CopyCellValuesTo(lowChannelRow, copyExcludes);

            // a thermocouple range is set back to the first voltage range
            DataGridViewCell cell = lowChannelRow.Cells[_columnInfo[ColumnName.InputRange].Index];
            // The cell text has to be one of _inputRangeStrings for the lookup. Cells are filled
            // only from that list or from the range combo box.
            InputRange oldInputRange = _inputRangeLookup.LeftLookup(cell.Value.ToString());
            MyInputRangeInfo oldInputRangeInfo = MyInputRangeInfo.Lookup(oldInputRange);
            // InputRangeUpdate combines any single-ended paired row that is given a thermocouple
            // range. Resetting the range here keeps the low row from reappearing with one.
            if (oldInputRangeInfo.IsThermocouple)
            {
                // The units are reset along with the range so they match the voltage range.
                cell.Value = _inputRangeLookup.RightLookup(InputRange.BiPolar10Volts);
                lowChannelRow.Cells[_columnInfo[ColumnName.Units].Index].Value = _defaultUnitsCallback(InputRange.BiPolar10Volts);
            }

            // insert the pair
            _gridView.Rows.Insert(index, _rowLookup[pair.High]);
            _gridView.Rows.Insert(index, lowChannelRow);
            _gridView.Rows.Remove(_rowLookup[pair.Differential]);
            // a row shown again may still hold what was picked on it before it was hidden
            _rowLookup[pair.High].Cells[_columnInfo[ColumnName.SingleDiff].Index].Value = SingleDiffStrings.Items.SingleEnded;
            lowChannelRow.Cells[_columnInfo[ColumnName.SingleDiff].Index].Value = SingleDiffStrings.Items.SingleEnded;
            _gridView[_columnInfo[ColumnName.SingleDiff].Index, lowChannelRow.Index].Selected = true;
        }

        /// <summary>
        /// Replaces both rows of the pair with the single differential row, whichever of the two
        /// was clicked. The values are copied from the clicked row.
        /// </summary>
        private void SwapSingleToDiff(SettingsGridRow clickedRow, int[] copyExcludes)
        {
            PhysicalPair pair = _device.Pairs[clickedRow.Channel];
            int index = clickedRow.Index;

            SettingsGridRow diffChannelRow = _rowLookup[pair.Differential];

            // transfer the cell information from the channel to the diff channel row
            clickedRow.CopyCellValuesTo(diffChannelRow, copyExcludes);
            // a row shown again may still hold what was picked on it before it was hidden
            diffChannelRow.Cells[_columnInfo[ColumnName.SingleDiff].Index].Value = SingleDiffStrings.Items.Differential;

            // insert diff channel and remove the old channels
            _gridView.Rows.Insert(index, diffChannelRow);
            // The removals go through _rowLookup, so they work whichever row was clicked. For
            // example, with low at 3 and high clicked at 4, the differential row is inserted at 4,
            // and after both removals it sits at 3.
            _gridView.Rows.Remove(_rowLookup[pair.High]);
            _gridView.Rows.Remove(_rowLookup[pair.Low]);

            _gridView[_columnInfo[ColumnName.SingleDiff].Index, diffChannelRow.Index].Selected = true;
        }

        private string OnOffPopulate(LogicalChannel channel)
        {
            return channel.On ? OnOffStrings.Items.On : OnOffStrings.Items.Off;
        }

        /// <summary>
        /// A channel whose range has no display text shows the first listed range. Save will then
        /// write that first range back into the channel.
        /// </summary>
        private string InputRangePopulate(LogicalChannel channel)
        {
            string rangeString;
            if (_inputRangeLookup.LeftKeyExists(channel.InputRange))
            {
                rangeString = _inputRangeLookup.RightLookup(channel.InputRange);
            }
            else
            {
                rangeString = _inputRangeStrings[0];
            }
            return rangeString;
        }

        /// <summary>
        /// Every new range choice refreshes the row's units from the callback. A thermocouple
        /// choice on a single-ended row that belongs to a pair also combines the pair into its
        /// differential row.
        /// </summary>
        private void InputRangeUpdate(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl editControl = sender as DataGridViewComboBoxEditingControl;
            if (editControl != null)
            {
                int rowIndex = editControl.EditingControlRowIndex;

                SettingsGridRow clickedRow = (SettingsGridRow)_gridView.Rows[rowIndex];

                // do some extra stuff if the range is a TC
                string newRange = editControl.Text;
                InputRange inputRange = _inputRangeLookup.LeftLookup(newRange);
                string units = _defaultUnitsCallback(inputRange);
                // The units are set before any swap, and the units column is not excluded from the
                // copy, so the differential row receives the new units too.
                clickedRow.Cells[_columnInfo[ColumnName.Units].Index].Value = units;
                MyInputRangeInfo rangeInfo = MyInputRangeInfo.Lookup(inputRange);
                if (rangeInfo.IsThermocouple)
                {
                    DataGridViewCell singleDiff = clickedRow.Cells[_columnInfo[ColumnName.SingleDiff].Index];
                    // only a channel that is part of a pair can be combined
                    if (singleDiff.Value.ToString() == SingleDiffStrings.Items.SingleEnded && _device.Pairs.ContainsKey(clickedRow.Channel))
                    {
                        SwapSingleToDiff(clickedRow, _copyExcludes);
                        // Looking up Pairs by the clicked row's channel finds the same pair
                        // whether the low or the high row was edited. The swap copies the row's
                        // cell values, so the chosen range is then written explicitly onto the
                        // differential row's range cell.
                        DataGridViewCell diffRange = _rowLookup[_device.Pairs[clickedRow.Channel].Differential].Cells[_columnInfo[ColumnName.InputRange].Index];
                        diffRange.Value = newRange;
                    }
                }
            }
        }

        #endregion

        // text boxes
        #region text boxes
        
        private string ScalePopulate(LogicalChannel channel)
        {
            // Uses the current culture, as does the Double.TryParse call in Save, so the text
            // shown here parses back to the same number.
            return channel.UserScale.ToString();
        }

        private string OffsetPopulate(LogicalChannel channel)
        {
            return channel.UserOffset.ToString();
        }

        #endregion

        #region grid view events

        /// <summary>
        /// Cells in columns whose ColumnInfo reports Selectable as true are deselected as soon as
        /// they become selected.
        /// </summary>
        private void _gridView_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
        {
            if (_columnInfo[e.Cell.ColumnIndex].Selectable && e.Cell.Selected)
            {
                e.Cell.Selected = false;
            }
        }

        /// <summary>
        /// Entering a cell starts editing at once, and a combo box editor also opens its list, so a
        /// single click is enough to choose a value.
        /// </summary>
        private void _gridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // put the cell into edit mode
            _gridView.BeginEdit(false);

            // if it's a combo box, show the dropdown
            if (_gridView.EditingControl != null)
            {
                ComboBox box = _gridView.EditingControl as ComboBox;
                if (box != null)
                {
                    box.DroppedDown = true;
                }
            }
        }

        // this handles showing the drop down list
        private void _gridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView gridView = (DataGridView)sender;
            // The column is taken from the current cell's X position. Its Register delegate
            // receives the new editing control, and CellEndEdit later calls the matching
            // Unregister.
            _columnInfo[gridView.CurrentCellAddress.X].Register(e.Control);

            // highlight the current row
            SettingsGridRow row = gridView.CurrentRow as SettingsGridRow;
            if (row != null)
            {
                row.Highlight();
            }
        }

        private void _gridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView gridView = (DataGridView)sender;
            _columnInfo[e.ColumnIndex].Unregister();

            // unhighlight the row
            SettingsGridRow row = gridView.CurrentRow as SettingsGridRow;
            if (row != null)
            {
                // UnHighlight also restores the gray background of the name cell that Highlight
                // replaced.
                row.UnHighlight();
            }
        }
        
        #endregion

        internal DataGridView DataGridView
        {
            get { return _gridView; }
        }

        /// <summary>
        /// Counts only the rows now in the grid whose On/Off text is On, with a thermocouple row
        /// counting twice. For example, a MaximumScanRate of 1000 with three rows On, one of them a
        /// thermocouple, gives 1000 / 4 = 250. With none On, the divisor becomes 1 and the full
        /// rate is reported.
        /// </summary>
        private void CalculateNewScanRate()
        {
            int totalChannels = 0;
            foreach (SettingsGridRow row in _gridView.Rows)
            {
                string onOff = row.GetCellContents(ColumnName.OnOff);
                if (onOff == OnOffStrings.Items.On)
                {
                    totalChannels++;

                    // also account for the reference junction
                    string inputRange = row.GetCellContents(ColumnName.InputRange);
                    InputRange range = _inputRangeLookup.LeftLookup(inputRange);
                    MyInputRangeInfo rangeInfo = MyInputRangeInfo.Lookup(range);
                    if (rangeInfo.IsThermocouple)
                    {
                        totalChannels++;
                    }
                }
            }
            if (totalChannels == 0)
            {
                totalChannels = 1;
            }
            double newScanRate = _device.MaximumScanRate / totalChannels;
            NewMaximumScanRate(newScanRate);
        }

        /// <summary>
        /// Rebuilds everything: clears the grid, adds the columns in ColumnName order, then creates
        /// one row per logical channel of _device. Each row's values come from the channel with the
        /// same TrueName in the given device, which may be an imported one.
        /// </summary>
        internal void FillChannels(Daq2401Device device)
        {
            _gridView.Rows.Clear();
            _gridView.Columns.Clear();
            // The counts are reset as well as clearing the collections, so no placeholder rows or
            // columns remain before the columns are rebuilt.
            _gridView.RowCount = 0;
            _gridView.ColumnCount = 0;

            // initialize the grid
            DataGridViewColumn name = _columnInfo[ColumnName.Name].CreateDataGridViewColumn();
            DataGridViewColumn nickname = _columnInfo[ColumnName.Nickname].CreateDataGridViewColumn();
            DataGridViewColumn units = _columnInfo[ColumnName.Units].CreateDataGridViewColumn();
            // The units, scale and offset columns size to their headers, and the numeric columns
            // are right-aligned.
            units.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            DataGridViewColumn onOff = _columnInfo[ColumnName.OnOff].CreateDataGridViewColumn();
            DataGridViewColumn singleDiff = _columnInfo[ColumnName.SingleDiff].CreateDataGridViewColumn();
            DataGridViewColumn inputRange = _columnInfo[ColumnName.InputRange].CreateDataGridViewColumn();
            DataGridViewColumn scale = _columnInfo[ColumnName.Scale].CreateDataGridViewColumn();
            scale.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            scale.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            DataGridViewColumn offset = _columnInfo[ColumnName.Offset].CreateDataGridViewColumn();
            offset.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            offset.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            _gridView.Columns.Add(name);
            _gridView.Columns.Add(nickname);
            _gridView.Columns.Add(units);
            _gridView.Columns.Add(onOff);
            _gridView.Columns.Add(singleDiff);
            _gridView.Columns.Add(inputRange);
            _gridView.Columns.Add(scale);
            _gridView.Columns.Add(offset);

            // The old row cache is discarded, so rows from an earlier fill are no longer reachable
            // by the swap methods.
            _rowLookup = new Dictionary<LogicalChannel, SettingsGridRow>(device.AllLogicalChannels.Count);
            // the rows stay bound to this grid's device; an imported device only gives the values
            foreach (LogicalChannel channel in _device.AllLogicalChannels)
            {
                LogicalChannel source = device.ChannelByTrueName(channel.TrueName);
                SettingsGridRow row = new SettingsGridRow(_gridView, _columnInfo, channel, source);
                _rowLookup.Add(channel, row);
                // Every row is cached, but only channels the given device lists as logically
                // available are shown. The rest wait in _rowLookup until a swap inserts them.
                if (device.LogicallyAvailableChannels.Contains(source))
                {
                    _gridView.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// EndEdit comes first so the current edit is committed before the rows become read-only.
        /// </summary>
        internal void Lock()
        {
            // end any editing stuff
            _gridView.EndEdit();

            // unselect
            foreach (DataGridViewCell cell in _gridView.SelectedCells)
            {
                cell.Selected = false;
            }

            // make each row read only
            foreach (DataGridViewRow row in _gridView.Rows)
            {
                row.ReadOnly = true;
            }
        }

        /// <summary>
        /// Writes each row now in the grid back into its channel, so hidden rows are not saved. For
        /// a paired channel, IsCombined follows the row's single/diff text, which means a shown
        /// differential row sets it to true and shown low and high rows set it to false.
        /// </summary>
        internal void Save()
        {
            // save each channel
            foreach (SettingsGridRow row in _gridView.Rows)
            {
                LogicalChannel channel = row.Channel;
                string value = "";

                // set the nickname
                value = row.GetCellContents(ColumnName.Nickname);
                channel.Nickname = value;

                value = row.GetCellContents(ColumnName.Units);
                channel.UnitsLabel = value;

                value = row.GetCellContents(ColumnName.OnOff);
                channel.On = value == OnOffStrings.Items.On;

                value = row.GetCellContents(ColumnName.SingleDiff);
                if (_device.Pairs.ContainsKey(channel))
                {
                    PhysicalPair pair = _device.Pairs[channel];
                    pair.IsCombined = value == SingleDiffStrings.Items.Differential;
                }

                value = row.GetCellContents(ColumnName.InputRange);
                // Text that is not in the range table, or scale and offset text that fails to
                // parse, leaves the channel's previous value unchanged.
                if (_inputRangeLookup.RightKeyExists(value))
                {
                    channel.InputRange = _inputRangeLookup.LeftLookup(value);
                }

                value = row.GetCellContents(ColumnName.Scale);
                double dValue;
                if (Double.TryParse(value, out dValue))
                {
                    channel.UserScale = dValue;
                }

                value = row.GetCellContents(ColumnName.Offset);
                if (Double.TryParse(value, out dValue))
                {
                    channel.UserOffset = dValue;
                }
            }
        }

        /// <summary>
        /// Walks _rowLookup rather than the grid, so hidden thermocouple rows get the new units too
        /// and show them if a swap brings them back.
        /// </summary>
        internal void SetThermocoupleUnits(string units)
        {
            foreach (SettingsGridRow row in _rowLookup.Values)
            {
                string inputRange = row.GetCellContents(ColumnName.InputRange);
                InputRange range = _inputRangeLookup.LeftLookup(inputRange);
                MyInputRangeInfo rangeInfo = MyInputRangeInfo.Lookup(range);
                if (rangeInfo.IsThermocouple)
                {
                    row.Cells[_columnInfo[ColumnName.Units].Index].Value = units;
                }
            }
        }

        /// <summary>
        /// The reverse of Lock, except that it does not restore any cell selection.
        /// </summary>
        internal void Unlock()
        {
            foreach (DataGridViewRow row in _gridView.Rows)
            {
                row.ReadOnly = false;
            }
        }

        /// <summary>
        /// This is a expansion of <see cref="DataGridViewRow"/> with many of
        /// the methods, and properties needed for this control.
        /// </summary>
        private class SettingsGridRow : DataGridViewRow
        {
            /// <summary>
            /// The gray background marks the read-only name column. UnHighlight restores it after
            /// clearing a highlight.
            /// </summary>
            static readonly Color DefaultChannelNameColor = Color.LightGray;
            static readonly Color DefaultColor = Color.White;
            static readonly Color HighlightColor = Color.LightBlue;
            
            private LogicalChannel _channel;
            private ColumnInfoCollection _columnInfo;

            /// <summary>
            /// The row stays bound to channel, but its cell values come from source, filled in
            /// collection order to match the column order. CreateCells takes its cell types from
            /// templateView's columns, so the columns must be added before any row is created.
            /// </summary>
            internal SettingsGridRow(DataGridView templateView, ColumnInfoCollection columnInfo, LogicalChannel channel, LogicalChannel source)
            {
                _channel = channel;
                _columnInfo = columnInfo;

                List<string> values = new List<string>();
                foreach (ColumnInfo info in _columnInfo.List)
                {
                    values.Add(info.Populate(source));
                }

                CreateCells(templateView, values.ToArray());
                Cells[_columnInfo[ColumnName.Name].Index].Style.BackColor = DefaultChannelNameColor;
            }

            #region public properties and methods

            internal LogicalChannel Channel
            {
                get { return _channel; }
            }

            /// <summary>
            /// Copies cell values by position, skipping the excluded indices. Both rows come from
            /// the same grid template, so they have the same number of cells.
            /// </summary>
            internal void CopyCellValuesTo(SettingsGridRow destination, ICollection<int> excludedIndices)
            {
                for (int i = 0; i < Cells.Count; i++)
                {
                    if (!excludedIndices.Contains(i))
                    {
                        destination.Cells[i].Value = this.Cells[i].Value;
                    }
                }
            }

            /// <summary>
            /// Returns the text of the cell's value in the named column, as Save and the rate count
            /// compare it.
            /// </summary>
            internal string GetCellContents(ColumnName columnName)
            {
                return Cells[_columnInfo[columnName].Index].Value.ToString();
            }

            /// <summary>
            /// Paints every cell, including the name cell, until UnHighlight restores the default
            /// colors.
            /// </summary>
            internal void Highlight()
            {
                foreach (DataGridViewCell cell in Cells)
                {
                    cell.Style.BackColor = HighlightColor;
                }
            }

            internal void UnHighlight()
            {
                foreach (DataGridViewCell cell in Cells)
                {
                    cell.Style.BackColor = DefaultColor;
                }
                Cells[_columnInfo[ColumnName.Name].Index].Style.BackColor = DefaultChannelNameColor;
            }

            #endregion
        }
    }
}
