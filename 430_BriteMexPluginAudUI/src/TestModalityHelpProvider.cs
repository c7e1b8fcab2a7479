using System.Windows.Forms;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// F1 help of a test screen: a help request on the screen or on one of the controls given
    /// opens the topic of the screen's test for the audiometer connected at that moment
    /// (EnumUtil.GetTmHelpKeyword) in the program's help file.
    /// </summary>
    public class TestModalityHelpProvider
    {
        private readonly Control owner;
        private readonly TM tm;
        private readonly IAudioDevice audiometer;

        public TestModalityHelpProvider(Control owner, TM tm, IAudioDevice audiometer)
        {
            this.owner = owner;
            this.tm = tm;
            this.audiometer = audiometer;
        }

        /// <summary>
        /// Wires the help request of the screen and of the controls.
        /// </summary>
        public void SetHelp(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                control.HelpRequested += HelpRequested;
            }
            owner.HelpRequested += HelpRequested;
        }

        private void HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            string helpKeyword = EnumUtil.GetTmHelpKeyword(audiometer.DeviceCapabilities.Audiometer, tm);
            HelpLogger.ShowHelp(owner.ToString(), HelpNamespaceProvider.HelpNamespace, helpKeyword, hlpevent);
        }
    }
}
