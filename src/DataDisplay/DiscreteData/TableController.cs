/*
 * Adapts a TableView to the display-controller interface: the constructor builds the view from the
 * device list, and form and data-refresh requests are passed straight to it.
 */
namespace DaqCentral.DataDisplay.DiscreteData
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class TableController : IDataDisplayController
    {
        private IDataDisplayView _view;

        internal TableController(List<IDevice> deviceList)
        {
            _view = new TableView(deviceList);
        }

        Form IDataDisplayController.Form
        {
            get { return _view.Form; }
        }

        void IDataDisplayController.UpdateData()
        {
            _view.UpdateData();
        }
    }
}
