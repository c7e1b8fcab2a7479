/*
 * Runs a chirp-based room calibration for one or both ears. It plays the chirp calibration file at
 * a gain derived from a stored reference spectrum, then watches incoming packets until the VU
 * readings settle. Once they settle, it compares measured levels with the reference and flags
 * signals that are too soft or too loud. HandlePerformCalibration resets the per-run flags and
 * seeds the measured data with the reference. HandleNextPacket ends the run once readings are
 * stable, and HandleEndCalibration then adds a correction to the current room calibration and
 * sends it through the device manager. The status message and error code are picked from the same
 * cancelled, too-soft and too-loud flags.
 */
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.SoundUtility;
using BriteMex.Plugin;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriteMex.Diagnostics;
using CurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// DeviceManager specific class to calculate Chirp calibrations.
    /// </summary>
    internal class ChirpCalibration : CalibrationHandler, IChirpCalibration
    {
        /// <summary>
        /// Added to the playback gain when sound control is mono, so mono playback runs 1 dB lower.
        /// </summary>
        const double FORCE_MONO_CORRECTION_dB = -1.0;
        /// <summary>
        /// Largest deviation allowed in either direction between measured and reference level; the
        /// checks use strict comparisons, so a difference of exactly 20 dB still passes.
        /// </summary>
        const double LEVEL_TOLERANCE_dB = 20.0;
        /// <summary>
        /// VU counts as stable only when max minus min over the full sample set is below 6 dB, e.g.
        /// min 70 and max 75.9 passes, max 76 does not.
        /// </summary>
        const double LEVEL_VU_MIN_MAX_TOLERANCE = 6.0;

        #region Members

        /// <summary>
        /// Used to broadcast the room calibration both when a run starts and when a new one is
        /// computed.
        /// </summary>
        private DeviceManager dm;

        /// <summary>
        /// Recomputed on every packet; HandleEndCalibration only writes a new room calibration when
        /// this is true, so a run that ends before readings settle fails.
        /// </summary>
        bool stableVU = false;

        /// <summary>
        /// These flags are only ever set by CheckLevels during a run and only cleared by
        /// HandlePerformCalibration, so a failure on one ear persists while the other ear is
        /// checked.
        /// </summary>
        bool tooSoft = false;
        bool tooLoud = false;

        /// <summary>
        /// Checked first by GetCalibrationStatusMessage and GetErrorCode, so cancellation outranks
        /// any level failure.
        /// </summary>
        bool cancelled = false;

        double[] referenceSpectrum_dB;
        double referenceVU_dB;

        /// <summary>
        /// Keyed by ear and seeded with the reference at run start, so an ear outside earStates
        /// keeps reference values.
        /// </summary>
        Dictionary<Ear, double[]> measuredSpectrum_dB;
        Dictionary<Ear, double> measuredVU_dB;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Constructor. No internal buffers - routines from base class ProtocolHandler are used.
        /// Primarily listens to events coming from device control to perform calibration.
        /// </summary>
        internal ChirpCalibration(DeviceControl dc, DeviceManager dm)
            : base(dc)
        {
            this.dm = dm;
            objectState = ObjectState.Closed;

            measuredSpectrum_dB = new Dictionary<Ear, double[]>();
            measuredVU_dB = new Dictionary<Ear, double>();
        }
        #endregion Constructors

        #region DeviceListener Methods

        /// <summary>
        /// The flag is set before ending so the status text and error code report cancellation; the
        /// run is ended as failed.
        /// </summary>
        public void Cancel()
        {
            cancelled = true;
            EndCalibration(true);
        }

        #region Properties

        /// <summary>
        /// True if calibrating.
        /// </summary>
        public bool Calibrating
        {
            // Driven by the base class flag that HandlePerformCalibration clears at the start of
            // each run.
            get { return !finished; }
        }
        #endregion Properties

        #endregion DeviceListener Methods

        #region CalibrationHandler Methods
        
        public MeasurementDevice MeasurementDevice
        {
            get { return MeasurementDevice.Chirp; }
        }

        protected override bool HandlePerformCalibration()
        {
            OdsTrace.Instance.WriteVerbose("ChirpCalibration: Perform ear(s):" + earStates.ToString());
            // Implement abstract method from base class.

            stableVU = false;
            finished = false;
            tooSoft = false;
            tooLoud = false;
            cancelled = false;

            // The stored spectrum is in centibels; both the spectrum and its overall level are
            // converted to dB here.
            referenceSpectrum_dB = CB_2_DB(ro.Calibration.ChirpCalibrationReferenceSpectrum.Data);
            referenceVU_dB = CB_2_DB(CalcLevelFromMixedSpectrum_cb(ro.Calibration.ChirpCalibrationReferenceSpectrum.Data));

            measuredSpectrum_dB.Clear();
            measuredVU_dB.Clear();

            // Both ears get the reference array until a stable packet replaces the selected ears'
            // entries with measured data.
            foreach (Ear e in Types.EarValues)
            {
                measuredSpectrum_dB[e] = referenceSpectrum_dB;
                measuredVU_dB[e] = referenceVU_dB;
            }

            // Example: a reference level of 80 dB gives a gain of -30 dB, or -31 dB in mono; the
            // same gain is applied to both channels.
            double gain_dB = referenceVU_dB - 110;

            if (soundControl.Mono)
            {
                gain_dB += FORCE_MONO_CORRECTION_dB;
            }

            // Announces the current room calibration with false before playback starts.
            dm.SendRoomCalibrationChanged(currentRoomCalibration, false, calibrateSecondarySpeaker);

            return StartCalibration(soundControl, ro.Calibration.ChirpCalibrationFile, new Volume(gain_dB, gain_dB), false, false);
        }

        /// <summary>
        /// Returns false until GetVUMinMaxFullSampleSet reports a full sample set, because both ear
        /// flags start false. With Both selected, each ear must pass. Any other earStates value
        /// returns false.
        /// </summary>
        private bool IsVUReadingStable()
        {
            bool stabLeft = false, stabRight = false;

            double min_L = 0, max_L = 0;
            double min_R = 0, max_R = 0;

            if(GetVUMinMaxFullSampleSet())
            {
                if (earStates == EarStates.Left || earStates == EarStates.Both)
                {
                    GetVUMinMax(Ear.Left, out min_L, out max_L);

                    if (max_L - min_L < LEVEL_VU_MIN_MAX_TOLERANCE)
                    {
                        stabLeft = true;
                    }

                    OdsTrace.Instance.WriteVerbose(string.Format("Enough samples check VU {0} ear: stable: {1}, Min: {2}, Max: {3}, Avg(last 3): {4}", Ear.Left.ToString(), stabLeft.ToString(),
                        min_L.ToString(), max_L.ToString(), vuStats[Ear.Left].GetRootMean_dB(false)[0]));
                }

                if (earStates == EarStates.Right || earStates == EarStates.Both)
                {
                    GetVUMinMax(Ear.Right, out min_R, out max_R);

                    if (max_R - min_R < LEVEL_VU_MIN_MAX_TOLERANCE)
                    {
                        stabRight = true;
                    }
                    OdsTrace.Instance.WriteVerbose(string.Format("Enough samples check VU {0} ear: stable: {1}, Min: {2}, Max: {3}, Avg(last 3): {4}", Ear.Right.ToString(), stabRight.ToString(),
                        min_R.ToString(), max_R.ToString(), vuStats[Ear.Right].GetRootMean_dB(false)[0]));
                }
            }

            if (earStates == EarStates.Both)
            {
                return stabLeft && stabRight;
            }
            else if (earStates == EarStates.Left)
            {
                return stabLeft;
            }
            else if (earStates == EarStates.Right)
            {
                return stabRight;
            }
            return false;
        }

        /// <summary>
        /// Nothing else happens until the VU is stable, so the run continues until then or until
        /// playback stops on its own. On the first stable packet, the selected ears' LTASS and VU
        /// are captured and checked. The run then ends, failed if either level flag is set.
        /// </summary>
        protected override void HandleNextPacket()
        {
            OdsTrace.Instance.WriteWarning("---- Next packet ----");
            stableVU = IsVUReadingStable();

            if (stableVU)
            {
                foreach (Ear e in Types.EarValues)
                {
                    // Selects only the ears named by earStates.
                    if ((e == Ear.Left && (earStates == EarStates.Left || earStates == EarStates.Both)) || (e == Ear.Right && (earStates == EarStates.Right || earStates == EarStates.Both)))
                    {
                        measuredSpectrum_dB[e] = GetRefLTASS(e);
                        measuredVU_dB[e] = GetVU(e);

                        CheckLevels(measuredVU_dB[e], referenceVU_dB, measuredSpectrum_dB[e], referenceSpectrum_dB, ref tooSoft, ref tooLoud);

                        if (tooSoft || tooLoud)
                        {
                            OdsTrace.Instance.WriteVerbose(string.Format("{0} Ear Meas VU: {1} Ref VU {2}", e.ToString(), measuredVU_dB[e], referenceVU_dB));
                            StringBuilder s = new StringBuilder(e.ToString());
                            s.Append(" Ref;");
                            StringBuilder s2 = new StringBuilder(e.ToString());
                            s2.Append(" Meas;");
                            // The reference array is indexed with the measured array's length, so
                            // it must be at least as long.
                            for (int i = 0; i < measuredSpectrum_dB[e].Length; i++)
                            {
                                s2.Append(string.Format("{0:0.0};", measuredSpectrum_dB[e][i]));
                                s.Append(string.Format("{0:0.0};", referenceSpectrum_dB[i]));
                            }
                            OdsTrace.Instance.WriteVerbose(s2.ToString());
                            OdsTrace.Instance.WriteVerbose(s.ToString());

                        }
                    }
                }

                OdsTrace.Instance.WriteWarning("Enough packets: TooSoft: " + tooSoft.ToString() + "  TooLoud: " + tooLoud.ToString());

                EndCalibration(tooSoft || tooLoud);
            }
        }

        /// <summary>
        /// Checks the VU first and then spectrum indexes 1 to 7 and 67 to 157 of the same arrays.
        /// Those indexes are labelled with R21 and R161 frequencies in the log, so both arrays need
        /// at least 158 entries. The flags are only set here, never cleared.
        /// </summary>
        private void CheckLevels(double m_vu, double r_vu, double[] m_fft, double[] r_fft, ref bool tooSoft, ref bool tooLoud)
        {
            CheckLevel(m_vu, r_vu, ref tooSoft, ref tooLoud);   //VU     

            for (int i = 1; i < 8; i++)  //R21
            {
                CheckLevel(m_fft[i], r_fft[i], ref tooSoft, ref tooLoud, CurveTypes.r21Values[(CurveTypes.R21)i]);
            }

            for (int i = 67; i <= 157; i++)  //R161 - only evaluate the Chirp range...
            {
                CheckLevel(m_fft[i], r_fft[i], ref tooSoft, ref tooLoud, CurveTypes.r161Values[(CurveTypes.R161)i]);
            }
        }

        /// <summary>
        /// Example: measured 55 against 80 gives -25 and sets tooSoft, while 100 against 80 gives
        /// exactly 20 and sets neither. A frequency of 0, as in the VU call, leaves the frequency
        /// out of the message.
        /// </summary>
        private void CheckLevel(double m_vu, double r_vu, ref bool tooSoft, ref bool tooLoud, int frequency = 0)
        {
            double diff = m_vu - r_vu;
            if ((m_vu - r_vu) < -LEVEL_TOLERANCE_dB)
            {
                string freqStr = (frequency == 0 ? string.Empty : string.Format(", Frequency = {0}", frequency));

                OdsTrace.Instance.WriteVerbose(string.Format("Chirp calibration failed - signal too soft, or no signal at all. Measured = {0}, Expected = {1}{2}", m_vu, r_vu, freqStr));
                tooSoft = true;
            }

            if (diff > LEVEL_TOLERANCE_dB)
            {
                string freqStr = (frequency == 0 ? string.Empty : string.Format(", Frequency = {0}", frequency));

                OdsTrace.Instance.WriteVerbose(string.Format("Chirp calibration failed - signal too loud. Measured = {0}, Expected = {1}{2}", m_vu, r_vu, freqStr));
                tooLoud = true;
            }
        }
        /// <summary>
        /// Ends as not failed so HandleEndCalibration decides; the run still fails there if no
        /// stable reading was obtained.
        /// </summary>
        protected override void PlaybackAutoStopped()
        {
            this.EndCalibration(false);
        }

        /// <summary>
        /// The ref flag can only be turned from passed into failed here, never the reverse.
        /// </summary>
        protected override void HandleEndCalibration(ref bool failed)
        {
            if (!failed)
            {
                if (stableVU)
                {
                    OdsTrace.Instance.WriteWarning("----- UPDATING RC -----");
                    UpdateRoomCalibration();
                }
                else
                {
                    OdsTrace.Instance.WriteError("----- FAIL: Not enough samples received -----");
                    failed = true;
                }
            }

            OdsTrace.Instance.WriteWarning("----- End -----");
        }

        /// <summary>
        /// The checks run in priority order: cancelled, then too soft, then too loud, then a
        /// generic failure.
        /// </summary>
        protected override string GetCalibrationStatusMessage()
        {
            if (cancelled)
                return ResourceStrings.strChirpCalibrationCancelled;

            if (tooSoft)
                return ResourceStrings.strSignalTooLow;

            if (tooLoud)
                return ResourceStrings.strSignalTooLoud;

            return ResourceStrings.strChirpCalibrationUnsuccessful;
        }
        protected override ErrorCode GetErrorCode()
        {
            if (cancelled)
                return ErrorCode.ChirpCancelled;

            if (tooSoft)
                return ErrorCode.ChirpTooSoft;

            if (tooLoud)
                return ErrorCode.ChirpTooLoud;

            return ErrorCode.ChirpFailed;
        }

        #endregion CalibrationHandler Methods

        #region Private Methods

        /// <summary>
        /// Each ear's 161-point room calibration is copied from the current one, then the dB
        /// correction for that ear is converted to cB and added point by point. Averages are
        /// recomputed from the new left and right data, the change is logged, and it is sent with
        /// true.
        /// </summary>
        private void UpdateRoomCalibration()
        {
            // Inputs
            //     measuredSpectrum_dB, referenceSpectrum_dB, measuredVU_dB, referenceVU_dB

            // Outputs
            //     newRoomCalibration

            RoomCalibration newRoomCalibration = new RoomCalibration();

            foreach (Ear e in Types.EarValues)
            {
                int[] rcOld = (e == Ear.Left) ? currentRoomCalibration.RoomCalibration161Left.Data : currentRoomCalibration.RoomCalibration161Right.Data;
                int[] rcNew = (e == Ear.Left) ? newRoomCalibration.RoomCalibration161Left.Data : newRoomCalibration.RoomCalibration161Right.Data;

                // keep old RC values as starting point
                for (int i = 0; i < rcOld.Length; i++)
                {
                    rcNew[i] = rcOld[i];
                }

                // The correction array must have at least as many entries as the room calibration
                // data.
                double[] diff = CalculateRoomCalibration_dB(referenceSpectrum_dB, measuredSpectrum_dB[e], referenceVU_dB, measuredVU_dB[e], true);

                for (int i = 0; i < rcNew.Length; i++)
                {
                    rcNew[i] += DB_2_CB(diff[i]);        // correction in CB
                }
            }

            CalculateRCAverage_cB(newRoomCalibration, false);

            LogRC(currentRoomCalibration, newRoomCalibration);

            dm.SendRoomCalibrationChanged(newRoomCalibration, true, calibrateSecondarySpeaker);
        }

        /// <summary>
        /// Writes six rows, old and new for left, right and both, in dB to a CSV log opened under
        /// the left ear. The finally block disposes the log even if a write throws.
        /// </summary>
        private void LogRC(RoomCalibration rcOld, RoomCalibration rcNew)
        {
            CSVLogger log = null;

            try
            {
                log = new CSVLogger(persistedConfiguration, "chirp", Ear.Left);
                log.SetTableColTypes(new CSVLogger.ColumnType[] { CSVLogger.ColumnType.dB });
                log.SetTableColNames(new string[] { "RC" });
                log.WriteTableHeader();

                log.WriteTableLine("Old_L", CB_2_DB(rcOld[EarStates.Left].Data));
                log.WriteTableLine("Old_R", CB_2_DB(rcOld[EarStates.Right].Data));
                log.WriteTableLine("Old_A", CB_2_DB(rcOld[EarStates.Both].Data));

                log.WriteTableLine("New_L", CB_2_DB(rcNew[EarStates.Left].Data));
                log.WriteTableLine("New_R", CB_2_DB(rcNew[EarStates.Right].Data));
                log.WriteTableLine("New_A", CB_2_DB(rcNew[EarStates.Both].Data));
            }
            finally
            {
                if (log != null)
                    log.Dispose();

                log = null;
            }
        }

        #endregion Private Methods

    }
}
