/*
 * A WPF toolbar that shows the ear selection, the historical-data toggle and the left/right button
 * order as toggle button states, and passes routed toolbar commands on to a Commands object.
 * Initialize must run first: it stores the command target and view options that
 * ExcecuteToolbarCommands and UpdateHistoricalDataMenuItem read later. The two
 * ToolbarEarViewButtonProperties objects, Left and Right, are shared state.
 * UpdateToggleEarViewButtons decides which one each view button binds to, while
 * SetCheckedEarbutton and the SelectedEar setter set their IsChecked flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    /// <summary>
    /// DpIoToolBar - Interaction logic for DpIoToolBar.xaml.
    /// </summary>
    public partial class DpIoToolBar : ToolBar, IToolBar
    {

        #region Private Fields
        /// <summary>
        /// Left and Right view button properties.
        /// </summary>
        private List<ToolbarEarViewButtonProperties> toolbarEarViewButtonProperties =
            new List<ToolbarEarViewButtonProperties>() 
            {
                new ToolbarEarViewButtonProperties(Ear.Left), 
                new ToolbarEarViewButtonProperties(Ear.Right) 
            };

        /// <summary>
        /// These three fields stay null until Initialize stores them, so any member that reads them
        /// needs Initialize to have run.
        /// </summary>
        private DpIoMeasurementOptions dpIoMeasurementOptions;
        private OaeViewOptions oaeViewOptions;
        private Commands command;


        #endregion

        #region Constructors

        public DpIoToolBar()
        {
            InitializeComponent();
        }

        #endregion

        #region IToolBar Implementaition

        public void Initialize(Commands command, OaeViewOptions oaeViewOptions, DpIoMeasurementOptions dpIoMeasurementOptions, EarStates ear)
        {
            this.command = command;
            this.oaeViewOptions = oaeViewOptions;
            this.dpIoMeasurementOptions = dpIoMeasurementOptions;
            // The setter checks the ear flags and the binaural button. The switch below sets the
            // ear flags again from the same value.
            SelectedEar = ear;
            ToggleHistoricalData = oaeViewOptions.HistoricalDataVisibility;
            // This only changes which properties object each view button is bound to; the check
            // state stays on the objects themselves.
            UpdateToggleEarViewButtons(oaeViewOptions.DualGraphView);
            // Left or Right checks only the matching ear flag; any other state, Binaural included,
            // leaves both ear flags unchecked.
            switch (ear)
            {
                case EarStates.Left:
                    SetCheckedEarbutton(false, true);
                    break;
                case EarStates.Right:
                    SetCheckedEarbutton(true, false);
                    break;
                default:
                    SetCheckedEarbutton(false, false);
                    break;
            }
        }

        /// <summary>
        /// The right-ear state comes first, so SetCheckedEarbutton(false, true) checks Left. Find
        /// returns the first entry for each ear, and the list is created with one entry per ear.
        /// </summary>
        private void SetCheckedEarbutton(bool rightState, bool leftState)
        {
            if (toolbarEarViewButtonProperties.Count > 0)
            {
                toolbarEarViewButtonProperties.Find(a => a.Ear.Equals(Ear.Right)).IsChecked = rightState;
                toolbarEarViewButtonProperties.Find(a => a.Ear.Equals(Ear.Left)).IsChecked = leftState;
            }
        }


        /// <summary>
        /// Only LeftRight and RightLeft rebind the buttons; any other value leaves the current
        /// DataContexts as they are, though both layouts are still refreshed. UpdateLayout forces a
        /// synchronous layout pass, so the swapped bindings appear at once.
        /// </summary>
        public void UpdateToggleEarViewButtons(DualGraphView DualGraphView)
        {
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

            }
            ViewButton1.UpdateLayout();
            ViewButton2.UpdateLayout();
        }

        /// <summary>
        /// Configuration changes have no effect on this toolbar.
        /// </summary>
        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// This property is write-only. Binaural clears both ear flags and checks the binaural
        /// button, and any unlisted state clears all three.
        /// </summary>
        public EarStates SelectedEar
        {
            set
            {
                if (value == EarStates.Right)
                {
                    SetCheckedEarbutton(true, false);
                    BinauralViewButton.IsChecked = false;
                }
                else if (value == EarStates.Left)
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
        /// This property is write-only and only drives the historical view button.
        /// </summary>
        public bool ToggleHistoricalData
        {
            set
            {
                HistoricalViewButton.IsChecked = value;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Execute toolbar command.
        /// </summary>
        private void ExcecuteToolbarCommands(object sender, ExecutedRoutedEventArgs e)
        {

            // The routed command's parameter must be a boxed CommandId; any other value makes the
            // unboxing cast throw.
            command.Execute(new CommandDescriptor((CommandId)e.Parameter));
        }

        #endregion

        #region UI Events

        /// <summary>
        /// Update historical data menu item
        /// </summary>
        private void UpdateHistoricalDataMenuItem()
        {
            // This reads the options object stored by Initialize, so it reflects that object's
            // current flag.
            HistoricalViewButton.IsChecked = oaeViewOptions.HistoricalDataVisibility;
        }
        #endregion      

    }

}
