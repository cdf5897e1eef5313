/*
 * Adapts a WaveformView to the display-controller interface: the view is built from the shared
 * device list, and each data update is passed to every subview, each cast to WaveformPanel.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DaqCentral.DataDisplay.Waveform {
    class WaveformController : IDataDisplayController {
        List<IDevice> _deviceList;
        WaveformView _view;

        internal WaveformController(List<IDevice> deviceList) {
            _deviceList = deviceList;
            _view = new WaveformView(deviceList);
        }

        Form IDataDisplayController.Form {
            get { return _view; }
        }

        void IDataDisplayController.UpdateData() {
            foreach (WaveformPanel panel in _view.Subviews) {
                panel.UpdateData();
            }
        }
    }
}
