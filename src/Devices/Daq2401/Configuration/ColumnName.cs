namespace DaqCentral.Devices.Daq2401.Configuration
{
    // in the order SettingsGrid adds its columns
    internal enum ColumnName
    {
        /// <summary>
        /// These numeric values are also list positions in ColumnInfoCollection and grid column
        /// indexes.
        /// </summary>
        Name,
        Nickname,
        Units,
        OnOff,
        SingleDiff,
        InputRange,
        Scale,
        Offset
    }
}
