/*
 * Base for configuration dialogs: a nickname-change event plus Lock and Unlock hooks that do
 * nothing by default.
 */
using System.Windows.Forms;
using DaqCentral.Utilities;
namespace DaqCentral {
internal abstract class ConfigurationForm : Form {
internal abstract event VoidHandler<string> DeviceNicknameChanged;

internal virtual void Lock() {
}

internal virtual void Unlock() {
}
}
}
