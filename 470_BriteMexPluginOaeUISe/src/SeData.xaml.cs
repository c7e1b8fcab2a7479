using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.Se
{
    /// <summary>
    /// Interaction logic for SeData.xaml: the data tab of the SE legend panel (sweep counts, time
    /// and the emission peaks of the selected curve).
    /// </summary>
    public partial class SeData : UserControl
    {
        public SeData()
        {
            InitializeComponent();
        }
    }
}
