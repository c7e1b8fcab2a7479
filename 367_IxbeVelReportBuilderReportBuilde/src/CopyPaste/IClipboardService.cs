using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    /// <summary>
    /// The clipboard carries serialized bytes rather than element objects.
    /// </summary>
    public interface IClipboardService : IDependency
    {
        /// <summary>
        /// Returns the data in the current clipboard.
        /// </summary>
        byte[] FromClipboard();

        /// <summary>
        /// Puts data on the clipboard.
        /// </summary>
        void ToClipboard(byte[] payload);
    }
}
