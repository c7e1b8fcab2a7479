using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Shows what the connected audiometer reports about itself (AboutDeviceCommand): a header with
    /// the device name and one row per device information entry.
    /// </summary>
    internal class AboutDeviceForm : Form
    {
        private readonly Label headerLabel;
        private readonly ListView propertiesList;

        public AboutDeviceForm()
        {
            headerLabel = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(Font, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
            propertiesList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.None };
            propertiesList.Columns.Add(string.Empty, 160);
            propertiesList.Columns.Add(string.Empty, 240);

            Text = "About device";
            ClientSize = new Size(420, 300);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(propertiesList);
            Controls.Add(headerLabel);
        }

        /// <summary>
        /// The device name shown above the entries.
        /// </summary>
        public string Header
        {
            get { return headerLabel.Text; }
            set { headerLabel.Text = value; }
        }

        /// <summary>
        /// The device information entries, name and value.
        /// </summary>
        public IDictionary<string, string> Properties
        {
            set
            {
                propertiesList.Items.Clear();
                if (value == null)
                {
                    return;
                }
                foreach (var entry in value)
                {
                    propertiesList.Items.Add(new ListViewItem(new[] { entry.Key, entry.Value }));
                }
            }
        }
    }

    /// <summary>
    /// Shows what the connected keypad (ACP) reports about itself (AboutACPCommand).
    /// </summary>
    internal class AboutACPForm : AboutDeviceForm
    {
        public AboutACPForm()
        {
            Text = "About keypad";
        }
    }
}
