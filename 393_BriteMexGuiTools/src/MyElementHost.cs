using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// An element host whose PreviewKeyDown handlers can tell it that they handled the key
    /// (KeyHandled), so that the key is not processed again as a command key of the host.
    /// </summary>
    public class MyElementHost : ElementHost
    {
        /// <summary>
        /// Set by a PreviewKeyDown handler when it handled the key.
        /// </summary>
        public bool KeyHandled { get; set; }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            KeyHandled = false;
            base.OnPreviewKeyDown(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (KeyHandled)
            {
                KeyHandled = false;
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
