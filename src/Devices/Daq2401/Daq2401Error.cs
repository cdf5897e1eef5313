/*
 * Defines a fixed set of shared error values for the Daq2401 device, each pairing a short title
 * with a longer message and built through the MyError base constructor.
 */
using System;

namespace DaqCentral.Devices.Daq2401
{
    class Daq2401Error:MyError
    {
        /// <summary>
        /// Internal, so only code in this assembly can create further device errors; the name and
        /// message go unchanged to MyError.
        /// </summary>
        internal Daq2401Error(string name, string message): base(name, message){}

        /// <summary>
        /// Each field holds one instance created when the type initializes, so every report of the
        /// same condition returns the same object, which can be compared by reference.
        /// </summary>
        internal static Daq2401Error AlreadyAcquiring = new Daq2401Error("Acquisition In Progress", "Device is busy acquiring data.");
        internal static Daq2401Error Arm = new Daq2401Error("Arm Error", "Error arming device.");
        /// <summary>
        /// Communication failures are split by setting so the error shows which configuration step
        /// failed.
        /// </summary>
        internal static Daq2401Error CommScanGroup = new Daq2401Error("Scan Group Communication Error", "Error communicating with device when setting scan group.");
        internal static Daq2401Error CommScanRate = new Daq2401Error("Scan Rate Communication Error", "Error communicating with device when setting scan rate.");
        internal static Daq2401Error CommSelfCal = new Daq2401Error("Self Calibration Communication Error", "Error communicating with device when enabling or disabling self calibration.");
        internal static Daq2401Error ConnectionOpen = new Daq2401Error("Connection Error", "Error opening connection to device.");
        internal static Daq2401Error DataFileCreation = new Daq2401Error("Data File Creation Error", "Couldn't create data file.");
        internal static Daq2401Error Disarm = new Daq2401Error("Disarm Error", "Error disarming device.");
        internal static Daq2401Error Disconnection = new Daq2401Error("Disconnect Error", "Error disconnecting device.");
        internal static Daq2401Error StreamingSetup = new Daq2401Error("Streaming Data Setup Error", "Error starting real time data connection.");
        internal static Daq2401Error StartTrigger = new Daq2401Error("Start Trigger Error", "Error setting Start Trigger.");
        internal static Daq2401Error StopTrigger = new Daq2401Error("Stop Trigger Error", "Error setting Stop Trigger.");
    }
}
