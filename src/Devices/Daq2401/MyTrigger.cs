/*
 * Base for device trigger kinds, with a registry that maps each kind's settings attribute name to
 * a factory. CreateFromSettings scans the reader for an element whose type attribute names a
 * registered kind, builds that kind and lets it read its own settings. CopyOrCreate keeps an
 * existing trigger when it already has the wanted type.
 */
using Omega.Daq;
using System.Xml;
using DaqCentral.Utilities;
using System.Collections.Generic;

namespace DaqCentral.Devices.Daq2401
{
    internal abstract class MyTrigger
    {
        private static Dictionary<string, FuncHandler<MyTrigger>> _lookup;

        static MyTrigger()
        {
            _lookup = new Dictionary<string, FuncHandler<MyTrigger>>();
            _lookup.Add(MyManualTrigger.SettingsAttributeNameStatic,
                delegate { return new MyManualTrigger(); });
            _lookup.Add(MyTimeSpanTrigger.SettingsAttributeNameStatic,
                delegate { return new MyTimeSpanTrigger(); });
            _lookup.Add(MyDateTimeTrigger.SettingsAttributeNameStatic,
                delegate { return new MyDateTimeTrigger(); });
            _lookup.Add(MyScanCountTrigger.SettingsAttributeNameStatic,
                delegate { return new MyScanCountTrigger(); });
            _lookup.Add(MyLevelTrigger.SettingsAttributeNameStatic,
                delegate { return new MyLevelTrigger(); });
        }

        internal static T CopyOrCreate<T>(MyTrigger trigger)
            where T : MyTrigger, new()
        {
            // Only an exact type match counts: a subclass of T gets a new default T rather than a
            // copy.
            if (trigger.GetType() == typeof(T))
            {
                return (T)trigger.Copy();
            }
            return new T();
        }

        internal static MyTrigger CreateFromSettings(Daq2401Device device, XmlReader reader)
        {
            // Returned when no element with a known type attribute is found.
            MyTrigger myTrigger = new MyManualTrigger();  // Set up a possible default.
            while (reader.Read())
            {
                if (reader.MoveToAttribute("type"))
                {
                    string typeName = reader.ReadContentAsString();
                    if (_lookup.ContainsKey(typeName))
                    {
                        // Moves back from the attribute to its element, so ReadSettings starts on
                        // the element node.
                        reader.MoveToElement();
                        myTrigger = _lookup[typeName]();
                        myTrigger.ReadSettings(device, reader);
                        return myTrigger;
                    }
                }
            }
            // Reached only when the input runs out; the reader is closed here, but on a match it
            // is left open.
            reader.Close();
            return myTrigger;
        }

        internal abstract string SettingsAttributeName { get; }

        protected abstract MyTrigger Copy();
        internal abstract Trigger CreateApiTrigger();
        internal abstract void ReadSettings(Daq2401Device device, XmlReader reader);
        internal abstract void WriteSettings(Daq2401Device device, XmlWriter writer);
    }
}
