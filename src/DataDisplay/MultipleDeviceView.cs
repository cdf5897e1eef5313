/*
 * Base for views over several devices. After the form is first shown, it checks whether any device
 * has a selected channel; when none does, it shows the no-channels message and closes the form.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System;

namespace DaqCentral.DataDisplay
{
    internal abstract class MultipleDeviceView 
        : DataViewWithOptions
    {
        protected MultipleDeviceView(string title, string optionsTitle,
            List<IDevice> deviceList)
            : base(title, optionsTitle)
        {
            this.Form.Shown += delegate(object sender, EventArgs e)
            {
                bool allEmpty = true;
                foreach (IDevice d in deviceList)
                {
                    if (d.SelectedChannels.Count != 0)
                    {
                        allEmpty = false;
                        break;
                    }
                }
                // An empty device list also leaves this true, so the form closes.
                if (allEmpty)
                {
                    NoChannelsMessageBox.Show(this.Form);
                    this.Form.Close();
                }
            };
        }
    }
}
