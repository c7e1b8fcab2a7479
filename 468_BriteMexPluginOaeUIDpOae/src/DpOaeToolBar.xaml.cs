/*
 * Holds the DP-OAE toolbar's ear, binaural and historical-data toggle states and forwards its
 * routed commands to the plugin command dispatcher. Initialize must run after construction and
 * before any command or historical update, because it stores the commands and option objects these
 * use. The shared check state is two ToolbarEarViewButtonProperties entries, one per ear.
 * SelectedEar and SetCheckedEarbutton change their IsChecked values, and
 * UpdateToggleEarViewButtons binds them to ViewButton1 and ViewButton2 in the order given by the
 * dual graph view.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// Interaction logic for DpOaeToolBar.xaml
    /// </summary>
    public partial class DpOaeToolBar : System.Windows.Controls.ToolBar, IToolBar
    {
        private DpOaeMeasurementOptions dpOaeMeasurementOptions;
        private OaeViewOptions oaeViewOptions;
        private Commands commands;

        /// <summary>
        /// Holds one entry per ear. The ear buttons are bound to these objects, so an ear is
        /// checked by changing its entry, not the button.
        /// </summary>
        private List<ToolbarEarViewButtonProperties> toolbarEarViewButtonProperties = new List<ToolbarEarViewButtonProperties>
                                                                                          {
                                                                                              new ToolbarEarViewButtonProperties(Ear.Left), 
                                                                                              new ToolbarEarViewButtonProperties(Ear.Right)
                                                                                          };

        public DpOaeToolBar()
        {
            InitializeComponent();
        }

        public void Initialize(Commands commands,
                               OaeViewOptions oaeViewOptions,
                               DpOaeMeasurementOptions dpOaeMeasurementOptions,
                               EarStates ear)
        {
            this.commands = commands;
            this.oaeViewOptions = oaeViewOptions;
            this.dpOaeMeasurementOptions = dpOaeMeasurementOptions;

            // Setting SelectedEar also sets BinauralViewButton, which the switch below does not
            // touch.
            SelectedEar = ear;

            ToggleHistoricalData = oaeViewOptions.HistoricalDataVisibility;
            UpdateToggleEarViewButtons(oaeViewOptions.DualGraphView);
            // Left and Right each check only their own entry; Binaural and every other state clear
            // both ear entries.
            switch (ear)
            {
                case EarStates.Right:
                    SetCheckedEarbutton(false, true);
                    break;
                case EarStates.Left:
                    SetCheckedEarbutton(true, false);
                    break;
                default:
                    SetCheckedEarbutton(false, false);
                    break;
            }
        }



        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
        }

        public EarStates SelectedEar
        {
            set
            {
                // Left or Right checks that one ear and unchecks binaural. Binaural unchecks both
                // ears and checks the binaural button. Any other value clears all three.
                if (value == EarStates.Left)
                {
                    SetCheckedEarbutton(true, false);
                    BinauralViewButton.IsChecked = false;

                }
                else if (value == EarStates.Right)
                {
                    SetCheckedEarbutton(false, true);
                    BinauralViewButton.IsChecked = false;
                }
                else if (value == EarStates.Binaural)
                {
                    SetCheckedEarbutton(false, false);
                    BinauralViewButton.IsChecked = true;
                }
                else
                {
                    SetCheckedEarbutton(false, false);
                    BinauralViewButton.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// The first parameter is applied to the Left entry and the second to the Right entry, as
        /// callers pass (true, false) for Left and (false, true) for Right. Keep the argument
        /// order consistent with the callers when changing either side.
        /// </summary>
        private void SetCheckedEarbutton(bool leftState, bool rightState)
        {
            // List.Find returns null when no entry matches, so both ears must stay in the list;
            // the field initializer adds them.
            if (toolbarEarViewButtonProperties.Count > 0)
            {
                this.toolbarEarViewButtonProperties.Find(a => a.Ear.Equals(Ear.Right)).IsChecked = rightState;
                this.toolbarEarViewButtonProperties.Find(a => a.Ear.Equals(Ear.Left)).IsChecked = leftState;
            }
        }
        public void UpdateToggleEarViewButtons(DualGraphView DualGraphView)
        {
            // LeftRight puts the left entry on ViewButton1, and RightLeft puts the right entry
            // there. Any other view keeps the current DataContexts.
            switch (DualGraphView)
            {
                case DualGraphView.LeftRight:
                    ViewButton1.DataContext = toolbarEarViewButtonProperties.Find(a => a.Ear.Equals(Ear.Left));
                    ViewButton2.DataContext = toolbarEarViewButtonProperties.Find(a => a.Ear.Equals(Ear.Right));
                    break;
                case DualGraphView.RightLeft:
                    ViewButton1.DataContext = toolbarEarViewButtonProperties.Find(a => a.Ear.Equals(Ear.Right));
                    ViewButton2.DataContext = toolbarEarViewButtonProperties.Find(a => a.Ear.Equals(Ear.Left));
                    break;
                   
                default: break;
            }
            // UpdateLayout makes the buttons measure and arrange at once with their new
            // DataContext.
            ViewButton1.UpdateLayout();
            ViewButton2.UpdateLayout();
        }
        public bool ToggleHistoricalData
        {
            set { HistoricalViewButton.IsChecked = value; }
        }

      
        // Execute the toolbar comands
        private void ExcecuteToolbarCommands(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter is unboxed to CommandId, so the command source must supply a
            // CommandId value.
            commands.Execute(new CommandDescriptor((CommandId) e.Parameter));
        }

        private void UpdateHistoricalDataMenuItem()
        {
            // Reads oaeViewOptions, so Initialize must have run first.
            HistoricalViewButton.IsChecked = oaeViewOptions.HistoricalDataVisibility;
        }
    }

    public class ToolBarCommands
    {
        /// <summary>
        /// The static constructor creates the command before the class is first used, so
        /// ActivateViewContent is set before any caller reads it. Its display text is empty.
        /// </summary>
        static ToolBarCommands()
        {
            ActivateViewContent = new RoutedUICommand(string.Empty, "ActivateViewContent ", typeof(ToolBarCommands));
        }

        public static RoutedUICommand ActivateViewContent { get; private set; }
    }

}
