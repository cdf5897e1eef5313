/*
 * Fixed set of export delimiters. Each instance registers itself by settings ID, so stored
 * settings can be mapped back to an instance, and its display text is used in lists.
 */
using System.Collections.Generic;

namespace DaqCentral.DataFile
{
    internal class Delimiter
    {
        /// <summary>
        /// Declared before Comma and Tab so it is initialized first; static initializers run in
        /// textual order, and the constructors add to it.
        /// </summary>
        private static Dictionary<int, Delimiter> _lookup
                    = new Dictionary<int, Delimiter>();

        // Match up the identifier []s in the settings file
        // and the SettingsID stored here.
        internal static Delimiter Comma
            = new Delimiter(",", ", (comma)", 0);
        internal static Delimiter Tab
            = new Delimiter("\t", "tab", 1);

        private string _value;
        private string _display;
        private int _settingsID;

        private Delimiter(string value, string display, int settingsID)
        {
            _value = value;
            _display = display;
            _settingsID = settingsID;
            // A duplicate settings ID would make Add throw during type initialization.
            _lookup.Add(settingsID, this);
        }

        internal int SettingsID
        {
            get { return _settingsID; }
        }

        internal string Value
        {
            get { return _value; }
        }

        internal static List<Delimiter> All()
        {
            List<Delimiter> allDelimiters = new List<Delimiter>();
            foreach (Delimiter delimiter in _lookup.Values)
            {
                allDelimiters.Add(delimiter);
            }
            return allDelimiters;
        }

        internal static Delimiter Lookup(int settingsID)
        {
            // Unknown IDs, such as 5 read from an edited settings file, fall back to Comma instead
            // of throwing.
            if (!_lookup.ContainsKey(settingsID))
            {
                return Delimiter.Comma;
            }
            return _lookup[settingsID];
        }

        public override string ToString()
        {
            return _display;
        }
    }
}
