/*
 * Provides a modal options dialog that hosts a TreeOptions panel built from the given object-panel
 * pairs, with OK and Cancel buttons below it. The buttons only set the form's DialogResult. The
 * caller reads the possibly edited pairs back through ObjectPanelPairs after the dialog closes.
 */
namespace DaqCentral.DataDisplay.Waveform
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using DaqCentral.Utilities;
    using DaqCentral.Utilities.TreeOptions;

    internal class AllWaveformOptionsForm : Form
    {
        private TreeOptions _treeOptions;

        internal AllWaveformOptionsForm(string title, Icon icon,
                                        List<ObjectPanelPair> pairsList, NewPairDelegate newPair)
            : base()
        {
            MinimumSize = new Size(450, 100);
            // A 1x1 starting size with AutoSize lets the form grow to fit its content, while
            // MinimumSize keeps it at least 450 by 100.
            Size = new Size(1, 1);
            AutoSize = true;
            StartPosition = FormStartPosition.CenterParent;
            DialogResult = DialogResult.Cancel;
            Text = title;
            Icon = icon;

            _treeOptions = new TreeOptions(pairsList, 0, true, newPair);
            Panel treePanel = _treeOptions.Panel;
            treePanel.AutoSize = true;
            treePanel.Dock = DockStyle.Fill;

            Button okButton = new Button();
            Button cancelButton = new Button();
            okButton.AutoSize = true;
            okButton.Text = "OK";
            cancelButton.AutoSize = true;
            cancelButton.Text = "Cancel";
            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
            buttonPanel.Size = new Size(1, 1);
            buttonPanel.AutoSize = true;
            buttonPanel.FlowDirection = FlowDirection.LeftToRight;
            buttonPanel.Dock = DockStyle.Right;

            TableLayoutPanel mainPanel = new TableLayoutPanel();
            mainPanel.AutoSize = true;
            mainPanel.Dock = DockStyle.Fill;
            mainPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Inset;
            mainPanel.RowCount = 2;
            mainPanel.ColumnCount = 1;
            mainPanel.RowStyles.Clear();
            // The tree gets a fixed 200-pixel row, and the button row sizes itself to the buttons.
            mainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 200));
            mainPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            
            // On a form shown with ShowDialog, setting DialogResult closes the form with that
            // result, so each button both chooses the result and dismisses the dialog.
            okButton.Click += (sender, e) =>
            {
                DialogResult = DialogResult.OK;
            };

            cancelButton.Click += (sender, e) =>
            {
                DialogResult = DialogResult.Cancel;
            };

            buttonPanel.Controls.AddRange(new Control[] { okButton, cancelButton });
            mainPanel.Controls.AddRange(new Control[] {treePanel, buttonPanel});
            Controls.Add(mainPanel);
        }


        private void treeOptions_CancelButtonClicked()
        {
            DialogResult = DialogResult.Cancel;
        }

        private void treeOptions_OkButtonClicked()
        {
            DialogResult = DialogResult.OK;
        }

        internal List<ObjectPanelPair> ObjectPanelPairs
        {
            // Reads through to the tree options, so the result reflects edits made in the dialog.
            get { return _treeOptions.ObjectPanelPairs; }
        }
    }
}
