/*
 * Ways a save can treat an existing file: add a time stamp, overwrite, or ask.
 */
namespace DaqCentral.Devices.Daq2401
{
    internal enum SaveBehavior
    {
        AddTimeStamp,
        AutoOverwrite,
        PromptOverwrite
    }
}
