/*
 * Implements IDataFileWriter with methods that do nothing: header, timing information and data
 * written through it are discarded, and closing it has no effect.
 */
namespace DaqCentral.DataFile
{
    class NullWriter : IDataFileWriter
    {
        void IDataFileWriter.Close()
        {
            ;
        }

        void IDataFileWriter.WriteData(double data)
        {
            ;
        }

        void IDataFileWriter.WriteHeader()
        {
            ;
        }

        void IDataFileWriter.WriteTimingInfo(System.DateTime startTime, double increment)
        {
            ;
        }
    }
}
