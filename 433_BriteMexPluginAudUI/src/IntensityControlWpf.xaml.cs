using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The level of one channel of the audiometer panel (bound to an IntensityControlWpfVm).
    /// </summary>
    public partial class IntensityControlWpf : UserControl
    {
        public IntensityControlWpf()
        {
            InitializeComponent();
        }
    }
}
