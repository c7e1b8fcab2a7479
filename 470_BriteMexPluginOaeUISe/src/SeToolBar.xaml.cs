using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.GuiTools;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Se
{
    /// <summary>
    /// Interaction logic for SeToolBar.xaml: the ear view buttons (left, right, binaural) and the
    /// temporal view mode button of the SE screen, as on the TE tool bar.
    /// </summary>
    public partial class SeToolBar : ToolBar, IToolBar
    {
        private SeMeasurementOptions seMeasurementOptions;
        private OaeViewOptions oaeViewOptions;
        private Commands commands;

        /// <summary>
        /// One entry per ear; the two ear view buttons bind to these entries.
        /// </summary>
        private List<ToolbarEarViewButtonProperties> toolbarEarViewButtonProperties = new List<ToolbarEarViewButtonProperties>
            {
                new ToolbarEarViewButtonProperties(Ear.Left),
                new ToolbarEarViewButtonProperties(Ear.Right)
            };

        public SeToolBar()
        {
            this.InitializeComponent();
        }

        public void Initialize(Commands commands, OaeViewOptions oaeViewOptions, SeMeasurementOptions seMeasurementOptions, EarStates ear)
        {
            this.commands = commands;
            this.oaeViewOptions = oaeViewOptions;
            this.seMeasurementOptions = seMeasurementOptions;
            // Binds the buttons to the ears before any checked state is set.
            UpdateToggleEarViewButtons(oaeViewOptions.DualGraphView);
            this.SelectedEar = ear;
        }

        /// <summary>
        /// Keeps the three view buttons exclusive: a single ear unchecks the binaural button,
        /// binaural unchecks both ears, any other state unchecks all three.
        /// </summary>
        public EarStates SelectedEar
        {
            set
            {
                SetCheckedEarbutton(value == EarStates.Right, value == EarStates.Left);
                BinauralViewButton.IsChecked = value == EarStates.Binaural;
            }
        }

        private void SetCheckedEarbutton(bool rightState, bool leftState)
        {
            toolbarEarViewButtonProperties.Find(p => p.Ear.Equals(Ear.Right)).IsChecked = rightState;
            toolbarEarViewButtonProperties.Find(p => p.Ear.Equals(Ear.Left)).IsChecked = leftState;
        }

        /// <summary>
        /// Chooses which ear appears on the first button and which on the second.
        /// </summary>
        public void UpdateToggleEarViewButtons(DualGraphView dualGraphView)
        {
            switch (dualGraphView)
            {
                case DualGraphView.LeftRight:
                    this.ViewButton1.DataContext = toolbarEarViewButtonProperties.Find(p => p.Ear.Equals(Ear.Left));
                    this.ViewButton2.DataContext = toolbarEarViewButtonProperties.Find(p => p.Ear.Equals(Ear.Right));
                    break;
                case DualGraphView.RightLeft:
                    this.ViewButton1.DataContext = toolbarEarViewButtonProperties.Find(p => p.Ear.Equals(Ear.Right));
                    this.ViewButton2.DataContext = toolbarEarViewButtonProperties.Find(p => p.Ear.Equals(Ear.Left));
                    break;
            }
        }

        /// <summary>
        /// The temporal view mode shows the unchecked image for signal and noise, the checked one otherwise.
        /// </summary>
        public TemporalViewMode TemporalViewModeState
        {
            set
            {
                ImageButton.SetImage(ViewModeButton,
                    value == TemporalViewMode.SignalAndNoise ? ImageButton.GetUncheckedImage(ViewModeButton) :
                    ImageButton.GetCheckedImage(ViewModeButton));
            }
        }

        /// <summary>
        /// Every button sends the CommandId in its CommandParameter (the ear buttons that of the ear
        /// they show), as the other OAE tool bars do; the kernel's tool strip runs the same command.
        /// </summary>
        private void ExcecuteToolbarCommands(object sender, ExecutedRoutedEventArgs e)
        {
            commands.Execute(new CommandDescriptor((CommandId)e.Parameter));
        }
    }

    /// <summary>
    /// The routed command of the SE tool bar's buttons (the tool bar binds it to ExcecuteToolbarCommands).
    /// </summary>
    public static class ToolBarCommands
    {
        public static RoutedUICommand ActivateViewContent { get; private set; }

        static ToolBarCommands()
        {
            ToolBarCommands.ActivateViewContent = new RoutedUICommand(string.Empty, "ActivateViewContent", typeof(ToolBarCommands));
        }
    }
}
