/*
 * Shows a modal message, parented to owner, saying no channels are enabled; the private
 * constructor allows static use only.
 */
using System.Windows.Forms;
namespace DaqCentral {
internal class NoChannelsMessageBox {
private NoChannelsMessageBox() {
}

internal static void Show(IWin32Window owner) {
	MessageBox.Show(owner, "No channels are enabled. Please enable one or more channels in the Device Configuration window.", "No Channels Enabled");
}
}
}
