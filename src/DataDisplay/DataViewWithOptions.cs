using System.Windows.Forms;
using DaqCentral.Utilities;
using System.Drawing;
using System;
using System.Drawing.Imaging;

namespace DaqCentral.DataDisplay
{
    /// <summary>
    /// This is a "new" form.  It is an enhanced version that will move exclusively
    /// into the newer paradigm of passing in IDevice.
    /// </summary>
    internal abstract class DataViewWithOptions
    {
        /// <summary>
        /// Embedded resource name for the options icon.
        /// </summary>
        protected static readonly string _iconResourcePath = "DaqCentral.icons.otheroptions.ico";
        private Form _uxForm = new Form();
        private TableLayoutPanel uxMainTable;

        protected DataViewWithOptions(string title, string optionsTitle)
        {
            // Overall formatting.
            _uxForm.Text = title;
            // Starts tiny so that AutoSize lets the form's size follow the table's content.
            _uxForm.Size = new Size(10, 10);   // Smallest usable size.
            _uxForm.AutoSize = true;

            // Object creation
            MyIcon mIcon = new MyIcon(DataViewWithOptions._iconResourcePath, 24, 24);
            Button uxOptionsButton = mIcon.CreateButton();

            uxOptionsButton.Click += new EventHandler(this.uxOptionsButton_Click);
            ToolTip uxToolTip = new ToolTip() { ShowAlways = true };
            uxToolTip.SetToolTip(uxOptionsButton, optionsTitle);

            // Object placement
            FlowLayoutPanel uxOptionsFlow = new FlowLayoutPanel();
            uxOptionsFlow.Dock = DockStyle.Fill;
            uxOptionsFlow.Controls.Add(uxOptionsButton);

            uxMainTable = new TableLayoutPanel();
            uxMainTable.ColumnCount = 1;
            uxMainTable.RowCount = 2;
            uxMainTable.AutoSize = true;
            uxMainTable.CellBorderStyle = TableLayoutPanelCellBorderStyle.Inset;
            uxMainTable.Dock = DockStyle.Fill;
            uxMainTable.Controls.Add(uxOptionsFlow, 0, 0);
            uxMainTable.Controls.Add(new Panel(), 0, 1);
            uxMainTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 40f)); // That's where the options
            // button is. 30 works until we resize smaller and then it is too small.
            uxMainTable.RowStyles.Add(new RowStyle(SizeType.AutoSize)); // Underlying panel

            // Layout is suspended for the whole drag and resumed once at its end, so the
            // auto-sized table is laid out once per resize rather than on every step.
            _uxForm.ResizeBegin += delegate { _uxForm.SuspendLayout(); };
            _uxForm.ResizeEnd += delegate { _uxForm.ResumeLayout(); };
            _uxForm.Controls.Add(uxMainTable);
        }

        internal Form Form
        {
            get { return _uxForm; }
        }

        /// <summary>
        /// Derived views decide what the options button opens.
        /// </summary>
        protected abstract void uxOptionsButton_Click(object sender, EventArgs e);

        protected void SetMainPanel(Panel panel)
        {
            // Index 1 is the row-1 panel: the placeholder from the constructor or the panel set
            // last. This relies on the options flow staying at index 0.
            uxMainTable.Controls.RemoveAt(1);
            uxMainTable.Controls.Add(panel, 0, 1);
        }
    }
}
