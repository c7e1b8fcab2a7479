/*
 * Builds the About dialog, with a bold product line and a version line above a tab control that
 * callers fill through AddTab, and OK and Cancel buttons below. Setting AppEntryAssembly,
 * ImageVersion or SoftwareVersion each rebuilds the version line from all three current values, so
 * they can be set in any order and a value not set yet shows as empty. AboutLicenseCtrl,
 * AboutPluginsCtrl and AboutLogCtrl are tab contents that hold no state of their own beyond their
 * child controls and expose those controls' values as properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.MeasureControl;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// The About box: the program and its versions on top, and tabs the caller adds (licensing,
    /// applications, log). OK keeps the changes made on the tabs.
    /// </summary>
    internal class AboutBox : MeasureForm
    {
        private readonly Label productLabel;
        private readonly Label versionLabel;
        private readonly TabControl tabs;
        private Assembly appEntryAssembly;
        private string imageVersion = string.Empty;
        private string softwareVersion = string.Empty;

        internal AboutBox()
        {
            Text = ResourceStrings.About;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(480, 340);

            // The product line is the fixed name followed directly by
            // InstalledInfo.EvaluationString, with no separator added here.
            productLabel = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(Font.FontFamily, 12f, FontStyle.Bold), Text = "ZalriVio" + InstalledInfo.EvaluationString };
            versionLabel = new Label { Dock = DockStyle.Top, Height = 40 };
            tabs = new TabControl { Dock = DockStyle.Fill };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            var okButton = new Button { Text = ResourceStrings.OK, DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = ResourceStrings.Cancel, DialogResult = DialogResult.Cancel };
            // A button's DialogResult is copied to the form before its Click handlers run, so
            // Close here still leaves OK or Cancel as the result ShowDialog returns.
            okButton.Click += (s, e) => Close();
            cancelButton.Click += (s, e) => Close();
            // With right-to-left flow, the first control added sits at the right edge, so Cancel
            // is rightmost and OK sits to its left.
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            // Docking is laid out from the last-added control backwards, so the product label
            // takes the very top, the version label sits under it, the buttons take the bottom,
            // and the tab control, added first, fills what remains.
            Controls.Add(tabs);
            Controls.Add(buttons);
            Controls.Add(versionLabel);
            Controls.Add(productLabel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Tabs appear in the order they are added, and the control is stretched to fill its page.
        /// </summary>
        internal void AddTab(Control control, string title)
        {
            var page = new TabPage(title);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            tabs.TabPages.Add(page);
        }

        /// <summary>
        /// The assembly whose version is shown as the kernel's.
        /// </summary>
        internal Assembly AppEntryAssembly
        {
            get { return appEntryAssembly; }
            // Each setter redraws the version line at once, so the label is current after any
            // single assignment.
            set { appEntryAssembly = value; ShowVersions(); }
        }

        internal string ImageVersion
        {
            get { return imageVersion; }
            // Null is stored as empty, so the getter never returns null.
            set { imageVersion = value ?? string.Empty; ShowVersions(); }
        }

        internal string SoftwareVersion
        {
            get { return softwareVersion; }
            set { softwareVersion = value ?? string.Empty; ShowVersions(); }
        }

        private void ShowVersions()
        {
            var kernelVersion = appEntryAssembly == null ? string.Empty : appEntryAssembly.GetName().Version.ToString();
            // Arguments go in the order software, kernel, image, so the resource string's
            // placeholders 0, 1 and 2 pick them in that order.
            versionLabel.Text = string.Format(ResourceStrings.AboutVersions, softwareVersion, kernelVersion, imageVersion);
        }
    }

    /// <summary>
    /// The customer key and the licensed applications with their keys.
    /// </summary>
    internal class AboutLicenseCtrl : UserControl
    {
        private readonly Label customerLabel;
        private readonly TextBox applicationsBox;

        internal AboutLicenseCtrl()
        {
            // The text box is added first, so the label docks to the top and the text box fills
            // the space below it.
            customerLabel = new Label { Dock = DockStyle.Top, Height = 24 };
            applicationsBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            Controls.Add(applicationsBox);
            Controls.Add(customerLabel);
        }

        internal string Customer
        {
            get { return customerLabel.Text; }
            set { customerLabel.Text = value; }
        }

        /// <summary>
        /// One line per application: name, tab, key.
        /// </summary>
        internal string Applications
        {
            get { return applicationsBox.Text; }
            set { applicationsBox.Text = value; }
        }
    }

    /// <summary>
    /// The installed plug-ins and their versions.
    /// </summary>
    internal class AboutPluginsCtrl : UserControl
    {
        private readonly ListView list;

        internal AboutPluginsCtrl()
        {
            list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            list.Columns.Add(ResourceStrings.Applications, 280);
            list.Columns.Add(ResourceStrings.Version, 120);
            Controls.Add(list);
        }

        /// <summary>
        /// Clears the list and adds one row per entry, in the dictionary's enumeration order, with
        /// the entry's key in the first column.
        /// </summary>
        internal void SetPluginVersions(IDictionary<string, Tuple<Version, string>> pluginVersions)
        {
            list.Items.Clear();
            foreach (var pluginVersion in pluginVersions)
            {
                var version = pluginVersion.Value.Item1 + (string.IsNullOrEmpty(pluginVersion.Value.Item2) ? string.Empty : " " + pluginVersion.Value.Item2);
                list.Items.Add(new ListViewItem(new[] { pluginVersion.Key, version }));
            }
        }
    }

    /// <summary>
    /// The log folder and the log level.
    /// </summary>
    internal class AboutLogCtrl : UserControl
    {
        private readonly LinkLabel folderLink;
        private readonly ComboBox levelBox;

        internal AboutLogCtrl()
        {
            var levelLabel = new Label { Text = ResourceStrings.LogLevel, Location = new Point(8, 12), AutoSize = true };
            // DropDownList lets the user pick only from the listed levels, not type one.
            levelBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 8), Width = 180 };
            levelBox.Items.AddRange(new object[] { JalvetroTraceLevel.Off, JalvetroTraceLevel.Error, JalvetroTraceLevel.Warning, JalvetroTraceLevel.Info, JalvetroTraceLevel.Verbose });
            var folderLabel = new Label { Text = ResourceStrings.LogFolder, Location = new Point(8, 44), AutoSize = true };
            folderLink = new LinkLabel { Location = new Point(120, 44), Size = new Size(330, 40), AutoEllipsis = true };
            // The folder path is handed to the shell, which opens it.
            folderLink.LinkClicked += (s, e) => System.Diagnostics.Process.Start(folderLink.Text);
            Controls.AddRange(new Control[] { levelLabel, levelBox, folderLabel, folderLink });
        }

        internal string LogFileFolder
        {
            get { return folderLink.Text; }
            set { folderLink.Text = value; }
        }

        internal JalvetroTraceLevel Level
        {
            // With nothing selected the level reads as Off.
            get { return levelBox.SelectedItem == null ? JalvetroTraceLevel.Off : (JalvetroTraceLevel)levelBox.SelectedItem; }
            set
            {
                // A level outside the five preset ones is appended to the list first, because
                // setting SelectedItem to a value the list does not contain leaves nothing
                // selected.
                if (!levelBox.Items.Contains(value))
                    levelBox.Items.Add(value);
                levelBox.SelectedItem = value;
            }
        }
    }
}
