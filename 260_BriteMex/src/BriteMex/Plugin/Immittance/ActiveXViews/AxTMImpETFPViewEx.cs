/*
 * Subclasses the AxTMImpETFPView ActiveX wrapper; its WndProc override passes every message
 * straight to the base.
 */
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance.ActiveXViews
{
    #region AxTMImpETFPViewEx
    public class AxTMImpETFPViewEx : AxTMImpETFPViewLib.AxTMImpETFPView
    {
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }
    }
    #endregion
}
