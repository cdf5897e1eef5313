/*
 * Describes a grid column of text cells. Register hooks the update handler to TextChanged on the
 * text box being edited and, for numeric-only columns, adds a key filter. Unregister removes both
 * from the last box registered. Controls that aren't text boxes are ignored.
 */
using System.Windows.Forms;

namespace DaqCentral.Devices.Daq2401.Configuration
{
    class TextBoxColumnInfo : ColumnInfo
    {
        private TextBox _currentBox;
        private bool _numericOnly;
        private System.EventHandler _updateHandler;

        internal TextBoxColumnInfo(int index, string textName, bool numericOnly, PopulateDelegate populate, System.EventHandler updateHandler)
            : base(index, textName, populate)
        {
            _numericOnly = numericOnly;
            _updateHandler = updateHandler;
        }

        private void MyRegister(Control box)
        {
            TextBox tbox = box as TextBox;
            if (tbox != null)
            {
                _currentBox = tbox;
                if (_numericOnly)
                {
                    _currentBox.KeyPress += new KeyPressEventHandler(KeyPressHandler);
                }
                _currentBox.TextChanged += _updateHandler;
            }
        }

        private void MyUnregister()
        {
            if (_currentBox != null)
            {
                _currentBox.TextChanged -= _updateHandler;
                if (_numericOnly)
                {
                    // A new delegate for the same method and target equals the one that was added,
                    // so this removes the filter.
                    _currentBox.KeyPress -= new KeyPressEventHandler(KeyPressHandler);
                }
            }
        }

        private void KeyPressHandler(object sender, KeyPressEventArgs e)
        {
            // Blocks any key other than digits, '.', '-' and control keys such as Backspace by
            // marking it handled.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != '-' && !char.IsControl(e.KeyChar))
                e.Handled = true;

            // A '.' is also blocked when the text already holds one, so typing '.' into "2.5" does
            // nothing.
            if (e.KeyChar == '.' && (sender as TextBox).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }
        }

        internal override bool Selectable { get { return false; } }
        internal override RegisterDelegate Register { get { return new RegisterDelegate(this.MyRegister); } }
        internal override UnregisterDelegate Unregister { get { return new UnregisterDelegate(this.MyUnregister); } }

        internal override DataGridViewColumn CreateDataGridViewColumn()
        {
            return new DataGridViewTextBoxColumn() { Name = TextName };
        }
    }
}
