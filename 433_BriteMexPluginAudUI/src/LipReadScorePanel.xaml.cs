using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The lip-reading word counter of the audiometer panel (bound to a LipReadScorePanelVm).
    /// </summary>
    public partial class LipReadScorePanel : UserControl
    {
        public LipReadScorePanel()
        {
            InitializeComponent();
        }
    }
}
