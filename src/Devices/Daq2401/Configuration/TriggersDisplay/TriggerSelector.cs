using System.Windows.Forms;
using System.Collections.Generic;
using DaqCentral.Utilities;
using System;
using System.Drawing;

namespace DaqCentral.Devices.Daq2401.Configuration.TriggersDisplay
{
    /// <summary>
    /// TriggerSelector contains:
    /// A Panel that includes GroupBox containing a combobox to select the display
    /// A list of TriggerDisplays where each item works with a Trigger type to create
    /// a display.
    /// </summary>
    internal class TriggerSelector
    {
        private Panel _panel;

        private List<TriggerDisplay> _displayList;

        private ComboBox uxDisplayList;

        internal TriggerSelector(string name, List<TriggerDisplay> displayList)
        {
            // An empty list is rejected because the combo below must select index 0.
            if (displayList.Count <= 0)
            {
                throw new System.ArgumentException("Display list must have more than 0 items.");
            }
            _displayList = displayList;

            // We will put a combo (drop down list) in a Panel in a Groupbox in a Panel
            // so we can return a Panel (in the Property).  The Panel will
            // fill the selected spot in the PropertyGridPage
            _panel = new Panel();
            // Panels and group boxes auto-size by growing only, so a tiny starting size lets them
            // shrink to fit their content.
            _panel.Size = new Size(5, 5);
            _panel.AutoSize = true;
            GroupBox groupBox = new GroupBox();
            groupBox.Size = new Size(5, 5);
            groupBox.AutoSize = true;
            groupBox.Text = name;
            Panel uxMainPanel = AutoControls.CreateFlowLayoutPanel(FlowDirection.LeftToRight);
            uxMainPanel.Size = new Size(5, 5);
            uxMainPanel.AutoSize = true;
            uxDisplayList = new ComboBox();
            uxDisplayList.DropDownStyle = ComboBoxStyle.DropDownList;
            uxDisplayList.Items.AddRange(displayList.ToArray());
            uxDisplayList.SelectedIndex = 0; // We must have at least one item.
            // The first display whose trigger type matched the device's wins; if none matched, the
            // first item stays selected.
            foreach (TriggerDisplay td in displayList)
            {
                if (td.WasMatch)
                {
                    uxDisplayList.SelectedItem = td;
                    break;
                }
            }
            // Fires only when the user picks an item, not on the programmatic selection above.
            uxDisplayList.SelectionChangeCommitted += delegate(object sender, EventArgs e)
            {
                // Index 0 is the combo and index 1 is the current display panel, as ordered by the
                // AddRange below.
                uxMainPanel.Controls.RemoveAt(1);
                TriggerDisplay display = (TriggerDisplay)uxDisplayList.SelectedItem;
                uxMainPanel.Controls.Add(display.Panel);
            };
            TriggerDisplay selected = (TriggerDisplay)uxDisplayList.SelectedItem;
            uxMainPanel.Controls.AddRange(new Control[] { uxDisplayList, selected.Panel });
            groupBox.Controls.Add(uxMainPanel);
            // Moves the content below the group box caption.
            uxMainPanel.Top = 20;
            uxMainPanel.Left = 10;
            _panel.Controls.Add(groupBox);
        }

        /// <summary>
        /// Only the selected display's trigger is returned.
        /// </summary>
        internal MyTrigger MyTrigger
        {
            get
            {
                TriggerDisplay td = (TriggerDisplay)uxDisplayList.SelectedItem;
                return td.MyTrigger;
            }
        }

        internal Panel Panel
        {
            get { return _panel; }
        }
    }
}
