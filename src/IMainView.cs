/*
 * The main window as seen by its controller. It offers events for each user request and methods
 * that fill and redraw the device list, lock and unlock the device controls, and show status,
 * errors and dialogs. IMainController has no members.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DaqCentral.Utilities;

namespace DaqCentral {
    internal interface IMainView {
        /// <summary>
        /// Matches Form.Shown, so a Form meets this member without declaring it.
        /// </summary>
        event EventHandler Shown;
        event EventHandler ViewClosing;
        event VoidHandler AboutBoxRequest;
        event VoidHandler CheckForUpdatesRequest;
        event VoidHandler DetectDeviceRequest;
        event VoidHandler<IDevice> ConfigureRequest;
        event VoidHandler<IDevice> AcquisitionStartRequest;
        event VoidHandler<IDevice> AcquisitionStopRequest;
        event VoidHandler<string> OpenConfig;
        event VoidHandler<string> SaveConfigAs;
        event EventHandler ShowExportRequest;
        event VoidHandler ShowGaugesRequest;
        event VoidHandler ShowBarsRequest;
        event VoidHandler ShowDigitalsRequest;
        event VoidHandler ShowTableRequest;
        event VoidHandler ShowWaveformRequest;

        Form Form { get; }

        void DisplayError(MyError error);
        void FillDeviceList(List<IDevice> deviceList);
        /// <summary>
        /// Lock and Unlock are a pair; the code behind them disables and re-enables the device
        /// controls.
        /// </summary>
        void Lock();
        void RedrawDeviceList();
        void SetDeviceStatus(DeviceStatus status);
        void SetStatusMessage(string message);
        void ShowADialog(Form dialog);
        void ShowErrorBox(string title, string message);
        void Unlock();
    }

    internal interface IMainController {
    }
}
