/*
 * Holds the grid's column descriptions in a list that can be read either by ColumnName or by
 * position. For the ColumnName indexer to return the right entry, items must be added in the
 * enum's order. A lookup past the end turns the list's ArgumentOutOfRangeException into a
 * NotImplementedException that names the requested column.
 */
using System.Collections.Generic;

namespace DaqCentral.Devices.Daq2401.Configuration {
    //The grid's column infos, collected to make the code that creates and loads the grid more readable and maintainable
    internal class ColumnInfoCollection {
        private List<ColumnInfo> _list;

        internal ColumnInfoCollection() {
            // The enum's member count only sets the starting capacity; the list still grows if
            // more items are added.
            _list = new List<ColumnInfo>(System.Enum.GetNames(typeof(ColumnName)).Length);
        }

        internal void Add(ColumnInfo item) {
            _list.Add(item);
        }

        internal ColumnInfo this[ColumnName columnName] {
            get {
                try {
                    // The enum value is used as a position, so a value of 2 returns the third
                    // ColumnInfo added.
                    return _list[(int)columnName];
                } catch (System.ArgumentOutOfRangeException) {
                    throw new System.NotImplementedException(
                        string.Format("Behavior not defined for Column Name {0}", columnName));
                }
            }
        }

        internal ColumnInfo this[int columnIndex] {
            get {
                try {
                    return _list[columnIndex];
                } catch (System.ArgumentOutOfRangeException) {
                    throw new System.NotImplementedException(
                        string.Format("Behavior not defined for Column Index {0}", columnIndex));
                }
            }
        }

        /// <summary>
        /// Returns the underlying list itself, so changes made through it also change what the
        /// indexers return.
        /// </summary>
        internal System.Collections.Generic.List<ColumnInfo> List {
            get { return _list; }
        }
    }
}
