/*
 * Holds the loudness-scaling stimulus options: frequency-order shuffling, the maximum UCL limit
 * and the aided or unaided condition. User actions arrive as commands that write straight into
 * AudService.Instance.Configuration.LoudnessScalingMeasurementSettings. UpdateControl(config)
 * copies those settings back into the bound properties; the command handlers themselves leave the
 * displayed values alone. Selections are BindableEnum entries taken from two fixed collections by
 * matching EnumType.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;
using BriteMex.Plugin.Aud.UI.WpfControls.Controls;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.LoundnessScaling
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class StimulusControlVm: UpdateControlViewModelBase
    { 

        /// <summary>
        /// Set only from the configuration in UpdateControl; the shuffle command toggles the stored
        /// setting without touching this property.
        /// </summary>
        public bool IsHzOrderShuffled 
        {
            get { return this.GetValue<bool>("IsHzOrderShuffled"); }
            set { this.SetValue("IsHzOrderShuffled", value); }
        }

        /// <summary>
        /// Nine fixed steps from LagMinus30 to Plus30, each paired with a display string;
        /// SelectedUclLimit holds one of these instances, found by EnumType.
        /// </summary>
        private ObservableCollection<BindableEnum<UclLimit>> _uclCollection;
        public ObservableCollection<BindableEnum<UclLimit>> UclCollection
        {
            get { return _uclCollection; }
            set { _uclCollection = value; }
        }

        private ObservableCollection<BindableEnum<AidedConditionSimple>> _aidedConditionSimpleCollection;
        public ObservableCollection<BindableEnum<AidedConditionSimple>> AidedConditionSimpleCollection
        {
            get { return _aidedConditionSimpleCollection; }
            set { _aidedConditionSimpleCollection = value; }
        }
        /// <summary>
        /// The setter only stores the selection; the configuration changes through
        /// UclOffsetCommand, so setting this property from code does not write MaxUclLimit.
        /// </summary>
        public BindableEnum<UclLimit> SelectedUclLimit
        {
            get { return GetValue<BindableEnum<UclLimit>>("SelectedUclLimit"); }
            set
            { 
                SetValue<BindableEnum<UclLimit>>("SelectedUclLimit", value); 
            }

        }

        public BindableEnum<AidedConditionSimple> SelectedAidedCondition
        {
            get { return GetValue<BindableEnum<AidedConditionSimple>>("SelectedAidedCondition"); }
            set { SetValue<BindableEnum<AidedConditionSimple>>("SelectedAidedCondition", value); }

        }

        public StimulusControlVm()
        {
            #region sets commands

            this.HzOrderShuffleCommand = new DelegateCommand(this.ExecuteHzOrderShuffleCommand);
            this.UclOffsetCommand = new DelegateCommand<object>(this.ExecuteUclSelectionChanged);

            this.AidedConditionCommand = new DelegateCommand<object>(this.ExecuteAidedConditionChanged);

            this.UclCollection = new ObservableCollection<BindableEnum<UclLimit>> 
            { 
                new BindableEnum<UclLimit>(UclLimit.LagMinus30, WpfStringResource.Minus30dB), 
                new BindableEnum<UclLimit>(UclLimit.LagMinus20, WpfStringResource.Minus20dB),
                new BindableEnum<UclLimit>(UclLimit.LagMinus10, WpfStringResource.Minus10dB),
                new BindableEnum<UclLimit>(UclLimit.LagMinus5, WpfStringResource.Minus5dB),
                new BindableEnum<UclLimit>(UclLimit.ZERO, WpfStringResource.ZerodB),
                new BindableEnum<UclLimit>(UclLimit.Plus5, WpfStringResource.Plus5dB),
                new BindableEnum<UclLimit>(UclLimit.Plus10, WpfStringResource.Plus10dB),
                new BindableEnum<UclLimit>(UclLimit.Plus20, WpfStringResource.Plus20dB),
                new BindableEnum<UclLimit>(UclLimit.Plus30,WpfStringResource.Plus30dB),
            };

            this.AidedConditionSimpleCollection = new ObservableCollection<BindableEnum<AidedConditionSimple>> 
            {
                new BindableEnum<AidedConditionSimple>(AidedConditionSimple.Aided, WpfStringResource.Aided),
                new BindableEnum<AidedConditionSimple>(AidedConditionSimple.Unaided, WpfStringResource.Unaided),

            };
            // Defaults shown before any configuration arrives: the ZERO limit and Unaided.
            SelectedUclLimit = UclCollection.FirstOrDefault(t => t.EnumType == UclLimit.ZERO);
            SelectedAidedCondition = AidedConditionSimpleCollection.FirstOrDefault(t => t.EnumType == AidedConditionSimple.Unaided);
            #endregion sets commands
        }


        /// <summary>
        /// The command parameter must be a BindableEnum&lt;AidedConditionSimple&gt;; anything else,
        /// null included, is ignored without error.
        /// </summary>
        void ExecuteAidedConditionChanged(object obj)
        {
            var vm = obj as BindableEnum<AidedConditionSimple>;
            if (vm != null)
            {
                AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.AidedCondition = vm.EnumType;
            }
        }

        /// <summary>
        /// After the base update, the three properties mirror the loudness-scaling settings; a
        /// value missing from a collection leaves that selection null. Example: MaxUclLimit Plus10
        /// selects the Plus10 entry, and AidedCondition Aided selects the Aided entry.
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            this.IsHzOrderShuffled = config.LoudnessScalingMeasurementSettings.ShuffleFrequencies;
            this.SelectedUclLimit = UclCollection.FirstOrDefault(t => t.EnumType == config.LoudnessScalingMeasurementSettings.MaxUclLimit);
            this.SelectedAidedCondition = AidedConditionSimpleCollection.FirstOrDefault(t => t.EnumType == config.LoudnessScalingMeasurementSettings.AidedCondition);
        }

        #region Commands
        /// <summary>
        /// The commands are stored through GetValue and SetValue like the other bound properties,
        /// and each is assigned once in the constructor.
        /// </summary>
        public ICommand HzOrderShuffleCommand
        {
            get { return this.GetValue<ICommand>("HzOrderShuffleCommand"); }
            set { this.SetValue("HzOrderShuffleCommand", value); }
        }
        public ICommand UclOffsetCommand
        {
            get { return this.GetValue<ICommand>("UclOffsetCommand"); }
            set { this.SetValue("UclOffsetCommand", value); }
        }
        public ICommand AidedConditionCommand
        {
            get { return this.GetValue<ICommand>("AidedConditionCommand"); }
            set { this.SetValue("AidedConditionCommand", value); }
        }
        #endregion Commands


        #region private methods
        /// <summary>
        /// Virtual, so a subclass can change how a chosen limit is applied; as with the aided
        /// handler, a parameter of another type leaves MaxUclLimit unchanged.
        /// </summary>
        protected virtual void ExecuteUclSelectionChanged(object uclLimit)
        {
            var vm = uclLimit as BindableEnum<UclLimit>;
            if (vm != null)
            {
                AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.MaxUclLimit = vm.EnumType;
            }
        }
        /// <summary>
        /// Flips ShuffleFrequencies in the service configuration; IsHzOrderShuffled catches up on
        /// the next UpdateControl(config) call.
        /// </summary>
        private void ExecuteHzOrderShuffleCommand()
        {
            AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.ToggleShuffleFrequencies();
        }
        #endregion private methods
    }
}
