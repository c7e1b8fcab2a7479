/*
 * Holds the per-device state for one Alligator audiometer and the lookup of its localized error
 * texts. AlligatorDeviceErrors reads named strings from an embedded resource table through one
 * lazily created ResourceManager. It uses the Culture set on the class or, while that is null, the
 * current UI culture. AlligatorSharedMembers keeps per-socket calibration tables sized by
 * MaxTransducers and the AllowedFreq list, a dictionary of connected transducers, and one
 * MeasurementSettings object filled with defaults in the constructor. Its nullable properties read
 * from that settings object, and two of them also write to it. FreqToIndex maps a frequency in
 * hertz to the column used by the offset tables.
 */
namespace BriteMex.Plugin.Aud.Data
{
	using BriteMex.Data.Audiogram.AudCommon;
	using BriteMex.Plugin.Aud;
	using System;
    using System.Collections.Generic;
    using BriteMex.Drivers;
    using BriteMex.Drivers.Silabs;


    /// <summary>
    /// Alligator's alligator specific errors
    /// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class AlligatorDeviceErrors
	{
		/// <summary>
		/// Created on the first read of ResourceManager and reused afterwards, so every string
		/// property shares this one instance.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Null until Culture is assigned; GetString with a null culture falls back to the current
		/// UI culture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal AlligatorDeviceErrors()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (ReferenceEquals(resourceMan, null)) {
					// If no resource with this base name is embedded in the assembly, the string
					// lookups fail with MissingManifestResourceException.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.Data.AlligatorDeviceErrors", typeof(AlligatorDeviceErrors).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				// A new culture takes effect on the next read of any string property, because none
				// of them keeps its text.
				resourceCulture = value;
			}
		}

		internal static string BadFirmwareFile
		{
			get
			{
				// Each of these properties looks up its own key on every read; a key absent from
				// the resource table yields null rather than an exception.
				return ResourceManager.GetString("BadFirmwareFile", resourceCulture);
			}
		}

		internal static string ConnectError
		{
			get
			{
				return ResourceManager.GetString("ConnectError", resourceCulture);
			}
		}

		internal static string DeviceError
		{
			get
			{
				return ResourceManager.GetString("DeviceError", resourceCulture);
			}
		}

		internal static string DeviceReplyTimeout
		{
			get
			{
				return ResourceManager.GetString("DeviceReplyTimeout", resourceCulture);
			}
		}

		internal static string ERR200
		{
			get
			{
				return ResourceManager.GetString("ERR200", resourceCulture);
			}
		}

		internal static string ERR201
		{
			get
			{
				return ResourceManager.GetString("ERR201", resourceCulture);
			}
		}

		internal static string ErrorProcessingDeviceData
		{
			get
			{
				return ResourceManager.GetString("ErrorProcessingDeviceData", resourceCulture);
			}
		}

		internal static string FirmwareDownloadFailed
		{
			get
			{
				return ResourceManager.GetString("FirmwareDownloadFailed", resourceCulture);
			}
		}

		internal static string PortException
		{
			get
			{
				return ResourceManager.GetString("PortException", resourceCulture);
			}
		}

		internal static string PortNotAvailable
		{
			get
			{
				return ResourceManager.GetString("PortNotAvailable", resourceCulture);
			}
		}

		internal static string TooFewArguments
		{
			get
			{
				return ResourceManager.GetString("TooFewArguments", resourceCulture);
			}
		}

		internal static string TooManyArguments
		{
			get
			{
				return ResourceManager.GetString("TooManyArguments", resourceCulture);
			}
		}

		internal static string UnexpectedACK
		{
			get
			{
				return ResourceManager.GetString("UnexpectedACK", resourceCulture);
			}
		}

		internal static string UnexpectedReply
		{
			get
			{
				return ResourceManager.GetString("UnexpectedReply", resourceCulture);
			}
		}

	}

    /// <summary>
    /// Defines structure for Alligator 
    /// Shared Members 
    /// Maintains Device state across all Functions for the Device instance.
    /// </summary>
	public class AlligatorSharedMembers : SharedMembers
	{
		// -------------------------------------------------------------------------
		// Alligator Device Constants
		// -------------------------------------------------------------------------

		public const int MaxTransducers = 15;
		/// <summary>
		/// Length of textInNonVoilatileMemory, so valid indices there are 0 to 3.
		/// </summary>
		public const int MaxRangeForTextInNonVoilatileMemory = 4;

		// -------------------------------------------------------------------------
		// Derived Constants
		// -------------------------------------------------------------------------

		public const int FreqIndex1000Hz = 10;

		/// <summary>
		/// Holds -1 until some caller assigns a version, so -1 is the only value seen before that.
		/// </summary>
		public int HardwareVersion = -1;

		/// <summary>
		/// Each filter array has one slot per transducer socket, indices 0 to 14, and starts with
		/// default entries.
		/// </summary>
		public TransducerEqualizerFilters[] pureToneFilters = new TransducerEqualizerFilters[MaxTransducers];
		public TransducerEqualizerFilters[] nbnFilters = new TransducerEqualizerFilters[MaxTransducers];
		public TransducerEqualizerFilters[] nbStimFilters = new TransducerEqualizerFilters[MaxTransducers];
		public TransducerEqualizerFilters[] snFilters = new TransducerEqualizerFilters[MaxTransducers];
		public TransducerEqualizerFilters[] wnFilters = new TransducerEqualizerFilters[MaxTransducers];
		public TransducerEqualizerFilters[] speechFilters = new TransducerEqualizerFilters[MaxTransducers];
		public bool coolDownMuteSignOn; //Flag used to postpone device functionality while silencing device during cool down
		public bool heartBeatTimeout; //Flag used to postpone device functionality while silencing device during heartbeat timeout
		public bool NBStimulusHasHertzResolution;
		/// <summary>
		/// All these per-socket arrays are sized MaxTransducers, so a socket index of 15 or more
		/// throws IndexOutOfRangeException.
		/// </summary>
		public int[] transducerMinFreq = new int[MaxTransducers];
		public int[] transducerMaxFreq = new int[MaxTransducers];
		public int[] norm = new int[MaxTransducers];
		public int[] speakerAngle = new int[MaxTransducers];
		public int[] couplerType = new int[MaxTransducers];
		public int[] ffeqFilter = new int[MaxTransducers];
		public int[] amplifier = new int[MaxTransducers];
		public bool[] transducerCalibValid = new bool[MaxTransducers];
		public string[] transducerCalibDate = new string[MaxTransducers];
		public string[] transducerCustomName = new string[MaxTransducers];
		public TTransType[] transducerType = new TTransType[MaxTransducers];
        public string[] transducerSerial = new string[MaxTransducers];
		public string[] textInNonVoilatileMemory = new string[MaxRangeForTextInNonVoilatileMemory];

		public string[] transducerUserId = new string[MaxTransducers];

		/// <summary>
		/// Rows are socket indices and columns are indices from FreqToIndex, e.g. the 1000 Hz
		/// column is 10 (FreqIndex1000Hz). The width follows AllowedFreq.Length, which is 63.
		/// </summary>
		public int[,] toneSplOffset = new int[MaxTransducers, AllowedFreq.Length];
		public int[,] nbnSplOffset = new int[MaxTransducers, AllowedFreq.Length];
		public int[,] nbStimSplOffset = new int[MaxTransducers, AllowedFreq.Length];
		public int[] speechNoiseSplOffset = new int[MaxTransducers];
		public int[] whiteNoiseSplOffset = new int[MaxTransducers];
		public int[] speechSplOffset = new int[MaxTransducers];

		public int[,] toneHlOffset = new int[MaxTransducers, AllowedFreq.Length];
		/// <summary>
		/// Unlike its neighbours, this table has no socket dimension, only one entry per
		/// AllowedFreq index.
		/// </summary>
		public int[] nbnHlOffset = new int[AllowedFreq.Length];
		public int[,] nbStimHlOffset = new int[MaxTransducers, AllowedFreq.Length];
		public int[] speechNoiseHlOffset = new int[MaxTransducers];
		public int[] whiteNoiseHlOffset = new int[MaxTransducers];
		public int[] speechHlOffset = new int[MaxTransducers];

		/// <summary>
		/// Capacity is preset to the number of Transducers enum values, so one entry per enum value
		/// fits without resizing.
		/// </summary>
		public Dictionary<Transducers, TransducerInfo> transducerInfo = new Dictionary<Transducers, TransducerInfo>(Enum.GetValues(typeof(Transducers)).Length);

		public int minPulseOnDuration = 130;
		public int minPulseOffDuration = 130;

		public BriteMex.Plugin.Aud.MeasurementSettings AlligatorMeasurementSettings;

        /// <summary>
        /// Ascending list of the 63 frequencies, 125 Hz to 20000 Hz, that FreqToIndex accepts.
        /// Inserting or removing an entry shifts every later index, so FreqIndex1000Hz and every
        /// offset-table column keyed by index would have to move with it.
        /// </summary>
        public static short[] AllowedFreq = {
			125,
			160,
			200,
			250,
			315,
			400,
			500,
			630,
			750,
			800,
			1000,
			1125,
			1250,
			1500,
			1600,
			1800,
			2000,
			2250,
			2500,
			2800,
			3000,
			3150,
			3350,
			3600,
			4000,
			4250,
			4500,
			4750,
			5000,
			5300,
			5600,
			6000,
			6300,
			6600,
			7000,
			7200,
			7600,
			8000,
			8500,
			9000,
			9500,
			10000,
			10500,
			11000,
			11200,
			11500,
			12000,
			12500,
			13000,
			13500,
			14000,
			14500,
			15000,
			15500,
			16000,
			16500,
			17000,
			17500,
			18000,
			18500,
			19000,
			19500,
			20000
		};
        public string AudSoundControlName;
        public int UsbSoundCardProductId;

        internal byte[] novRamPage = new byte[8];

        public int maxNumberOfUncorrelatedNoiseChannels;

        /// <summary>
        /// Has no bounds check of its own: socketIndex must be 0 to 14 and frequencyIndex 0 to 62,
        /// or the array access throws IndexOutOfRangeException.
        /// </summary>
        public void SetToneHlOffset(int socketIndex, int frequencyIndex, int value)
        {
            toneHlOffset[socketIndex, frequencyIndex] = value;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the transducer is already present, so remove
        /// it first to replace its info.
        /// </summary>
        public void AddTransducer(Transducers transducer, TransducerInfo info)
        {
            transducerInfo.Add(transducer, info);
        }

        /// <summary>
        /// Removing a transducer that was never added does nothing.
        /// </summary>
        public void RemoveTransducer(Transducers transducer)
        {
            transducerInfo.Remove(transducer);
        }

        public void ClearTransducers()
        {
            transducerInfo.Clear();
        }

        public bool ContainsTransducer(Transducers transducer)
        {
            return transducerInfo.ContainsKey(transducer);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a transducer never added; call ContainsTransducer first
        /// when its presence is uncertain.
        /// </summary>
        public TransducerInfo GetTransducerInfo(Transducers transducer)
        {
            return transducerInfo[transducer];
        }

        /// <summary>
        /// Rows index the 12 calibration filters and columns the AllowedFreq indices. Using
        /// constants declared further down is fine, because const values do not depend on
        /// declaration order.
        /// </summary>
        public int[,] calibrationFilterOffset = new int[MaxCalibrationFilters, AllowedFreq.Length];
		/// <summary>
		/// Twelve attenuator steps for each of the four attenuators.
		/// </summary>
		public int[,] calibrationAttenuatorOffset = new int[MaxCalibrationAttenuators,MaxAttenuatorSteps];
		internal SoundStatus soundStatus1;
		internal SoundStatus soundStatus2;
		internal short currentLevel1;
		internal short currentLevel2;
		internal short fakeOffset1;
		internal short fakeOffset2;		
		public const int MaxCalibrationFilters = 12;
		public const int MaxCalibrationAttenuators = 4;
		public const int MaxAttenuatorSteps = 12;




/// <summary>
/// Builds the default settings that every accessor below reads, so AlligatorMeasurementSettings is
/// not null after construction unless a caller replaces this public field. The Sisi and DLI points
/// pair 1000 with FreqIndex1000Hz, which stays consistent only while AllowedFreq[10] is 1000. The
/// 125 and 20000 near the end equal the first and last AllowedFreq entries.
/// </summary>
public AlligatorSharedMembers()
		{
			AlligatorMeasurementSettings = new BriteMex.Plugin.Aud.MeasurementSettings(
				new MeasCond(
					AudiometerTestMode.Ts,
					ToneMeasurementType.FreeField,
					SpeechMeasurementType.FreeField,
					TSignalOutput.RightEar,
					TSignalOutput.LeftEar,
					TSignalType.PureTone,
					TSignalType.SpeechIn,
					TTransType.None,
					TTransType.None,
					1,
					1),
				new TonePoint(
					1000,
					1000,
					200,
					200,
					TPointStatus.Presenting,
					false),
				new SpeechPoint(200,
					200,
					0,
					0,
					new AmbientNoiseStatus()),
				new SisiPoint(1000,
					200,
					FreqIndex1000Hz,
					0,
					0),
				new DLIPoint(1000,
					200,
					FreqIndex1000Hz),
				new MldPoint(1000,
					200,
					200,
					MldPresentationMode.Ipsi),
				new InterCom(),
				new StreamingCond(),
				new UserDefinedFrequencyRange(),
				true,
				false,
				WordListPlayMode.Off,
				WordCounterMode.WithoutWords,
				WordListMode.OnePresentation,
				0,
				0,
				0,
				false,
				false,
				false,
				false,
				AudiometerTestMode.Ts,
				MeasurementState.Finished,
				MeasurementState.Finished,
				-200,
				1000,
				-200,
				1000,
				900,
				900,
				50,
				50,
				50,
				false,
				false,
				125,
				20000,
				FrequencyResolution.FrequencyResolution1kHz,
				Audiometers.Dual
			);

			// Assigned once the settings object exists; channels 1 and 2 receive identical pulse,
			// warble and warble-size values.
			AlligatorMeasurementSettings.MeasCond.PulseModFreq1 = 25;
			AlligatorMeasurementSettings.MeasCond.PulseModFreq2 = 25;
			AlligatorMeasurementSettings.MeasCond.WarbleModFreq1 = 50;
			AlligatorMeasurementSettings.MeasCond.WarbleModFreq2 = 50;
			AlligatorMeasurementSettings.MeasCond.WarbleModSize1 = 500;
			AlligatorMeasurementSettings.MeasCond.WarbleModSize2 = 500;

			// Both values are plain instance fields set here, so callers can overwrite them after
			// construction.
			AudSoundControlName = "Jaltatec Sound device 1066";
			UsbSoundCardProductId = 22;
            maxNumberOfUncorrelatedNoiseChannels = 3;
		}


        /// <summary>
        /// These properties pass straight through to AlligatorMeasurementSettings and return
        /// whatever it holds at the time, including null for unset nullable values.
        /// </summary>
        public InterCom InterCom
        {
            get { return AlligatorMeasurementSettings.InterCom; }
        }

		public MeasCond MeasCond
		{
			get { return AlligatorMeasurementSettings.MeasCond; }
		}

		public bool?  CdIsPresented
		{
			get { return AlligatorMeasurementSettings.StreamingCond.CdIsPresented; }
		}

        public short? SisiNoOfIncrements
        {
            get { return AlligatorMeasurementSettings.SisiPoint.NoOfIncrements; }
        }

        public short? ToneFreq1
        {
            get { return AlligatorMeasurementSettings.TonePoint.Freq1; }
        }

        public short? ToneIntensity1
        {
            get { return AlligatorMeasurementSettings.TonePoint.Intensity1; }
        }
        public short? ToneIntensity2
        {
            get { return AlligatorMeasurementSettings.TonePoint.Intensity2; }
        }

        public Audiometers? Audiometer
        {
            get { return AlligatorMeasurementSettings.Audiometer; }
        }

        public MeasurementState? PlayState
        {
            get { return AlligatorMeasurementSettings.PlayState; }
        }

        public MeasurementState? State
        {
            get { return AlligatorMeasurementSettings.State; }
        }

        public short? MinFreq
        {
            get { return AlligatorMeasurementSettings.MinFreq; }
        }

        public short? MaxFreq
        {
            get { return AlligatorMeasurementSettings.MaxFreq; }
        }

        public bool? Channel1On
        {
            get { return AlligatorMeasurementSettings.Channel1On; }
        }

        public bool? Channel1Reverse
        {
            get { return AlligatorMeasurementSettings.Channel1Reverse; }
        }

        public short? Channel1MaxLevel
        {
            get { return AlligatorMeasurementSettings.Channel1MaxLevel; }
            // Writing here changes the shared settings object itself, so every holder of
            // AlligatorMeasurementSettings sees the new level.
            set { AlligatorMeasurementSettings.Channel1MaxLevel = value; }
        }

        public short? TalkForwardMaxLevel1
        {
            get { return AlligatorMeasurementSettings.TalkForwardMaxLevel1; }
        }

        public bool? Channel2On
        {
            get { return AlligatorMeasurementSettings.Channel2On; }
        }

        public bool? Channel2Reverse
        {
            get { return AlligatorMeasurementSettings.Channel2Reverse; }
        }

        public short? Channel2MaxLevel
        {
            get { return AlligatorMeasurementSettings.Channel2MaxLevel; }
            set { AlligatorMeasurementSettings.Channel2MaxLevel = value; }
        }

        public short? TalkForwardMaxLevel2
        {
            get { return AlligatorMeasurementSettings.TalkForwardMaxLevel2; }
        }

        public bool StreamFresh
        {
            get
            {
                // Returns false when no audiometer is set, instead of calling EnumUtil without a
                // value.
                if (Audiometer.HasValue)
                {
                    return EnumUtil.StreamFresh(Audiometer);
                }

                return false;
            }
        }
		public bool SupportsStreamingWithNoEq
		{
			get
			{
				// Same null guard as StreamFresh, but here the unwrapped value is passed on.
				if (Audiometer.HasValue)
				{
					return EnumUtil.SupportStreamingWithNoEq(Audiometer.Value);
				}

				return false;
			}
		}
		/// <summary>
		/// Linear search of AllowedFreq: FreqToIndex(1000) returns 10, while FreqToIndex(1100)
		/// throws because 1100 is not listed. The result is a column index into the offset tables.
		/// </summary>
		public static int FreqToIndex(int frequency)
        {
            for (var i = 0; i < AllowedFreq.Length; i++)
            {
                if ((short)frequency == AllowedFreq[i]) 
                    return i;
            }
            throw new System.Exception("FreqToIndex says: Invalid FreqValue " + frequency + " passed");
        }

    }
}
