/*
 * Wizard page base that swallows WM_CLOSE during message preprocessing, reporting it as handled so
 * the base never sees it.
 */
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    public class MyWizardBase : BriteMex.Utility.WizardBase
    {
        private const int WM_CLOSE = 0x0010;

        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == MyWizardBase.WM_CLOSE)
            {
                return true;
            }
            return base.PreProcessMessage(ref msg);
        }
    }
}
