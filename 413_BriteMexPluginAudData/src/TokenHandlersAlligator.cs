/*
 * Handles the replies and events that a measuring device sends back to this plugin, one public
 * method per token. Most token methods store their values in a shared AlligatorSharedMembers
 * instance, then call the base reply hooks OnGotDataReply or OnGotAckReply. Transducer tokens such
 * as NTN, NTS, NUI, NTP and NCD fill per-socket arrays first, and STR later reads those arrays to
 * build a TransducerInfo for that socket. Sound-status, patient-response and settings changes
 * reach listeners through three events. During a cool-down mute, a 500 ms timer makes the reported
 * sound status alternate between NotAvailable and Muted.
 */
#region Using Directives

using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud;
using System;
using System.Globalization;
using System.Timers;

#endregion

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Subclass of BaseTokenHandler that replaces the base shared state with an
    /// AlligatorSharedMembers and reads it back through the cast property at the end of the class.
    /// </summary>
    public class TokenHandlersAlligator : BaseTokenHandler
    {
        #region Private Fields

        /// <summary>
        /// Responder states are kept between PREX calls, so an event that changes one side leaves
        /// the other side's last value in place when both are reported.
        /// </summary>
        private bool leftPatientResponseOn;
        private bool righPatientResponseOn;

        /// <summary>
        /// Order matters because SplitTransducerName takes the first case-insensitive prefix match.
        /// "Insert" comes after "Inserts 3A" and "Inserts ER2", so "Inserts 3A" still maps to
        /// ttInserts3A. If "Insert" were listed first, that name would map to ttOTOinsert with the
        /// custom part "s 3A". ttOTOinsert appears twice, so TransducerName returns "OTOinsert"
        /// (first match) while CombinedTransducerName uses "Insert" (last match).
        /// </summary>
        internal static TransducersTypeName[] knownTransducers = new TransducersTypeName[]
        {
            new TransducersTypeName("TDH39", TTransType.ttTDH39),
            new TransducersTypeName("TDH49", TTransType.ttTDH49),
            new TransducersTypeName("ME70", TTransType.ttME70),
            new TransducersTypeName("DT48", TTransType.ttDT48),
            new TransducersTypeName("HDA200", TTransType.ttHDA200),
            new TransducersTypeName("Holmberg", TTransType.ttHolmberg),
            new TransducersTypeName("Inserts 3A", TTransType.ttInserts3A),
            new TransducersTypeName("B71", TTransType.ttB71),
            new TransducersTypeName("NB71", TTransType.ttNB71),
            new TransducersTypeName("B72", TTransType.ttB72),
            new TransducersTypeName("Beoton", TTransType.ttBeoton),
            new TransducersTypeName("TDH50", TTransType.ttTDH50),
            new TransducersTypeName("KOSS HV/1A", TTransType.ttKossHV1A),
            new TransducersTypeName("Inserts ER2", TTransType.ttInserts),
            new TransducersTypeName("HDA300", TTransType.ttHDA300),
            new TransducersTypeName("OTOinsert", TTransType.ttOTOinsert),
            new TransducersTypeName("Insert", TTransType.ttOTOinsert),
        };

        #endregion Private Fields

        #region Protected Fields

        // Timer used to handle mute on alligator
        protected System.Timers.Timer soundMutedTimer;

        #endregion Protected Fields

        #region Public Constructors

        /// <summary>
        /// Assigns base.sharedMembers before anything else so that the sharedMembers property cast
        /// always finds an AlligatorSharedMembers.
        /// </summary>
        public TokenHandlersAlligator()
        {
            base.sharedMembers = new AlligatorSharedMembers();

            // The timer is created but not started; INE switches it on and off through Enabled
            // according to the cool-down mute flag.
            soundMutedTimer = new System.Timers.Timer(500);
            soundMutedTimer.Elapsed += new System.Timers.ElapsedEventHandler(SoundMutedTimer_Elapsed);
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Runs on a thread-pool thread, as System.Timers.Timer does, so SoundStatusChanged can
        /// fire off the thread that handles tokens. The timer is stopped while it works and
        /// restarted at the end, so ticks don't overlap. While coolDownMute is set, each tick flips
        /// coolDownMuteSignOn: NotAvailable, Muted, NotAvailable and so on, about every 500 ms.
        /// </summary>
        private void SoundMutedTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            soundMutedTimer.Stop();
            if (sharedMembers.coolDownMute)
            {
                sharedMembers.coolDownMuteSignOn = !sharedMembers.coolDownMuteSignOn;
                if (sharedMembers.coolDownMuteSignOn)
                {
                    OnSoundStatusChanged(SoundStatus.NotAvailable, SoundStatus.NotAvailable, 0);
                }
                else
                {
                    OnSoundStatusChanged(SoundStatus.Muted, SoundStatus.Muted, 0);
                }
            }
            // Restarts even when coolDownMute is false; only INE (via Enabled) or CleanUp stops
            // the timer.
            soundMutedTimer.Start();
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Empties the transducer list and stops the mute blink timer.
        /// </summary>
        public void CleanUp()
        {
            sharedMembers.ClearTransducers();

            soundMutedTimer.Stop();
        }

        #region Functions received from server

        /// <summary>
        /// Acknowledge reply carrying one max level per channel. The fake offsets are subtracted,
        /// so ch1level 100 with fakeOffset1 10 gives Channel1MaxLevel 90. One talk-forward limit is
        /// copied to both channels. The current levels come from the locally held ToneIntensity
        /// values, not from the reply.
        /// </summary>
        public void AKR(short ch1level, short ch2level, short talkForwardLevel)
        {
            lastErrorID = 0;
            sharedMembers.Channel1MaxLevel = (short?)(ch1level - sharedMembers.fakeOffset1);
            sharedMembers.Channel2MaxLevel = (short?)(ch2level - sharedMembers.fakeOffset2);
            sharedMembers.AlligatorMeasurementSettings.TalkForwardMaxLevel1 = talkForwardLevel;
            sharedMembers.AlligatorMeasurementSettings.TalkForwardMaxLevel2 = talkForwardLevel;
            sharedMembers.currentLevel1 = (short)sharedMembers.ToneIntensity1;
            sharedMembers.currentLevel2 = (short)sharedMembers.ToneIntensity2;
            // Values are stored before the event so listeners read the new levels; the ack is
            // signalled last.
            OnSettingsChanged();


            base.OnGotAckReply();
        }

        /// <summary>
        /// Extended acknowledge with separate current and maximum levels per channel, all corrected
        /// by the same per-channel fake offset before they are stored.
        /// </summary>
        public void AKRX(
            short ch1level,
            short ch2level,
            short ch1MaxLevel,
            short ch2MaxLevel,
            short talkForwardMaxLevel1,
            short talkForwardMaxLevel2)
        {
            lastErrorID = 0;
            sharedMembers.Channel1MaxLevel = (short?)(ch1MaxLevel - sharedMembers.fakeOffset1);
            sharedMembers.Channel2MaxLevel = (short?)(ch2MaxLevel - sharedMembers.fakeOffset2);
            sharedMembers.AlligatorMeasurementSettings.TalkForwardMaxLevel1 = talkForwardMaxLevel1;
            sharedMembers.AlligatorMeasurementSettings.TalkForwardMaxLevel2 = talkForwardMaxLevel2;

            sharedMembers.currentLevel1 = (short)(ch1level - sharedMembers.fakeOffset1);
            sharedMembers.currentLevel2 = (short)(ch2level - sharedMembers.fakeOffset2);

            // Logs only when an offset is actually in effect.
            if (sharedMembers.fakeOffset1 != 0 ||
                sharedMembers.fakeOffset2 != 0)
            {
                OdsTrace.Instance.WriteVerbose("AKRX faked levels at " +
                                                sharedMembers.ToneFreq1 + " Hz " +
                                                sharedMembers.currentLevel1 + " " +
                                                sharedMembers.currentLevel2 + " " +
                                                sharedMembers.Channel1MaxLevel + " " +
                                                sharedMembers.Channel2MaxLevel + " FakeOffsets = " +
                                                sharedMembers.fakeOffset1 + " " +
                                                sharedMembers.fakeOffset2);
            }

            // Runs after the new maxima and talk-forward limits are stored and before
            // SettingsChanged, so listeners see the limited settings.
            LimitOutput.LimitTransducerHL(sharedMembers.AlligatorMeasurementSettings);

            OnSettingsChanged();

            base.OnGotAckReply();
        }

        public void NSD(int range, string data)
        {
            // The range value indexes the array directly and is not checked first.
            sharedMembers.textInNonVoilatileMemory[range] = data;

            base.OnGotDataReply();
        }

        public void NTT(int test_text_index, string data)
        {
            // Only traced; nothing is stored.
            OdsTrace.Instance.WriteInfo("NTT " + test_text_index + " " + data);

            base.OnGotDataReply();
        }

        public void NTD(int test_value_indes, int dataValid, int int1, int int2, int int3, int int4, int int5, int int6, int int7)
        {
            string msg = "NTD " + test_value_indes.ToString() + " : ";
            // Only the value 1 counts as valid; any other value logs "Data not valid" and drops
            // the seven integers.
            if (dataValid == 1)
            {
                msg += "Data valid ";
                msg += int1.ToString() + ",";
                msg += int2.ToString() + ",";
                msg += int3.ToString() + ",";
                msg += int4.ToString() + ",";
                msg += int5.ToString() + ",";
                msg += int6.ToString() + ",";
                msg += int7.ToString();
            }
            else
            {
                msg += "Data not valid";
            }

            OdsTrace.Instance.WriteInfo(msg);

            base.OnGotDataReply();
        }

        /// <summary>
        /// TickCount / 10 gives the same 10 ms units that PREX expects. For example, TickCount
        /// 123456 becomes 12345, which PREX scales back to 123450.
        /// </summary>
        public void PRE(int pr_event)
        {
            // Old token without timestamp.
            PREX(pr_event, Environment.TickCount / 10);
        }

        /// <summary>
        /// Events 1 to 3 switch the right, left or both responders on, and events 4 to 6 switch
        /// them off. Any other code changes nothing but still raises PatientResponse with the
        /// current states. The time is multiplied by 10 before it is passed on.
        /// </summary>
        public void PREX(int pr_event, int time)
        {
            OdsTrace.Instance.WriteInfo("PREX " + pr_event);

            switch (pr_event)
            {
                case 1:

                    righPatientResponseOn = true;
                    break;
                case 2:

                    leftPatientResponseOn = true;
                    break;
                case 3:

                    righPatientResponseOn = true;
                    leftPatientResponseOn = true;
                    break;
                case 4:

                    righPatientResponseOn = false;
                    break;
                case 5:

                    leftPatientResponseOn = false;
                    break;
                case 6:

                    righPatientResponseOn = false;
                    leftPatientResponseOn = false;
                    break;
            }
            OnPatientResponse(leftPatientResponseOn, righPatientResponseOn, time * 10);
        }

        public void RCE(int status1, int status2, int amModulation)
        {
            // Old token without timestamp.
            RCEX(status1, status2, amModulation, Environment.TickCount / 10);
        }

        /// <summary>
        /// The raw status integers are cast straight to SoundStatus. A status of 1 is then refined
        /// by the single amModulation value, which applies to both channels: 1 gives AmModulated
        /// and 2 gives Pulsed.
        /// </summary>
        public void RCEX(int status1, int status2, int amModulation, int timeStamp)
        {
            sharedMembers.soundStatus1 = (SoundStatus)status1;
            sharedMembers.soundStatus2 = (SoundStatus)status2;

            if (status1 == 1 && amModulation == 1)
                sharedMembers.soundStatus1 = SoundStatus.AmModulated;

            if (status1 == 1 && amModulation == 2)
                sharedMembers.soundStatus1 = SoundStatus.Pulsed;

            if (status2 == 1 && amModulation == 1)
                sharedMembers.soundStatus2 = SoundStatus.AmModulated;

            if (status2 == 1 && amModulation == 2)
                sharedMembers.soundStatus2 = SoundStatus.Pulsed;

            // During cool-down mute the timer drives the reported status. The statuses are still
            // stored here so INE can report them once the mute ends.
            if (!sharedMembers.coolDownMute)
            {
                OnSoundStatusChanged(sharedMembers.soundStatus1, sharedMembers.soundStatus2, timeStamp);
            }
        }

        /// <summary>
        /// Transducer Information from server
        /// </summary>
        public void STR(int socket_id, int status, int freqMin, int freqMax, string calibrationData)
        {
            string customName = "";
            // Socket ids are 1-based and may range up to the number of Transducers enum values.
            // Anything outside that range is answered with NAK(200) and no data reply.
            if (socket_id < 1 || socket_id > Enum.GetValues(typeof(Transducers)).Length)
            {
                NAK(200);
                return;
            }
            DateTime calbrationDate = DateTime.MinValue;
            try
            {
                // A portable calibration is reported as Ok, and the resource text replaces the
                // custom name that NTN stored for this socket.
                if (status == (int)TransducerStatus.PortableCalibration)
                {
                    OdsTrace.Instance.WriteVerbose(String.Format("Transducer {0} using portable calibration. Changing status to Ok", ((Transducers)socket_id).ToString()));
                    customName = Resources.strPortableCalibration;
                    status = (int)TransducerStatus.Ok;
                }
                else
                {
                    customName = sharedMembers.transducerCustomName[socket_id];
                }

                // Only an Ok transducer gets its date stored and parsed, using the fixed invariant
                // format. If parsing fails, or the status is not Ok, calbrationDate stays
                // DateTime.MinValue.
                if (status == (int)TransducerStatus.Ok)
                {
                    sharedMembers.transducerCalibDate[socket_id] = calibrationData;
                    if (!DateTime.TryParseExact(calibrationData, "dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out calbrationDate))
                    {
                        OdsTrace.Instance.WriteWarning("Bad calibration date handle as too old");
                    }
                }
            }
            catch
            {
                // Any exception from the block is only logged. The transducer is still added below
                // with whatever name and date were set before the exception.
                OdsTrace.Instance.WriteWarning("Bad calibration date handle as too old");
            }

            // Removing first means a repeated STR for the same socket replaces the earlier entry.
            if (sharedMembers.transducerInfo.ContainsKey((Transducers)socket_id))
            {
                sharedMembers.RemoveTransducer((Transducers)socket_id);
            }

            // Serial, user id, amplifier, coupler, filter, norm and angle are read from arrays
            // that NTN, NTS, NUI and NTP fill. Those tokens must arrive before STR, or the entry
            // carries the arrays' earlier contents. The amplifier flag is true only for the value
            // 1.
            sharedMembers.AddTransducer((Transducers)socket_id,
                new TransducerInfo(
                    sharedMembers.transducerType[socket_id],
                    customName,
                    CombinedTransducerName(sharedMembers.transducerType[socket_id], customName),
                    (TransducerStatus)status,
                    freqMin,
                    freqMax,
                    calbrationDate,
                    sharedMembers.amplifier[socket_id] == 1,
                    sharedMembers.transducerSerial[socket_id],
                    sharedMembers.transducerUserId[socket_id],
                    sharedMembers.couplerType[socket_id],
                    sharedMembers.ffeqFilter[socket_id],
                    sharedMembers.norm[socket_id],
                    sharedMembers.speakerAngle[socket_id]));

            base.OnGotDataReply();
        }

        /// <summary>
        /// Sent from Aurical on GPS command
        /// Transducer Port Information
        /// Holds the transducer port specific information read from non-volatile memory 
        /// (calibrated minfreq, maxfreq, normalisation data, amplifier and the paired used speaker angle)  
        /// </summary>        
        public void NTP(int socketId, int min_freq, int max_freq, int norm, int speakerAngle, int couplerType, int ffeqFilter, int amplifier)
        {
            // Per-socket values are kept until STR reads them; socketId indexes the arrays with no
            // range check.
            sharedMembers.transducerMinFreq[socketId] = min_freq;
            sharedMembers.transducerMaxFreq[socketId] = max_freq;
            sharedMembers.norm[socketId] = norm;
            sharedMembers.speakerAngle[socketId] = speakerAngle;
            sharedMembers.couplerType[socketId] = couplerType;
            sharedMembers.ffeqFilter[socketId] = ffeqFilter;
            sharedMembers.amplifier[socketId] = amplifier;
            base.OnGotDataReply();
        }

        // Special port calib. offset
        public void NCS(int socketId, int calibrationValid)
        {
            // Only 1 marks the socket calibration as valid.
            sharedMembers.transducerCalibValid[socketId] = (calibrationValid == 1);

            base.OnGotDataReply();
        }

        /// <summary>
        /// Sent from Aurical on GPS command
        /// Transducer calibration data
        /// For frequency == 0 (speech) freq, offset and nbNoise is used.
        /// </summary>        
        public void NCA(int socketId, int frequency, int offset, int nbnOffset, int nbStimOffset)
        {
            if (frequency == 0)
            {
                // The three values fill the speech-noise, white-noise and speech SPL offsets, in
                // that order.
                sharedMembers.speechNoiseSplOffset[socketId] = offset;
                sharedMembers.whiteNoiseSplOffset[socketId] = nbnOffset;
                sharedMembers.speechSplOffset[socketId] = nbStimOffset;
            }
            else
            {
                // Non-zero frequencies are mapped to a column index by FreqToIndex after a cast to
                // short, and each socket/frequency pair holds one value.
                int freqIndex = AlligatorSharedMembers.FreqToIndex((short)frequency);
                sharedMembers.toneSplOffset[socketId, freqIndex] = offset;
                sharedMembers.nbnSplOffset[socketId, freqIndex] = nbnOffset;
                sharedMembers.nbStimSplOffset[socketId, freqIndex] = nbStimOffset;
            }

            base.OnGotDataReply();
        }

        /// <summary>
        /// Sent from Aurical on GPS command
        /// HL Offsets
        /// For frequency == 0 (speech) freq, offset is used.
        /// </summary>        
        public void NCH(int socketId, int frequency, int offset, int nbStimOffset)
        {
            if (frequency == 0)
            {
                sharedMembers.speechNoiseHlOffset[socketId] = offset;
            }
            else
            {
                int freqIndex = AlligatorSharedMembers.FreqToIndex((short)frequency);
                // Socket 15 writes a single per-frequency NBN HL offset shared by all sockets, and
                // its nbStimOffset is not kept. Other sockets store a tone offset through
                // SetToneHlOffset and a per-socket NB stimulus offset.
                if (socketId == 15)
                {
                    sharedMembers.nbnHlOffset[freqIndex] = offset;
                }
                else
                {
                    sharedMembers.SetToneHlOffset(socketId, freqIndex, offset);
                    sharedMembers.nbStimHlOffset[socketId, freqIndex] = nbStimOffset;
                }
            }
            base.OnGotDataReply();
        }

        /// <summary>
        /// Sent from Aurical on GPS command
        /// Calibration date for transducer port
        /// </summary>        
        public void NCD(int socketId, String calibrationDate)
        {
            // Kept as the raw string; a later STR with Ok status overwrites it with the string it
            // carries.
            sharedMembers.transducerCalibDate[socketId] = calibrationDate;
            base.OnGotDataReply();
        }

        /// <summary>
        /// Matches the name against knownTransducers by case-insensitive prefix and keeps the
        /// remainder as the custom name, including any leading space. "TDH39 left" gives ttTDH39
        /// and " left". With no match, type is 0 and the whole name becomes the custom name.
        /// </summary>
        public static void SplitTransducerName(string transducerName, out TTransType type, out string customName)
        {
            foreach (TransducersTypeName pair in knownTransducers)
            {
                if (transducerName.StartsWith(pair.name, StringComparison.InvariantCultureIgnoreCase))
                {
                    type = pair.type;
                    customName = transducerName.Remove(0, pair.name.Length);
                    return;
                }
            }

            customName = transducerName;
            type = 0;
        }

        /// <summary>
        /// Returns the first table name for the type, or an empty string when the type is not
        /// listed.
        /// </summary>
        public static string TransducerName(TTransType type)
        {
            foreach (TransducersTypeName pair in knownTransducers)
            {
                if (pair.type == type)
                    return pair.name;
            }

            return "";
        }

        /// <summary>
        /// The loop does not stop early, so the last matching table name wins. The custom name is
        /// appended after a space. With ttTDH39 and " left" the result is "TDH39  left". The result
        /// is null when the type is unknown and the custom name is empty.
        /// </summary>
        public static string CombinedTransducerName(TTransType type, string customName)
        {
            string transducerName = null;
            foreach (TransducersTypeName pair in knownTransducers)
            {
                if (pair.type == type)
                    transducerName = pair.name;
            }

            if (!String.IsNullOrEmpty(customName))
            {
                if (!String.IsNullOrEmpty(transducerName))
                {
                    transducerName += " " + customName;
                }
                else
                {
                    transducerName = customName;
                }
            }
            return transducerName;
        }

        public virtual void NTN(int socketId, String transducerName)
        {
            // The out arguments write straight into the shared per-socket arrays that STR reads
            // later.
            SplitTransducerName(transducerName, out sharedMembers.transducerType[socketId], out sharedMembers.transducerCustomName[socketId]);

            base.OnGotDataReply();
        }

        public void NTS(int socketId, String transducerSerial)
        {
            // Stored for STR, which copies it into the TransducerInfo.
            sharedMembers.transducerSerial[socketId] = transducerSerial;

            base.OnGotDataReply();
        }

        public void NUI(int socketId, String transducerUserId)
        {
            // Stored for STR, which copies it into the TransducerInfo.
            sharedMembers.transducerUserId[socketId] = transducerUserId;

            base.OnGotDataReply();
        }

        public void NTF(int socketId, int pureToneFilter, int nbnFilter, int nbStimFilter, int snFilter, int wnFilter, int speechFilter)
        {
            // Each integer is cast to TransducerEqualizerFilters without a range check.
            sharedMembers.pureToneFilters[socketId] = (TransducerEqualizerFilters)pureToneFilter;
            sharedMembers.nbnFilters[socketId] = (TransducerEqualizerFilters)nbnFilter;
            sharedMembers.nbStimFilters[socketId] = (TransducerEqualizerFilters)nbStimFilter;
            sharedMembers.snFilters[socketId] = (TransducerEqualizerFilters)snFilter;
            sharedMembers.wnFilters[socketId] = (TransducerEqualizerFilters)wnFilter;
            sharedMembers.speechFilters[socketId] = (TransducerEqualizerFilters)speechFilter;

            base.OnGotDataReply();
        }

        public void SNF(int frequencyResolution)
        {
            OdsTrace.Instance.WriteInfo("NB Stimulus resolution: " + (frequencyResolution == 0 ? "StdFreq" : "1 Hz"));

            // Only 1 sets hertz resolution; 0 and any other value leave it false.
            sharedMembers.NBStimulusHasHertzResolution = (frequencyResolution == 1);

            base.OnGotDataReply();
        }

        public void NHV(int hardware_version)
        {
            OdsTrace.Instance.WriteInfo("Hardware version " + hardware_version.ToString());

            // Kept in shared members after logging.
            sharedMembers.HardwareVersion = hardware_version;
            base.OnGotDataReply();
        }

        public void NHF(int filterId, int frequency, int offset)
        {
            OdsTrace.Instance.WriteInfo("Hardware calibration offset " + offset.ToString());

            // The frequency goes through FreqToIndex, the same mapping used by NCA and NCH.
            sharedMembers.calibrationFilterOffset[filterId, AlligatorSharedMembers.FreqToIndex((short)frequency)] = offset;

            base.OnGotDataReply();
        }

        public void NHA(int attenuator, int attenuatorStep, int offset)
        {
            OdsTrace.Instance.WriteInfo("Attenuator calibration offset " + offset.ToString());

            // Indexed directly by attenuator and step.
            sharedMembers.calibrationAttenuatorOffset[attenuator, attenuatorStep] = offset;

            base.OnGotDataReply();
        }

        public void NLA(int attenuator, int attenuatorStep, int offset)
        {
            // Logged and acknowledged; nothing is stored.
            OdsTrace.Instance.WriteInfo("LineOut Attenuator calibration offset " + offset.ToString());
            base.OnGotDataReply();
        }

        public void TON(int inTestMode)
        {
            // Any positive value is reported as test mode.
            OdsTrace.Instance.WriteInfo(inTestMode > 0 ? "In test mode " : "Not in test mode");

            base.OnGotDataReply();
        }

        public void GUM(int maxChannels)
        {
            OdsTrace.Instance.WriteInfo("Number Of Uncorrelated Noise Channels: " + maxChannels.ToString());

            // Kept in shared members after logging.
            sharedMembers.maxNumberOfUncorrelatedNoiseChannels = maxChannels;

            base.OnGotDataReply();
        }

        public void TNR(int address, byte d0, byte d1, byte d2, byte d3, byte d4, byte d5, byte d6, byte d7)
        {
            // The eight bytes fill novRamPage positions 0 to 7 in order, replacing the previous
            // page.
            sharedMembers.novRamPage[0] = d0;
            sharedMembers.novRamPage[1] = d1;
            sharedMembers.novRamPage[2] = d2;
            sharedMembers.novRamPage[3] = d3;
            sharedMembers.novRamPage[4] = d4;
            sharedMembers.novRamPage[5] = d5;
            sharedMembers.novRamPage[6] = d6;
            sharedMembers.novRamPage[7] = d7;

            base.OnGotDataReply();
        }

        public void TRD(int portValue)
        {
            // Only acknowledged as a data reply.
            base.OnGotDataReply();
        }

        /// <summary>
        /// Sent from Aurical on GPS command
        /// Pulse duration limits for curare machines, and also value if not default
        /// </summary>        
        public void GPD(int pulseOnDuration,
                   int pulseOffDuration,
                   int minPulseOnDuration,
                   int minPulseOffDuration)
        {
            // Only the two minimum durations are kept in shared members.
            sharedMembers.minPulseOnDuration = minPulseOnDuration;
            sharedMembers.minPulseOffDuration = minPulseOffDuration;

            base.OnGotDataReply();
        }
        #endregion

        /// <summary>
        /// Raised from token handling, from INE and from the mute timer thread.
        /// </summary>
        public event EventHandler<SoundStatusEventArgs> SoundStatusChanged;

        /// <summary>
        /// Raised once per PREX or PRE token with both responder states.
        /// </summary>
        public event EventHandler<PatientResponseEventArgs> PatientResponse;

        #endregion Public Methods
        #region Protected Methods

        /// <summary>
        /// Raised only when at least one handler is attached.
        /// </summary>
        protected void OnPatientResponse(bool leftResponderOn, bool rightResponderOn, int timeStamp)
        {
            if (PatientResponse != null)
            {
                PatientResponse(this, new PatientResponseEventArgs(leftResponderOn, rightResponderOn, timeStamp));
            }
        }

        /// <summary>
        /// Sets heartBeatTimeout before the base handler runs. coolDownMute is read after base.INE
        /// returns, so the timer state and the immediate status follow whatever the base call left
        /// there. Reporting NotAvailable right away means listeners don't wait for the first 500 ms
        /// tick. When the mute ends, the statuses stored by RCEX are reported again.
        /// </summary>
        public override void INE(int selfTestErrorCode, int coolDownMute)
        {
            sharedMembers.heartBeatTimeout = true;

            base.INE(selfTestErrorCode, coolDownMute);

            soundMutedTimer.Enabled = sharedMembers.coolDownMute;
            if (sharedMembers.coolDownMute)
            {
                OnSoundStatusChanged(SoundStatus.NotAvailable, SoundStatus.NotAvailable, 0);
            }
            else
            {
                OnSoundStatusChanged(sharedMembers.soundStatus1, sharedMembers.soundStatus2, 0);
            }


        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnSoundStatusChanged(SoundStatus soundStatus1, SoundStatus soundStatus2, int timeStamp)
        {
            if (SoundStatusChanged != null)
            {
                SoundStatusChanged(this, new SoundStatusEventArgs(soundStatus1, soundStatus2, timeStamp));
            }
        }

        /// <summary>
        /// Signalled after AKR and AKRX have stored new levels.
        /// </summary>
        protected void OnSettingsChanged()
        {
            if (SettingsChanged != null)
            {
                SettingsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Carries EventArgs.Empty; listeners read the new values from shared members.
        /// </summary>
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Hides the base member with a typed view of the same object. The cast would throw
        /// InvalidCastException if base.sharedMembers held another type, which the constructor's
        /// assignment prevents.
        /// </summary>
        internal AlligatorSharedMembers sharedMembers
        {
            get
            {
                return (AlligatorSharedMembers)base.sharedMembers;
            }
        }

        #endregion Protected Methods
    }
}
