/*
 * A small WinForms dialog built in code. On load it asks the device driver object for all flash
 * files and lists their names; Copy uploads the selected file's bytes and writes them under the
 * local folder given at construction. Driver failures arrive as COMException and are shown in a
 * message box, and the dialog stays open.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance.UI.OTOflexFirmwarelUpgrade {
    /// <summary>
    /// Lists the files on the device and copies a selected one into the local settings folder
    /// (rootPath\settingsDir).
    /// </summary>
    public class FileSystemDialog : Form {
        private readonly DrvDCImpHH.IDCImpHH dcImpHH;
        private readonly string localDir;
        private readonly ListBox listBoxFiles = new ListBox();
        private readonly Button buttonCopy = new Button();
        private readonly Button buttonClose = new Button();

        public FileSystemDialog(DrvDCImpHH.IDCImpHH dcImpHH, string rootPath, string settingsDir) {
            this.dcImpHH = dcImpHH;
            this.localDir = Path.Combine(rootPath, settingsDir);

            this.Text = "OTOflex files";
            this.ClientSize = new System.Drawing.Size(360, 300);
            this.listBoxFiles.SetBounds(8, 8, 344, 248);
            this.buttonCopy.SetBounds(8, 264, 120, 28);
            this.buttonCopy.Text = "&Copy to PC";
            this.buttonCopy.Click += this.buttonCopy_Click;
            this.buttonClose.SetBounds(272, 264, 80, 28);
            this.buttonClose.Text = "&Close";
            // Clicking Close sets DialogResult, which closes a modal dialog; CancelButton makes
            // Esc do the same.
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.listBoxFiles);
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.buttonClose);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Cleared first, so each load shows only the current device listing.
            this.listBoxFiles.Items.Clear();
            try {
                Array fileList;
                this.dcImpHH.FindFlashFile("*", HHImpDef.e_FileAttr.fa_None, HHImpDef.e_FileAttr.fa_None, out fileList);
                if (fileList != null) {
                    // Items are stored as the objects returned; the copy handler reads them back
                    // with as string, so a non-string entry counts as no selection.
                    foreach (object name in fileList) {
                        this.listBoxFiles.Items.Add(name);
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException ex) {
                MessageBox.Show(this, ex.Message, this.Text);
            }
        }

        private void buttonCopy_Click(object sender, EventArgs e) {
            string name = this.listBoxFiles.SelectedItem as string;
            if (string.IsNullOrEmpty(name)) {
                return;
            }
            try {
                Array buffer;
                HHImpDef.e_FileAttr attr;
                this.dcImpHH.UploadFile(name, out buffer, out attr);
                Directory.CreateDirectory(this.localDir);
                // Path.GetFileName drops any folder part of the device name, so the file always
                // lands directly in localDir; an existing file of that name is overwritten.
                File.WriteAllBytes(Path.Combine(this.localDir, Path.GetFileName(name)), (byte[])buffer);
            }
            catch (System.Runtime.InteropServices.COMException ex) {
                MessageBox.Show(this, ex.Message, this.Text);
            }
        }
    }
}
