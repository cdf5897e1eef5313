/*
 * Declares a panel holder with a string ChangeName event, and an ObjectPanelPair factory delegate.
 */
using System.Windows.Forms;

namespace DaqCentral.Utilities.TreeOptions
{
    internal interface ITreeOptionsPanel
    {
        event VoidHandler<string> ChangeName;
        Panel Panel { get; }
    }

    internal delegate ObjectPanelPair NewPairDelegate();
}
