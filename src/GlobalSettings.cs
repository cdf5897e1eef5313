namespace DaqCentral
{
    using System;
    using System.Reflection;
    using System.Xml;
    using DaqCentral.DataFile;

    /// <summary>
    /// Holds static version strings plus the export preferences that round-trip through the
    /// settings XML.
    /// </summary>
    internal class GlobalSettings
    {
        private static string _displayVersion;
        private static string _fullVersion;

        /// <summary>
        /// These defaults remain whenever the settings XML lacks the matching element.
        /// </summary>
        private string _exportInputPath = "";
        private string _exportOutputPath = "";
        private Delimiter _exportDelimiter = Delimiter.Comma;
        private TimeStyle _exportTimeStyle = TimeStyle.ElapsedTime;

        static GlobalSettings()
        {
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            _fullVersion = v.ToString();
            // For example, version 2.3.45.6789 displays as "2.3.45" while FullVersion keeps
            // "2.3.45.6789".
            _displayVersion = v.Major.ToString() + "." + v.Minor.ToString() + "." + v.Build.ToString();
        }

        internal static string DisplayVersion { get { return _displayVersion; } }
        internal static string FullVersion { get { return _fullVersion; } }

        internal Delimiter ExportDelimiter
        {
            get { return _exportDelimiter; }
            set { _exportDelimiter = value; }
        }

        internal string ExportInputPath
        {
            get { return _exportInputPath; }
            set { _exportInputPath = value; }
        }

        internal string ExportOutputPath
        {
            get { return _exportOutputPath; }
            set { _exportOutputPath = value; }
        }

        internal TimeStyle ExportTimeStyle
        {
            get { return _exportTimeStyle; }
            set { _exportTimeStyle = value; }
        }

        internal void ReadSettings(XmlReader tree)
        {
            // Scans every remaining node and ignores unknown elements; a repeated element
            // overwrites the earlier value.
            while (tree.Read())
            {
                if (tree.IsStartElement("ExportInputPath"))
                {
                    _exportInputPath = tree.ReadElementContentAsString();
                }
                else if (tree.IsStartElement("ExportOutputPath"))
                {
                    _exportOutputPath = tree.ReadElementContentAsString();
                }
                else if (tree.IsStartElement("ExportDelimiterID"))
                {
                    _exportDelimiter = Delimiter.Lookup(tree.ReadElementContentAsInt());
                }
                else if (tree.IsStartElement("ExportTimeStyleID"))
                {
                    _exportTimeStyle = TimeStyle.Lookup(tree.ReadElementContentAsInt());
                }
            }
            // Closes the caller's reader, so it cannot be used after this call.
            tree.Close();
        }

        internal void WriteSettings(XmlWriter writer)
        {
            // These element names must match the ones ReadSettings looks for, or the values fall
            // back to defaults on load.
            writer.WriteStartElement("GlobalSettings");

            writer.WriteStartElement("ExportInputPath");
            writer.WriteValue(_exportInputPath);
            writer.WriteEndElement();

            writer.WriteStartElement("ExportOutputPath");
            writer.WriteValue(_exportOutputPath);
            writer.WriteEndElement();

            writer.WriteStartElement("ExportDelimiterID");
            // Delimiter and time style are stored as numeric IDs and mapped back through Lookup,
            // so the IDs must stay stable across saves.
            writer.WriteValue(_exportDelimiter.SettingsID);
            writer.WriteEndElement();

            writer.WriteStartElement("ExportTimeStyleID");
            writer.WriteValue(_exportTimeStyle.SettingsId);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
