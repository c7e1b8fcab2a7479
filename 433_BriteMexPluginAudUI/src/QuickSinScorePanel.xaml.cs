using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The QuickSIN list and word counters of the audiometer panel (bound to a QuickSinScorePanelVm).
    /// </summary>
    public partial class QuickSinScorePanel : UserControl
    {
        public QuickSinScorePanel()
        {
            InitializeComponent();
        }
    }
}
