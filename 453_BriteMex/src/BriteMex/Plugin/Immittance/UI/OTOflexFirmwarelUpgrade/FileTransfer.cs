using System;
using System.IO;
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance.UI.OTOflexFirmwarelUpgrade {
    /// <summary>
    /// Base of the OTOflex file dialogs: sends local files to the device through the device
    /// driver the derived dialog holds.
    /// </summary>
    public abstract class FileTransfer : Form {
        /// <summary>
        /// The device driver the transfers go through.
        /// </summary>
        protected internal abstract DrvDCImpHH.IDCImpHH DCImpHH { get; }

        /// <summary>
        /// Sends the local file to the device under devicePath as a readable and writable file;
        /// false when the file cannot be read or the device refuses it.
        /// </summary>
        internal bool SendToDevice(string localFile, string devicePath) {
            try {
                Array buffer = File.ReadAllBytes(localFile);
                this.DCImpHH.DownloadFile(devicePath, ref buffer, HHImpDef.e_FileAttr.fa_Read | HHImpDef.e_FileAttr.fa_Write);
                return true;
            }
            catch (IOException) {
                return false;
            }
            catch (UnauthorizedAccessException) {
                return false;
            }
            catch (System.Runtime.InteropServices.COMException) {
                return false;
            }
        }
    }
}
