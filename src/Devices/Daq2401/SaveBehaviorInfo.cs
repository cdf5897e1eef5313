/*
 * Maps each SaveBehavior to the text shown for it and back again, using one two-way dictionary
 * filled once in the static constructor.
 */
using DaqCentral.Utilities;

namespace DaqCentral.Devices.Daq2401 {
    internal static class SaveBehaviorInfo {
        private static readonly TwoWayDictionary<SaveBehavior, string> _twoWay;

        static SaveBehaviorInfo() {
            _twoWay = new TwoWayDictionary<SaveBehavior, string>();
            _twoWay.Add(SaveBehavior.AddTimeStamp, "Add creation time to filename");
            _twoWay.Add(SaveBehavior.AutoOverwrite, "Auto-overwrite");
            _twoWay.Add(SaveBehavior.PromptOverwrite, "Prompt for overwrite");
        }

        internal static string[] Strings {
            // Returns the dictionary's text side, the three strings added above.
            get { return _twoWay.RightKeys; }
        }

        internal static string LookupText(SaveBehavior behavior) {
            // A behavior with no registered text throws ArgumentException instead of returning
            // null.
            if (_twoWay.LeftKeyExists(behavior)) {
                return _twoWay.RightLookup(behavior);
            } else {
                throw new System.ArgumentException(
                    string.Format("Text not defined for Save Behavior: {0}", behavior.ToString()));
            }
        }

        internal static SaveBehavior LookupBehavior(string text) {
            // Text must match an added string exactly, or ArgumentException is thrown.
            if (_twoWay.RightKeyExists(text)) {
                return _twoWay.LeftLookup(text);
            } else {
                throw new System.ArgumentException(string.Format("Save Behavior not defined for message: {0}", text));
            }
        }
    }
}
