/*
 * Defines a fixed set of device states as shared instances, each knowing whether the Start and
 * Stop buttons are enabled, what status bar text to show and how to paint a status LED. States are
 * compared by reference, as MainController does with NotConnected, and the private constructor
 * means new states can only be defined as nested classes here. Each nested subclass sets its
 * button flags through the base constructor and overrides only the message or LED behaviour it
 * needs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace DaqCentral {
    /// <summary>
    /// Design pattern: type safe enum
    /// </summary>
    class DeviceStatus {
        /// <summary>
        /// Only NotConnected enables Start and disables Stop; each of the other four states
        /// disables Start and enables Stop.
        /// </summary>
        internal static DeviceStatus Acquiring = new AcquiringDeviceStatus();
        internal static DeviceStatus ConnectedNotAcquiring = new ConnectedNotAcquiringDeviceStatus();
        internal static DeviceStatus NotConnected = new NotConnectedDeviceStatus();
        internal static DeviceStatus Thinking = new ThinkingDeviceStatus();
        internal static DeviceStatus WaitingForStartTrigger = new WaitingForStartTriggerDeviceStatus();

        private bool _startButtonEnabled, _stopButtonEnabled;

        private DeviceStatus(bool startButtonEnabled, bool stopButtonEnabled) {
            _startButtonEnabled = startButtonEnabled;
            _stopButtonEnabled = stopButtonEnabled;
        }

        internal virtual bool StartButtonEnabled { get { return _startButtonEnabled; } }
        internal virtual bool StopButtonEnabled { get { return _stopButtonEnabled; } }
        /// <summary>
        /// States that don't override this return empty text.
        /// </summary>
        internal virtual string StatusBarMessage { get { return ""; } }
        /// <summary>
        /// The base version leaves the LED unchanged.
        /// </summary>
        internal virtual void SetupLed(Led led) { }




        private class AcquiringDeviceStatus : DeviceStatus {
            internal AcquiringDeviceStatus() : base(false, true) { }

            internal override string StatusBarMessage {
                get { return "Triggered"; }
            }

            /// <summary>
            /// While acquiring, the LED blinks green every 500 ms; the other states set BlinkMode
            /// to None, so switching to them stops the blinking.
            /// </summary>
            internal override void SetupLed(Led led) {
                led.OffColor = Color.DarkGreen;
                led.OnColor = Color.LimeGreen;
                led.BlinkInterval = new TimeSpan(0, 0, 0, 0, 500);
                led.BlinkMode = LedBlinkMode.BlinkWhenOn;
                led.Value = true;
            }
        }



        private class ConnectedNotAcquiringDeviceStatus : DeviceStatus {
            internal ConnectedNotAcquiringDeviceStatus() : base(false, true) { }

            /// <summary>
            /// Only OnColor is set; OffColor keeps whatever an earlier state set, which is not
            /// shown while Value is true.
            /// </summary>
            internal override void SetupLed(Led led) {
                led.OnColor = Color.LimeGreen;
                led.BlinkMode = LedBlinkMode.None;
                led.Value = true;
            }
        }



        private class NotConnectedDeviceStatus : DeviceStatus {
            internal NotConnectedDeviceStatus() : base(true, false) { }

            /// <summary>
            /// The LED is switched off, showing dark red.
            /// </summary>
            internal override void SetupLed(Led led) {
                led.OffColor = Color.DarkRed;
                led.BlinkMode = LedBlinkMode.None;
                led.Value = false;
            }
        }



        private class ThinkingDeviceStatus : DeviceStatus {
            internal ThinkingDeviceStatus() : base(false, true) { }

            internal override void SetupLed(Led led) {
                led.OnColor = Color.Yellow;
                led.BlinkMode = LedBlinkMode.None;
                led.Value = true;
                // This is the only state that calls Refresh, repainting the LED at once.
                led.Refresh();
            }
        }


        private class WaitingForStartTriggerDeviceStatus : DeviceStatus {
            internal WaitingForStartTriggerDeviceStatus() : base(false, true) { }

            internal override string StatusBarMessage {
                get { return "Waiting for trigger"; }
            }

            /// <summary>
            /// The LED looks the same as in the connected, not acquiring state; the two differ in
            /// the status bar message.
            /// </summary>
            internal override void SetupLed(Led led) {
                led.OnColor = Color.LimeGreen;
                led.BlinkMode = LedBlinkMode.None;
                led.Value = true;
            }
        }
    }
}
