/*
 * Builds a modal options dialog that stacks three parts in a single-column table: a column-count
 * box, the tree of object/panel pairs from TreeOptions, and OK/Cancel buttons. The buttons only
 * set DialogResult. The caller then reads NumberOfColumns and ObjectPanelPairs, which come
 * straight from the live controls, so they hold whatever was edited whether or not OK was pressed.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DaqCentral.Utilities.TreeOptions;
using DaqCentral.Utilities;

namespace DaqCentral.DataDisplay.DiscreteData
{
    class AllOptionsForm : Form
    {
        TreeOptions _treeOptions;
        NumericUpDown _uxNumColumns;

        internal AllOptionsForm(string title, Icon icon, List<ObjectPanelPair> pairsList, NewPairDelegate newPair, int initialColumns)
        {
            // With AutoSize on, the 1x1 starting size is only a seed: the form grows to fit its
            // contents and never shrinks below 460 by 100.
            MinimumSize = new Size(460, 100);
            Size = new Size(1, 1);
            AutoSize = true;

            StartPosition = FormStartPosition.CenterParent;
            // Starts as Cancel; in the shown code only the OK button's handler changes it to OK.
            DialogResult = DialogResult.Cancel;
            Text = title;
            Icon = icon;

            _treeOptions = new TreeOptions(pairsList, 0, true, newPair);
            Panel panel = _treeOptions.Panel;
            panel.AutoSize = true;
            panel.Dock = DockStyle.Fill;

            Button okBtn = new Button();
            Button cancelBtn = new Button();

            okBtn.AutoSize = true;
            okBtn.Text = "OK";
            cancelBtn.AutoSize = true;
            cancelBtn.Text = "Cancel";

            FlowLayoutPanel buttonsPanel = new FlowLayoutPanel();
            buttonsPanel.Size = new Size(1, 1);
            buttonsPanel.AutoSize = true;
            buttonsPanel.FlowDirection = FlowDirection.LeftToRight;
            buttonsPanel.Dock = DockStyle.Right;

            _uxNumColumns = AutoControls.CreateNumericUpDown(initialColumns, 0, 1, 32, 50);

            TableLayoutPanel columnsPanel = AutoControls.CreateLabelControlTable(new string[] { "Number of columns:" },
                                                                                  new Control[] { _uxNumColumns });

            TableLayoutPanel masterPanel = new TableLayoutPanel();
            masterPanel.AutoSize = true;
            masterPanel.Dock = DockStyle.Fill;
            masterPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Inset;
            // Row 1 holds the tree panel at a fixed 200 pixels, while the rows above and below
            // size to their contents.
            masterPanel.RowCount = 3;
            masterPanel.ColumnCount = 1;
            masterPanel.RowStyles.Clear();
            masterPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            masterPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 200));
            masterPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            okBtn.Click += (sender, e) =>
            {
                DialogResult = DialogResult.OK;
            };
            cancelBtn.Click += (sender, e) =>
            {
                DialogResult = DialogResult.Cancel;
            };

            buttonsPanel.Controls.AddRange(new Control[] { okBtn, cancelBtn });
            // With one column, the table fills its cells in the order controls are added. This
            // sequence puts the column box in row 0, the tree in the fixed 200-pixel row 1 and the
            // buttons in row 2, so reordering it would mismatch the row styles.
            masterPanel.Controls.AddRange(new Control[] { columnsPanel, panel, buttonsPanel });
            Controls.Add(masterPanel);
        }

        private void treeOptions_CancelButtonClicked()
        {
            DialogResult = DialogResult.Cancel;
        }

        private void treeOptions_OkButtonClicked()
        {
            DialogResult = DialogResult.OK;
        }

        internal int NumberOfColumns { get { return (int)_uxNumColumns.Value; } }
        internal List<ObjectPanelPair> ObjectPanelPairs { get { return _treeOptions.ObjectPanelPairs; } }
    }
}
