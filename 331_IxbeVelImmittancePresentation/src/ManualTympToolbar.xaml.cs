/*
 * Configures the shared immittance toolbar for manual tympanometry and is registered as the
 * IManualTympToolBar implementation. The constructor turns tymp on, hides tymp auto-scale, and
 * shows the manual-tymp binaural and show-imm buttons in place of the standard ones.
 */
using System.Windows;
using System.Windows.Controls;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Presentation.Interface;
namespace IxbeVel.Immittance.Presentation
{
    [RegisterType(typeof(IManualTympToolBar))]
    public class ManualTympToolbar : ImmittanceToolBar, IManualTympToolBar
    {
        
        public ManualTympToolbar(IImmittanceMenuAndToolBarVm immittanceMenuAndToolBarVm)
            : base(immittanceMenuAndToolBarVm)
        {
            SetUseTymp(true);
            ShowTympAutoScale(false);
            ManualTympBinauralViewButton.Visibility = Visibility.Visible;
            BinauralViewButton.Visibility = Visibility.Collapsed;
            ManualtTympShowImmButton.Visibility = Visibility.Visible;
            ShowImmButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The control is itself the toolbar, so callers get this instance back.
        /// </summary>
        public ToolBar GetToolbar()
        {
            return this;
        }
    }
}
