/*
 * Describes a grid column whose cells are combo boxes offering a fixed list of items. Register
 * attaches the update handler to the combo box being edited and remembers that box. Unregister
 * then detaches the handler from that same box. Controls that aren't combo boxes are ignored.
 */
using System.Windows.Forms;

namespace DaqCentral.Devices.Daq2401.Configuration
{
    class ComboBoxColumnInfo : ColumnInfo
    {
        private ComboBox _currentBox;
        private string[] _comboItems;
        private System.EventHandler _updateHandler;

        internal ComboBoxColumnInfo(int index, string textName, string[] comboItems, PopulateDelegate populate, System.EventHandler updateHandler)
            : base(index, textName, populate)
        {
            _comboItems = comboItems;
            _updateHandler = updateHandler;
        }

        private void MyRegister(Control box)
        {
            ComboBox combo = box as ComboBox;
            if (combo != null)
            {
                _currentBox = combo;
                // SelectionChangeCommitted fires only when the user picks an item, not when code
                // changes the selection.
                _currentBox.SelectionChangeCommitted += _updateHandler;
            }
        }

        private void MyUnregister()
        {
            if (_currentBox != null)
            {
                _currentBox.SelectionChangeCommitted -= _updateHandler;
            }
        }

        internal override bool Selectable { get { return false; } }
        internal override RegisterDelegate Register { get { return new RegisterDelegate(this.MyRegister); } }
        internal override UnregisterDelegate Unregister { get { return new UnregisterDelegate(this.MyUnregister); } }

        internal override DataGridViewColumn CreateDataGridViewColumn()
        {
            DataGridViewComboBoxColumn comboCol = new DataGridViewComboBoxColumn();
            comboCol.Name = TextName;
            // Every cell offers the same items that were given to the constructor.
            comboCol.Items.AddRange(_comboItems);
            return comboCol;
        }
    }
}
