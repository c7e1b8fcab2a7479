/*
 * Starts or stops a live FFT measurement and supplies the helpers that pick its resolution,
 * averaging window and stimulus options. With measuring on, Measure prepares live storage, derives
 * per-ear reference spectra and percentile curves, and computes or clears targets in REM mode. It
 * then records the applied curves and, in normal playback, starts the device FFT. With measuring
 * off, it detaches the data handler and stops the device. In both cases it raises Measuring and
 * stores the new state. CurveToTFreqMeasPoint169 converts a curve into a fixed-capacity point
 * list, skipping bands that hold the -32767 sentinel.
 */
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using System;
using System.Collections.Generic;
using IxbeVel.MediaConfiguration;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    public partial class RemServiceInterface
    {
        private void Measure(bool on, SpectrumType averageType, FftWindow fftWindow, AppliedReurType appliedOeg, bool calculateRMS, SignalType signalType, bool calculatePercentiles, bool routeMeasurementToBothEars, IButtonConfig buttonConfig)
        {
            if (on)
            {
                // An open parking sensor forces third-octave resolution, overriding the IMC,
                // FreeStyle and tube-calibration rules in GetResolution.
                CurveType.CurveTypes.Resolution resolution = _parkingSensorOpened ? CurveType.CurveTypes.Resolution.ThirdOctave : GetResolution();
                // The second resolution argument is fixed at twelfth-octave, whatever resolution
                // was chosen above.
                Storage.InitLiveStorage(resolution, CurveType.CurveTypes.Resolution.TwelfthOctave);
                FftParameters fftParameters;
                bool noOpenRemCalibration;
                MeasurementPacketStyle packetStyle;
                MeasurementMode measurementMode;
                MeasurementFrequencies measurementFrequencies = MeasurementFrequencies.Standard;
                // Binaural at third-octave gives Binaural packets, binaural at twelfth-octave
                // gives BinauralHighResolution, and any other ear selection gives Single.
                if (buttonConfig.MeasurementEarSelection == EarStates.Binaural)
                {
                    packetStyle = resolution == CurveType.CurveTypes.Resolution.ThirdOctave ? MeasurementPacketStyle.Binaural : MeasurementPacketStyle.BinauralHighResolution;
                }
                else
                {
                    packetStyle = MeasurementPacketStyle.Single;
                }
                if (RuntimeState.CurrentTestModality != TestModality.TubeCalibration)
                {
                    // MPO limiting is updated for every modality except tube calibration.
                    UpdateMPOLimiting(buttonConfig.MeasurementEarSelection);
                }
                // Only the first live record of each ear gets the signal type, and both ears get
                // the same value.
                Storage[Ear.Left].Record[TestType.Live][0].SignalType = signalType;
                Storage[Ear.Right].Record[TestType.Live][0].SignalType = signalType;
                DeviceGainSetting gainSetting;
                Dictionary<Ear, SignalInfo> signalInfos = new Dictionary<Ear, SignalInfo>
                {
                    { Ear.Left, new SignalInfo() },
                    { Ear.Right, new SignalInfo() }
                };
                // Declared outside the loop; the open-REM recalculation further down selects its
                // own per-ear correction.
                int[] chirpCorrection = null;
                foreach (Ear ear in Enum.GetValues(typeof(Ear)))
                {
                    // Only a binaural measurement applies the chirp correction for each ear;
                    // otherwise the reference spectrum gets null.
                    if (buttonConfig.MeasurementEarSelection == EarStates.Binaural)
                    {
                        chirpCorrection = PlayerControl.ChirpSpectrumCorrection[ear];
                    }
                    else
                    {
                        chirpCorrection = null;
                    }
                    // Each percentile curve is the configured percentile shifted by the gap
                    // between this LTASS and the configured LTASS. For example, 650 against 600 in
                    // a band raises that band's percentile by 50. The result of Add is not kept,
                    // so the shift lands in the first curve. The configured arrays are cloned
                    // before they are wrapped.
                    signalInfos[ear].Ltass = CalculateCurrentReferenceSpectrum(signalType, buttonConfig, chirpCorrection, false);
                    signalInfos[ear].Percentile_01 = new Curve(new CBCurve((int[])buttonConfig.Sound.CurvePercentile161_01.Clone()));
                    CurveHelpers.Add(signalInfos[ear].Percentile_01, CurveHelpers.Subtract(signalInfos[ear].Ltass, buttonConfig.Sound.CurveLTASS161));
                    signalInfos[ear].Percentile_70 = new Curve(new CBCurve((int[])buttonConfig.Sound.CurvePercentile161_70.Clone()));
                    CurveHelpers.Add(signalInfos[ear].Percentile_70, CurveHelpers.Subtract(signalInfos[ear].Ltass, buttonConfig.Sound.CurveLTASS161));
                }
                // Targets, applied REUG and applied RECD are only worked out for the REM modality.
                if (RuntimeState.CurrentTestModality == TestModality.Rem)
                {
                    // RMS-compensated values are computed per ear from the two LTASS curves built
                    // in the loop above.
                    Dictionary<Ear, int> rmsCompensated = CalculateCurrentReferenceSpectrumRmsCompensated(buttonConfig, new Dictionary<Ear, Curve>
                    {
                        { Ear.Left, signalInfos[Ear.Left].Ltass },
                        { Ear.Right, signalInfos[Ear.Right].Ltass }
                    });
                    Dictionary<Ear, Curve> equivalentReferenceSpectra = new Dictionary<Ear, Curve>
                    {
                        { Ear.Left, null },
                        { Ear.Right, null }
                    };
                    equivalentReferenceSpectra[Ear.Left] = ConvertToEquivalentReferenceSpectrumForTarget(signalInfos[Ear.Left].Ltass);
                    equivalentReferenceSpectra[Ear.Right] = ConvertToEquivalentReferenceSpectrumForTarget(signalInfos[Ear.Right].Ltass);
                    if (buttonConfig.Sound.ShowTarget)
                    {
                        // The MPO button estimates MPO targets; any other button runs the regular
                        // target calculation with its button index.
                        if (buttonConfig.ButtonFunction == ButtonFunction.Mpo)
                        {
                            TargetRules.EstimateMPO(rmsCompensated, AudiogramData[TestModality.Reug], Storage[Ear.Left].Record[TestType.Live][0], Storage[Ear.Right].Record[TestType.Live][0], DataHandler.GetCurrentSelectedAppliedReugCurves(), DataHandler.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Target, configuration.RemMeasurementSettings.FittingDetails), FittingDetailsFromConfig, buttonConfig.MeasurementEarSelection, equivalentReferenceSpectra, LoudnessScaling);
                        }
                        else
                        {
                            TargetRules.Calculate(TestModality.Rem, AudiogramData[TestModality.Reug], Storage[Ear.Left].Record[TestType.Live][0], Storage[Ear.Right].Record[TestType.Live][0], DataHandler.GetCurrentSelectedAppliedReugCurves(), DataHandler.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Target, configuration.RemMeasurementSettings.FittingDetails), buttonConfig.ButtonIndex, FittingDetailsFromConfig, buttonConfig.MeasurementEarSelection, rmsCompensated, equivalentReferenceSpectra, LoudnessScaling);
                        }
                    }
                    else
                    {
                        // With targets hidden, only the left ear's target, upper and lower curves
                        // are filled with the -32767 sentinel, the same value
                        // CurveToTFreqMeasPoint169 skips.
                        Storage[Ear.Left].Record[TestType.Live][0].Measurement[StorageCurveType.Target].Clear(-32767);
                        Storage[Ear.Left].Record[TestType.Live][0].Measurement[StorageCurveType.TargetUpper].Clear(-32767);
                        Storage[Ear.Left].Record[TestType.Live][0].Measurement[StorageCurveType.TargetLower].Clear(-32767);
                    }
                    // The applied REUG is refreshed after the target step, and the per-ear curves
                    // are then copied into the view settings.
                    UpdateAppliedReug();
                    configuration.RemViewSettings.UsedReugCurveLeft = GetAppliedReugCurve(Ear.Left);
                    configuration.RemViewSettings.UsedReugCurveRight = GetAppliedReugCurve(Ear.Right);
                    Storage[Ear.Left].Record.AppliedRecdCurve = DataHandler.GetCurrentSelectedAppliedRecdCurve(Ear.Left, RecdPurpose.Target, configuration.RemMeasurementSettings.FittingDetails);
                    Storage[Ear.Right].Record.AppliedRecdCurve = DataHandler.GetCurrentSelectedAppliedRecdCurve(Ear.Right, RecdPurpose.Target, configuration.RemMeasurementSettings.FittingDetails);
                }
                // && binds tighter than ||. The flag is true when the modality is not Rem,
                // FreeStyle or Occlusion, or when open-REM calibration is off, or when the sound
                // source is not 0. Open-REM handling runs only when all three of those tests fail.
                noOpenRemCalibration = RuntimeState.CurrentTestModality != TestModality.Rem && RuntimeState.CurrentTestModality != TestModality.FreeStyle && RuntimeState.CurrentTestModality != TestModality.Occlusion || !FittingDetailsFromConfig.UseOpenRemCalibration || buttonConfig.SoundSource != 0;
                if (!noOpenRemCalibration)
                {
                    // With P2S applied, the spectra and percentiles are rebuilt with the last
                    // argument set to true rather than false. The rebuild uses the same percentile
                    // shift as the first loop.
                    if (ApplyP2S())
                    {
                        foreach (Ear ear in Enum.GetValues(typeof(Ear)))
                        {
                            signalInfos[ear].Ltass = CalculateCurrentReferenceSpectrum(signalType, buttonConfig, buttonConfig.MeasurementEarSelection == EarStates.Binaural ? PlayerControl.ChirpSpectrumCorrection[ear] : null, true);
                            signalInfos[ear].Percentile_01 = new Curve(new CBCurve((int[])buttonConfig.Sound.CurvePercentile161_01.Clone()));
                            CurveHelpers.Add(signalInfos[ear].Percentile_01, CurveHelpers.Subtract(signalInfos[ear].Ltass, buttonConfig.Sound.CurveLTASS161));
                            signalInfos[ear].Percentile_70 = new Curve(new CBCurve((int[])buttonConfig.Sound.CurvePercentile161_70.Clone()));
                            CurveHelpers.Add(signalInfos[ear].Percentile_70, CurveHelpers.Subtract(signalInfos[ear].Ltass, buttonConfig.Sound.CurveLTASS161));
                        }
                    }
                    // The signal spectrum is set whether or not the P2S rebuild ran.
                    SetCurrentSignalSpectrum(resolution, signalInfos);
                }
                // Both ears store the same custom REUG curve.
                Storage[Ear.Left].Record.EnteredReug = configuration.RemMeasurementSettings.CustomOeg.Curve;
                Storage[Ear.Right].Record.EnteredReug = configuration.RemMeasurementSettings.CustomOeg.Curve;
                Storage[Ear.Left].Record.RefMicCalibrationDate = DeviceManager.GetRefMicCalibrationDate(Ear.Left);
                Storage[Ear.Right].Record.RefMicCalibrationDate = DeviceManager.GetRefMicCalibrationDate(Ear.Right);
                // Outside normal playback no device measurement is started, although storage has
                // been prepared and Measuring is still raised.
                if (playbackContext == PlaybackContext.Normal)
                {
                    // The parking sensor selects both reference microphones. Otherwise tube
                    // calibration uses only the reference microphone, and all other modalities use
                    // both.
                    Microphones referenceMicrophones = _parkingSensorOpened ? Microphones.Both : runtimeState.CurrentTestModality == TestModality.TubeCalibration ? Microphones.Reference : Microphones.Both;
                    // The probe-side microphone is Reference in tube calibration and Probe
                    // otherwise; this choice does not depend on the parking sensor.
                    fftParameters = new FftParameters(buttonConfig.MeasurementEarSelection, FftRate.Normal, AveragingLevel.Ms800, referenceMicrophones, runtimeState.CurrentTestModality == TestModality.TubeCalibration ? Microphones.Reference : Microphones.Probe, 500, 100, 10, packetStyle);
                    fftParameters.FftWindow = fftWindow;
                    suppressLeftData = true;
                    suppressRightData = true;
                    // The left ear's applied REUG curve is preferred, then the right's. If both
                    // are null, AppliedOEGCurve keeps its earlier value.
                    if (!ReferenceEquals(Storage[Ear.Left].Record.AppliedReugCurve, null))
                    {
                        AppliedOEGCurve = Storage[Ear.Left].Record.AppliedReugCurve;
                    }
                    else if (!ReferenceEquals(Storage[Ear.Right].Record.AppliedReugCurve, null))
                    {
                        AppliedOEGCurve = Storage[Ear.Right].Record.AppliedReugCurve;
                    }
                    // Tube calibration with the parking sensor open is measured in normal or
                    // speech mode rather than in calibration mode.
                    if (RuntimeState.CurrentTestModality == TestModality.TubeCalibration && !_parkingSensorOpened)
                    {
                        measurementMode = MeasurementMode.Calibration;
                        measurementFrequencies = MeasurementFrequencies.Calibration;
                        gainSetting = DeviceGainSetting.Calibration;
                    }
                    else
                    {
                        // Speech mode needs both a Standard button and an ISTS, Music or Speech
                        // signal; every other combination measures in Normal mode.
                        if (buttonConfig.ButtonFunction == ButtonFunction.Standard && (signalType == SignalType.Ists || signalType == SignalType.Music || signalType == SignalType.Speech))
                        {
                            measurementMode = MeasurementMode.Speech;
                        }
                        else
                        {
                            measurementMode = MeasurementMode.Normal;
                        }
                        gainSetting = DeviceGainSetting.Normal;
                    }
                    ProbeStatus probeStatus;
                    // If starting the FFT throws, playback is stopped before the exception is
                    // rethrown.
                    try
                    {
                        probeStatus = DeviceManager.StartMeasurementFFT(fftParameters, averageType, resolution, noOpenRemCalibration, appliedOeg, AudiogramData, calculatePercentiles, calculateRMS, measurementMode, playerControl.LevelSPL, routeMeasurementToBothEars, measurementFrequencies, GetStassSampleWindow(averageType), RuntimeState.MonoProbe, gainSetting);
                    }
                    catch
                    {
                        playerControl.Play(PlayState.Stop);
                        throw;
                    }
                    // Probe status is checked only once the device call has returned normally.
                    CheckProbeStatus(probeStatus);
                }
            }
            else
            {
                // The data-ready handler is detached before the device is told to stop.
                DeviceManager.OnDataReady -= relay_DataReady;
                DeviceManager.StopMeasurement(false);
            }
            // The event is raised before the measuring field changes, so handlers reading the
            // field during the event still see the previous state.
            Measuring(this, new EventArgs<bool>(on));
            measuring = on;
        }

        /// <summary>
        /// An IMC session with local repeat playing returns the handler's resolution. FreeStyle set
        /// to high resolution, or tube calibration, gives twelfth-octave, and everything else gives
        /// third-octave.
        /// </summary>
        private CurveType.CurveTypes.Resolution GetResolution()
        {
            if (playerControl.RepeatPlayingLocal && ImcMode)
            {
                return imcCommandHandler.CurveResolution;
            }
            CurveType.CurveTypes.Resolution resolution = CurveType.CurveTypes.Resolution.ThirdOctave;
            if (RuntimeState.CurrentTestModality == TestModality.FreeStyle && configuration.FreeStyleMeasurementSettings.CurveResolution == CurveResolution.High || RuntimeState.CurrentTestModality == TestModality.TubeCalibration)
            {
                resolution = CurveType.CurveTypes.Resolution.TwelfthOctave;
            }
            return resolution;
        }

        /// <summary>
        /// A null curve returns null. Bands are visited in the enum order of the resolution's
        /// frequency type.
        /// </summary>
        internal static BriteMex.Data.RemHit.RemHit200.TFreqMeasPoint169 CurveToTFreqMeasPoint169(Curve xCurve, CurveType.CurveTypes.Resolution curveResolution)
        {
            if (ReferenceEquals(xCurve, null))
            {
                return null;
            }
            BriteMex.Data.RemHit.RemHit200.TFreqMeasPoint169 points = new BriteMex.Data.RemHit.RemHit200.TFreqMeasPoint169();
            int index = 0;
            int capacity = points.Capacity;
            foreach (Enum frequency in Enum.GetValues(CurveType.CurveTypes.R2Type(curveResolution)))
            {
                // A band holding the sentinel is skipped and leaves no gap. For example, with
                // bands 1 and 3 valid, they fill slots 0 and 1. Once capacity is reached, any
                // further valid bands are dropped, and unused slots stay as constructed.
                if (xCurve.cB[frequency] != -32767 && index < capacity)
                {
                    // Frequency and output are narrowed to short, and every input is set to the
                    // -32767 sentinel.
                    points[index].Freq = (short)CurveType.CurveTypes.Rx2Frequency(frequency);
                    points[index].Output = (short)xCurve.cB[frequency];
                    points[index].Input = -32767;
                    index++;
                }
            }
            return points;
        }

        /// <summary>
        /// Cases are checked in order, and the first match wins. IMC Stass uses the handler's
        /// window; an open parking sensor uses its sample count. Stass in FreeStyle or Rem with
        /// local repeat uses the configured window. Tube calibration uses 10, and all other cases
        /// use 1.
        /// </summary>
        private int GetStassSampleWindow(SpectrumType averageType)
        {
            if (averageType == SpectrumType.Stass && ImcMode)
            {
                return imcCommandHandler.StassAverageWindow;
            }
            if (_parkingSensorOpened)
            {
                return BriteMex.Plugin.Rem.Logic.ParkingSensor.Constants.DesiredNumberOfSamples;
            }
            // Stass in FreeStyle or Rem without local repeat falls through to the tube-calibration
            // check and normally returns 1.
            if (averageType == SpectrumType.Stass)
            {
                if (runtimeState.CurrentTestModality == TestModality.FreeStyle || runtimeState.CurrentTestModality == TestModality.Rem)
                {
                    if (playerControl.RepeatPlayingLocal)
                    {
                        return configuration.RemViewSettings.StassAveragingSampleWindow;
                    }
                }
            }
            if (runtimeState.CurrentTestModality == TestModality.TubeCalibration)
            {
                return 10;
            }
            return 1;
        }

        /// <summary>
        /// IMC mode takes the handler's setting. Otherwise vocal effort applies only if the target
        /// rule supports it, and, when a button config is given, only if that config also enables
        /// it.
        /// </summary>
        public bool ApplyVocalEffort(IButtonConfig buttonConfig)
        {
            if (ImcMode)
            {
                return imcCommandHandler.ApplyVocalEffort;
            }
            TargetRuleType targetRule = configuration.RemMeasurementSettings.FittingDetails.TargetRule;
            if (buttonConfig != null)
            {
                return buttonConfig.ApplyVocalEffort && dataHandler.GetTargetRuleCapabilities(targetRule).SupportsVocalEffort;
            }
            return dataHandler.GetTargetRuleCapabilities(targetRule).SupportsVocalEffort;
        }

        /// <summary>
        /// In REUG and RECD the stimulus correction alone decides. In other modalities P2S also
        /// requires adult fitting mode.
        /// </summary>
        public bool ApplyP2S()
        {
            StimulusCorrection stimulusCorrection = GetStimulusCorrection();
            if (RuntimeState.CurrentTestModality == TestModality.Reug || RuntimeState.CurrentTestModality == TestModality.Recd)
            {
                return stimulusCorrection == StimulusCorrection.P2S;
            }
            return stimulusCorrection == StimulusCorrection.P2S && configuration.RemMeasurementSettings.FittingDetails.FittingMode == FittingMode.Adult;
        }

        public string GetTargetName(FittingDetailsSettings fittingDetails)
        {
            return dataHandler.GetTargetRulesName(fittingDetails.TargetRule);
        }

        public void SetCurrentTargetRule(TargetRuleType targetRuleType)
        {
            dataHandler.SetCurrentTargetRule(targetRuleType);
        }

        /// <summary>
        /// The fitting details from the configuration are passed along with the caller's audiogram
        /// and applied curves.
        /// </summary>
        public void EstimateUCL(BriteMex.Plugin.Shared.Vsm.Data.StateStore.IAudiogramCurveSetPair audiogram, Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, EarStates measurementEarSelection)
        {
            dataHandler.EstimateUCL(audiogram, appliedReugCurves, appliedRecdCurves, FittingDetailsFromConfig, measurementEarSelection);
        }
    }
}
