/*
 * Runs a closed-loop speaker level calibration for each ear in turn, then derives a per-ear level
 * offset and a per-bin room correction from what the probe microphones pick up.
 * HandlePerformCalibration seeds a 14-slot ring of samples per ear and starts playback at an
 * attenuated volume. HandleNextPacket is called for each incoming packet and drives a state
 * machine: it steps the volume toward 70 dB, checks both microphones by lowering the level 6 dB,
 * then waits until the latest 14 VU readings agree within 1 dB. Every volume change clears the
 * rings, so each decision rests on a fresh full ring. On success HandleEndCalibration turns the
 * newest samples into offsets and curves, which StoreCalibration writes into the persisted
 * configuration, while Abort restores the persisted offsets and the room calibration held in
 * currentRoomCalibration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// The speaker room calibration. See Calibration in the TechRef.
    /// </summary>
    internal class SpeakerRoomCalibration :
        CalibrationHandler,
        ISpeakerRoomCalibration
    {
        // --------------------------
        // private
        // --------------------------
        private const double DESIRED_LEVEL_dB   =  70.0;
        /// <summary>
        /// The start volume is this many dB below the reference level, so the first step of the
        /// level search plays quietly.
        /// </summary>
        private const double INITIAL_ATTENUATION_dB = 20.0;
        /// <summary>
        /// Window in dB for the measured VU of either ear; once either reading lands inside it, the
        /// search moves to the microphone test instead of stepping 6 dB.
        /// </summary>
        private const double RANGE_LO  =  65.0;
        private const double RANGE_HI  =  75.0;
        /// <summary>
        /// Stability tolerance: every set sample in the current ear's ring must be within this many
        /// dB of the newest one.
        /// </summary>
        private const double MAX_DIFF  =   1.0;
        /// <summary>
        /// Slots per ear ring. A decision is made only once this many slots are set, so after each
        /// volume change at least 14 packets must arrive.
        /// </summary>
        private const int    BUFFER_SIZE = 14; // ~ 14 secs

        private DeviceManager.DeviceManager dm;
        /// <summary>
        /// The ear not being calibrated; its samples are still collected on each packet so both
        /// probes can be compared.
        /// </summary>
        private Ear oppositeEar = Ear.Right;                    //always one ear in mono mode
        /// <summary>
        /// Per-ear ring of reused SampleData objects, oldest at index 0 and newest at the end; see
        /// AdvanceBuffer.
        /// </summary>
        private Dictionary <Ear, List <SampleData >> buffer;    // for stability
        /// <summary>
        /// Filled in the MicTest step and read in MicTestEvaluate; cleared before each ear, since
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary <Ear, SideMicTest> micTest;
        /// <summary>
        /// Resulting level offsets per ear, filled by UpdateSpeakerCalibration only after a
        /// successful run.
        /// </summary>
        private Dictionary <Ear, double> speakerCalibration;
        /// <summary>
        /// Volume at which each ear became stable; in mono mode the opposite ear is set to -110.
        /// </summary>
        private Dictionary <Ear, double> calibrationVolume;
        /// <summary>
        /// Room correction curve per ear in dB, one value per spectrum bin.
        /// </summary>
        private Dictionary <Ear, double[]> roomCalibration;
        /// <summary>
        /// Volume playing on the current ear, kept in step with soundControl by
        /// UpdateCalibrationVolume.
        /// </summary>
        private double currentVolume;
        private Ear currentEar;
        /// <summary>
        /// Environment.TickCount of the first packet or of the switch to the right ear; -1 means no
        /// packet has been seen yet. Feeds the 20 s timeout.
        /// </summary>
        private int tick = -1;
        private SCProgress scProgress;
        private ErrorCode errorCode;
        private EarStates faultyMicrophones = EarStates.None;
        private bool levelUnstable;
        private double [] referenceSpectrum_dB;
        private double referenceVU_dB;
        private double soundFileFS_dB;
        /// <summary>
        /// Reused text of the VU differences written to the trace on each stability check.
        /// </summary>
        private StringBuilder vuDiffWhenStabilizing  = new StringBuilder();

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="dm"></param>
        public SpeakerRoomCalibration(
            BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DeviceControl dc,
            DeviceManager.DeviceManager dm)
            : base(dc)
        {
            objectState = ProtocolHandler.ObjectState.Closed;
            this.dm = dm;

            calibrationVolume = new Dictionary <Ear, double>();
            speakerCalibration = new Dictionary <Ear, double>();
            roomCalibration = new Dictionary<Ear, double[]>();

            // stability
            buffer = new Dictionary<Ear,List<SampleData>>();
            micTest = new Dictionary <Ear, SideMicTest>();
            // Every slot starts as a new, unset SampleData, so GetBufferSize begins at 0; the
            // ring's length never changes afterwards.
            foreach (Ear ear in Types.EarValues)
            {
                buffer[ear] = new List<SampleData>(BUFFER_SIZE);
                for (int i = 0; i < BUFFER_SIZE; i++)
                    buffer[ear].Add(new SampleData());
            }
        }

        public bool PerformCalibration(
            RemSoundControl soundControl,
            PersistedConfiguration persistedConfiguration,
            ReadOnly ro,
            bool calibrateSecondarySpeaker)
        {
            // Overload that always requests both ears; the base class then calls
            // HandlePerformCalibration.
            return PerformCalibration(soundControl, persistedConfiguration, ro, EarStates.Both, calibrateSecondarySpeaker);
        }

        protected override ErrorCode GetErrorCode()
        {
            // The base result is discarded; the code set by this class's own checks, such as
            // RC_PROBE_HIGH_DIFF, is what gets reported.
            base.GetErrorCode();
            return errorCode;
        }

        protected override bool HandlePerformCalibration()
        {
            // Each run restarts the state machine in the level search step and clears any earlier
            // error.
            scProgress = SCProgress.OutOfRange;
            errorCode = ErrorCode.NONE;

            #region Get final reference spectrum
            // Mix spectrum and apply dB
            referenceSpectrum_dB = CB_2_DB(ro.Calibration.RoomCalibrationReferenceSpeakerCalibration.Data);
            // Reference level and spectrum come from the stored reference speaker calibration,
            // converted with CB_2_DB.
            referenceVU_dB = CB_2_DB(CalcLevelFromMixedSpectrum_cb(ro.Calibration.RoomCalibrationReferenceSpeakerCalibration.Data));
            soundFileFS_dB = ro.Calibration.SpeakerCalibrationFileDbOfFullScale;
            #endregion
            // micTest must be empty before the MicTest step adds entries for both ears.
            micTest.Clear();
            ClearBuffer();
            this.currentEar  = Ear.Left;
            // Always yields Right here, because calibration starts on the left ear.
            oppositeEar = this.currentEar == Ear.Left ? Ear.Right : Ear.Left;
            // Starts below the reference: for a referenceVU_dB of 100 this gives 100 - 110 - 20 =
            // -30.
            this.currentVolume = referenceVU_dB - 110 - INITIAL_ATTENUATION_dB;
            tick = -1;

            // Each ring gets one seeded sample built from the reference, so after ClearBuffer one
            // slot is set and 13 more packets complete the ring.
            foreach (Ear ear in Types.EarValues)
            {
                // get spec from ro
                SampleData sampleData = AdvanceBuffer(ear);
                double[] spect = new double[SampleData.SPECT_SIZE];
                // Bins past the reference array's length stay 0. The offset 110 + soundFileFS_dB
                // is the same one CalculateSpeakerCalibrationOffset adds.
                for (int i = 0; i < referenceSpectrum_dB.Length; i++)
                {
                    spect[i] = referenceSpectrum_dB[i] + (110 + soundFileFS_dB);
                }
                sampleData.Setup(referenceVU_dB + (110 + soundFileFS_dB), spect);

                // Provisional value, replaced by the stable volume for each ear that converges.
                calibrationVolume[ear] = referenceVU_dB;
            }
            // GetCalibrationVolume plays on the left ear only and sets the right channel to -110.
            if (StartCalibration(soundControl,
                    ro.Calibration.SpeakerCalibrationFile,
                    GetCalibrationVolume(currentVolume), true, true))
            {
                // The flag is cleared again in HandleEndCalibration.
                this.soundControl.Calibrating = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Abstract class handles packets
        /// </summary>
        protected override void HandleNextPacket()
        {
            // first packet
            if (tick == -1)
                tick = Environment.TickCount;

            // Logical ears are mapped to signal ears before reading levels, so each VU and
            // spectrum comes from the channel carrying that logical ear.
            Ear inputEar = this.soundControl.LogicEarToSignalEar(currentEar);
            Ear invInputEar = this.soundControl.LogicEarToSignalEar(oppositeEar);

            // Both rings advance once per packet, so their slots stay aligned.
            SampleData sampleData = AdvanceBuffer(currentEar);
            sampleData.Setup(GetVU(inputEar), GetRefLTASS(inputEar));

            SampleData otherSampleData = AdvanceBuffer(oppositeEar);
            otherSampleData.Setup(GetVU(invInputEar), GetRefLTASS(invInputEar));

            // Stays false while the ring is incomplete; such packets reach only the timeout check.
            bool isStable = false;

            // we have enough samples
            if (GetBufferSize(currentEar) == BUFFER_SIZE)
            {
                // Level search. Once the ring is full, the correction is the gap to 70 dB, e.g. a
                // current volume of -40 with a VU of 62 gives -40 + 8 = -32.
                if (scProgress == SCProgress.OutOfRange)
                {
                    // I) Adjust amplification
                    double volume = this.currentVolume + (DESIRED_LEVEL_dB - sampleData.Vu);

                    #region GUI level / speaker calibration level faulty ?
                    // If either ear's reading is within 65..75 dB, the full correction is kept and
                    // the microphone test follows.
                    if ((sampleData.Vu >= RANGE_LO && sampleData.Vu <= RANGE_HI)
                        || (otherSampleData.Vu >= RANGE_LO && otherSampleData.Vu <= RANGE_HI))
                    {
                        OdsTrace.Instance.WriteInfo(@"[RC] In range -> MicTest (" + sampleData.Vu + ")");

                        // check if levels are within 5 dB
                        if (System.Math.Abs(sampleData.Vu - otherSampleData.Vu) > 5.0)
                        {
                            // Readings more than 5 dB apart end the run as failed with
                            // RC_PROBE_HIGH_DIFF, before any volume change.
                            OdsTrace.Instance.WriteWarning(String.Format("RoomCalibration: "
                                + "Difference between left and right probe too big: "
                                + "Left: {0:F1} dB Right: {1:F1} dB, Difference: {2:F1} dB", sampleData.Vu, otherSampleData.Vu, Math.Abs(sampleData.Vu - otherSampleData.Vu)));
                            errorCode = ErrorCode.RC_PROBE_HIGH_DIFF;
                            EndCalibration(true);
                            return;
                        }

                        // The corrected volume below is still applied, so the microphone test runs
                        // on a fresh ring at that level.
                        scProgress = SCProgress.MicTest;
                    }
                    else
                    {
                        // The step is limited to 6 dB toward the target: from -40, a computed -32
                        // becomes -34 and a computed -50 becomes -46.
                        volume = volume > this.currentVolume ? this.currentVolume + 6.0 : this.currentVolume - 6.0;
                    }
                    #endregion

                    #region wrong calibration level faulty ?
                    // These limits are checked on the new volume, whether or not it was clamped.
                    if (volume >= 50.0)
                    {
                        OdsTrace.Instance.WriteWarning("Too much amplification: NewVolume: " + volume);
                        this.levelUnstable = true;

                        // stop gently
                        EndCalibration(true);
                        return;
                    }
                    #endregion

                    #region only one probe connected ?
                    // A very low required volume ends the run and marks only the signal ear
                    // feeding the current ear as faulty.
                    if (volume < -100.0)
                    {
                        OdsTrace.Instance.WriteWarning("Too much attenuation: NewVolume: " + volume);
                        this.faultyMicrophones = (inputEar == Ear.Left) ? EarStates.LeftEar : EarStates.RightEar;

                        // stop gently
                        EndCalibration(true);
                        return;
                    }
                    #endregion

                    OdsTrace.Instance.WriteInfo("[RC] NewVolume: " + volume + " VUData: " + sampleData.Vu);
                    // ApplyVolume also clears both rings, so the next decision waits for 14 new
                    // packets.
                    ApplyVolume(volume);
                    return;
                }
                else if (scProgress == SCProgress.MicTest)
                {
                    // Stores the expected level after a 6 dB drop, together with the volume that
                    // produced the reading. Both ears use the current ear's volume because only
                    // that ear plays.
                    micTest.Add(currentEar, new SideMicTest(this.currentVolume, sampleData.Vu - 6));
                    micTest.Add(oppositeEar, new SideMicTest(this.currentVolume, otherSampleData.Vu - 6));

                    // Drops 6 dB and refills the rings; MicTestEvaluate then compares the new
                    // readings with the expected ones.
                    ApplyVolume(this.currentVolume - 6.0);
                    scProgress = SCProgress.MicTestEvaluate;
                    OdsTrace.Instance.WriteInfo("[RC] MicTest -> MicTestEval (" + sampleData.Vu + ")");
                    return;
                }
                else if (scProgress == SCProgress.MicTestEvaluate)
                {
                    // A test passes when the measured drop is within 3 dB of 6, e.g. 70 before and
                    // 65 after gives |64 - 65| = 1.
                    micTest[currentEar].newvu = sampleData.Vu;
                    micTest[oppositeEar].newvu = otherSampleData.Vu;

                    // Sets faultyMicrophones to None, one ear, or Both.
                    EvaluateMicrophones();

                    if (this.faultyMicrophones != EarStates.None)
                    {
                        OdsTrace.Instance.WriteWarning("[RC] MicTest result: Faulty microphones: " + this.faultyMicrophones
                            + " Diff[L/R]: " + System.Math.Abs(micTest[Ear.Left].vu - micTest[Ear.Left].newvu)
                                + " / " + System.Math.Abs(micTest[Ear.Right].vu - micTest[Ear.Right].newvu));
                        EndCalibration(true);
                        return;
                    }
                    else
                    {
                        OdsTrace.Instance.WriteWarning("[RC] MicTest result: ok microphones: "
                            + "Diff[L/R]: " + System.Math.Abs(micTest[Ear.Left].vu - micTest[Ear.Left].newvu)
                            + " / " + System.Math.Abs(micTest[Ear.Right].vu - micTest[Ear.Right].newvu));
                        scProgress = SCProgress.Stabilize;
                        // Returns to the volume used before the drop and clears the rings,
                        // entering the stability check.
                        ApplyVolume(micTest[currentEar].vol);
                        OdsTrace.Instance.WriteInfo("[RC] MicTestEval -> Stabilize (" + sampleData.Vu + ")");
                        return;
                    }
                }

                // Reached in Stabilize or any later step once the ring is full. The result is
                // stable only if no set sample differs from the newest by more than 1 dB; the
                // newest is compared with itself and gives 0.
                isStable = true;
                vuDiffWhenStabilizing.Clear();
                foreach (SampleData s in buffer[currentEar])
                {
                    if (s.IsSet)
                    {
                        // Differences are logged up to and including the first one that breaks
                        // stability, since the loop stops there.
                        vuDiffWhenStabilizing.Append(System.Math.Abs(s.Vu - sampleData.Vu));
                        vuDiffWhenStabilizing.Append("; ");
                    }
                    if (s.IsSet && System.Math.Abs(s.Vu - sampleData.Vu) > MAX_DIFF)
                    {
                        isStable = false;
                        break;
                    }
                }

                OdsTrace.Instance.WriteInfo("[RC] Stabilizing stable=" + isStable.ToString() + " VU diff: " + vuDiffWhenStabilizing);
            }

            // When stable, the volume now playing becomes the current ear's calibration volume.
            if (isStable)
            {
                this.calibrationVolume[currentEar] = this.currentVolume;

                if (this.currentEar == Ear.Left)
                {
                    // In stereo the left ear is followed by the right with the state machine
                    // reset. In mono, or after the right ear, the run ends successfully.
                    if (!this.soundControl.Mono)
                    {
                        currentEar = Ear.Right;
                        oppositeEar = Ear.Left;
                        this.scProgress = SCProgress.OutOfRange;
                        this.micTest.Clear();

                        // The right ear starts at the reference level minus 110, without the 20 dB
                        // initial attenuation used for the left.
                        double volume = referenceVU_dB - 110;

                        this.UpdateCalibrationVolume(this.GetCalibrationVolume(volume));

                        // Restarts the 20 s timeout for the right ear.
                        this.tick = Environment.TickCount;
                        return;
                    }
                    else
                    {
                        // In mono only the left ear converges, so the other ear's volume is set to
                        // the mute value.
                        this.calibrationVolume[this.oppositeEar] = -110.0; // volume should not be used in mono mode
                    }
                }

                EndCalibration(false);
            }
            else
            {
                // The timeout is checked only on packets that did not return earlier, i.e. while a
                // ring fills or while the stability check fails. More than 20000 ms since tick
                // ends the run as unstable.
                if (Math.Abs(Environment.TickCount - this.tick) > 20000)
                {
                    this.levelUnstable = true;
                    EndCalibration(true);
                }
            }
        }

        /// <summary>
        /// Stop calibration.
        /// </summary>
        /// <param name="failed"></param>
        protected override void HandleEndCalibration(ref bool failed)
        {
            this.soundControl.Calibrating = false;

            // Results are computed only for a successful run; a failed run leaves
            // speakerCalibration and roomCalibration unchanged.
            if (!failed)
            {
                UpdateSpeakerCalibration();
                UpdateRoomCalibration();

                // A CSV dump is written per ear only when CSVLogger.DebuggerActive and the
                // configuration's DebuggerLog are both true.
                if (CSVLogger.DebuggerActive && this.persistedConfiguration.DebuggerLog)
                {
                    foreach (Ear ear in Types.EarValues)
                    {
                        CSVLogger csvLogger = null;
                        try
                        {
                            csvLogger = new CSVLogger(this.persistedConfiguration, "spk", ear);

                            // STABILITY DATA
                            csvLogger.SetTableColTypes(CSVLogger.ColumnType.Int32Array, CSVLogger.ColumnType.Double);
                            csvLogger.SetTableColNames("Buf_Sp", "Buf_Vu");
                            csvLogger.WriteTableHeader();

                            int pos = 0;
                            // Only set slots are written, numbered consecutively from 0.
                            foreach (SampleData s in buffer[ear])
                            {
                                if (s.IsSet)
                                {
                                    csvLogger.WriteTableLine(pos.ToString(), new object[] { s.Spectrum, s.Vu });
                                    ++pos;
                                }
                            }

                            
                            #region log calibration sound spec
                            csvLogger.WriteLine();
                            csvLogger.SetTableColTypes(CSVLogger.ColumnType.Double, CSVLogger.ColumnType.Double, CSVLogger.ColumnType.Double);
                            csvLogger.SetTableColNames("FS_RMS","File", "Vol");
                            csvLogger.WriteTableHeader();

                            // 110.0 is written as the level reference, next to the file's
                            // full-scale level and the ear's calibration volume.
                            csvLogger.WriteTableLine("Src", new object[]  
                            { 
                                110.0, // it is the VU, 1kHz
                                this.soundFileFS_dB, 
                                calibrationVolume[ear]
                            });
                            csvLogger.WriteLine(String.Format("{0,7};{1,7}", @"Offset", this.speakerCalibration[ear]));
                            #endregion


                            #region spectrum
                            csvLogger.WriteLine();
                            csvLogger.SetTableColTypes(CSVLogger.ColumnType.Int32Array, CSVLogger.ColumnType.Int32Array, CSVLogger.ColumnType.Double, CSVLogger.ColumnType.Double);
                            csvLogger.SetTableColNames("Ref_sp", "Meas_vu", "Ref_vu", "Meas_vu");
                            csvLogger.WriteTableHeader();
                            // The same newest sample that UpdateRoomCalibration used.
                            int lastPos = this.GetBufferSize(ear) - 1;
                            csvLogger.WriteTableLine("Src", new object[]
                                {
                                    this.referenceSpectrum_dB,
                                    this.buffer[ear][lastPos].Spectrum,
                                    this.referenceVU_dB,
                                    this.buffer[ear][lastPos].Vu
                                });
                            #endregion

                            #region acompiler & co

                            csvLogger.SetTableColTypes(CSVLogger.ColumnType.Int32Array);
                            csvLogger.SetTableColNames("");
                            csvLogger.WriteTableHeader();
                            csvLogger.WriteTableLine("NewRC", new object[]
                                { 
                                    roomCalibration[ear]
                                });
                            #endregion

                            
                        }
                        finally
                        {
                            // The logger is disposed even if a write throws.
                            if (csvLogger != null)
                                csvLogger.Dispose();
                        }
                        csvLogger = null;
                    }

                }
            }
        }

        public void Disconnect()
        {
            this.dc.Disconnect();
        }

        public void Abort()
        {
            foreach (Ear ear in Types.EarValues)
            {
                // Offsets are restored from the primary SpeakerCalibration, whichever speaker was
                // being calibrated.
                EarStates earState = ear == Ear.Left ? EarStates.LeftEar : EarStates.RightEar;
                double offset = persistedConfiguration.SpeakerCalibration[earState].CalibrationOffset;
                soundControl.SetCalibrationOffset(OutputSelection.Hp, ear, offset);
            }
            // Restores soundControl's room calibration from currentRoomCalibration, then ends as
            // failed so no new results are computed.
            soundControl.RoomCalibration = currentRoomCalibration;
            EndCalibration(true);
        }

        public void StoreCalibration()
        {
            foreach (Ear ear in Types.EarValues)
            {
                EarStates earState = ear == Ear.Left ? EarStates.LeftEar : EarStates.RightEar;
                // Offsets go to the secondary or primary speaker configuration, chosen by
                // calibrateSecondarySpeaker.
                SpeakerCalibration pcEarStates = calibrateSecondarySpeaker
                    ? persistedConfiguration.SecondarySpeakerCalibration
                    : persistedConfiguration.SpeakerCalibration;
                pcEarStates[earState].CalibrationOffset = speakerCalibration[ear];

                // store changes
                int[] rc = currentRoomCalibration[earState].Data;
                // The dB curve is converted with DB_2_CB and written bin by bin into
                // currentRoomCalibration's existing array, over that array's length.
                for (int i = 0; i < rc.Length; i++)
                {
                    rc[i] = DB_2_CB(roomCalibration[ear][i]);
                }
            }
            // calc the average for the UI from the _actual_ RC
            CalculateRCAverage_cB(currentRoomCalibration, true);
            // update state store and GUI
            dm.SendRoomCalibrationChanged(null, false, calibrateSecondarySpeaker);
        }

        public double GetCalibrationOffset(Ear ear)
        {
            // Returns 0 until a successful run has filled speakerCalibration.
            if (!speakerCalibration.ContainsKey(ear))
                return 0.0;
            return speakerCalibration[ear];
        }

        public bool LevelUnstable
        {
            get
            { return levelUnstable; }
        }

        public EarStates FaultyMicrophones
        {
            get
            { return faultyMicrophones; }
        }

        public bool IsConnected
        {
            get
            { return dc.IsConnected(false); }
        }

        #region Helpers
        /// <summary>
        /// Make sure the buffer keeps consistent and return the gathered sample data.
        /// </summary>
        /// <returns></returns>
        private SampleData AdvanceBuffer(Ear ear)
        {
            // Moves the oldest slot to the end and clears it, so a fixed set of objects is reused.
            // The caller must Setup the returned slot, otherwise it stays unset and GetBufferSize
            // drops by one.
            SampleData sd = buffer[ear][0];
            buffer[ear].RemoveAt(0);
            buffer[ear].Add(sd);
            sd.Clear();
            return sd;
        }

        /// <summary>
        /// Buffer may not be complete.
        /// </summary>
        /// <param name="ear"></param>
        /// <returns></returns>
        private int GetBufferSize(Ear ear)
        {
            // Counts set slots only. Clear leaves old values in place, so the flag alone decides.
            int size = 0;
            foreach (SampleData sampleData in buffer[ear])
            {
                if (sampleData.IsSet)
                    size++;
            }
            return size;
        }

        /// <summary>
        /// Reapply values
        /// </summary>
        /// <param name="volume">For current ear</param>
        private void ApplyVolume(double volume)
        {
            // Every volume change discards all samples of both ears, since they were measured at
            // the old level.
            UpdateCalibrationVolume(this.GetCalibrationVolume(volume));
            ClearBuffer();
        }

        /// <summary>
        /// Clear buffer of both sides.
        /// </summary>
        private void ClearBuffer()
        {
            foreach (Ear ear in Types.EarValues)
            {
                for (int i = 0; i < buffer[ear].Count; i++)
                    buffer[ear][i].Clear();
            }
        }

        /// <summary>
        /// Compute the difference, no interpolation
        ///     SpeakerCalibration_dB = ReferenceLevel_dB - FilteredLevel_dB.
        /// </summary>
        private void UpdateSpeakerCalibration()
        {
            foreach (Ear ear in Types.EarValues)
            {
                // Uses slot 0, the oldest sample in the ring.
                double fsLevel = buffer[ear][0].Vu;
                this.speakerCalibration[ear] = CalculateSpeakerCalibrationOffset(this.calibrationVolume[ear], fsLevel);
            }
        }

        private void UpdateRoomCalibration()
        {
            foreach (Ear ear in Types.EarValues)
            {
                // At the end of a successful run both rings are full, so this is index 13, the
                // newest sample.
                int pos = GetBufferSize(ear) - 1;
                roomCalibration[ear] = CalculateRoomCalibration_dB(
                    this.referenceSpectrum_dB,
                    buffer[ear][pos].Spectrum,
                    this.referenceVU_dB,
                    buffer[ear][pos].Vu,
                    false);
            }
        }

        /// <summary>
        /// Is in relation to the calibration bin.
        /// </summary>
        /// <param name="newVolume"></param>
        /// <returns></returns>
        private Volume GetCalibrationVolume(double newVolume)
        {
            // Only the current ear plays; the other channel gets -110.
            return new Volume(
                this.currentEar == Ear.Left ? newVolume : -110.0,
                this.currentEar == Ear.Left ? -110.0 : newVolume);
        }

        private void UpdateCalibrationVolume(Volume volume)
        {
            // Reads back the current ear's channel, so currentVolume matches what was sent.
            this.currentVolume = this.currentEar == Ear.Left ? volume.LeftVolume : volume.RightVolume;
            this.soundControl.CurrentVolume = volume;
        }

        private double CalculateSpeakerCalibrationOffset(double calibrationVolume_dB, double currentVU_dB)
        {
            // The offset is the level the file should produce at this volume minus the measured
            // VU, e.g. FS -20, volume -40 and VU 45 give 110 - 20 - 40 - 45 = 5.
            return (110 + this.soundFileFS_dB + calibrationVolume_dB) - currentVU_dB;
        }

        private void EvaluateMicrophones()
        {
            this.faultyMicrophones = EarStates.None;
            foreach (Ear ear in Types.EarValues)
            {
                // The first failing ear sets that ear; a second failure turns the result into
                // Both.
                if (!this.micTest[ear].Passed)
                    this.faultyMicrophones = this.faultyMicrophones == EarStates.None
                        ? ((ear == Ear.Left) ? EarStates.LeftEar : EarStates.RightEar)
                        : EarStates.Both;
            }
        }

        /// <summary>
        /// Stored calibration gains. Spectrum is in dB. 161 bins.
        /// </summary>
        internal class SampleData
        {
            /// <summary>
            /// Every spectrum passed to Setup must have at least 161 entries; values are copied
            /// into the object's own array.
            /// </summary>
            internal const int SPECT_SIZE = 161;

            bool set;
            double vu;
            double[] spectrum = new double[SPECT_SIZE];

            internal void Setup(double Vu, double[] Spectrum)
            {
                vu = Vu;
                for (int i = 0; i < SPECT_SIZE; i++)
                    spectrum[i] = Spectrum[i];
                set = true;
            }

            internal void Clear()
            {
                // Only the flag is reset; vu and spectrum keep their old values until the next
                // Setup.
                set = false;
            }

            internal bool IsSet
            {
                get
                { return set; }
            }

            internal double Vu
            {
                get
                { return vu; }
            }
            /// <summary>
            /// Returns the internal array, so callers see later Setup writes.
            /// </summary>
            internal double[] Spectrum
            {
                get
                { return spectrum; }
            }
        }

        internal class SideMicTest
        {
            /// <summary>
            /// Volume playing when the reading was taken, restored after a successful test.
            /// </summary>
            internal readonly double vol;
            /// <summary>
            /// Expected VU after the 6 dB drop.
            /// </summary>
            internal readonly double vu;
            internal double newvu;

            internal SideMicTest(double vol, double vu)
            {
                this.vol = vol;
                this.vu = vu;
                this.newvu = 0;
            }

            internal bool Passed
            {
                get
                {
                    // Passes when the new reading is less than 3 dB from the expected one, so a
                    // measured drop strictly between 3 and 9 dB is accepted.
                    return System.Math.Abs(this.vu - this.newvu) < 3.0;
                }
            }
        }

        /// <summary>
        /// Progress steps.
        /// </summary>
        private enum SCProgress
        {
            /// <summary>
            /// HandleNextPacket moves through these steps in this order; OutOfRange repeats until a
            /// reading is in range.
            /// </summary>
            OutOfRange,
            MicTest,
            MicTestEvaluate,
            Stabilize,
            Finished
        }
        #endregion
    }
}
