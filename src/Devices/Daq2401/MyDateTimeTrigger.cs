/*
 * Represents a software trigger that fires at a set date and time. It converts to the Omega.Daq
 * API trigger and saves its value as a Value element holding the DateTime's tick count.
 */
namespace DaqCentral.Devices.Daq2401
{
    using System;
    using System.Xml;
    using Omega.Daq;

    internal class MyDateTimeTrigger : MyTrigger
    {
        private DateTime _value;

        /// <summary>
        /// Defaults to the current local time.
        /// </summary>
        public MyDateTimeTrigger() : this(DateTime.Now) { }
        internal MyDateTimeTrigger(DateTime value)
        {
            _value = value;
        }

        internal static string SettingsAttributeNameStatic { get { return "swDateTime"; } }
        internal override string SettingsAttributeName { get { return SettingsAttributeNameStatic; } }

        internal DateTime Value
        {
            get { return _value; }
            set { _value = value; }
        }

        protected override MyTrigger Copy()
        {
            return new MyDateTimeTrigger(this.Value);
        }

        internal override Trigger CreateApiTrigger()
        {
            return Trigger.CreateSoftwareDateTime(_value);
        }

        internal override void ReadSettings(Daq2401Device device, XmlReader reader)
        {
            // Reads to the end of the reader and takes every Value element it meets, so the last
            // one wins.
            while (reader.Read())
            {
                if (reader.IsStartElement("Value"))
                {
                    // Only the tick count is stored, so the DateTime read back has Kind
                    // Unspecified.
                    long ticks = reader.ReadElementContentAsLong();
                    this.Value = new DateTime(ticks);
                }
            }
        }

        internal override void WriteSettings(Daq2401Device device, XmlWriter writer)
        {
            writer.WriteStartElement("Value");
            writer.WriteValue(this.Value.Ticks);
            writer.WriteEndElement();
        }
    }
}
