/*
 * Defines the time columns of a delimited data file as a closed set of two styles: elapsed seconds
 * since a start time, or the current date and time. Each instance registers itself under its
 * settings id in a static dictionary, so Lookup turns a stored id back into a style and All lists
 * them. Within a style, the header, units and time methods emit the same number of fields: one for
 * elapsed time and two for timestamp. Each method appends one trailing delimiter when
 * endingDelimiter is true, so more columns can follow.
 */
using System;
using System.Collections.Generic;



namespace DaqCentral.DataFile
{
    /// <summary>
    /// The private constructor means only the nested classes can derive from it, so the two
    /// instances below are the whole set.
    /// </summary>
    internal abstract class TimeStyle
    {
        //-----------------------------------------------------------------------------
        // Variables

        private int _settingsId;






        //-- Functions --//
        //-----------------------------------------------------------------------------
        // Initialization

        private TimeStyle(int id)
        {
            _settingsId = id;

            // Registration runs during static initialization; a repeated id would make
            // Dictionary.Add throw and fail type initialization.
            _lookupById.Add(id, this);
        }






        //-----------------------------------------------------------------------------
        // Properties

        internal int SettingsId
        {
            get { return _settingsId; }
        }


        //-----------------------------------------------------------------------------
        
        internal static TimeStyle[] All()
        {
            // Copies into a fresh array, so callers cannot alter the registry; the order is the
            // dictionary's enumeration order.
            List<TimeStyle> tempList = new List<TimeStyle>();
            foreach (TimeStyle style in _lookupById.Values)
                tempList.Add(style);

            return tempList.ToArray();
        }


        internal static TimeStyle Lookup(int id)
        {
            // An unknown id, such as a saved setting of 5, falls back to ElapsedTime instead of
            // throwing.
            if (!_lookupById.ContainsKey(id))
                return TimeStyle.ElapsedTime;
            else
                return _lookupById[id];
        }







        //-----------------------------------------------------------------------------
        // Predefined Instances

        private static Dictionary<int, TimeStyle> _lookupById = new Dictionary<int,TimeStyle>(2);

        /// <summary>
        /// Static initializers run in textual order, so _lookupById must stay declared above these
        /// two lines; otherwise the constructors would find it still null.
        /// </summary>
        internal static TimeStyle ElapsedTime = new ElapsedTimeStyle(0);
        internal static TimeStyle Timestamp = new TimestampTimeStyle(1);







        //-----------------------------------------------------------------------------
        // Helper Classes

        private sealed class ElapsedTimeStyle: TimeStyle
        {
            //-----------------------------------------------------------------------------
            // Functions

            // Initialization

            internal ElapsedTimeStyle(int id)
                :
                base(id)
            {
            }

            internal override string DelimitedColumnHeaders(string delimiter, bool endingDelimiter)
            {
                string fileString = "Elapsed Time";
                if (endingDelimiter)
                    fileString += delimiter;

                return fileString;
            }

            internal override string DelimitedTime(DateTime startTime, DateTime nowTime, string delimiter, bool endingDelimiter)
            {
                TimeSpan elapsed = nowTime - startTime;
                // Uses four decimals in the invariant culture, so a gap of 1.5 seconds writes
                // 1.5000 with a period in every locale, and 90 seconds writes 90.0000 rather than
                // minutes.
                string fileString = elapsed.TotalSeconds.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
                if (endingDelimiter)
                    fileString += delimiter;

                return fileString;
            }

            internal override string DelimitedUnits(string delimiter, bool endingDelimiter)
            {
                string temp = "seconds";
                if (endingDelimiter)
                    temp += delimiter;
                return temp;
            }


            //-----------------------------------------------------------------------------

            public override string ToString()
            {
                return "Elapsed time";
            }
        }



        private sealed class TimestampTimeStyle: TimeStyle
        {
            //-----------------------------------------------------------------------------
            // Functions

            // Initialization

            internal TimestampTimeStyle(int id)
                :
                base(id)
            {
            }


            internal override string DelimitedColumnHeaders(string delimiter, bool endingDelimiter)
            {
                string fileString = "Date" + delimiter + "Time";
                if (endingDelimiter)
                    fileString += delimiter;

                return fileString;
            }

            internal override string DelimitedTime(DateTime startTime, DateTime nowTime, string delimiter, bool endingDelimiter)
            {
                // The date follows the current culture's short date pattern, while the time is
                // fixed 24-hour with four fractional digits, e.g. 14:05:09.1234; startTime is not
                // used.
                string date = nowTime.ToString("d", System.Globalization.CultureInfo.CurrentCulture);
                string time = nowTime.ToString("HH:mm:ss.ffff", System.Globalization.CultureInfo.CurrentCulture);

                string fileString = date + delimiter + time;
                if (endingDelimiter)
                    fileString += delimiter;

                return fileString;
            }

            internal override string DelimitedUnits(string delimiter, bool endingDelimiter)
            {
                // Produces two empty unit fields separated by one delimiter, matching the Date and
                // Time headers; with a comma and endingDelimiter true, the result is two commas.
                string temp = delimiter;
                if (endingDelimiter)
                    temp += delimiter;

                return temp;
            }


            //-----------------------------------------------------------------------------

            public override string ToString()
            {
                return "Timestamp";
            }
        }






        //-----------------------------------------------------------------------------
        // Abtract Functions

        abstract internal string DelimitedColumnHeaders(string delimiter, bool endingDelimeter);
        abstract internal string DelimitedTime(DateTime startTime, DateTime nowTime, string delimiter, bool endingDelimiter);
        abstract internal string DelimitedUnits(string delimiter, bool endingDelimiter);
    }
}
