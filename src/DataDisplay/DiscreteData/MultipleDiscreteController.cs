/*
 * Adapts a MultipleDiscreteView, built from the given title, options title and device list, to the
 * IDataDisplayController interface by forwarding requests for the form and for data updates to it.
 */
using System.Collections.Generic;

using NationalInstruments.UI;

using DaqCentral.Utilities;

namespace DaqCentral.DataDisplay.DiscreteData
{
    internal class MultipleDiscreteController<TDataPanel> : IDataDisplayController where TDataPanel : DiscreteDataPanel, new()
    {
        private IDataDisplayView _view;
        private List<IDevice> _deviceList;

        internal MultipleDiscreteController(string title, string optionsTitle, List<IDevice> deviceList)
        {
            _deviceList = deviceList;
            // The view is created once here, and every later Form or UpdateData call made through
            // the interface goes to this same instance.
            _view = new MultipleDiscreteView<TDataPanel>(title, optionsTitle, deviceList);
        }

        #region IDataDisplayController Members

        System.Windows.Forms.Form IDataDisplayController.Form
        {
            get { return _view.Form; }
        }

        void IDataDisplayController.UpdateData()
        {
            _view.UpdateData();
        }

        #endregion
    }   
}
