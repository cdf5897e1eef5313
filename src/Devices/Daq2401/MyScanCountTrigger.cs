/*
 * Scan-count trigger settings holding a count, 100 by default. The count becomes a library
 * software scan-count trigger and is saved and loaded as a single Count XML element.
 */
using System.Xml;
using Omega.Daq;
using Omega.Daq.Daq2401;

namespace DaqCentral.Devices.Daq2401 {
	/// <summary>
	/// This class is a wrapper around Omega.Daq.SoftwareScanCountTrigger objects
	/// </summary>
	internal class MyScanCountTrigger : MyTrigger {
		private int _count;

		public MyScanCountTrigger() : this(100) {}

		internal MyScanCountTrigger(int count) {
			_count = count;
		}

		internal int Count {
		    get { return _count; }
		    set { _count = value; }
		}

	    internal static string SettingsAttributeNameStatic {
			get {
				return "swScanCount";
			}
		}

        internal override string SettingsAttributeName {
			get { return SettingsAttributeNameStatic; }
		}

		/// <summary>
		/// The copy carries only the count, which is the trigger's whole state.
		/// </summary>
		protected override MyTrigger Copy() {
			return new MyScanCountTrigger(Count);
		}

		internal override Omega.Daq.Trigger CreateApiTrigger() {
			return Omega.Daq.Trigger.CreateSoftwareScanCount(_count);
		}

		/// <summary>
		/// Reads until the given reader is exhausted. A missing Count element leaves the count
		/// unchanged, and non-integer content throws.
		/// </summary>
		internal override void ReadSettings(Daq2401Device device, XmlReader reader) {
			while (reader.Read()) {
				if (reader.IsStartElement("Count")) {
					Count = reader.ReadElementContentAsInt();
				}
			}
		}


		internal override void WriteSettings(Daq2401Device device, XmlWriter writer) {
			writer.WriteStartElement("Count");
			writer.WriteValue(Count);
			writer.WriteEndElement();
		}
	}
}
