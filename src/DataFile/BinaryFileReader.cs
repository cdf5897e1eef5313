using System.Collections.Generic;
using System.Text;
using System.IO;
using System;

namespace DaqCentral.DataFile
{
    /// <summary>
    /// The form of reader is use once and discard.  If you need to read the next file create a new reader.
    /// </summary>
    internal class BinaryFileReader
    {
        private string _filePath;

        internal BinaryFileReader(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// Reads only the header. On every failure path, header is an empty HeaderContents.
        /// </summary>
        internal MyError ReadHeaderInfo(out HeaderContents header)
        {
            Stream stream = null;
            header = new HeaderContents();

            try
            {
                // Every failure to open the file (missing, denied or bad path) is reported as
                // FileOpenError.
                stream = new FileStream(_filePath, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                return DataFileError.FileOpenError;
            }

            using (stream)
            {
                using (BinaryReader reader = new BinaryReader(stream, FileEncoding))
                {
                    MyError e;
                    try
                    {
                        e = this.HelperReadHeaderInfo(reader, out header);
                    }
                    catch (IOException)
                    {
                        return DataFileError.FileOpenError; // not a data file
                    }
                    if (e.IsError)
                    {
                        return e;
                    }
                }
            }

            return MyError.NoError;
        }

        // Header info is read separately from all data.
        private MyError HelperReadHeaderInfo(BinaryReader reader, out HeaderContents header)
        {
            // The header layout is: assembly version string, data file version string, Int32
            // column count, then a true name, nickname and units string for each column, then
            // Int64 start ticks and a double increment.
            header = new HeaderContents();

            // ReadString expects the length-prefixed form that BinaryWriter.Write(string)
            // produces.
            header.AssemblyVersion = reader.ReadString();
            header.DataFileVersion = reader.ReadString();

            // We need to be sure the file is the right version.
            if (header.DataFileVersion != BinaryFileWriter.DataFileVersion)
            {
                return DataFileError.FileVersion;
            }

            int numberOfColumns = reader.ReadInt32();
            header.NumberOfColumns = numberOfColumns;

            // A zero or negative count reads no column entries.
            for (; numberOfColumns > 0; numberOfColumns--)
            {
                header.TrueNames.Add(reader.ReadString()); 
                header.Nicknames.Add(reader.ReadString());
                header.Units.Add(reader.ReadString());
            }

            long ticks = reader.ReadInt64();
            // The resulting DateTime has Kind Unspecified, so no time zone is kept.
            header.StartTime = new DateTime(ticks);
            header.Increment = reader.ReadDouble();

            return MyError.NoError;
        }
    
        /// <summary>
        /// Returns every sample after the header as one flat list in file order, with the columns
        /// interleaved.
        /// </summary>
        internal MyError ReadData(out List<double> data)
        {
            Stream stream = null;
            data = new List<double>();

            try
            {
                stream = new FileStream(_filePath, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                return DataFileError.FileOpenError;
            }

            using (stream)
            {

                using (BinaryReader reader = new BinaryReader(stream, FileEncoding))
                {

                    HeaderContents header;

                    MyError e;
                    try
                    {
                        e = this.HelperReadHeaderInfo(reader, out header);
                    }
                    catch (IOException)
                    {
                        return DataFileError.FileOpenError; // not a data file
                    }
                    if (e.IsError)
                    {
                        return e;
                    }

                    bool done = false;
                    // Reads until EndOfStreamException. A trailing partial value of fewer than 8
                    // bytes also ends the loop and is dropped.
                    while (!done)
                    {
                        double value = 0;
                        try
                        {
                            value = reader.ReadDouble();
                        }
                        catch (EndOfStreamException)
                        {
                            done = true;
                        }

                        if (!done)
                        {
                            data.Add(value);
                        }
                    }
                }
            }
            return MyError.NoError;
        }

        /// <summary>
        /// data holds one list per selected name, in selectedNames order. The lists are empty on
        /// any error return.
        /// </summary>
        internal MyError ReadSelectedData(List<string> selectedNames, out List<List<double>> data)
        {
            Stream stream = null;
            data = new List<List<double>>();
            foreach (string name in selectedNames)
            {
                data.Add(new List<double>());
            }

            try
            {
                stream = new FileStream(_filePath, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                return DataFileError.FileOpenError;
            }
            using (stream)
            {

                using (BinaryReader reader = new BinaryReader(stream, FileEncoding))
                {

                    HeaderContents header;

                    MyError e;
                    try
                    {
                        e = this.HelperReadHeaderInfo(reader, out header);
                    }
                    catch (IOException)
                    {
                        return DataFileError.FileOpenError; // not a data file
                    }
                    if (e.IsError)
                    {
                        return e;
                    }

                    // This looks funny, but it is reality.
                    // The true names are only used in creating the data dictionary in memory.
                    // For reading a file, we only are reading things that are saved in a file and
                    // so we need to use the nicknames instead.
                    List<string> allnames = header.Nicknames;

                    // index walks the columns cyclically, because samples are stored one row at a
                    // time.
                    bool done = false;
                    int index = 0;
                    while (!done)
                    {
                        double value = 0;
                        try
                        {
                            value = reader.ReadDouble();
                        }
                        catch (EndOfStreamException)
                        {
                            done = true;
                        }

                        if (done == false)
                        {
                            // Sample k belongs to column k mod column count. With 3 columns, the
                            // 7th sample (k = 6) belongs to column 0.
                            string name = allnames[index];
                            index++;
                            if (index == allnames.Count)
                            {
                                index = 0;
                            }
                                
                            // IndexOf takes the first match. Names that are not selected are
                            // skipped, and a duplicate in selectedNames never gets data.
                            int selIndex = selectedNames.IndexOf(name);
                            if (selIndex > -1 && selIndex < data.Count)
                            {
                                data[selIndex].Add(value);
                            }
                        }
                    }
                }
            }
            return MyError.NoError;
        }


        /// <summary>
        /// String prefixes are decoded with this encoding, so it must match the one the file was
        /// written with.
        /// </summary>
        private static readonly Encoding FileEncoding = Encoding.UTF8;
    }
}
