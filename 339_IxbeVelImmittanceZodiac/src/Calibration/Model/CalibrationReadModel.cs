/*
 * Keeps an in-memory view of a device's immittance calibration (probes, pressure points, contra
 * reflex phones and settings) and changes it as events are passed to the Process overloads. The
 * constructor seeds it with defaults from InitialCalibrationDataUtil and with no settings.
 * Persisted data then replaces the probe and phone objects, and a settings event pushes its reflex
 * HL values onto those objects and recomputes microphone corrections. Persisted data does not
 * apply settings itself, so settings must arrive after it for HL and correction values to reach
 * the current objects. MicrophoneCorrectionCalc interpolates frequency/response pairs to give each
 * level its MicCorr, after which target SPL is recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Zodiac.Calibration.Model
{
    /// <summary>
    /// Each Process overload changes the shared probe, phone and Settings objects in place, so one
    /// event's effect carries into later events that read them.
    /// </summary>
    public class CalibrationReadModel : ReadModel<CalibrationId, string, ICalibrationData>
                                        , ICalibrationReadModel, ICalibrationData
                                        , IQueryModel<IEvent<CalibrationId>>
                                        , IQueryModel<OpenForEditUpdatedEvent<CalibrationId>>
                                        , IQueryModel<DataModelUpdatedEvent<CalibrationId, string, ICalibrationData>>
                                        , IQueryModel<CalibrationDataUpdatedEvent<PersistedCalibrationData>>
                                        , IQueryModel<CalibrationDataUpdatedEvent<CalibrationSettings>>
                                        , IQueryModel<CalibrationDataUpdatedEvent<HardwareInfo>>
                                        , IQueryModel<CalibrationDataUpdatedEvent<ContraPhoneCalibration>>
                                        , IQueryModel<CalibrationProbeStatusUpdatedEvent>
                                        , IQueryModel<CalibrationAdmittanceDataUpdatedEvent>
                                        , IQueryModel<CalibrationPressureUpdatedEvent>
                                        , IQueryModel<CalibrationMicrophoneCorrectionUpdatedEvent>
                                        , IQueryModel<CalibrationReflexLevelsHLEvent>
    {
        private ILogger _logger;
        /// <summary>
        /// Backing field for CurrentContraReflexPhone, whose setter also files the phone into
        /// InsertContraPhone or SupraContraPhone by type.
        /// </summary>
        private ContraPhoneCalibration _currentContraReflexPhone;
        
        public CalibrationReadModel(CalibrationId calibrationId, ILogger logger) : base(calibrationId)
        {
            _logger = logger;
            // Starts with default probe data and null settings. The null makes
            // InitializeCalibrationSettings return at once, so no HL or microphone correction is
            // applied until a settings event arrives.
            InitializePersistedCalibrationData(InitialCalibrationDataUtil.CreateEmpty());
            InitializeCalibrationSettings(null);
        }
        
        // --------------------------------------------------------------------
        
        public void Process(CalibrationDataUpdatedEvent<PersistedCalibrationData> ev)
        {
            var data = ev.Field;
            InitializePersistedCalibrationData(data);
        }
        public void Process(CalibrationDataUpdatedEvent<CalibrationSettings> ev)
        {
            var settings = ev.Field;
            InitializeCalibrationSettings(settings);
        }
        private void InitializeCalibrationSettings(CalibrationSettings settings)
        {
            // Settings is replaced even when null, which makes MicrophoneCorrectionInsert and
            // MicrophoneCorrectionSupra null as well.
            Settings = settings;
            if (Settings == null) return;
            
            if (QuickCheckProbe != null)
            {
                // The single ipsi HL value from settings is shared by both probes.
                QuickCheckProbe.ReflexLevels.HL_Calibration = Settings.ReflexHL_Ipsi;
            }
            if (DiagnosticProbe != null)
            {
                DiagnosticProbe.ReflexLevels.HL_Calibration = Settings.ReflexHL_Ipsi;
            }
            if (CurrentContraReflexPhone != null)
            {
                // Contra HL depends on the type of the selected phone: an insert phone takes
                // ReflexHL_ContraInsert, and any other type takes ReflexHL_ContraSupra.
                CurrentContraReflexPhone.Levels.HL_Calibration = CurrentContraReflexPhone.Details.Type == ContraPhoneType.Insert 
                        ? Settings.ReflexHL_ContraInsert
                        : Settings.ReflexHL_ContraSupra;
            }
            
            // Runs after the HL values are set, so UpdateTargetSPL uses both the new HL and the
            // new corrections.
            MicrophoneCorrectionsUpdated();
        }
        
        /// <summary>
        /// Replaces object references without touching HL or MicCorr. The values inside data stay
        /// as they are until a settings or correction event recomputes them.
        /// </summary>
        private void InitializePersistedCalibrationData(PersistedCalibrationData data)
        {
            QuickCheckProbe = data.QuickCheckProbe;
            DiagnosticProbe = data.DiagnosticProbe;
            DevicePressureCalibration = data.DevicePressure;
            
            InsertContraPhone = data.InsertContraPhone;
            SupraContraPhone = data.SupraContraPhone;
            
            // Goes through the property setter, so the insert or supra slot matching this phone's
            // type is overwritten with it, replacing the value just copied from data.
            CurrentContraReflexPhone = data.CurrentContraPhone;
        }
        
        private void MicrophoneCorrectionsUpdated()
        {
            // Both probes use the insert microphone correction. Only the contra phone switches to
            // the supra table when it is not an insert.
            var mCorrCalc = new MicrophoneCorrectionCalc(MicrophoneCorrectionInsert);
            // Either probe may be null, hence the null-conditional checks below.
            var list = new List<ProbeCalibrationData>() { QuickCheckProbe, DiagnosticProbe };
            foreach (var probe in list)
            {
                if (probe?.ProbeToneSignalLevels != null)
                {
                    foreach (var p in probe.ProbeToneSignalLevels.Levels)
                    {
                        // With no valid correction table, every MicCorr set here becomes NaN.
                        p.MicCorr = mCorrCalc.GetCorrection(p.ProbeTone);
                    }
                }
                if (probe?.ReflexLevels != null)
                {
                    foreach (var r in probe.ReflexLevels.Levels)
                    {
                        // Reflex levels are corrected by signal type: probe pips get 0, and
                        // pure-tone pips get the interpolated value at their frequency.
                        r.MicCorr = mCorrCalc.GetCorrection(r.Signal);
                    }
                    // Target SPL is recomputed only after every MicCorr of these levels has been
                    // set.
                    probe.ReflexLevels.UpdateTargetSPL();
                }
            }
            
            if (CurrentContraReflexPhone != null)
            {
                // Rebuilt for the contra phone because its table depends on whether the phone is
                // an insert or a supra phone.
                mCorrCalc = new MicrophoneCorrectionCalc(MicrophoneCorrection(CurrentContraReflexPhone.Details.Type == ContraPhoneType.Insert));
                foreach (var level in CurrentContraReflexPhone.Levels.Levels)
                {
                    level.MicCorr = mCorrCalc.GetCorrection(level.Signal);
                }
                CurrentContraReflexPhone.Levels.UpdateTargetSPL();
            }
        }

        /// <summary>
        /// Hardware info events are accepted but change nothing in this model.
        /// </summary>
        public void Process(CalibrationDataUpdatedEvent<HardwareInfo> ev)
        {
        }
        
        public void Process(CalibrationProbeStatusUpdatedEvent ev)
        {
            // The probe is chosen by IsQuickCheck before the switch, even for ReflexContra, which
            // writes to the current contra phone's status instead.
            var status = ProbeCalibrationData(ev.IsQuickCheck).Status;
            // Status fields with no case here are ignored.
            switch (ev.StatusField)
            {
                case CalibrationProbeStatusField.Pressure:
                    status.Pressure = ev.Status;
                    break;
                case CalibrationProbeStatusField.ProbeTone:
                    status.Probetone = ev.Status;
                    break;
                case CalibrationProbeStatusField.ReflexIpsi:
                    status.IpsiReflex = ev.Status;
                    break;
                case CalibrationProbeStatusField.ReflexContra:
                    this.CurrentContraReflexPhone.Status = ev.Status;
                    break;
                case CalibrationProbeStatusField.Admittance:
                    status.Admittance = ev.Status;
                    break;
            }
        }

        public void Process(CalibrationPressureUpdatedEvent ev)
        {
            switch (ev.Sensor)
            {
                case CalibrationPressureSensor.Device:
                    // Device pressure stores ev.Value itself, while the probe cases below store a
                    // new list made by ToList.
                    DevicePressureCalibration = ev.Value;
                    break;
                case CalibrationPressureSensor.QuickCheckProbe:
                    QuickCheckProbe.PressureCalibration = ev.Value.ToList();
                    break;
                case CalibrationPressureSensor.DiagnositicProbe:
                    DiagnosticProbe.PressureCalibration = ev.Value.ToList();
                    break;
            }
        }
        
        public void Process(CalibrationAdmittanceDataUpdatedEvent ev)
        {
            // True selects the quick-check probe and false the diagnostic one. Both admittance
            // lists are replaced with new lists.
            ProbeCalibrationData(ev.IsQuickCheck).AdmittanceCalibration = ev.Data.ToList();
            ProbeCalibrationData(ev.IsQuickCheck).AdmittanceDeviations_226Hz = ev.Deviations_226Hz.ToList();
        }

        
        // --------------------------------------------------------------------

        public CalibrationReflexLevels ReflexLevels(bool isQuickCheck, bool contra)
        {
            // For contra, isQuickCheck is ignored, because contra levels belong to the selected
            // contra phone rather than to a probe.
            if (contra) return CurrentContraReflexPhone.Levels;
            return ProbeCalibrationData(isQuickCheck).ReflexLevels;
        }

        public CalibrationProbeToneSignalLevels ProbeToneSignalLevels(bool isQuickCheck)
        {
            return ProbeCalibrationData(isQuickCheck).ProbeToneSignalLevels;
        }

        
        /// <summary>
        /// Holds the five default points 0, -600, -300, 200 and 400 from CreateEmpty until
        /// persisted data or a Device pressure event replaces it.
        /// </summary>
        public IList<CalibrationPressurePoint> DevicePressureCalibration { get; private set; }

        
        public ProbeCalibrationData QuickCheckProbe { get; private set; }
        public ProbeCalibrationData DiagnosticProbe { get; private set; }
        public ProbeCalibrationData ProbeCalibrationData(bool isQuickCheck)
        {
            // False selects the diagnostic probe; only true selects the quick-check probe.
            if (!isQuickCheck) return DiagnosticProbe;
            return QuickCheckProbe;
        }
        

        // --------------------------------------------------------------------
        
        public void Process(CalibrationDataUpdatedEvent<ContraPhoneCalibration> ev)
        {
            // The setter already stores a non-null phone in InsertContraPhone or SupraContraPhone.
            // A null value clears only the current phone and leaves both slots as they were.
            CurrentContraReflexPhone = ev.Field;
            if (CurrentContraReflexPhone != null)
            {
                if (CurrentContraReflexPhone.Details.Type == ContraPhoneType.Insert)
                {
                    InsertContraPhone = CurrentContraReflexPhone;
                }
                else
                {
                    SupraContraPhone = CurrentContraReflexPhone;
                }
                
                // MicCorr is refreshed here and target SPL is recomputed to include it.
                MicrophoneCorrectionCalc mCorrCalc = new MicrophoneCorrectionCalc(
                    MicrophoneCorrection(CurrentContraReflexPhone.Details.Type == ContraPhoneType.Insert));
                // If Settings is null, the correction table is null and every contra MicCorr set
                // here becomes NaN.
                foreach (CalibrationReflexLevel l in CurrentContraReflexPhone.Levels.Levels)
                {
                    l.MicCorr = mCorrCalc.GetCorrection(l.Signal);
                }
                CurrentContraReflexPhone.Levels.UpdateTargetSPL();
            }
        }

        // --------------------------------------------------------------------
        
        public ContraPhoneCalibration CurrentContraReflexPhone
        {
            get { return _currentContraReflexPhone; }
            // Private, so only persisted data and contra phone events can change which phone is
            // selected.
            private set
            {
                _currentContraReflexPhone = value;
                if (_currentContraReflexPhone != null)
                {
                    if (_currentContraReflexPhone.Details.Type == ContraPhoneType.Insert)
                    {
                        InsertContraPhone = _currentContraReflexPhone;
                    }
                    else
                    {
                        SupraContraPhone = _currentContraReflexPhone;
                    }
                }
            }
        }
        
        /// <summary>
        /// Keeps the last phone of each type, so after a supra phone is selected the earlier insert
        /// calibration is still reachable here.
        /// </summary>
        public ContraPhoneCalibration InsertContraPhone { get; private set; }
        public ContraPhoneCalibration SupraContraPhone  { get; private set; }
        
        /// <summary>
        /// Null while Settings is null.
        /// </summary>
        public MicrophoneCorrections MicrophoneCorrectionInsert
        {
            get { return Settings?.MicrophoneCorrectionInsert; }
        }
        public MicrophoneCorrections MicrophoneCorrectionSupra
        {
            get { return Settings?.MicrophoneCorrectionSupra; }
        }
        
        public MicrophoneCorrections MicrophoneCorrection(bool insert)
        {
            // False selects the supra table.
            if (!insert) return MicrophoneCorrectionSupra;
            return MicrophoneCorrectionInsert;
        }

        /// <summary>
        /// Requires Settings to be set, because it writes the new table into Settings before
        /// recomputing every probe and contra correction.
        /// </summary>
        public void Process(CalibrationMicrophoneCorrectionUpdatedEvent ev)
        {
            if (ev.IsInsert)
            {
                Settings.MicrophoneCorrectionInsert = ev.Correction;
            }
            else
            {
                Settings.MicrophoneCorrectionSupra = ev.Correction;
            }
            MicrophoneCorrectionsUpdated();
        }
        
        // --------------------------------------------------------------------

        public void Process(CalibrationReflexLevelsHLEvent ev)
        {
            // A contra HL change does nothing when no contra phone is selected.
            if (ev.Contra)
            {
                if (CurrentContraReflexPhone != null)
                {
                    CurrentContraReflexPhone.Levels.HL_Calibration = ev.HL;
                    CurrentContraReflexPhone.Levels.UpdateTargetSPL();
                    foreach (var level in CurrentContraReflexPhone.Levels.Levels)
                    {
                        // Readings are cleared to NaN and Played is reset, so every level has to
                        // be measured again at the new HL.
                        level.FinalReading = Double.NaN;
                        level.FrequencyReading = Double.NaN;
                        level.Played = false;
                    }
                    if (CurrentContraReflexPhone.Details.Type == ContraPhoneType.Insert)
                    {
                        // Writes the HL back into Settings by phone type, so the stored settings
                        // carry the same value.
                        Settings.ReflexHL_ContraInsert = ev.HL;
                    }
                    else
                    {
                        Settings.ReflexHL_ContraSupra = ev.HL;
                    }
                }
            }
            else
            {
                // Only the chosen probe's levels are updated, although the ipsi HL in settings is
                // shared by both probes.
                var probeCalibrationData = ProbeCalibrationData(ev.IsQuickCheck);
                if (probeCalibrationData != null)
                {
                    probeCalibrationData.ReflexLevels.HL_Calibration = ev.HL;
                    probeCalibrationData.ReflexLevels.UpdateTargetSPL();
                    foreach (var level in probeCalibrationData.ReflexLevels.Levels)
                    {
                        level.FinalReading = Double.NaN;
                        level.FrequencyReading = Double.NaN;
                        level.Played = false;
                    }
                }
                // Runs even when the chosen probe is null.
                Settings.ReflexHL_Ipsi = ev.HL;
            }
        }

        /// <summary>
        /// Null until a settings event arrives. Several handlers above write into it directly.
        /// </summary>
        public CalibrationSettings Settings { get; private set; }
    }

    /// <summary>
    /// Builds the default calibration data the read model starts from.
    /// </summary>
    static class InitialCalibrationDataUtil
    {
        /// <summary>
        /// Probe tones used for the default admittance entries and probe-tone signal levels.
        /// </summary>
        private static IList<Int32> ProbeTones = new List<Int32>() { 226, 678, 800, 1000 };
        /// <summary>
        /// The eight reflex signals that get default levels. Pips250 and Pips6000 are handled by
        /// MicrophoneCorrectionCalc but are not included here.
        /// </summary>
        private static IList<ReflexSignalType> ReflexSignals = new List<ReflexSignalType>() {
                    ReflexSignalType.Pips500,
                    ReflexSignalType.Pips1000,
                    ReflexSignalType.Pips2000,
                    ReflexSignalType.Pips3000,
                    ReflexSignalType.Pips4000,
                    ReflexSignalType.ProbePip071_2,
                    ReflexSignalType.ProbePip16_25,
                    ReflexSignalType.ProbePip20,
                    };

        public static PersistedCalibrationData CreateEmpty()
        {
            var data = new PersistedCalibrationData();
            {
                data.DevicePressure = CalibrationPressurePoint.CreateList(new int[] { 0, -600, -300, 200, 400 });
                data.QuickCheckProbe = new ProbeCalibrationData();
                data.DiagnosticProbe = new ProbeCalibrationData();
                data.QuickCheckProbe.PressureCalibration = CalibrationPressurePoint.CreateList(new int[] { 0, -600, -300, 200, 400 });
                data.DiagnosticProbe.PressureCalibration = CalibrationPressurePoint.CreateList(new int[] { 0, -600, -300, 200, 400 });
                // Status defaults differ: the quick-check probe passes true to ResetAvailable and
                // the diagnostic probe passes false.
                data.QuickCheckProbe.Status.ResetAvailable(true);
                data.DiagnosticProbe.Status.ResetAvailable(false);

                var list = new List<ProbeType>() { ProbeType.QuickCheck, ProbeType.Diagnostic };
                foreach (var probe in list)
                {
                    var probeData = probe == ProbeType.QuickCheck ? data.QuickCheckProbe : data.DiagnosticProbe;
                    probeData.Serial = "<serial>";
                    
                    // Each admittance entry starts with its probe tone and NaN for the four other
                    // values, for example 226 followed by four NaNs.
                    var deviations = ProbeTones.Select(pt => new Tuple<Int32, Complex, Complex, Double, Double>(pt, Double.NaN, Double.NaN, Double.NaN, Double.NaN)).ToList();
                    probeData.AdmittanceCalibration = deviations.Select(tuple => new CalibrationAdmittanceData(tuple)).ToList();
                    
                    // Each probe tone starts at a level of 85.0, with NaN as its third constructor
                    // value.
                    probeData.ProbeToneSignalLevels = new CalibrationProbeToneSignalLevels()
                    {
                        Coupler = CalibrationCoupler.IEC711, 
                        Levels = ProbeTones.Select(pt => new CalibrationProbeToneSignalLevel(pt, 85.0, Double.NaN)).ToList()
                    };

                    // Each reflex signal starts at 100.0, with NaN for its two remaining
                    // constructor values.
                    probeData.ReflexLevels = GetCalibrationReflexLevels(probe, false);
                }
            }
            return data;
        }

        private static CalibrationReflexLevels GetCalibrationReflexLevels(ProbeType probe, bool contra)
        {
            return new CalibrationReflexLevels()
            {
                Coupler = CalibrationCoupler.IEC711, 
                Levels = ReflexSignals.Select(signal => new CalibrationReflexLevel(signal, 100.0, Double.NaN, Double.NaN)).ToList()
            };
        }
    }
    
    /// <summary>
    /// Holds a correction table as two parallel lists, frequencies in _x and responses in _y, in
    /// the order GetSortedCorrections returns them.
    /// </summary>
    class MicrophoneCorrectionCalc
    {
        private readonly List<Double> _x;
        private readonly List<Double> _y;
        /// <summary>
        /// False when no table was given or the table has no entries. Every frequency lookup then
        /// returns NaN.
        /// </summary>
        private readonly Boolean _valid;
        
        public MicrophoneCorrectionCalc(MicrophoneCorrections correction)
        {
            if (correction != null)
            {
                var corrs = correction.GetSortedCorrections();
                _x = corrs.Select(c => c.Frequency).ToList();
                _y = corrs.Select(c => c.Response).ToList();
                _valid = corrs.Count > 0;
            }
            else
            {
                _valid = false;
            }
        }

        public Double GetCorrection(ReflexSignalType signal)
        {
            // Pure-tone pips map to their frequency, so Pips2000 looks up 2000. The three probe
            // pip signals get a fixed correction of 0, and any other signal yields NaN.
            switch (signal)
            {
                case ReflexSignalType.Pips250:
                    return GetCorrection(250);
                case ReflexSignalType.Pips500:
                    return GetCorrection(500);
                case ReflexSignalType.Pips1000:
                    return GetCorrection(1000);
                case ReflexSignalType.Pips2000:
                    return GetCorrection(2000);
                case ReflexSignalType.Pips3000:
                    return GetCorrection(3000);
                case ReflexSignalType.Pips4000:
                    return GetCorrection(4000);
                case ReflexSignalType.Pips6000:
                    return GetCorrection(6000);
                case ReflexSignalType.ProbePip16_25:
                case ReflexSignalType.ProbePip20:
                case ReflexSignalType.ProbePip071_2:
                    return 0;
            }
            return Double.NaN;
        }
        
        public Double GetCorrection(Double frequency)
        {
            if (!_valid) return Double.NaN;
            // Interpolates the response at the given frequency from the table's frequency/response
            // pairs.
            return NorsaVel.NumLib.Interpolation.Linear.Interpolate(_x, _y, frequency);
        }
    }
}
