/*
 * Builds the reference spectrum for the current sound by level-correcting a source curve and
 * optionally adding vocal effort, chirp correction and P2S, and converts such curves between the
 * 161 and 21-point resolutions. It picks the applied REUG and RECD curves from the stored record
 * when usable, otherwise from DataHandler. It also keeps per-speaker spectrum calibration validity
 * flags and applies room-calibration changes to the player. DataReady notifications are filtered
 * for suppressed ears before being forwarded. After SetIMCHandler is called, a command handler is
 * created whose events are re-raised from this object.
 */
namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    using Constants = BriteMex.Plugin.Rem.Data.Constants;
    using System;
    using BriteMex.Plugin.Rem.Logic.Interfaces;
    using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
    using System.Collections.Generic;

    using IxbeVel.MediaConfiguration;
    using BriteMex.Diagnostics;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Plugin;
    using BriteMex.Plugin.Rem;
    using BriteMex.Plugin.Rem.Data;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Rem.Logic.DeviceManager;
    using BriteMex.Plugin.Rem.Logic.DspLibrary;
    using BriteMex.Plugin.Rem.Logic.IMC;
    using BriteMex.Plugin.Rem.Utility;
    using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
    using BriteMex.Plugin.Shared.Vsm.Types;

    using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;

    public partial class RemServiceInterface : ServiceInterfaceEventSync, IService,
        BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.IServiceBase,
        IDeviceControl,
        BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.ITubeCalibration,
        BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.IRefMicCalibration,
        BriteMex.Plugin.Rem.Logic.Interfaces.IDeviceHandling,
        BriteMex.Plugin.Rem.Logic.Interfaces.ITargetRules,
        IDisposable,
        BriteMex.Plugin.Rem.Logic.Interfaces.IProbeTypeProvider,
        BriteMex.Plugin.Rem.Logic.Interfaces.IConfigurationHandler,
        BriteMex.Plugin.Rem.Logic.Interfaces.IStimulusCorrection,
        IParkingSensor
    {
        /// <summary>
        /// Works on a clone of sourceCurve161, so the caller's array is never changed. The steps
        /// run in order: optional vocal effort, level correction to desiredLevel_dB, then the
        /// optional additions. Because chirp correction and P2S are added after the level
        /// correction, they offset the already-levelled curve and are not scaled away by it.
        /// Example: with desiredLevel_dB 65.7, vocal effort is applied at (int)65.7 = 65, while the
        /// level correction still targets 65.7.
        /// </summary>
        public Curve CalculateCurrentReferenceSpectrum(int[] sourceCurve161, int[] chirpCorrectionCurve161, double desiredLevel_dB, double signalLevelRMS_dB, bool applyVocalEffort, bool applyP2S)
        {
            var adjustedSignalLevelRMS_dB = signalLevelRMS_dB;
            var workCurve = new Curve(new CBCurve(sourceCurve161.Clone() as int[]));
            if (applyVocalEffort == true)
            {
                VocalEffortCalc.ApplyVocalEffort(workCurve, (int)desiredLevel_dB);
                // Vocal effort reshapes the curve, so the passed RMS no longer matches it. The RMS
                // is recomputed from the shaped curve and divided by 10, the same scale callers
                // use when they pass Sound levels divided by 10.0.
                adjustedSignalLevelRMS_dB = new RMS().GetValue(workCurve, SpectrumType.A_Weighted_LoudSpeakerDb) / 10.0;
            }

            // Uses the recomputed RMS only when vocal effort ran; otherwise it uses
            // signalLevelRMS_dB as passed.
            CurveHelpers.CurveLevelCorrection(workCurve.cB.FftPoints, workCurve, desiredLevel_dB, adjustedSignalLevelRMS_dB);
            // A null chirpCorrectionCurve161 skips the chirp correction without error.
            if (chirpCorrectionCurve161 != null)
            {
                CurveHelpers.Add(workCurve, chirpCorrectionCurve161);
            }
            if (applyP2S == true)
            {
                CurveHelpers.Add(workCurve, Constants.P2S.cB.FftPoints);
            }
            return workCurve;
        }

        /// <summary>
        /// Calculates the current reference spectrum.
        /// </summary>
        /// <param name="signalType">Signal type for the current sound.</param>
        /// <param name="buttonConfig">The button config for the current sound.</param>
        /// <param name="chirpCorrectionCurve161">The chirp correction curve, mapped to a 161 curve.
        /// If null, no chirp correction curve will be added to reference spectrum.</param>
        /// <param name="applyP2S">Set this to true to add P2S to the spectrum.</param>
        public Curve CalculateCurrentReferenceSpectrum(SignalType signalType, IButtonConfig buttonConfig, int[] chirpCorrectionCurve161, bool applyP2S)
        {
            // Speech, SpeechWithPauses and Swedish use the 01 percentile curve with the peak level
            // and never apply vocal effort. Every other signal type uses the LTASS curve with
            // LevelRMSWithOffset, and vocal effort as decided by ApplyVocalEffort. Both levels are
            // divided by 10, e.g. LevelPeak 650 becomes 65.0.
            if (signalType == SignalType.Speech ||
                signalType == SignalType.SpeechWithPauses ||
                signalType == SignalType.Swedish)
            {
                return CalculateCurrentReferenceSpectrum(buttonConfig.Sound.CurvePercentile161_01, chirpCorrectionCurve161, buttonConfig.SoundLeveldB, buttonConfig.Sound.LevelPeak / 10.0, false, applyP2S);
            }
            else
            {
                var applyVocalEffort = ApplyVocalEffort(buttonConfig);
                return CalculateCurrentReferenceSpectrum(buttonConfig.Sound.CurveLTASS161, chirpCorrectionCurve161, buttonConfig.SoundLeveldB, buttonConfig.Sound.LevelRMSWithOffset / 10.0, applyVocalEffort, applyP2S);
            }
        }

        /// <summary>
        /// Takes the 161 curve down to the 21-point reference resolution and casts it back into a
        /// new R1_33rdOct curve. It then overwrites four fixed points with third-octave equivalent
        /// values taken from the original curve. These overwrites must follow the cast, or the cast
        /// would replace them.
        /// </summary>
        public Curve ConvertToEquivalentReferenceSpectrumForTarget(Curve curve161)
        {
            var curve321 = new Curve(CurveType.CurveTypes.Resolution.R1_33rdOct);
            var outcurve = new Curve(CurveType.CurveTypes.Resolution.R3_3rdOctEq);
            // outcurve only holds the 21-point intermediate result; it is not returned.
            CurveHelpers.Convert161To21ResolutionReference(curve161.cB.FftPoints, outcurve.cB.FftPoints);
            CurveHelpers.CastR21CurveToR161Curve(outcurve.cB.FftPoints, curve321.cB.FftPoints);
            //Add equivalent values from 3/3-Eq curve.
            curve321.cB.FftPoints[70] = CurveHelpers.GetThirdOctaveEquivalentValue(curve161, (CurveType.CurveTypes.R161)70);
            curve321.cB.FftPoints[94] = CurveHelpers.GetThirdOctaveEquivalentValue(curve161, (CurveType.CurveTypes.R161)94);
            curve321.cB.FftPoints[118] = CurveHelpers.GetThirdOctaveEquivalentValue(curve161, (CurveType.CurveTypes.R161)118);
            curve321.cB.FftPoints[142] = CurveHelpers.GetThirdOctaveEquivalentValue(curve161, (CurveType.CurveTypes.R161)142);
            return curve321;
        }
        /// <summary>
        /// For each Ear value, either converts the Ltass, Percentile_01 and Percentile_70 curves
        /// into new R3_3rdOctEq curves or assigns them unchanged. currentSignalInfo must hold an
        /// entry for every Ear value, or the indexer throws.
        /// </summary>
        private void SetCurrentSignalSpectrum(CurveType.CurveTypes.Resolution resolution, Dictionary<Ear, SignalInfo> currentSignalInfo)
        {
            foreach (Ear currEar in Enum.GetValues(typeof(Ear)))
            {
                if (resolution == CurveType.CurveTypes.Resolution.R3_3rdOctEq)
                {
                    // A fresh curve is created for each of the three conversions, so the three
                    // entries never share one target curve.
                    var temp = new Curve(CurveType.CurveTypes.Resolution.R3_3rdOctEq);
                    CurveHelpers.Convert161To21ResolutionReference(currentSignalInfo[currEar].Ltass.cB.FftPoints, temp.cB.FftPoints);
                    ReferenceSignalInfo[currEar].Ltass = temp;

                    temp = new Curve(CurveType.CurveTypes.Resolution.R3_3rdOctEq);
                    CurveHelpers.Convert161To21ResolutionReference(currentSignalInfo[currEar].Percentile_01.cB.FftPoints, temp.cB.FftPoints);
                    ReferenceSignalInfo[currEar].Percentile_01 = temp;

                    temp = new Curve(CurveType.CurveTypes.Resolution.R3_3rdOctEq);
                    CurveHelpers.Convert161To21ResolutionReference(currentSignalInfo[currEar].Percentile_70.cB.FftPoints, temp.cB.FftPoints);
                    ReferenceSignalInfo[currEar].Percentile_70 = temp;
                }
                else
                {
                    // Other resolutions are assigned as they are, with no conversion.
                    ReferenceSignalInfo[currEar].Ltass = currentSignalInfo[currEar].Ltass;
                    ReferenceSignalInfo[currEar].Percentile_01 = currentSignalInfo[currEar].Percentile_01;
                    ReferenceSignalInfo[currEar].Percentile_70 = currentSignalInfo[currEar].Percentile_70;
                }
            }
        }

        /// <summary>
        /// Returns a per-ear level on the scale of buttonConfig.SoundLevel. For speech types this
        /// is SoundLevel, plus the truncated average energy of the chirp correction when measuring
        /// binaurally. Example: 650 plus an average of 12.8 gives 662. For every other type,
        /// SoundLevel is replaced by the A-weighted RMS of that ear's LTASS curve, ignoring the
        /// chirp correction.
        /// </summary>
        public Dictionary<Ear, int> CalculateCurrentReferenceSpectrumRmsCompensated(IButtonConfig buttonConfig, Dictionary<Ear, Curve> signalLtassSpectrum)
        {
            int[] chirpSpectrumCorrectionCurve;
            // Pre-filled with Left and Right. Writes in the loop use the indexer, so any further
            // Ear value would be added rather than rejected.
            var adjustedSignalLevelRMS = new Dictionary<Ear, int>()
            {
                { Ear.Left, 0 },
                { Ear.Right, 0 }
            };
            var localRMS = new RMS();
            foreach (Ear currEar in Enum.GetValues(typeof(Ear)))
            {
                if (buttonConfig.MeasurementEarSelection == EarStates.Binaural)
                {
                    // Chirp correction is looked up per ear only for binaural measurement.
                    chirpSpectrumCorrectionCurve = this.PlayerControl.ChirpSpectrumCorrection[currEar];
                }
                else
                {
                    // Not measuring binaural, no chirp correction needed
                    chirpSpectrumCorrectionCurve = null;
                }

                adjustedSignalLevelRMS[currEar] = buttonConfig.SoundLevel;

                if (buttonConfig.Sound.SignalType == SignalType.Speech ||
                    buttonConfig.Sound.SignalType == SignalType.SpeechWithPauses ||
                    buttonConfig.Sound.SignalType == SignalType.Swedish)
                {
                    // Calculate adjusted signal level RMS
                    if (chirpSpectrumCorrectionCurve != null)
                    {
                        adjustedSignalLevelRMS[currEar] = adjustedSignalLevelRMS[currEar] + (int)CurveHelpers.GetSpectrumAverageEnergy(chirpSpectrumCorrectionCurve);
                    }
                }
                else
                {
                    // signalLtassSpectrum must contain the current ear for non-speech types, or
                    // the lookup throws.
                    adjustedSignalLevelRMS[currEar] = localRMS.GetValue(signalLtassSpectrum[currEar], SpectrumType.A_Weighted_LoudSpeakerDb);
                }
            }
            return adjustedSignalLevelRMS;
        }
        /// <summary>
        /// The setter mirrors the curve to DeviceManager when one exists. If DeviceManager is null,
        /// only the local field is stored, and this setter does not push the value later.
        /// </summary>
        private Curve AppliedOEGCurve
        {
            get
            {
                return this.appliedOEGCurve;
            }
            set
            {
                this.appliedOEGCurve = value;
                if (this.DeviceManager != null)
                {
                    this.DeviceManager.AppliedOEGCurve = this.appliedOEGCurve;
                }
            }
        }
        /// <summary>
        /// Prefers the record's applied REUG curve unless it is null or IsCurveEmpty reports it
        /// empty. An R1_33rdOct curve is cast into a new R3_3rdOctEq curve. Any other resolution
        /// returns the stored curve object itself. All other cases fall back to the data handler's
        /// current selection.
        /// </summary>
        public Curve GetAppliedReugCurve(Ear ear)
        {
            if (Storage[ear].Record.AppliedReugCurve != null && !CurveHelpers.IsCurveEmpty(Storage[ear].Record.AppliedReugCurve, -32767))
            {
                OdsTrace.Instance.WriteVerbose(string.Format("REUG: GetAppliedReugCurve() returns Applied Reug curve from {0} Record [{1}]", ear, Storage[ear].Record.AppliedReur.ToString()));
                var workingCurve = new Curve(CurveType.CurveTypes.Resolution.R3_3rdOctEq);
                if (Storage[ear].Record.AppliedReugCurve.Resolution == CurveType.CurveTypes.Resolution.R1_33rdOct)
                {
                    CurveHelpers.CastR161CurveToR21Curve(Storage[ear].Record.AppliedReugCurve.cB.FftPoints, workingCurve.cB.FftPoints);
                }
                else
                {
                    workingCurve = Storage[ear].Record.AppliedReugCurve;
                }
                return workingCurve;
            }
            return this.DataHandler.GetCurrentSelectedAppliedReugCurve(ear);
        }
        /// <summary>
        /// One entry per value in EarValues, each resolved independently by GetAppliedReugCurve, so
        /// ears may come from different sources.
        /// </summary>
        public Dictionary<Ear, Curve> GetAppliedReugCurves()
        {
            Dictionary<Ear, Curve> curves = new Dictionary<Ear, Curve>();
            foreach (Ear ear in BriteMex.Plugin.Rem.Types.EarValues)
            {
                curves.Add(ear, GetAppliedReugCurve(ear));
            }
            return curves;
        }

        /// <summary>
        /// The record's RECD curve is used only for RecdPurpose.Measure, and only if it is non-null
        /// and not empty. It is returned as stored, with no resolution conversion, unlike the REUG
        /// case. Other purposes always go to DataHandler with actualSettings.
        /// </summary>
        public Curve GetAppliedRecdCurve(Ear ear, RecdPurpose recdPurpose, FittingDetailsSettings actualSettings)
        {
            if (Storage[ear].Record.AppliedRecdCurve != null && !CurveHelpers.IsCurveEmpty(Storage[ear].Record.AppliedRecdCurve, -32767) && recdPurpose == RecdPurpose.Measure)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("RECD: GetAppliedRecdCurve() returns Applied Recd curve from {0} Record [{1}]", ear, Storage[ear].Record.AppliedRecd.ToString()));
                return Storage[ear].Record.AppliedRecdCurve;
            }
            return this.DataHandler.GetCurrentSelectedAppliedRecdCurve(ear, recdPurpose, actualSettings);
        }
        public Dictionary<Ear, Curve> GetAppliedRecdCurves(RecdPurpose recdPurpose, FittingDetailsSettings actualSettings)
        {
            Dictionary<Ear, Curve> curves = new Dictionary<Ear, Curve>();
            foreach (Ear ear in BriteMex.Plugin.Rem.Types.EarValues)
            {
                curves.Add(ear, GetAppliedRecdCurve(ear, recdPurpose, actualSettings));
                // Called after each ear's curve is fetched, so the fetch for that ear sees the
                // state from before this call.
                this.DataHandler.SetFittingRulePredictedRECD(ear);
            }
            return curves;
        }

        /// <summary>
        /// These three properties pass straight through to DataHandler.
        /// </summary>
        public bool AnyFittingDetailsFromRecordAvailable => this.DataHandler.AnyFittingDetailsFromRecordAvailable;
        public FittingDetailsSettings FittingDetailsFromRecord => this.DataHandler.FittingDetailsFromRecord;
        public FittingDetailsSettings FittingDetailsFromConfig => this.DataHandler.FittingDetailsFromConfig;

        /// <summary>
        /// Created on first access from DataHandler.Storage and cached in localFftHelper. Later
        /// reads reuse that instance even if DataHandler.Storage changes.
        /// </summary>
        private FftHelper FftHelper
        {
            get
            {
                if (localFftHelper != null)
                    return localFftHelper;

                localFftHelper = new FftHelper(this.DataHandler.Storage);
                return localFftHelper;
            }
        }

        /// <summary>
        /// Raises Warning synchronously and returns the ResultOk value its handlers leave in the
        /// args. Warning is invoked without a null check, so a subscriber must exist.
        /// </summary>
        private bool GiveWarning(BriteMex.Plugin.Rem.ErrorCode errorCode, Guid id, string text)
        {
            var args = new BriteMex.Plugin.Rem.Types.WarningEventArgs(errorCode, id, text);

            this.Warning(this, args);

            return args.ResultOk;
        }

        /// <summary>
        /// Same as GiveWarning, but builds the args with the retry flag set and returns the
        /// handlers' Retry answer instead of ResultOk.
        /// </summary>
        private bool GiveWarningRetry(BriteMex.Plugin.Rem.ErrorCode errorCode, Guid id, string text)
        {
            var args = new BriteMex.Plugin.Rem.Types.WarningEventArgs(errorCode, id, text, true);

            this.Warning(this, args);

            return args.Retry;
        }

        /// <summary>
        /// Clears the bits of suppressed ears before forwarding. Example: Left | Right |
        /// BinauralLeft with left suppressed becomes Right. A new args object is built rather than
        /// changing the incoming one. The event is still forwarded when every bit has been cleared.
        /// </summary>
        void relay_DataReady(object sender, DataReadyEventArgs e)
        {
            if (this.suppressLeftData || this.suppressRightData)
            {
                var dataReady = e.DataReady;
                if (this.suppressLeftData)
                    dataReady &= ~(DataReadySet.Left | DataReadySet.BinauralLeft);
                if (this.suppressRightData)
                    dataReady &= ~(DataReadySet.Right | DataReadySet.BinauralRight);

                e = new DataReadyEventArgs(dataReady);
            }

            if (this.DataReady != null)
            {
                this.DataReady(this, e);
            }
        }

        /// <summary>
        /// In IMC mode, chirp validity is recorded first. The new room calibration goes to the
        /// secondary or primary slot between BeginUpdate and EndUpdate, and the finally block
        /// ensures EndUpdate also runs on the early return or an exception.
        /// </summary>
        private void deviceManager_OnRoomCalibrationChanged(RoomCalibration TemporaryRC, bool chirpValid, bool secondarySpeaker)
        {
            if (this.ImcMode)
                SetSpectrumCalibrationValid(chirpValid, secondarySpeaker);

            playerControl.SoundControl.BeginUpdate();
            try
            {
                if (secondarySpeaker)
                {
                    playerControl.SecondaryRoomCalibration = TemporaryRC;
                }
                else
                {
                    playerControl.RoomCalibration = TemporaryRC;
                }

                // A non-null calibration returns here. That skips the speaker offsets and also
                // skips the LastRoomCalibrationTime update after the try block, so the time is
                // only written when the calibration is cleared.
                if (TemporaryRC != null)
                {
                    return;
                }

                // If RC disable SpeakerCalibration
                SpeakerCalibration speakerCalibration =
                    secondarySpeaker ? this.Configuration.PersistedConfiguration.SecondarySpeakerCalibration :
                                       this.Configuration.PersistedConfiguration.SpeakerCalibration;
                this.playerControl.SetCalibrationOffset(OutputSelection.Primary, Ear.Left,
                    speakerCalibration.SpeakerCalibrationLeft.CalibrationOffset, secondarySpeaker);
                this.playerControl.SetCalibrationOffset(OutputSelection.Primary, Ear.Right,
                    speakerCalibration.SpeakerCalibrationRight.CalibrationOffset, secondarySpeaker);
            }
            finally
            {
                playerControl.SoundControl.EndUpdate();
            }

            this.Configuration.PersistedConfiguration.LastRoomCalibrationTime = DateTime.Now;
        }

        /// <summary>
        /// Only a switch from REAR, MPO, MPO_HF or REUR to REIG, REAG or RECD invalidates the
        /// calibration, and then for both speakers. Every other transition leaves both flags
        /// untouched.
        /// </summary>
        public void UpdateSpectrumCalibrationValidState(BriteMex.Plugin.Rem.Types.TestModality oldTestModality, BriteMex.Plugin.Rem.Types.TestModality newTestModality)
        {
            if (oldTestModality == BriteMex.Plugin.Rem.Types.TestModality.REAR ||
                oldTestModality == BriteMex.Plugin.Rem.Types.TestModality.MPO||
                oldTestModality == BriteMex.Plugin.Rem.Types.TestModality.MPO_HF ||
                oldTestModality == BriteMex.Plugin.Rem.Types.TestModality.REUR)
            {
                // REM modality was changed
                if (newTestModality == BriteMex.Plugin.Rem.Types.TestModality.REIG ||
                    newTestModality == BriteMex.Plugin.Rem.Types.TestModality.REAG ||
                    newTestModality == BriteMex.Plugin.Rem.Types.TestModality.RECD)
                {
                    SetSpectrumCalibrationValid(false, false);
                    SetSpectrumCalibrationValid(false, true);
                }
            }
        }

        /// <summary>
        /// Primary and secondary speakers keep separate flags, selected by secondarySpeaker;
        /// GetSpectrumCalibrationValid reads the same pair.
        /// </summary>
        public void SetSpectrumCalibrationValid(bool valid, bool secondarySpeaker)
        {
            if (!secondarySpeaker)
            {
                this.spectrumCalibrationValid = valid;
            }
            else
            {
                this.spectrumCalibrationValidSecondarySpeaker = valid;
            }
        }

        public bool GetSpectrumCalibrationValid(bool secondarySpeaker)
        {
            return !secondarySpeaker ? spectrumCalibrationValid : spectrumCalibrationValidSecondarySpeaker;
        }

        public TargetRules TargetRules => this.DataHandler.TargetRules;

        /// <summary>
        /// Saves the target rules' debug state for the target rule currently configured in the
        /// measurement settings.
        /// </summary>
        public void TargetRuleDebugSaveState()
        {
            this.TargetRules.DebugSaveState(this.Configuration.RemMeasurementSettings.FittingDetails.TargetRule);
        }

        /// <summary>
        /// Tells if interface is set for REMOTE and not LOCAL.
        /// </summary>
        public bool ImcMode { get; set; }

        public bool IsReadyRequestActive { get; set; }

        /// <summary>
        /// ShowModule through ViewModeChangedEvent are re-raised from the command handler's events
        /// by the relay methods below.
        /// </summary>
        public event EventHandler<EventArgs<BriteMex.Plugin.Rem.TOCShowModuleEx, bool>> ShowModule;
        public event EventHandler remMnuViewLeftEvent;
        public event EventHandler remMnuViewRightEvent;
        public event EventHandler remMnuViewLeftRightEvent;
        public event EventHandler<EventArgs<bool, bool, int>> LaunchTubeCalibration;
        public event EventHandler<EventArgs<bool>> LaunchChirpCalibration;
        public event EventHandler<EventArgs<BriteMex.Plugin.Rem.Types.TestModality>> TM_Changed;
        public event EventHandler<EventArgs<bool>> EnableOpenRemCalibration;
        public event EventHandler<CalibrationStatusEventArg> CheckCalibrationStatus;
        public event EventHandler<EventArgs<BriteMex.Plugin.Rem.Types.ViewMode>> ViewModeChangedEvent;
        public event System.EventHandler<BriteMex.Plugin.EventArgs<int, BriteMex.Plugin.Rem.Types.FittingMode, BriteMex.Plugin.Rem.Types.ConfigurationAction>> RequestPmmConfigurationWizard;
        public event System.EventHandler<BriteMex.Plugin.EventArgs<int, BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager.NewFWAvailableEventArgs>> NewFreeFitFirmwareAvailable;

        /// <summary>
        /// imcHandler is stored on every call, but the command handler is built only while
        /// imcCommandHandler is null. Later calls therefore keep the handler built from the first
        /// imcHandler. The IMC2 protocol selects IMC2CommandHandler; any other protocol selects
        /// IMCCommandHandler, and this object is passed in for several of its interfaces. ImcMode
        /// is set true on every call.
        /// </summary>
        public void SetIMCHandler(BriteMex.Plugin.IIMCHandlerPlugin imcHandler)
        {
            this.imcHandler = imcHandler;

            if (this.imcCommandHandler == null)
            {
                if (imcHandler.CurrentProtocol == BriteMex.Plugin.TOCProtocol.IMC2)
                {
                    imcCommandHandler = new IMC2CommandHandler(imcHandler, Storage, Configuration, RuntimeState, (BriteMex.Plugin.Rem.Logic.Interfaces.IPlayerControl)this.PlayerControl,
                                                               (BriteMex.Plugin.Rem.Logic.Interfaces.IRemDataHandler)this.DataHandler,
                                                               (BriteMex.Plugin.Rem.Logic.Interfaces.IDeviceHandling)this,
                                                               (BriteMex.Plugin.Rem.Logic.Interfaces.ITargetRules)this,
                                                               MediaConfigurations, (BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.ITubeCalibration)this,
                                                               this);
                }
                else
                {
                    imcCommandHandler = new IMCCommandHandler(imcHandler, Storage, Configuration, RuntimeState, (BriteMex.Plugin.Rem.Logic.Interfaces.IPlayerControl)this.PlayerControl,
                                                              (BriteMex.Plugin.Rem.Logic.Interfaces.IRemDataHandler)this.DataHandler,
                                                              (BriteMex.Plugin.Rem.Logic.Interfaces.IDeviceHandling)this,
                                                              (BriteMex.Plugin.Rem.Logic.Interfaces.ITargetRules)this,
                                                              MediaConfigurations, (BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.ITubeCalibration)this,
                                                              this);
                }
                imcCommandHandler.ShowModule += new EventHandler<EventArgs<BriteMex.Plugin.Rem.TOCShowModuleEx, bool>>(imcCommandHandler_ShowModule);

                // DataHandler is switched to IMC mode only when the command handler is created.
                this.DataHandler.ImcMode = true;

                // Sent only if someone listens, with the new handler's initial options. It goes
                // out after ShowModule is wired but before the remaining events are subscribed.
                if (this.SendNotification != null)
                    this.SendNotification(this, new BriteMex.Plugin.NotificationEventArgs(new BriteMex.Plugin.LoadOptionRequestNotification(imcCommandHandler.ImcServerInitialOptions)));

                imcCommandHandler.remMnuViewLeftEvent += new EventHandler(imcCommandHandler_remMnuViewLeftEvent);
                imcCommandHandler.remMnuViewRightEvent += new EventHandler(imcCommandHandler_remMnuViewRightEvent);
                imcCommandHandler.remMnuViewLeftRightEvent += new EventHandler(imcCommandHandler_remMnuViewLeftRightEvent);
                imcCommandHandler.SelectMeasurementEar += new EventHandler<EventArgs<BriteMex.Plugin.EarStates>>(imcCommandHandler_SelectMeasurementEar);
                imcCommandHandler.LaunchTubeCalibration += new EventHandler<EventArgs<bool, bool, int>>(imcCommandHandler_LaunchTubeCalibration);
                imcCommandHandler.TM_Changed += new EventHandler<EventArgs<BriteMex.Plugin.Rem.Types.TestModality>>(imcCommandHandler_TM_Changed);
                imcCommandHandler.EnableOpenRemCalibrationEvent += new EventHandler<EventArgs<bool>>(imcCommandHandler_EnableOpenRemCalibrationEvent);
                imcCommandHandler.LaunchOpenRemCalibrationEvent += new EventHandler<EventArgs<bool>>(imcCommandHandler_LaunchOpenRemCalibrationEvent);
                imcCommandHandler.CheckCalibrationStatusEvent += new EventHandler<CalibrationStatusEventArg>(imcCommandHandler_CheckCalibrationStatusEvent);
                imcCommandHandler.ViewModeChangedEvent += new EventHandler<EventArgs<BriteMex.Plugin.Rem.Types.ViewMode>>(imcCommandHandler_ViewModeChangedEvent);
            }
            ImcMode = true;
        }

        /// <summary>
        /// Each relay method re-raises its event with this object as sender and the same args, and
        /// drops it when nothing is subscribed.
        /// </summary>
        void imcCommandHandler_ViewModeChangedEvent(object sender, EventArgs<ViewMode> e)
        {
            if (this.ViewModeChangedEvent != null)
            {
                ViewModeChangedEvent(this, e);
            }
        }

        void imcCommandHandler_CheckCalibrationStatusEvent(object sender, CalibrationStatusEventArg e)
        {
            if (this.CheckCalibrationStatus != null)
            {
                CheckCalibrationStatus(this, e);
            }
        }

        void imcCommandHandler_EnableOpenRemCalibrationEvent(object sender, EventArgs<bool> e)
        {
            if (this.EnableOpenRemCalibration != null)
            {
                EnableOpenRemCalibration(this, e);
            }
        }

        /// <summary>
        /// The command handler's LaunchOpenRemCalibrationEvent is surfaced as
        /// LaunchChirpCalibration.
        /// </summary>
        void imcCommandHandler_LaunchOpenRemCalibrationEvent(object sender, EventArgs<bool> e)
        {
            if (this.LaunchChirpCalibration != null)
            {
                LaunchChirpCalibration(this, e);
            }
        }

        void imcCommandHandler_TM_Changed(object sender, EventArgs<BriteMex.Plugin.Rem.Types.TestModality> e)
        {
            if (this.TM_Changed != null)
            {
                TM_Changed(this, e);
            }
        }

        void imcCommandHandler_LaunchTubeCalibration(object sender, EventArgs<bool, bool, int> e)
        {
            if (this.LaunchTubeCalibration != null)
            {
                LaunchTubeCalibration(this, e);
            }
        }

        void imcCommandHandler_remMnuViewRightEvent(object sender, System.EventArgs e)
        {
            if (this.remMnuViewRightEvent != null)
                this.remMnuViewRightEvent(this, e);
        }

        void imcCommandHandler_remMnuViewLeftEvent(object sender, System.EventArgs e)
        {
            if (this.remMnuViewLeftEvent != null)
                this.remMnuViewLeftEvent(this, e);
        }

        void imcCommandHandler_remMnuViewLeftRightEvent(object sender, System.EventArgs e)
        {
            if (this.remMnuViewLeftRightEvent != null)
                this.remMnuViewLeftRightEvent(this, e);
        }

        /// <summary>
        /// Ignores the ear carried in e and always selects Binaural.
        /// </summary>
        void imcCommandHandler_SelectMeasurementEar(object sender, EventArgs<BriteMex.Plugin.EarStates> e)
        {
            this.RuntimeState.SelectMeasurementEar(BriteMex.Plugin.EarStates.Binaural);
        }

        void imcCommandHandler_ShowModule(object sender, EventArgs<BriteMex.Plugin.Rem.TOCShowModuleEx, bool> e)
        {
            if (ShowModule != null)
                ShowModule(this, e);
        }

        /// <summary>
        /// The setter replaces the command handler without subscribing its events and without
        /// changing ImcMode or DataHandler.ImcMode. A handler set this way also stops SetIMCHandler
        /// from building a new one.
        /// </summary>
        public BriteMex.Plugin.Rem.Logic.IMC.IMCCommandHandler ImcCommandHandler
        {
            get { return imcCommandHandler; }
            set { imcCommandHandler = value; }
        }
    }
}
