/*
 * Static factories for auto-sizing WinForms controls, used to build option layouts in code. The
 * label tables place each label right-anchored beside its control, one row per label. They use two
 * columns, or three with a help control, and throw ArgumentException when the arrays differ in
 * length. CreateNumericUpDown clamps its starting value into the allowed range before setting it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DaqCentral.Utilities
{
    class AutoControls
    {
        internal static FlowLayoutPanel CreateFlowLayoutPanel(FlowDirection direction)
        {
            // Starts at 1 by 1 and grows to fit its contents through AutoSize.
            return new FlowLayoutPanel()
            {
                Size = new Size(1, 1),
                AutoSize = true,
                FlowDirection = direction,
                WrapContents = false // an auto-sized flow grows; Mono would wrap it
            };
        }

        internal static Button CreateButton(String text)
        {
            return new Button() { AutoSize = true, Text = text };
        }

        internal static CheckBox CreateCheckbox(String text)
        {
            return new CheckBox()
            {
                AutoSize = true,
                Text = text
            };
        }

        internal static Label CreateLabel(String text)
        {
            return new Label()
            {
                AutoSize = true,
                Text = text
            };
        }

        internal static TableLayoutPanel CreateLabelControlTable(String[] labels, Control[] controls)
        {
            if (labels.Length != controls.Length)
            {
                throw new ArgumentException("Number of labels must match number of controls.");
            }

            TableLayoutPanel table;

            Label label;

            // Two columns and one row per label. Controls added without positions fill each row
            // left to right, so the label lands in column 0 and its control in column 1.
            table = CreateTableLayoutPanel(2, labels.Length, TableLayoutPanelGrowStyle.AddRows);

            for (int i = 0; i < labels.Length; i++)
            {
                label = CreateLabel(labels[i]);
                // Right anchoring pushes the label against the control beside it.
                label.Anchor = AnchorStyles.Right;
                table.Controls.Add(label);
                table.Controls.Add(controls[i]);
            }

            return table;
        }

        internal static TableLayoutPanel CreateLabelControlTable(String[] labels, Control[] controls, Control[] helpControls)
        {
            if (labels.Length != controls.Length || labels.Length != helpControls.Length)
            {
                throw new ArgumentException("Number of labels must match number of controls.");
            }

            TableLayoutPanel table;

            Label label;

            table = CreateTableLayoutPanel(3, labels.Length, TableLayoutPanelGrowStyle.AddRows);

            for (int i = 0; i < labels.Length; i++)
            {
                label = CreateLabel(labels[i]);
                label.Anchor = AnchorStyles.Right;
                // Cells here are given explicitly, as column then row.
                table.Controls.Add(label, 0, i);
                table.Controls.Add(controls[i], 1, i);
                table.Controls.Add(helpControls[i], 2, i);
            }

            return table;
        }

        internal static NumericUpDown CreateNumericUpDown(decimal initialValue, int decimalPlaces, decimal minimum, decimal maximum, int width)
        {
            NumericUpDown numBox = new NumericUpDown();
            numBox.DecimalPlaces = decimalPlaces;
            numBox.Minimum = minimum;
            numBox.Maximum = maximum;
            numBox.TextAlign = HorizontalAlignment.Left; // Mono hides right-aligned text under the spinner
            // NumericUpDown throws if Value is set outside Minimum to Maximum, so the value is
            // clamped first: 150 with a maximum of 100 becomes 100.
            if (initialValue < minimum)
            {
                initialValue = minimum;
            }
            else if (initialValue > maximum)
            {
                initialValue = maximum;
            }
            numBox.Value = initialValue;
            numBox.Width = width;
            return numBox;
        }

        internal static RadioButton CreateRadioButton(String text)
        {
            // Uses the same pattern as the flow panel: it starts small and grows through AutoSize.
            return new RadioButton() { Text = text, Size = new Size(1, 1), AutoSize = true };
        }

        /// <summary>
        /// Takes columns before rows. The grow style decides what happens when more controls are
        /// added than the cells can hold.
        /// </summary>
        internal static TableLayoutPanel CreateTableLayoutPanel(int numColumns, int numRows, TableLayoutPanelGrowStyle growStyle)
        {
            return new TableLayoutPanel()
            {
                AutoSize = true,
                GrowStyle = growStyle,
                ColumnCount = numColumns,
                RowCount = numRows
            };
        }
    }
}
