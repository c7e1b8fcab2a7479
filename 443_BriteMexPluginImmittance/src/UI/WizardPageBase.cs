/*
 * Base of wizard pages: it fills its parent and sends F1 help requests to HelpLogger.ShowHelp with
 * the help namespace and keyword given at construction, so derived pages such as
 * SynchronizationWizardPage only pass these to this constructor.
 */
namespace BriteMex.Plugin.Immittance.UI
{
    using System.Windows.Forms;

    using BriteMex.Utility;

    /// <summary>
    /// Common part of the plug-in's wizard pages: the help topic of the page (F1).
    /// </summary>
    public class WizardPageBase : UserControl
    {
        private readonly string helpNamespace;
        private readonly string helpKeyword;

        /// <summary>
        /// Protected, so a page is only built through a derived class that supplies its own help
        /// topic.
        /// </summary>
        protected WizardPageBase(string helpNamespace, string helpKeyword)
        {
            this.helpNamespace = helpNamespace;
            this.helpKeyword = helpKeyword;
            this.Dock = DockStyle.Fill;
            this.HelpRequested += new HelpEventHandler(this.WizardPageBase_HelpRequested);
        }

        private void WizardPageBase_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(sender.ToString(), this.helpNamespace, this.helpKeyword, hlpevent);
        }
    }
}
