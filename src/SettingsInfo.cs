/*
 * Fixed description text and the .xml extension for settings files.
 */
namespace DaqCentral {
internal static class SettingsInfo {
internal static string FileDescriptor {
	get {
		return "Settings files";
	}
}

internal static string FileExtension {
	get {
		return ".xml";
	}
}
}
}
