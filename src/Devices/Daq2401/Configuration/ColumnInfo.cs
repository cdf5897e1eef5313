using System;
using System.Windows.Forms;

using DaqCentral.Utilities;

namespace DaqCentral.Devices.Daq2401.Configuration
{
    /// <summary>
    /// Abstraction for the settings of a column of the grid.<br/>
    /// Extenders of this class represent a column, based on the <see cref="DataGridViewColumn"/> type.
    /// Several methods are given for filling the cells with the appropriate information for ease of configuration
    /// for the forms using this class.
    /// </summary>
    internal abstract class ColumnInfo
    {
        private int _index;
        private string _textName;
        private PopulateDelegate _populate;
        private RegisterDelegate _register;
        private UnregisterDelegate _unregister;

        /// <summary>
        /// Returns the cell text shown for the given channel.
        /// </summary>
        internal delegate string PopulateDelegate(LogicalChannel channel);
        internal delegate void RegisterDelegate(Control box);
        internal delegate void UnregisterDelegate();

        /// <summary>
        /// Supplies do-nothing register and unregister delegates, so columns built this way never
        /// store a null for either and callers can invoke them without checking.
        /// </summary>
        protected ColumnInfo(int index, string name, PopulateDelegate populate)
            : this(index, name, delegate(Control box) { }, delegate { }, populate)
        {
        }

        /// <summary>
        /// Stores the delegates exactly as passed, with no null check, so a null given here comes
        /// back from the matching property.
        /// </summary>
        internal ColumnInfo(int index, string textName, RegisterDelegate register, UnregisterDelegate unregister, PopulateDelegate populate)
        {
            _index = index;
            _textName = textName;
            _register = register;
            _unregister = unregister;
            _populate = populate;
        }

        internal int Index
        {
            get { return _index; }
        }

        internal string TextName
        {
            get { return _textName; }
        }

        internal PopulateDelegate Populate
        {
            get { return _populate; }
        }

        internal abstract bool Selectable { get; }

        /// <summary>
        /// Virtual so a subclass can return a delegate other than the one passed at construction.
        /// </summary>
        internal virtual RegisterDelegate Register
        {
            get { return _register; }
        }

        internal virtual UnregisterDelegate Unregister
        {
            get { return _unregister; }
        }

        internal abstract DataGridViewColumn CreateDataGridViewColumn();
    }

    /// <summary>
    /// This class represents the read only name text boxes that appear on the form.
    /// </summary>
    internal class ReadOnlyTextBoxColumnInfo : ColumnInfo
    {

        internal ReadOnlyTextBoxColumnInfo(int index, string textName, PopulateDelegate populate)
            : base(index, textName, populate)
        { }

        internal override bool Selectable
        {
            get { return true; }
        }

        internal override DataGridViewColumn CreateDataGridViewColumn()
        {
            // The column is named after TextName and made read-only so users cannot edit it.
            return new DataGridViewTextBoxColumn() { Name = TextName, ReadOnly = true };
        }
    }
}
