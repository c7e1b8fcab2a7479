/*
 * Loads the reflex decay options from the general and reflex decay measurement settings into
 * bindable properties, keeps the checkbox enable states consistent while the user edits them, and
 * sends the changes back as a command. The constructor copies the stored values in, computes the
 * enable states from them, and only then listens to its own property changes. After that, each
 * edit to a side or tone flag re-runs the matching enable rule, and an IncludeRd edit notifies the
 * general selection. UpdateSettings writes the pause, side and stimulus choices back through the
 * messenger.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Presentation.SequenceDialog
{
    internal class ReflexDecayOptionsDialogVM : ViewModelBase
    {
        private readonly IGeneralSelection _generalSelection;
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;
        private IReflexDecayMeasurementSettings _rdMeasurementSettings;
        private IMessenger _messenger;
        /// <summary>
        /// These are the choices offered for PauseRd: six values, 0 to 5.
        /// </summary>
        private IList<double> _pauseValues = new List<double> { 0, 1, 2, 3, 4, 5 };

        public ReflexDecayOptionsDialogVM(IMessenger messenger, IGeneralSelection generalSelection, IGeneralMeasurementSettings generalMeasurementSettings, IReflexDecayMeasurementSettings rdMeasurementSettings)
        {
            _messenger = messenger;
            _generalSelection = generalSelection;
            _generalMeasurementSettings = generalMeasurementSettings;
            _rdMeasurementSettings = rdMeasurementSettings;
            // Initialize must run before the two enable rules, because those rules read the side
            // and tone flags it loads.
            Initialize();
            SetIfIpsiContraCheckBoxesAreEnabled();
            SetIfStimulusTypesCheckBoxesAreEnabled();

            // The handler is attached last, so the property assignments made during construction
            // do not call SelectionChanged on the general selection.
            PropertyChanged += ReflexDecayOptionsDialogVM_PropertyChanged;
        }

        private void Initialize()
        {
            IncludeRd = _generalMeasurementSettings.IncludeDecayInAutoSequence;
            IncludeRdContra = _rdMeasurementSettings.IncludeContraDecayInAutoSequence;
            IncludeRdIpsi = _rdMeasurementSettings.IncludeIpsiDecayInAutoSequence;
            PauseRd = _rdMeasurementSettings.PauseTime;
            // The returned collection is only checked for the two tone types, and any other
            // entries in it are ignored.
            var rdSelectedStimulusTypes = _rdMeasurementSettings.GetSignalTypesRd(true);
            Use1000HzRd = rdSelectedStimulusTypes.Contains(ReflexSignalType.StimulusTone1000Hz);
            Use500HzRd = rdSelectedStimulusTypes.Contains(ReflexSignalType.StimulusTone500Hz);
        }
        
        private void ReflexDecayOptionsDialogVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as string literals, so they must stay identical to the
            // names passed to SetValue in the property setters.
            switch (e.PropertyName)
            {
                case "IncludeRd":
                    // Only IncludeRd is forwarded to the general selection, and it does not affect
                    // any checkbox enable state.
                    _generalSelection.SelectionChanged();
                    break;
                case "IncludeRdIpsi":
                case "IncludeRdContra":
                    SetIfIpsiContraCheckBoxesAreEnabled();
                    break;
                case "Use500HzRd":
                case "Use1000HzRd":
                    SetIfStimulusTypesCheckBoxesAreEnabled();
                    break;
            }
        }

        #region IncludeRd
        public bool IncludeRd
        {
            get { return GetValue<bool>("IncludeRd"); }
            set { SetValue("IncludeRd", value); }
        }

        public bool DecayCheckBoxIsEnabled
        {
            get { return GetValue<bool>("DecayCheckBoxIsEnabled"); }
            set { SetValue("DecayCheckBoxIsEnabled", value); }
        }

        public double PauseRd
        {
            get { return GetValue<double>("PauseRd"); }
            set { SetValue("PauseRd", value); }
        }

        public IList<double> PauseValues
        {
            get { return _pauseValues; }
        }

        #endregion

        #region ipsi- and contralateral

        public bool IncludeRdIpsi
        {
            get { return GetValue<bool>("IncludeRdIpsi"); }
            set
            {
                SetValue("IncludeRdIpsi", value);
            }
        }

        public bool RdIpsiCheckBoxIsEnabled
        {
            get { return GetValue<bool>("RdIpsiCheckBoxIsEnabled"); }
            set { SetValue("RdIpsiCheckBoxIsEnabled", value); }
        }

        public bool IncludeRdContra
        {
            get { return GetValue<bool>("IncludeRdContra"); }
            set
            {
                SetValue("IncludeRdContra", value);
            }
        }

        public bool RdContraCheckBoxIsEnabled
        {
            get { return GetValue<bool>("RdContraCheckBoxIsEnabled"); }
            set { SetValue("RdContraCheckBoxIsEnabled", value); }
        }

        /// <summary>
        /// Keeps at least one side selected. When both sides are on, both checkboxes stay editable.
        /// When only one is on, its checkbox is disabled so it cannot be cleared. For example, Ipsi
        /// on and Contra off gives RdIpsiCheckBoxIsEnabled false and RdContraCheckBoxIsEnabled
        /// true. If both are off, as the stored settings could make them, both checkboxes are
        /// enabled.
        /// </summary>
        private void SetIfIpsiContraCheckBoxesAreEnabled()
        {
            if (IncludeRdIpsi && IncludeRdContra)
            {
                RdIpsiCheckBoxIsEnabled = true;
                RdContraCheckBoxIsEnabled = true;
            }
            else
            {
                RdIpsiCheckBoxIsEnabled = !IncludeRdIpsi;
                RdContraCheckBoxIsEnabled = !IncludeRdContra;
            }
        }



        #endregion

        #region StimulusTypes
      
        public bool Use500HzRd
        {
            get { return GetValue<bool>("Use500HzRd"); }
            set { SetValue("Use500HzRd", value); }
        }
        public bool Use500HzRdCheckboxIsEnabled
        {
            get { return GetValue<bool>("Use500HzRdCheckboxIsEnabled"); }
            set { SetValue("Use500HzRdCheckboxIsEnabled", value); }
        }

        public bool Use1000HzRd
        {
            get { return GetValue<bool>("Use1000HzRd"); }
            set { SetValue("Use1000HzRd", value); }
        }
        public bool Use1000HzRdCheckboxIsEnabled
        {
            get { return GetValue<bool>("Use1000HzRdCheckboxIsEnabled"); }
            set { SetValue("Use1000HzRdCheckboxIsEnabled", value); }
        }

        /// <summary>
        /// Applies the same rule to the tones: with only 500 Hz selected, its checkbox is disabled
        /// and the 1000 Hz checkbox stays enabled.
        /// </summary>
        private void SetIfStimulusTypesCheckBoxesAreEnabled()
        {
            if (Use1000HzRd && Use500HzRd)
            {
                Use500HzRdCheckboxIsEnabled = true;
                Use1000HzRdCheckboxIsEnabled = true;
            }
            else
            {
                Use500HzRdCheckboxIsEnabled = !Use500HzRd;
                Use1000HzRdCheckboxIsEnabled = !Use1000HzRd;
            }
        }

        #endregion

        internal void UpdateSettings()
        {
            // The list is built in a fixed order, with 500 Hz before 1000 Hz. If neither tone is
            // selected, it is sent as an empty array.
            var rdSelectedStimulusTypes = new List<ReflexSignalType>();
            if (Use500HzRd)
            {
                rdSelectedStimulusTypes.Add(ReflexSignalType.StimulusTone500Hz);
            }
            if (Use1000HzRd)
            {
                rdSelectedStimulusTypes.Add(ReflexSignalType.StimulusTone1000Hz);
            }
            // The auto-stimulus value carries the same two tone flags again, in a second form.
            var autoStimulus = new ReflexDecayAutoStimulus() { AutoStimulus500Hz = Use500HzRd, AutoStimulus1000Hz = Use1000HzRd };
            // Each call creates a new TransactionId, so repeated calls send separate commands.
            var setGeneralSettingCommand = new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexDecayMeasurementSettingId, object>()
                {
                    {ReflexDecayMeasurementSettingId.PauseTime, PauseRd},
                    {ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence, IncludeRdContra},
                    {ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence, IncludeRdIpsi},
                    {ReflexDecayMeasurementSettingId.SelectedStimulusTypes, rdSelectedStimulusTypes.ToArray()},
                    {ReflexDecayMeasurementSettingId.AutoStimulus, autoStimulus}
                });

            // Changes reach the stored settings only through this send. Closing the dialog without
            // calling UpdateSettings leaves the stored settings as they were.
            _messenger.Send(setGeneralSettingCommand);
        }
    }
}
