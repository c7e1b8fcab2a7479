/*
 * Drives the toolbar's ear selection buttons and its view mode image. Initialize must run first:
 * it stores the command dispatcher and options, binds the two view buttons to per-ear state
 * objects in the configured order, and sets their checked states from the chosen ear. Selection is
 * tracked through two ToolbarEarViewButtonProperties objects, one per ear, which stay tied to
 * their ear whichever button shows them, so the checked state follows the ear rather than the
 * button position. Executed toolbar commands are forwarded to the stored Commands instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using BriteMex.GuiTools;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Te
{
	/// <summary>
	/// Interaction logic for TeToolBar.xaml
	/// </summary>
	public partial class TeToolBar : ToolBar, IToolBar
	{

        private TeMeasurementOptions teMeasurementOptions;
        private OaeViewOptions oaeViewOptions;


        private Commands commands;

        /// <summary>
        /// Built with exactly one entry per ear, so the Find calls below always locate a match.
        /// </summary>
        private List<ToolbarEarViewButtonProperties> toolbarEarViewButtonProperties = new List<ToolbarEarViewButtonProperties>
            {
                new ToolbarEarViewButtonProperties(Ear.Left), 
                new ToolbarEarViewButtonProperties(Ear.Right)
            };

		public TeToolBar()
		{
			this.InitializeComponent();
		}

        public void Initialize(Commands commands, OaeViewOptions oaeViewOptions, TeMeasurementOptions teMeasurementOptions, EarStates ear)
        {
            this.commands = commands;
            this.oaeViewOptions = oaeViewOptions;
            this.teMeasurementOptions = teMeasurementOptions;
            this.SelectedEar = ear;

            UpdateToggleEarViewButtons(oaeViewOptions.DualGraphView);

            // For Binaural and any other state, both ear buttons end up unchecked, while
            // BinauralViewButton keeps the value the SelectedEar setter gave it.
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
        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
        }

        /// <summary>
        /// Write-only; at most one of the right, left and binaural buttons ends up checked, and an
        /// unlisted state clears all three.
        /// </summary>
        public EarStates SelectedEar
        {
            set
            {
                if (value == EarStates.Right)
                {
                    SetCheckedEarbutton(true, false);
                    BinauralViewButton.IsChecked = false;
                    return;
                }
                if (value == EarStates.Left)
                {
                    SetCheckedEarbutton(false, true);
                    BinauralViewButton.IsChecked = false;
                    return;
                }
                if (value == EarStates.Binaural)
                {
                    SetCheckedEarbutton(false, false);
                    BinauralViewButton.IsChecked = true;
                    return;
                }
                SetCheckedEarbutton(false, false);
                BinauralViewButton.IsChecked = false;
                return;
            }
        }

        /// <summary>
        /// Takes the right ear state first, so selecting Left passes (false, true).
        /// </summary>
        private void SetCheckedEarbutton(bool rightState, bool leftState)
        {
            if (toolbarEarViewButtonProperties.Count > 0)
            {
                toolbarEarViewButtonProperties.Find(p => p.Ear.Equals(Ear.Right)).IsChecked = rightState;
                toolbarEarViewButtonProperties.Find(p => p.Ear.Equals(Ear.Left)).IsChecked = leftState;
            }
        }

        /// <summary>
        /// LeftRight puts the left ear in ViewButton1, and RightLeft swaps the two. Any other value
        /// keeps the current DataContexts, and UpdateLayout then forces a layout pass so the
        /// rebound buttons show at once.
        /// </summary>
        public void UpdateToggleEarViewButtons(DualGraphView DualGraphView)
        {
            switch (DualGraphView)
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

            ViewButton1.UpdateLayout();
            ViewButton2.UpdateLayout();
        }

        /// <summary>
        /// Unboxes the command parameter as a CommandId, so a parameter of any other type throws;
        /// commands stays null until Initialize has run.
        /// </summary>
        private void ExcecuteToolbarCommands(object sender, ExecutedRoutedEventArgs e)
        {
            commands.Execute(new CommandDescriptor((CommandId)e.Parameter));
        }

        /// <summary>
        /// Write-only, and it only swaps the image shown on ViewModeButton.
        /// </summary>
        public TemporalViewMode TemporalViewModeState
        {
            set
            {
                // SignalAndNoise (the normal view) shows the unchecked image, and every other mode shows the checked
                // one.
                ImageButton.SetImage(ViewModeButton, 
                    value == TemporalViewMode.SignalAndNoise ? ImageButton.GetUncheckedImage(ViewModeButton) :
                    ImageButton.GetCheckedImage(ViewModeButton) );
            }
        }
	}
}
