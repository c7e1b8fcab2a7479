/*
 * Provides one shared read-only configuration object for the process. Instance builds it on first
 * access from RemGeneral.config through XmlHelper.GetObject, and falls back to a
 * default-constructed object if that returns null. LanguageSpecific and
 * ProbeTubeCalibrationNormativeArea are loaded lazily from their own files the first time they are
 * read. Each also falls back to a default object built with true if loading gives null.
 * SpeechBanana, SpeechLetters and Pictures forward to LanguageSpecific, so reading any of them
 * triggers the language file load. The remaining properties are plain fields whose initializers
 * supply the defaults of a newly built object.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using IxbeVel.MediaConfiguration;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	public class ReadOnly : IMediaDefaultSettings
	{
		#region Construction
		/// <summary>
		/// This stays null until the first Instance get. Only the Instance setter can reset it, and
		/// only to null.
		/// </summary>
		private static ReadOnly myInstance;

		private AudioPreferences audioPreferences = new AudioPreferences();
		private RecommendedUsbDevices recommendedUsbDevices = new RecommendedUsbDevices();
		private bool forceMono = true;
		private SignalRouting signalRouting = SignalRouting.BINAURAL;
		/// <summary>
		/// The feedback and closure settings have no initializers, so they are zero in a
		/// default-constructed object.
		/// </summary>
		private int feedback_RangeLo;
		private int feedback_RangeHi;
		private int feedback_smoothOrder;
		private double feedback_peakLevel;
		private double feedback_peakWidth;
		private double feedback_LRSymmetry;
		private int closure_FlagRangeLo;
		private int closure_FlagRangeHi;
		private int closure_GainRangeLo;
		private int closure_GainRangeHi;
		private double closure_FlagRate;
		private double closure_GainThr;

		private Calibration calibration = new Calibration();
		private VocalEffortCorrection vocalEffortCorrection = new VocalEffortCorrection();
		private VocalEffortReference vocalEffortReference = new VocalEffortReference();
		/// <summary>
		/// This has no initializer, so the HL2SPL getter returns null until it is set.
		/// </summary>
		private HL2SPL hl2SPL;

		/// <summary>
		/// No check keeps the min occlusion level at or below the max, or keeps the silence
		/// threshold below either of them.
		/// </summary>
		private int silenceThresholdForOcclusionMeasurement = 450;
		private int minLevelForOcclusionMeasurement = 650;
		private int maxLevelForOcclusionMeasurement = 750;
		private int levelNoiseReductionMeasurement = 700;
		private GuiColors guiColors = new GuiColors();
		private DebugValidationConstants debugValidation = new DebugValidationConstants();
		/// <summary>
		/// Both of these stay null until the first read of their property loads them.
		/// </summary>
		private LanguageSpecific languageSpecific;
		private ProbeTubeCalibrationNormativeArea probeTubeCalibrationNormativeArea;

		private BinauralCheckLimits binauralCheckLimits = new BinauralCheckLimits(10, 30);
		#endregion

		public static string ReadOnlyConfigurationFileName
		{
			get
			{
				return "RemGeneral.config";
			}
		}

		/// <summary>
		/// Once myInstance is set, this returns it without taking any lock. Otherwise it locks
		/// lockInstance, checks again, loads the configuration and falls back to new ReadOnly() if
		/// the load returns null.
		/// </summary>
		public static ReadOnly Instance
		{
			get
			{
				// "Fast double-checked lock"
				if (myInstance == null)
				{
					OdsTrace.Instance.WriteVerbose("Entered ReadonlyConfiguration Instance. My Instance = null");

					// The flag below is set and cleared only while this lock is held. Because
					// Monitor locks are re-entrant, the loop can only see 1 when the same thread
					// comes back into this getter while an outer call still holds the flag. While
					// waiting, it sleeps 20 ms per pass and calls Application.DoEvents if a
					// message loop is running.
					lock (lockInstance)
					{
						OdsTrace.Instance.WriteVerbose("Passed the Lock Statement");

						try
						{
							// With firstTime, the "Waiting" warning is logged once per wait, and
							// "Stopped Waiting" is logged only if at least one pass of the loop
							// ran.
							bool firstTime = true;

							// Get the exclusive rights to open the read-only configuration file
							while (Interlocked.Exchange(ref isGettingReadOnlyConfiguration, 1) == 1)
							{
								if (firstTime)
									OdsTrace.Instance.WriteWarning("Waiting inside Lock !");

								firstTime = false;
								Thread.Sleep(20);

								if (Application.MessageLoop)
									Application.DoEvents();
							}
							if (firstTime == false)
								OdsTrace.Instance.WriteWarning("Stopped Waiting inside Lock !");

							// Check again, since there might have been a context switches in the middle of the call to get the rights
							if (myInstance == null)
							{
								OdsTrace.Instance.WriteVerbose("Start Opening ReadOnly Common Configuration File");

								// If GetObject throws, the exception leaves this getter with
								// myInstance still null, so the next call tries to load again.
								myInstance = (ReadOnly)XmlHelper.GetObject(ReadOnlyConfigurationFileName, typeof(ReadOnly));

								OdsTrace.Instance.WriteVerbose("Opening ReadOnly Common Configuration File And Xml Conversion finished");

								if (myInstance == null)
								{
									myInstance = new ReadOnly();
									OdsTrace.Instance.WriteVerbose("myInstance created by default constructor");
								}
								else
									OdsTrace.Instance.WriteVerbose("myInstance created from the file " + ReadOnlyConfigurationFileName);
							}
						}
						finally
						{
							// The finally block clears the flag even when loading throws, so a
							// later call is not stuck in the wait loop.
							isGettingReadOnlyConfiguration = 0;
						}
						OdsTrace.Instance.WriteVerbose("Exiting ReadonlyConfiguration - get");
					}
				}
				return myInstance;
			}
			set
			{
				// Only null is accepted here. Assigning null clears the cached instance so the
				// next get reloads the file, and any non-null value is silently ignored.
				if (value == null)
				{
					myInstance = value;
				}
			}

		}

		public AudioPreferences AudioPreferences
		{
			get
			{
				return audioPreferences;
			}
			set
			{
				audioPreferences = value;
			}
		}

		public RecommendedUsbDevices RecommendedUsbDevices
		{
			get
			{
				return recommendedUsbDevices;
			}
			set
			{
				recommendedUsbDevices = value;
			}
		}

		public bool ForceMono
		{
			get
			{
				return forceMono;
			}
			set
			{
				forceMono = value;
			}
		}

		public SignalRouting SignalRouting
		{
			get
			{
				return signalRouting;
			}
			set
			{
				signalRouting = value;
			}
		}

		/// <summary>
		/// The Lo and Hi bounds for feedback and closure are stored independently, so nothing keeps
		/// Lo at or below Hi.
		/// </summary>
		public int Feedback_RangeLo
		{
			get
			{
				return feedback_RangeLo;
			}
			set
			{
				feedback_RangeLo = value;
			}
		}

		public int Feedback_RangeHi
		{
			get
			{
				return feedback_RangeHi;
			}
			set
			{
				feedback_RangeHi = value;
			}
		}

		public int Feedback_SmoothOrder
		{
			get
			{
				return feedback_smoothOrder;
			}
			set
			{
				feedback_smoothOrder = value;
			}
		}

		public double Feedback_PeakLevel
		{
			get
			{
				return feedback_peakLevel;
			}
			set
			{
				feedback_peakLevel = value;
			}
		}

		public double Feedback_PeakWidth
		{
			get
			{
				return feedback_peakWidth;
			}
			set
			{
				feedback_peakWidth = value;
			}
		}

		public double Feedback_LRSymmetry
		{
			get
			{
				return feedback_LRSymmetry;
			}
			set
			{
				feedback_LRSymmetry = value;
			}
		}

		public int Closure_FlagRangeLo
		{
			get
			{
				return closure_FlagRangeLo;
			}
			set
			{
				closure_FlagRangeLo = value;
			}
		}

		public int Closure_FlagRangeHi
		{
			get
			{
				return closure_FlagRangeHi;
			}
			set
			{
				closure_FlagRangeHi = value;
			}
		}

		public int Closure_GainRangeLo
		{
			get
			{
				return closure_GainRangeLo;
			}
			set
			{
				closure_GainRangeLo = value;
			}
		}

		public int Closure_GainRangeHi
		{
			get
			{
				return closure_GainRangeHi;
			}
			set
			{
				closure_GainRangeHi = value;
			}
		}

		public double Closure_FlagRate
		{
			get
			{
				return closure_FlagRate;
			}
			set
			{
				closure_FlagRate = value;
			}
		}

		public double Closure_GainThr
		{
			get
			{
				return closure_GainThr;
			}
			set
			{
				closure_GainThr = value;
			}
		}

		public Calibration Calibration
		{
			get
			{
				return calibration;
			}
			set
			{
				calibration = value;
			}
		}

		public VocalEffortCorrection VocalEffortCorrection
		{
			get
			{
				return vocalEffortCorrection;
			}
			set
			{
				vocalEffortCorrection = value;
			}
		}

		public VocalEffortReference VocalEffortReference
		{
			get
			{
				return vocalEffortReference;
			}
			set
			{
				vocalEffortReference = value;
			}
		}

		public HL2SPL HL2SPL
		{
			get
			{
				return hl2SPL;
			}
			set
			{
				hl2SPL = value;
			}
		}

		public int SilenceThresholdForOcclusionMeasurement
		{
			get
			{
				return silenceThresholdForOcclusionMeasurement;
			}
			set
			{
				silenceThresholdForOcclusionMeasurement = value;
			}
		}

		public int MinLevelForOcclusionMeasurement
		{
			get
			{
				return minLevelForOcclusionMeasurement;
			}
			set
			{
				minLevelForOcclusionMeasurement = value;
			}
		}

		public int MaxLevelForOcclusionMeasurement
		{
			get
			{
				return maxLevelForOcclusionMeasurement;
			}
			set
			{
				maxLevelForOcclusionMeasurement = value;
			}
		}

		public int LevelNoiseReductionMeasurement
		{
			get
			{
				return levelNoiseReductionMeasurement;
			}
			set
			{
				levelNoiseReductionMeasurement = value;
			}
		}

		public GuiColors GuiColors
		{
			get
			{
				return guiColors;
			}
			set
			{
				guiColors = value;
			}
		}

		public DebugValidationConstants DebugValidation
		{
			get
			{
				return debugValidation;
			}
			set
			{
				debugValidation = value;
			}
		}

		// Language static depends on the current language and English is used as default
		public static string LanguageSpecificConfigurationFileName
		{
			// The folder's existence is checked under InstalledInfo.BaseDirectory, but the
			// returned path joins only the folder name and the file name. For example, if folder
			// "de" exists the result is "de" joined with "RemLanguageSpecific.config"; if not, it
			// is the same under "en", and "en" is not checked.
			get
			{
				// Use English as default, if the folder for the Current Language does not exist
				string currentLanguageFolderName = Directory.Exists(Path.Combine(InstalledInfo.BaseDirectory, RuntimeInfo.CurrentLanguageFolderName))
					? RuntimeInfo.CurrentLanguageFolderName
					: "en";

				return Path.Combine(currentLanguageFolderName, "RemLanguageSpecific.config");
			}
		}

		/// <summary>
		/// There is an unlocked fast path, then a check under lock(this), then the file load. If
		/// the load gives null, new LanguageSpecific(true) supplies defaults, so this getter does
		/// not return null unless the constructor throws. The lock here is separate from
		/// lockInstance.
		/// </summary>
		public LanguageSpecific LanguageSpecific
		{
			get
			{
				if (languageSpecific != null)
					return languageSpecific;

				lock (this)
				{
					OdsTrace.Instance.WriteVerbose("Start Opening ReadOnly Language Specific Configuration File");
					
					if (languageSpecific == null)
						languageSpecific = (LanguageSpecific)XmlHelper.GetObject(LanguageSpecificConfigurationFileName, typeof(LanguageSpecific));

					OdsTrace.Instance.WriteVerbose("Opening ReadOnly Language Specific Configuration File And Xml Conversion finished");

					if (languageSpecific == null)
						languageSpecific = new LanguageSpecific(true);

					return languageSpecific;
				}
			}
		}

		/// <summary>
		/// Unlike the language file, this name has no language folder added to it.
		/// </summary>
		public static string ProbeTubeCalibrationNormativeAreaConfigurationFileName
		{
			get
			{
				return "ProbeTubeCalibrationNormativeArea.config"; // Language independent filename, implementation is the same as for the LanguageSpecific case
			}
		}

		/// <summary>
		/// This uses the same lazy load pattern as LanguageSpecific above, under the same
		/// lock(this), and falls back to new ProbeTubeCalibrationNormativeArea(true).
		/// </summary>
		public ProbeTubeCalibrationNormativeArea ProbeTubeCalibrationNormativeArea
		{
			get
			{
				if (probeTubeCalibrationNormativeArea != null)
					return probeTubeCalibrationNormativeArea;

				lock (this)
				{
					OdsTrace.Instance.WriteVerbose("Start Opening ReadOnly Probe Tube Calibration Normative Area Configuration File");
					
					if (probeTubeCalibrationNormativeArea == null)
						probeTubeCalibrationNormativeArea = (ProbeTubeCalibrationNormativeArea)XmlHelper.GetObject(ProbeTubeCalibrationNormativeAreaConfigurationFileName, typeof(ProbeTubeCalibrationNormativeArea));

					OdsTrace.Instance.WriteVerbose("Opening ReadOnly Probe Tube Calibration Normative Area Configuration File And Xml Conversion finished");
				
					if (probeTubeCalibrationNormativeArea == null)
						probeTubeCalibrationNormativeArea = new ProbeTubeCalibrationNormativeArea(true);

					return probeTubeCalibrationNormativeArea;
				}
			}
		}

		/// <summary>
		/// These three forward through the LanguageSpecific getter, so the first read of any of
		/// them loads the language file. XmlIgnore keeps them out of the serialized XML.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public IToneAudiogramCurve SpeechBanana
		{
			get
			{
				return LanguageSpecific.SpeechBanana;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public ISymbolPoints SpeechLetters
		{
			get
			{
				return LanguageSpecific.SpeechLetters;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public ISymbolPoints Pictures
		{
			get
			{
				return LanguageSpecific.Pictures;
			}
		}

		/// <summary>
		/// This reads through the static Instance, not through this object. On any ReadOnly other
		/// than the shared one it returns the shared object's value, and it may trigger loading
		/// RemGeneral.config.
		/// </summary>
		public string GetDefaultSoundPath
		{
			get
			{
				return Instance.LanguageSpecific.DefaultSoundPath;
			}
		}

		public BinauralCheckLimits BinauralCheckLimits
		{
			get
			{
				return binauralCheckLimits;
			}
			set
			{
				binauralCheckLimits = value;
			}
		}

		#region Implementation

		/// <summary>
		/// 0 means free and 1 means a load is in progress. Interlocked.Exchange stores 1 atomically
		/// and returns the previous value, which the wait loop tests.
		/// </summary>
		private static int isGettingReadOnlyConfiguration = 0;
		/// <summary>
		/// This static lock serializes the creation of the shared instance across threads.
		/// </summary>
		static private object lockInstance = new Object();
		#endregion
	}
}
