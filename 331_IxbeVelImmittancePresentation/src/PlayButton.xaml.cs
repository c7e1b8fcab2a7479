using System.Windows.Controls;

namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// The play/stop button of the control panels; its view model is a PlayButtonVm.
    /// </summary>
    public partial class PlayButton : UserControl
    {
        public PlayButton()
        {
            InitializeComponent();
        }
    }
}
