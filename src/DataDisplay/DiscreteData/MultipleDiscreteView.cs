/*
 * Shows one TDataPanel for each selected channel of each device, laid out in a grid of equal
 * percentage cells with at most four columns at first. UpdateData is passed to every panel in
 * turn. The options button opens an AllOptionsForm with one options panel per view and a way to
 * add empty panels. On OK the view list is rebuilt in the form's order and each view applies its
 * options. Views no longer listed are disposed, and the grid is laid out again with the chosen
 * column count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Omega.Daq;
using DaqCentral.Utilities;
using DaqCentral.Utilities.TreeOptions;

namespace DaqCentral.DataDisplay.DiscreteData
{
    class MultipleDiscreteView<TDataPanel> : MultipleDeviceView, IDataDisplayView
        where TDataPanel : DiscreteDataPanel, new()
    {
        /// <summary>
        /// Views in grid order. The options form lists them in this same order, and its result
        /// replaces this list.
        /// </summary>
        private List<ISingleDiscreteDataView> _singleViews;

        private List<IDevice> _deviceList;

        private TableLayoutPanel uxMeterTable;

        private String _optionsTitle;

        /// <summary>
        /// Exposes the base view's Form for IDataDisplayView.
        /// </summary>
        Form IDataDisplayView.Form                      { get { return this.Form; } }

        private const int DefaultColumns = 4;

        internal MultipleDiscreteView(string title, string optionsTitle, List<IDevice> deviceList)
            : base(title, optionsTitle, deviceList)
        {
            _optionsTitle = optionsTitle;
            _deviceList = deviceList;
            _singleViews = new List<ISingleDiscreteDataView>();

            // one display for each selected channel of the devices
            foreach (IDevice device in deviceList)
            {
                foreach (IChannel channel in device.SelectedChannels)
                {
                    // Each panel gets the device list before its channel is set.
                    TDataPanel panel = CreateNullPanel();
                    panel.SetChannel(channel);
                    _singleViews.Add(panel);
                }
            }

            uxMeterTable = new TableLayoutPanel();
            uxMeterTable.AutoSize = true;
            uxMeterTable.Dock = DockStyle.Fill;
            // Columns are the smaller of the panel count and four: 3 channels give one row of 3,
            // and 10 channels give 4 columns.
            SetupTableRowsColumns(uxMeterTable, _singleViews.Count, Math.Min(_singleViews.Count, DefaultColumns));
            foreach (ISingleDiscreteDataView view in _singleViews)
            {
                uxMeterTable.Controls.Add(view as TDataPanel);
            }
            SetMainPanel(uxMeterTable);
        }

        /// <summary>
        /// Builds a panel through the parameterless constructor, so it starts on no real channel.
        /// It then gets the device list and fill docking.
        /// </summary>
        private TDataPanel CreateNullPanel()
        {
            TDataPanel panel = new TDataPanel();
            panel.SetDeviceList(_deviceList);
            panel.Dock = DockStyle.Fill;
            panel.AutoSize = true;
            return panel;
        }

        /// <summary>
        /// Assumes table is empty
        /// </summary>
        /// <param name="table"></param>
        /// <param name="totalBoxes"></param>
        /// <param name="numColumns"></param>
        private void SetupTableRowsColumns(TableLayoutPanel table, int totalBoxes, int numColumns)
        {
            table.RowStyles.Clear();
            table.ColumnStyles.Clear();

            if (totalBoxes > 0 && numColumns > 0)
            {
                int rows = 1;
                int currentColumn = 0;
                int boxesRemaining = totalBoxes;
                bool finishedRow = false;
                // Counts rows as total divided by columns, rounded up. A new row starts only when
                // a box remains after a full row, so 8 boxes in 4 columns give 2 rows and 10 give
                // 3.
                while (boxesRemaining > 0)
                {
                    if (finishedRow)
                    {
                        rows++;
                        finishedRow = false;
                    }
                    currentColumn++;
                    if (currentColumn == numColumns)
                    {
                        currentColumn = 0;
                        finishedRow = true;
                    }
                    boxesRemaining--;
                }
                table.RowCount = rows;
                table.ColumnCount = numColumns;

                for (int i = 0; i < table.RowCount; i++)
                {
                    // Rows and columns share the space evenly, such as 33.3% each for 3 rows.
                    table.RowStyles.Add(new RowStyle(SizeType.Percent, 100.0f / table.RowCount));
                }
                for (int i = 0; i < table.ColumnCount; i++)
                {
                    table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100.0f / table.ColumnCount));
                }
            }
            else
            {
                // With no boxes or no columns, the table still gets one full-size cell.
                table.RowCount = 1;
                table.ColumnCount = 1;
                table.RowStyles.Add(new RowStyle(SizeType.Percent, 100.0f));
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100.0f));
            }
        }

        void IDataDisplayView.UpdateData()
        {
            foreach (ISingleDiscreteDataView singleView in _singleViews)
            {
                // Each view's return value is ignored.
                singleView.UpdateData();
            }
        }

        protected override void uxOptionsButton_Click(object sender, EventArgs e)
        {
            List<ObjectPanelPair> options = new List<ObjectPanelPair>();

            ObjectPanelPair pair;

            foreach (ISingleDiscreteDataView singleView in _singleViews)
            {
                pair = new ObjectPanelPair(singleView, singleView.CreateOptionsPanel());
                options.Add(pair);
            }

            // Creates an empty panel with its options panel for the form's add button.
            NewPairDelegate newPair = delegate()
                {
                    ISingleDiscreteDataView view = CreateNullPanel();
                    return new ObjectPanelPair(view, view.CreateOptionsPanel());
                };

            Icon icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(DataViewWithOptions._iconResourcePath));
            AllOptionsForm optionsForm = new AllOptionsForm(_optionsTitle, icon, options, newPair, uxMeterTable.ColumnCount);
            
            if (optionsForm.ShowDialog(Form) == DialogResult.OK)
            {
                List<ObjectPanelPair> ops = optionsForm.ObjectPanelPairs;
                // On OK the form's list becomes the new view list; entries whose object isn't an
                // ISingleDiscreteDataView are dropped.
                _singleViews.Clear();
                foreach (ObjectPanelPair op in ops)
                {
                    ISingleDiscreteDataView view = op.Object as ISingleDiscreteDataView;
                    if (view != null)
                    {
                        _singleViews.Add(view);
                        // Each kept or added view applies the settings from its own options panel.
                        view.UpdateFromOptions(op.ITreeOptionsPanel.Panel);
                    }
                }
                // Walks backwards because disposing a control removes it from its parent's
                // Controls, which would shift later indices. Only the views the form dropped are
                // disposed.
                for (int i = uxMeterTable.Controls.Count - 1; i >= 0; i--)
                {
                    if (!_singleViews.Contains(uxMeterTable.Controls[i] as ISingleDiscreteDataView))
                    {
                        uxMeterTable.Controls[i].Dispose();
                    }
                }
                // Clear detaches the remaining views without disposing them, so they can be added
                // back in the new order.
                uxMeterTable.Controls.Clear();
                SetupTableRowsColumns(uxMeterTable, _singleViews.Count, optionsForm.NumberOfColumns);

                foreach (ISingleDiscreteDataView view in _singleViews)
                {
                    uxMeterTable.Controls.Add(view as TDataPanel);
                }
            }
            // The form and icon are disposed whether or not the user pressed OK.
            optionsForm.Dispose();
            icon.Dispose();
        }
    }
}
