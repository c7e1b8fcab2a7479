/*
 * Backs the options dialog that picks which measurements (tymp, reflex threshold, reflex decay) an
 * automatic sequence includes. The window sets DialogResult to true on OK and false on Cancel,
 * then closes. OptionsDialogVM creates one child view model per measurement and passes itself to
 * each, so a child can call SelectionChanged when its checkbox changes. SelectionChanged disables
 * the checkbox of an option while it is the only one selected, so at least one stays chosen.
 * UpdateSettings first sends this object as the general auto-sequence option, then has each child
 * save its own settings.
 */
using System.Windows;
using System.Windows.Controls;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.TympScreening;

namespace IxbeVel.Immittance.Presentation.SequenceDialog
{
    /// <summary>
    /// Interaction logic for OptionsDialog.xaml
    /// </summary>
    public partial class OptionsDialog 
    {
        public OptionsDialog()
        {
            InitializeComponent();
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The caller of ShowDialog reads true as acceptance and false as cancellation.
            DialogResult = true;
            this.Close();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
    }

    /// <summary>
    /// Serves as the IGeneralAutoSequence value sent in UpdateSettings, so its include flags are
    /// read live from the three child view models.
    /// </summary>
    internal class OptionsDialogVM : IGeneralSelection, IGeneralAutoSequence
    {
        private readonly IMessenger _messenger;

        public OptionsDialogVM(IMessenger messenger, IGeneralMeasurementSettings generalMeasurementSettings, IReflexThresholdMeasurementSettings rtMeasurementSettings,IReflexDecayMeasurementSettings rdMeasurementSettings )
        {
            _messenger = messenger;
            // Each child gets this object as a back reference to call SelectionChanged, plus the
            // settings it loads from.
            TympOptions = new TympOptionsDialogVM(messenger, this, generalMeasurementSettings);
            ReflexThresholdOptions = new ReflexThresholdOptionsDialogVM(messenger, this, generalMeasurementSettings, rtMeasurementSettings);
            ReflexDecayOptions = new ReflexDecayOptionsDialogVM(messenger,this,generalMeasurementSettings, rdMeasurementSettings);
            // Must come after all three children exist, because SelectionChanged reads every one
            // of them.
            SelectionChanged();
        }

        public TympOptionsDialogVM TympOptions { get; private set; }
        public ReflexThresholdOptionsDialogVM ReflexThresholdOptions { get; private set; }
        public ReflexDecayOptionsDialogVM ReflexDecayOptions { get; private set; }

        bool IGeneralAutoSequence.IncludeTymp
        {
            get
            {
                return TympOptions.IncludeTymp; 
            }
        }

        bool IGeneralAutoSequence.IncludeThreshold
        {
            get
            {
                return ReflexThresholdOptions.IncludeRt;
            }
        }

        bool IGeneralAutoSequence.IncludeDecay
        {
            get
            {
                return ReflexDecayOptions.IncludeRd;
            }
        }
        /// <summary>
        /// Enables all boxes when zero, two or three options are included. With exactly one
        /// included, that option's box is disabled and the others stay enabled. For example, with
        /// only Rt on, canUnselect is false, so only the threshold box is disabled.
        /// </summary>
        public void SelectionChanged()
        {
           
            bool canUnselect = false;
            if (TympOptions.IncludeTymp)
            {
                if (ReflexThresholdOptions.IncludeRt || ReflexDecayOptions.IncludeRd)
                {
                    canUnselect = true;
                }
                else
                {
                    canUnselect = false;
                }
            }
            else
            {
                if (ReflexThresholdOptions.IncludeRt && ReflexDecayOptions.IncludeRd)
                {
                    canUnselect = true;
                }
                else
                {
                    canUnselect = false;
                }
            }
            if (canUnselect)
            {
                TympOptions.TympCheckBoxIsEnabled = true;
                ReflexThresholdOptions.ThresholdCheckBoxIsEnabled = true;
                ReflexDecayOptions.DecayCheckBoxIsEnabled = true;

            }
            else
            {
                // Here no option or exactly one is included, so disabling only the included boxes
                // locks the single choice or, when none is chosen, leaves every box enabled.
                TympOptions.TympCheckBoxIsEnabled =!TympOptions.IncludeTymp;
                ReflexThresholdOptions.ThresholdCheckBoxIsEnabled = !ReflexThresholdOptions.IncludeRt;
                ReflexDecayOptions.DecayCheckBoxIsEnabled = !ReflexDecayOptions.IncludeRd;
                 
            }
        }

        internal void UpdateSettings()
        {
            // Maps GeneralAutoSequenceOption to this object under a fresh TransactionId, so
            // receivers see the three include flags through IGeneralAutoSequence.
            var command = new SetGeneralMeasurementSettingsCommand(new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(), new System.Collections.Generic.Dictionary<GeneralMeasurementSettingId, object> { { GeneralMeasurementSettingId.GeneralAutoSequenceOption, this } });
            _messenger.Send<SetGeneralMeasurementSettingsCommand>(command);
            TympOptions.UpdateSettings();
            ReflexThresholdOptions.UpdateSettings();
            ReflexDecayOptions.UpdateSettings();
        }
    }
}
