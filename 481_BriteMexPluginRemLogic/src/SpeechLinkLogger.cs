/*
 * Collects per-ear level statistics from device packets. After skipping the first packets of a
 * measurement, it reads from each packet's header the VU per ear and which ears and microphones it
 * carries. For each ear that reading feeds rolling root-mean statistics of the measured VU, the
 * 21-band probe and reference spectra, and a VU calculated from the reference bands. Reset arms a
 * 150 ms one-shot timer that packets carrying data restart. When it fires, the handler
 * unsubscribes, hands the per-ear results to ResultsUpdated, clears statistics, logs and counters,
 * and subscribes again.
 */
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;
using CurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// Subscribes to events coming from dc, calculates VU and LTASS and updates GUI.
    /// </summary>
    internal class SpeechLinkLogger : ProtocolHandler, ISpeechLinkLogger
    {
        #region Constants

        /// <summary>
        /// skipCounter counts up to this and is reset only when results are delivered, so the first
        /// two packets of each measurement are dropped.
        /// </summary>
        protected const int ONSET_FRAMES_TO_SKIP = 2;

        #endregion Constants

        #region Members

        private LoggerMode mode = LoggerMode.Both;
        private PersistedConfiguration pc;

        /// <summary>
        /// Starts at -1 and rises once per delivered result set, so the first set brings it to 0.
        /// </summary>
        private int counter = -1;
        private int skipCounter = 0;
        /// <summary>
        /// Counts packets with data since the last delivery and labels each raw log row.
        /// </summary>
        private int useCounter = 0;

        /// <summary>
        /// For debug logger. Holds the current row number.
        /// </summary>
        private int line = 0;

        /// <summary>
        /// Guards against subscribing the packet handler twice.
        /// </summary>
        private bool listening = false;

        // only applicable while doing stand alone measurements...
        private bool internalMeasurement = false;
        /// <summary>
        /// Created by Reset, restarted by packets with data, and disposed and nulled when it fires.
        /// </summary>
        private Timer endingTimer;

        /// <summary>
        /// Each dictionary holds one RootMeanStatistics per ear, created in the constructor for
        /// every ear in Types.EarValues, so lookups by ear never miss.
        /// </summary>
        private Dictionary<Ear, RootMeanStatistics> ltassRefStatistics;
        private Dictionary<Ear, RootMeanStatistics> ltassProbeStatistics;
        private Dictionary<Ear, RootMeanStatistics> vuStatistics;
        private Dictionary<Ear, RootMeanStatistics> vuCalculated;
        /// <summary>
        /// Opened per ear on that ear's first data; if creation throws, no entry is added and
        /// creation is tried again on the next packet for that ear.
        /// </summary>
        private Dictionary<Ear, CSVLogger> log;

        #endregion Members

        #region Constructor

        /// <summary>
        /// Sets up the statistics for each ear.
        /// </summary>
        public SpeechLinkLogger(DeviceControl dc)
            : base(dc)
        {
            this.ltassRefStatistics = new Dictionary<Ear, RootMeanStatistics>();
            this.ltassProbeStatistics = new Dictionary<Ear, RootMeanStatistics>();
            this.vuStatistics = new Dictionary<Ear, RootMeanStatistics>();
            this.vuCalculated = new Dictionary<Ear, RootMeanStatistics>();
            this.log = new Dictionary<Ear, CSVLogger>();

            foreach (Ear e in Types.EarValues)
            {
                this.ltassRefStatistics[e] = new RootMeanStatistics(5, CurveTypes.R2Length(CurveTypes.Resolution.R21), "No debug string");
                this.ltassProbeStatistics[e] = new RootMeanStatistics(5, CurveTypes.R2Length(CurveTypes.Resolution.R21), "No debug string");
                // The VU statistics hold a single value, which is why the VU getters read element
                // 0.
                this.vuStatistics[e] = new RootMeanStatistics(3, 1, "No debug string");
                this.vuCalculated[e] = new RootMeanStatistics(3, 1, "No debug string");
            }

            this.objectState = ObjectState.Closed;
        }

        #endregion Constructor

        #region Public methods

        #region ProtocolHandler implementation

        /// <summary>
        /// Skipped packets are dropped before the header is parsed. Packets naming no ear or no
        /// microphone are discarded without restarting the timer or advancing the counters, so they
        /// do not delay result delivery.
        /// </summary>
        protected override void OnFWEvent(object garbage, DevicePacketEventArgs packetArg)
        {
            if (this.skipCounter < ONSET_FRAMES_TO_SKIP)
            {
                this.skipCounter++;
                return;
            }

            DevicePacket packet = packetArg.Packet;
            int index = 3;
            int leftVU, rightVU;
            FWEarStates earStates = FWEarStates.Empty;
            Microphones mics = Microphones.Empty;

            // read information from header
            ReadPacketInfo(ref index, packet, out leftVU, out rightVU, out earStates, out mics);
            if (earStates == FWEarStates.Empty || mics == Microphones.Empty)
            {
                return;
            }

            Trace.WriteLine("HANDLE SIDE DATA");

            if (this.endingTimer != null && this.endingTimer.Enabled)
            {
                this.endingTimer.Stop();
                this.endingTimer.Start();
            }

            // Left is handled before right because both share index, which HandleSideData advances
            // past each FFT it reads.
            if (earStates == FWEarStates.Left || earStates == FWEarStates.Both)
            {
                this.HandleSideData(packet, mics, Ear.Left, leftVU, ref index);
            }

            if (earStates == FWEarStates.Right || earStates == FWEarStates.Both)
            {
                this.HandleSideData(packet, mics, Ear.Right, rightVU, ref index);
            }

            this.line++;
            this.useCounter++;
        }

        /// <summary>
        /// With both microphones, the probe FFT is read before the reference FFT through the shared
        /// index, so this order follows the packet layout.
        /// </summary>
        private void HandleSideData(DevicePacket packet, Microphones mics, Ear side, int vu, ref int index)
        {
            #region Setup logging

            if (!this.log.ContainsKey(side))
            {
                try
                {
                    CSVLogger c = new CSVLogger(this.pc, "raw", side);
                    c.SetTableColTypes(new CSVLogger.ColumnType[] { CSVLogger.ColumnType.dB, CSVLogger.ColumnType.dB, CSVLogger.ColumnType.val, CSVLogger.ColumnType.val, CSVLogger.ColumnType.val, CSVLogger.ColumnType.val });
                    c.SetTableColNames(new string[] { "Ref_I", "Ref_A", "VU_MI", "VU_CI", "VU_MA", "VU_CA" });
                    c.WriteTableHeader();
                    this.log[side] = c;
                }
                catch (Exception e)
                {
                    Trace.WriteLine("SPEECHLINK_LOGGER: " + e);
                }
            }

            #endregion Setup logging

            // fft

            int[] ltassRef_cB_21 = null;
            int[] ltassProbe_cB_21 = null;

            int[] vu_cB = new int[1];
            int[] vuCalculatedArray = new int[1];

            int vuCalc = 0;
            vu_cB[0] = vu;

            // The measured VU is updated for every packet with data, whatever microphones it
            // carries.
            this.vuStatistics[side].UpdateStatistics_cB(vu_cB, false);

            if (mics == Microphones.Probe || mics == Microphones.Both)
            {
                FftCurve fft = ReadFft(ref index, packet);

                ltassProbe_cB_21 = new int[21];
                // Each 161-point FFT is reduced to 21 bands before it is averaged.
                Convert161To21Resolution(fft.FftPoints, ltassProbe_cB_21);

                this.ltassProbeStatistics[side].UpdateStatistics_cB(ltassProbe_cB_21, false);
            }

            if (mics == Microphones.Reference || mics == Microphones.Both)
            {
                FftCurve ltass = ReadFft(ref index, packet);

                ltassRef_cB_21 = new int[21];
                Convert161To21Resolution(ltass.FftPoints, ltassRef_cB_21);

                this.ltassRefStatistics[side].UpdateStatistics_cB(ltassRef_cB_21, false);

                // The calculated VU comes only from reference bands, so with probe-only packets it
                // stays empty and GetVUCalculated returns null.
                vuCalc = (int)this.CalcLevel_cB(ltassRef_cB_21);
                vuCalculatedArray[0] = vuCalc;

                this.vuCalculated[side].UpdateStatistics_cB(vuCalculatedArray, false);

                // A raw log row is written only for reference data: the current and averaged
                // bands, raw and calculated VU, and both averaged VU values.
                if (this.log.ContainsKey(side))
                {
                    this.log[side].WriteTableLine(this.useCounter.ToString(), CalibrationHandler.CB_2_DB(ltassRef_cB_21), this.ltassRefStatistics[side].GetRootMean_dB(false)
                        , CalibrationHandler.CB_2_DB(vu), CalibrationHandler.CB_2_DB(vuCalc), this.vuStatistics[side].GetRootMean_dB(false)[0], this.vuCalculated[side].GetRootMean_dB(false)[0]);
                }
            }
        }

        #endregion ProtocolHandler implementation

        /// <summary>
        /// A call made while already listening does nothing and leaves internalMeasurement
        /// unchanged.
        /// </summary>
        private void StartListening(bool internalMeasurement)
        {
            if (!this.listening)
            {
                this.dc.OnFWEvent += new FWEventHandler(this.OnFWEvent);
                this.listening = true;

                this.internalMeasurement = internalMeasurement;
            }
        }

        public void StartListening()
        {
            this.StartListening(false);
        }

        public void StopListening()
        {
            if (this.listening)
            {
                // Unsubscribing with a new delegate instance works because delegates compare equal
                // by target and method.
                this.dc.OnFWEvent -= new FWEventHandler(this.OnFWEvent);
                this.listening = false;
            }
        }

        public void StartExplicitMeasurement()
        {
        }

        public void StopExplicitMeasurement()
        {
        }

        /// <summary>
        /// Creates a one-shot 150 ms timer; if no packet with data restarts it within that time,
        /// results are delivered when it fires.
        /// </summary>
        public void Reset()
        {
            this.endingTimer = new Timer();
            this.endingTimer.Interval = 150;
            this.endingTimer.AutoReset = false;

            this.endingTimer.Elapsed += new ElapsedEventHandler(this.endingTimer_Elapsed);
            this.endingTimer.Start();
        }

        public void Convert161To21(int[] src_cB_, int[] dst_cB_)
        {
            Convert161To21Resolution(src_cB_, dst_cB_);
        }

        public PersistedConfiguration PersistedConfiguration
        {
            set { this.pc = value; }
        }

        public LoggerMode Mode
        {
            set { this.mode = value; }
        }

        public event LoggerResultEvent ResultsUpdated;

        /// <summary>
        /// Each of these getters returns null until its statistic reports Valid.
        /// </summary>
        public int[] GetLTASSRef(Ear ear)
        {
            return this.ltassRefStatistics[ear].Valid ? this.ltassRefStatistics[ear].GetRootMean_cB() : null;
        }

        public int[] GetLTASSProbe(Ear ear)
        {
            return this.ltassProbeStatistics[ear].Valid ? this.ltassProbeStatistics[ear].GetRootMean_cB() : null;
        }

        public int? GetVUMeasured(Ear ear)
        {
            return this.vuStatistics[ear].Valid ? (int?)this.vuStatistics[ear].GetRootMean_cB()[0] : null;
        }

        public int? GetVUCalculated(Ear ear)
        {
            return this.vuCalculated[ear].Valid ? (int?)this.vuCalculated[ear].GetRootMean_cB()[0] : null;
        }

        public bool LoggingActive
        {
            set { CSVLogger.DebuggerActive = value; }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Listening stops before results are read and cleared, so no packet can change the
        /// statistics between reading and clearing. Results are taken before Clear, because Clear
        /// empties them.
        /// </summary>
        private void endingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.endingTimer != null)
            {
                this.endingTimer.Stop();
                this.endingTimer.Dispose();
                this.endingTimer = null;
            }

            #region Get results and reset

            this.StopListening();

            Dictionary<Ear, LoggerResult> data = new Dictionary<Ear, LoggerResult>();

            foreach (Ear ear in Types.EarValues)
            {
                LoggerResult lResult = new LoggerResult();

                lResult.ltassProbe = this.GetLTASSProbe(ear);
                lResult.ltassRef = this.GetLTASSRef(ear);
                lResult.vuMeasured = this.GetVUMeasured(ear);
                lResult.vuCalculated = this.GetVUCalculated(ear);

                this.ltassRefStatistics[ear].Clear();
                this.ltassProbeStatistics[ear].Clear();
                this.vuStatistics[ear].Clear();
                this.vuCalculated[ear].Clear();

                data[ear] = lResult;

                if (this.log.ContainsKey(ear))
                {
                    this.log[ear].Dispose();
                    this.log.Remove(ear);
                }
            }

            // These resets make the next measurement skip its onset packets again and restart its
            // row numbering.
            this.counter++;
            this.line = 0;
            this.skipCounter = 0;
            this.useCounter = 0;
            this.internalMeasurement = false;

            #endregion

            // The handlers run on the timer's thread, not on the thread that called Reset.
            if(this.ResultsUpdated != null)
            {
                this.ResultsUpdated(data);
            }

            // Subscribes again with internalMeasurement false, so packets keep accumulating toward
            // the next result set.
            this.StartListening();
        }

        #endregion Private methods
    }
}
