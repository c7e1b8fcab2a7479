using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.Te
{
    /// <summary>
    /// Interaction logic for TeData.xaml: the data tab of the TE legend panel (sweep counts, time,
    /// result and the band statistics of the selected curve).
    /// </summary>
    public partial class TeData : UserControl
    {
        public TeData()
        {
            InitializeComponent();
        }
    }
}
