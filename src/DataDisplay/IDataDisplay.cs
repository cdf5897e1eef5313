/*
 * Declares three interfaces: two expose a Form and an UpdateData refresh, and the third creates an
 * options panel, applies settings read from a panel and returns a bool from UpdateData.
 */
using System.Windows.Forms;
using DaqCentral.Utilities.TreeOptions;

namespace DaqCentral.DataDisplay
{
    internal interface IDataDisplayController
    {
        Form Form { get; }
        void UpdateData();
    }

    internal interface IDataDisplayView
    {
        Form Form { get; }
        void UpdateData();
    }
}

namespace DaqCentral.DataDisplay.DiscreteData
{
    internal interface ISingleDiscreteDataView
    {
        ITreeOptionsPanel CreateOptionsPanel();
        bool UpdateData();
        void UpdateFromOptions(Panel optionsPanel);
    }
}
