/*
 * A trigger with no settings of its own. Copy returns a fresh instance, and the trigger maps to
 * the library's software manual trigger. Its settings go under the "swManual" attribute name, and
 * ReadSettings and WriteSettings touch nothing.
 */
using Omega.Daq;
using System.Xml;

namespace DaqCentral.Devices.Daq2401
{
    class MyManualTrigger : MyTrigger
    {
        internal static string SettingsAttributeNameStatic { get { return "swManual"; } }

        internal override string SettingsAttributeName { get { return SettingsAttributeNameStatic; } }

        protected override MyTrigger Copy()
        {
            return new MyManualTrigger();
        }

        internal override Trigger CreateApiTrigger()
        {
            return Trigger.CreateSoftwareManual();
        }

        internal override void ReadSettings(Daq2401Device device, System.Xml.XmlReader reader)
        {
            ;
        }

        internal override void WriteSettings(Daq2401Device device, System.Xml.XmlWriter writer)
        {
            ;
        }
    }
}
