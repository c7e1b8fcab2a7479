using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The frequency of the audiometer panel (bound to a FrequencyControlWpfVm).
    /// </summary>
    public partial class FrequencyControlWpf : UserControl
    {
        public FrequencyControlWpf()
        {
            InitializeComponent();
        }
    }
}
