/*
 * Drives the levels calibration page: it builds row tables for probe tones and for ipsilateral and
 * contralateral reflex signals, wraps each in a LevelAdjustVM, and adds insert and supra-aural
 * microphone correction panels. UpdateFromReadModel copies the read model's levels, coupler names,
 * HL calibration, display settings and microphone corrections into those panels. It runs once on
 * construction and again whenever a calibration settings, reflex level, microphone correction,
 * hardware info or active probe event arrives. The two show-reading switches fan out to all three
 * adjust panels and are written back to the read model's settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;


using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    internal class LevelsCalibrationVM : CalibrationVMBase
    {
        /// <summary>
        /// Source of every level shown; it stays null when the parameterless constructor is used,
        /// which the ShowFinalReading and ShowFrequencyReading setters check for.
        /// </summary>
        private readonly Interface.Calibration.Model.ICalibrationReadModel _readModel;

        /// <summary>
        /// InitializeTables fills these with deferred Select queries, so they hold queries rather
        /// than lists and each fresh enumeration creates new entry objects.
        /// </summary>
        protected IEnumerable<LevelEntryProbeToneVM> ProbeToneTable;
        protected IEnumerable<LevelEntryReflexVM> IpsiReflexTable;
        protected IEnumerable<LevelEntryReflexVM> ContraReflexTable;

        public LevelsCalibrationVM(IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, IZodiacDevice device, Interface.Calibration.Model.ICalibrationReadModel readModel, Jalvetro.Framework.DialogService.Interface.IDialogService dialogService)
            : base(messenger, deviceDetailsProvider, device)
        {
            _readModel = readModel;

            // The tables must exist before the adjust view models below are created, because those
            // constructors receive them.
            InitializeTables();

            // The probe-tone panel hides the RETSPL column by giving it zero width; the reflex
            // panels keep it.
            ProbeToneAdjustVM = new LevelAdjustVM<LevelEntryProbeToneVM>(ProbeToneTable, false, false, messenger, deviceDetailsProvider, device, readModel, dialogService)
            {
                TargetLevel = "-",
                TypeName = StringResource.ProbeToneLevel,
                ColWidthRETSPL = new GridLength(0)
            };


            IpsiReflexAdjustVM = new LevelAdjustVM<LevelEntryReflexVM>(IpsiReflexTable, true, false, messenger, deviceDetailsProvider, device, readModel, dialogService)
            {
                TargetLevel = "-",
                TypeName = StringResource.ReflexStimulusLevel
            };

            // The contralateral panel differs from the ipsilateral one only in its third
            // constructor argument and in its table of contra entries.
            ContraReflexAdjustVM = new LevelAdjustVM<LevelEntryReflexVM>(ContraReflexTable, true, true, messenger, deviceDetailsProvider, device, readModel, dialogService)
            {
                TargetLevel = "-",
                TypeName = StringResource.ReflexStimulusLevel
            };

            // The last argument matches the property it is stored in: true for the insert set,
            // false for the supra-aural set.
            MicrophoneCorrectionsInsertVM = new LevelMicrophoneCorrectionsVM(messenger,deviceDetailsProvider,device, readModel, dialogService, true);

            MicrophoneCorrectionsSupraVM = new LevelMicrophoneCorrectionsVM(messenger,deviceDetailsProvider, device, readModel, dialogService, false);

            // Fills every panel once before subscribing, so the page shows current data even if no
            // event follows; each registered handler below just repeats this refresh.
            UpdateFromReadModel();
            Messenger.Register<Interface.Calibration.Model.CalibrationMicrophoneCorrectionUpdatedEvent>(this, HandleEvent);
            Messenger.Register<Interface.Calibration.Model.CalibrationReflexLevelsHLEvent>(this, HandleEvent);
            Messenger.Register<Interface.Calibration.Model.CalibrationDataUpdatedEvent<Interface.Calibration.Model.CalibrationSettings>>(this, HandleEvent);
        }

        private void HandleEvent(Interface.Calibration.Model.CalibrationDataUpdatedEvent<Interface.Calibration.Model.CalibrationSettings> ev)
        {
            UpdateFromReadModel();
        }

        private void HandleEvent(Interface.Calibration.Model.CalibrationReflexLevelsHLEvent obj)
        {
            UpdateFromReadModel();
        }


        private void HandleEvent(Interface.Calibration.Model.CalibrationMicrophoneCorrectionUpdatedEvent obj)
        {
            UpdateFromReadModel();
        }

        public string MicInsertTitle
        {
            get
            {
                return Utils.ToString(Interface.Calibration.CalibrationCoupler.InsertLeft) + " / " +
                        Utils.ToString(Interface.Calibration.CalibrationCoupler.InsertRight);
            }
        }

        public string MicSupraTitle
        {
            get
            {
                return Utils.ToString(Interface.Calibration.CalibrationCoupler.SupraauralLeft) + " / " +
                        Utils.ToString(Interface.Calibration.CalibrationCoupler.SupraauralRight);
            }
        }


        /// <summary>
        /// Asks each adjust panel in turn; because || short-circuits, once a panel returns true the
        /// panels after it are not asked.
        /// </summary>
        public override bool Leaving()
        {
            return ProbeToneAdjustVM.Leaving() || IpsiReflexAdjustVM.Leaving() || ContraReflexAdjustVM.Leaving();
        }

        protected override void HandleEvent(Interface.Calibration.Model.CalibrationDataUpdatedEvent<TestModel.Interface.HardwareInfo> ev)
        {
            base.HandleEvent(ev);
            UpdateFromReadModel();
        }

        /// <summary>
        /// Calls Leaving on the panels before the base class reacts to the probe change, ignoring
        /// its result; the refresh then reads the levels again using the current IsQuickCheck
        /// value.
        /// </summary>
        protected override void HandleEvent(ActiveProbeChangedEvent ev)
        {
            Leaving();
            base.HandleEvent(ev);
            UpdateFromReadModel();
        }

        /// <summary>
        /// Copies read-model data into the three panels in a fixed pattern: coupler name, save
        /// dialog off, identifier text, then per-row values looked up by probe tone or signal type,
        /// then Table.OnItemChanged once all rows are written. Sensitivity is converted with
        /// Utils.To_dB_SPL_1V; the other values are copied unchanged.
        /// </summary>
        private void UpdateFromReadModel()
        {
            var probeToneLevels = _readModel.ProbeToneSignalLevels(IsQuickCheck);
            ProbeToneAdjustVM.Coupler = Utils.ToString(probeToneLevels.Coupler);
            ProbeToneAdjustVM.ShowSaveDialog = false;
            // IsQuickCheck selects both which level set is read and which probe name is shown.
            ProbeToneAdjustVM.IdentifierName = IsQuickCheck ? StringResource.QuickCheckProbe : StringResource.DiagnosticProbe;
            foreach (var pt in ProbeToneAdjustVM.Table)
            {
                var level = probeToneLevels.GetLevel(pt.ProbeTone);
                pt.Sensitivity_dB1V = Utils.To_dB_SPL_1V(level.Sensitivity);
                pt.TargetSPL = level.TargetSPL;
                pt.MicCorr = level.MicCorr;
                pt.FinalReading = level.FinalReading;
                pt.FrequencyReading = level.FrequencyReading;
                pt.Correction = level.Correction_dB;
                pt.PlayedVM.SetDoneOrNotMeasured(level.Played);
            }
            ProbeToneAdjustVM.Table.OnItemChanged();

            {
                var ipsiReflexLevels = _readModel.ReflexLevels(IsQuickCheck, false);
                IpsiReflexAdjustVM.Coupler = Utils.ToString(ipsiReflexLevels.Coupler);
                IpsiReflexAdjustVM.ShowSaveDialog = false;
                IpsiReflexAdjustVM.IdentifierName = IsQuickCheck ? StringResource.QuickCheckProbe : StringResource.DiagnosticProbe;
                // The reflex panels also take the HL calibration of their level set; the
                // probe-tone panel receives none.
                IpsiReflexAdjustVM.SetHLCalibration(ipsiReflexLevels.HL_Calibration);
                foreach (var ipsi in IpsiReflexAdjustVM.Table)
                {
                    var level = ipsiReflexLevels.GetLevel(ipsi.SignalType);
                    ipsi.Sensitivity_dB1V = Utils.To_dB_SPL_1V(level.Sensitivity);
                    ipsi.TargetSPL = level.TargetSPL;
                    ipsi.MicCorr = level.MicCorr;
                    ipsi.FinalReading = level.FinalReading;
                    ipsi.FrequencyReading = level.FrequencyReading;
                    ipsi.Correction = level.Correction_dB;
                    ipsi.RETSPL = level.RETSPL;
                    ipsi.PlayedVM.SetDoneOrNotMeasured(level.Played);
                }
                IpsiReflexAdjustVM.Table.OnItemChanged();
                // With no contra phone, every numeric contra column is set to NaN and both coupler
                // texts read as not available, so no numbers from an earlier phone stay visible.
                if (_readModel.CurrentContraReflexPhone != null)
                {
                    var levels = _readModel.CurrentContraReflexPhone.Levels;
                    ContraReflexAdjustVM.ShowSaveDialog = false;
                    ContraReflexAdjustVM.Coupler = Utils.ToString(levels.Coupler);

                    // The identifier follows the phone type: insert contra phone, otherwise
                    // supra-aural.
                    ContraReflexAdjustVM.IdentifierName = _readModel.CurrentContraReflexPhone.Details.Type == ContraPhoneType.InsertContra ?
                         StringResource.InsertContraPhone : StringResource.SupraauralContraPhone;
                    ContraReflexAdjustVM.SetHLCalibration(levels.HL_Calibration);
                    foreach (var contra in ContraReflexAdjustVM.Table)
                    {
                        var level = levels.GetLevel(contra.SignalType);
                        contra.Sensitivity_dB1V = Utils.To_dB_SPL_1V(level.Sensitivity);
                        contra.TargetSPL = level.TargetSPL;
                        contra.MicCorr = level.MicCorr;
                        contra.FinalReading = level.FinalReading;
                        contra.FrequencyReading = level.FrequencyReading;
                        contra.Correction = level.Correction_dB;
                        contra.RETSPL = level.RETSPL;
                        contra.PlayedVM.SetDoneOrNotMeasured(level.Played);
                    }
                    // The coupler-change text names whichever coupler Utils.GetAlternativeCoupler
                    // returns for the current one.
                    ContraReflexAdjustVM.CouplerChangeText = Utils.ToString(Utils.GetAlternativeCoupler(levels.Coupler));
                    ContraReflexAdjustVM.Table.OnItemChanged();
                }
                else
                {
                    foreach (var contra in ContraReflexAdjustVM.Table)
                    {
                        contra.Sensitivity_dB1V = double.NaN;
                        contra.TargetSPL = double.NaN;
                        contra.MicCorr = double.NaN;
                        contra.FinalReading = double.NaN;
                        contra.FrequencyReading = double.NaN;
                        contra.Correction = double.NaN;
                        contra.RETSPL = double.NaN;
                    }
                    ContraReflexAdjustVM.CouplerChangeText = StringResource.NotAvailable;
                    ContraReflexAdjustVM.Coupler = StringResource.NotAvailable;
                    ContraReflexAdjustVM.Table.OnItemChanged();
                }

                // Assigning through the properties pushes the setting to all three panels and
                // writes the same value back to the read model's settings.
                ShowFinalReading = _readModel.Settings.ShowFinalReading;
                ShowFrequencyReading = _readModel.Settings.ShowFrequencyReading;
                // The probe-tone and ipsi panels always use the insert microphone correction; the
                // contra panel uses insert or supra-aural by phone type, and null when no contra
                // phone is present.
                ProbeToneAdjustVM.SetMicrophoneCorrections(_readModel.MicrophoneCorrection(true));
                IpsiReflexAdjustVM.SetMicrophoneCorrections(_readModel.MicrophoneCorrection(true));
                ContraReflexAdjustVM.SetMicrophoneCorrections(_readModel.CurrentContraReflexPhone != null ? _readModel.MicrophoneCorrection(_readModel.CurrentContraReflexPhone.Details.Type == ContraPhoneType.InsertContra) : null);
                

            }

        }

        /// <summary>
        /// Disposes the base first, then the five child view models this class created.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ProbeToneAdjustVM.Dispose();
            IpsiReflexAdjustVM.Dispose();
            ContraReflexAdjustVM.Dispose();
            MicrophoneCorrectionsInsertVM.Dispose();
            MicrophoneCorrectionsSupraVM.Dispose();

        }



        /// <summary>
        /// Builds only the tables; the panels, read model and event registrations all stay unset on
        /// an instance made this way.
        /// </summary>
        public LevelsCalibrationVM()
        {
            InitializeTables();
        }

        private void InitializeTables()
        {
            ProbeToneTable = Utils.ProbeTones.Select(s => new LevelEntryProbeToneVM(s));
            IpsiReflexTable = Utils.ReflexSignals.Select(s => new LevelEntryReflexVM(s, false));
            ContraReflexTable = Utils.ReflexSignals.Select(s => new LevelEntryReflexVM(s, true));
        }

        /// <summary>
        /// The setter reaches into all three panels, so it needs them to exist; the main
        /// constructor first assigns it inside UpdateFromReadModel, after the panels are built.
        /// </summary>
        public bool ShowFinalReading
        {
            get { return GetValue<bool>("ShowFinalReading"); }
            set
            {
                SetValue("ShowFinalReading", value);
                ProbeToneAdjustVM.ShowFinalReading = value;
                IpsiReflexAdjustVM.ShowFinalReading = value;
                ContraReflexAdjustVM.ShowFinalReading = value;
                if (_readModel != null)
                    _readModel.Settings.ShowFinalReading = value;
            }
        }

        public bool ShowFrequencyReading
        {
            get { return GetValue<bool>("ShowFrequencyReading"); }
            set
            {
                SetValue("ShowFrequencyReading", value);
                ProbeToneAdjustVM.ShowFrequencyReading = value;
                IpsiReflexAdjustVM.ShowFrequencyReading = value;
                ContraReflexAdjustVM.ShowFrequencyReading = value;
                if (_readModel != null)
                    _readModel.Settings.ShowFrequencyReading = value;
            }
        }

        public LevelAdjustVM<LevelEntryProbeToneVM> ProbeToneAdjustVM { get; protected set; }
        public LevelAdjustVM<LevelEntryReflexVM> IpsiReflexAdjustVM { get; protected set; }
        public LevelAdjustVM<LevelEntryReflexVM> ContraReflexAdjustVM { get; protected set; }
        public LevelMicrophoneCorrectionsVM MicrophoneCorrectionsInsertVM { get; protected set; }
        public LevelMicrophoneCorrectionsVM MicrophoneCorrectionsSupraVM { get; protected set; }

    }
}
