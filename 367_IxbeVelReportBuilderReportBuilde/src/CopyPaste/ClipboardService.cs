using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    /// <summary>
    /// The system clipboard, holding copied report elements in a format of their own.
    /// </summary>
    [RegisterType(typeof(IClipboardService))]
    public class ClipboardService : IClipboardService
    {
        private const string ClipboardFormat = "IxbeVel.ReportBuilder.ReportBuilder.CopyPaste.ModelPayload";

        /// <summary>
        /// Null when the clipboard holds no copied report elements.
        /// </summary>
        public byte[] FromClipboard()
        {
            return Clipboard.ContainsData(ClipboardFormat) ? Clipboard.GetData(ClipboardFormat) as byte[] : null;
        }

        public void ToClipboard(byte[] payload)
        {
            Clipboard.SetData(ClipboardFormat, payload);
        }
    }
}
