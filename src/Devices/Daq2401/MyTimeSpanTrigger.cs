/*
 * A trigger holding a time span, one minute by default, that becomes the library's software
 * time-span trigger. Its settings are a single Value element holding the span in ticks. Copy
 * carries the span into a new instance.
 */
using Omega.Daq;
using System;
using System.Xml;

namespace DaqCentral.Devices.Daq2401
{
    class MyTimeSpanTrigger : MyTrigger
    {
        private TimeSpan _value;

        public MyTimeSpanTrigger() : this(new TimeSpan(0, 1, 0)) { }

        internal MyTimeSpanTrigger(TimeSpan timeSpan)
        {
            _value = timeSpan;
        }

        internal static string SettingsAttributeNameStatic { get { return "swTimeSpan"; } }

        internal override string SettingsAttributeName { get { return SettingsAttributeNameStatic; } }

        internal TimeSpan Value { get { return _value; } set { _value = value; } }

        protected override MyTrigger Copy()
        {
            return new MyTimeSpanTrigger(Value);
        }

        internal override Trigger CreateApiTrigger()
        {
            return Trigger.CreateSoftwareTimeSpan(_value);
        }

        internal override void ReadSettings(Daq2401Device device, System.Xml.XmlReader reader)
        {
            // Reads to the end of the reader, so if several Value elements appear, the last one
            // wins.
            while (reader.Read())
            {
                if (reader.IsStartElement("Value"))
                {
                    long ticks = reader.ReadElementContentAsLong();
                    Value = new TimeSpan(ticks);
                }
            }
        }

        internal override void WriteSettings(Daq2401Device device, System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Value");
            // Each tick is 100 nanoseconds, so the default minute is written as 600000000.
            writer.WriteValue(Value.Ticks);
            writer.WriteEndElement();
        }
    }
}
