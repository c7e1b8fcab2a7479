using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Logic.Service;
using BriteMex.MeasureControl;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.WpfControls
{
    /// <summary>
    /// Lists the user tests (*.OTOset) of the shared folder, its plug-in subfolders and the user's
    /// own folder, and returns the one chosen. The selection can be moved and the dialog closed
    /// from outside (remote control, foot switch) while it is open.
    /// </summary>
    public class TestSelector
    {
        private const string UserTestPattern = "*.OTOset";
        private readonly ServiceInterface service;
        private Form dialog;
        private ListBox list;

        public TestSelector(ServiceInterface service)
        {
            this.service = service;
        }

        private IEnumerable<string> UserTestFiles()
        {
            var folders = new List<string>();
            var shared = service.AllUsersKernelConfiguration.SharedFolderPath;
            if (!string.IsNullOrEmpty(shared) && Directory.Exists(shared))
            {
                folders.Add(shared);
                folders.AddRange(Directory.GetDirectories(shared));
            }
            var own = Path.Combine(InstalledInfo.MyDocuments, "My Suite");
            if (Directory.Exists(own))
            {
                folders.Add(own);
                folders.AddRange(Directory.GetDirectories(own));
            }
            return folders.SelectMany(f => Directory.GetFiles(f, UserTestPattern)).OrderBy(Path.GetFileName, StringComparer.CurrentCultureIgnoreCase);
        }

        private void CreateDialog()
        {
            list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            foreach (var file in UserTestFiles())
                list.Items.Add(new UserTest(file));
            if (list.Items.Count > 0)
                list.SelectedIndex = 0;
            var ok = new Button { Text = Resources.OK, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = Resources.Cancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            dialog = new MeasureForm
            {
                Text = Resources.TestSelector,
                StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(360, 300),
                ShowInTaskbar = false,
                MinimizeBox = false,
                AcceptButton = ok,
                CancelButton = cancel,
            };
            list.DoubleClick += (s, e) => { dialog.DialogResult = DialogResult.OK; };
            dialog.Controls.Add(list);
            dialog.Controls.Add(buttons);
        }

        /// <summary>
        /// Moves the selection by the given number of lines, wrapping around.
        /// </summary>
        public void ScrollCurrent(int lines)
        {
            if (dialog == null)
                CreateDialog();
            int count = list.Items.Count;
            if (count == 0)
                return;
            list.SelectedIndex = ((list.SelectedIndex + lines) % count + count) % count;
        }

        /// <summary>
        /// Shows the list; the chosen user test file, or null when cancelled or empty.
        /// </summary>
        public string ShowTestSelectorDialog(IWin32Window owner)
        {
            if (dialog == null)
                CreateDialog();
            using (dialog)
            {
                var result = dialog.ShowDialog(owner);
                var selected = list.SelectedItem as UserTest;
                dialog = null;
                return result == DialogResult.OK && selected != null ? selected.FileName : null;
            }
        }

        /// <summary>
        /// Closes the open list with the current selection chosen.
        /// </summary>
        public void OpenSelectedFile()
        {
            if (dialog != null)
                dialog.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Closes the open list without a choice.
        /// </summary>
        public void Close()
        {
            if (dialog != null)
                dialog.DialogResult = DialogResult.Cancel;
        }

        private class UserTest
        {
            internal UserTest(string fileName)
            {
                FileName = fileName;
            }

            internal string FileName { get; private set; }

            public override string ToString()
            {
                return Path.GetFileNameWithoutExtension(FileName);
            }
        }
    }
}
