/*
 * Holds the plugin's read-only settings and the data types they are built from.
 * ReadOnlyConfiguration.Instance deserializes the common XML configuration the first time it is
 * read and keeps it as a process-wide object. If loading yields null, it falls back to a
 * default-built object. The language-specific part is loaded lazily, the first time it is read,
 * from a second XML document in a per-language folder. Each section class exposes a settable
 * concrete property that XmlSerializer reads and writes, plus an explicit interface property that
 * hands the same object to callers as a read-only view. The list-like types check indexes against
 * their array or list length and then throw, drop the write, or return null past the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Utility;

namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
	#region ReadOnlyConfiguration

	/// <summary>
	/// Root object of the common configuration. Every section field starts as a new default object,
	/// so sections absent from the XML keep their defaults after deserialization.
	/// </summary>
	public class ReadOnlyConfiguration : IReadOnlyConfiguration
	{
		#region Public properties

		/// <summary>
		/// Name passed to XmlHelper.GetObject when Instance loads the common configuration; the
		/// text comes from the string resources.
		/// </summary>
		public static string ReadOnlyConfigurationFileName
		{
			get
			{
				return StringResource.strStaticConfigurationFileName;
			}
		}

		public static ReadOnlyConfiguration Instance
		{
			get
			{
				// The unlocked null check lets later reads skip the lock. The test is repeated
				// inside the lock so that only the first thread to get there loads the
				// configuration.
				if (myInstance == null)
				{
                    OdsTrace.Instance.WriteVerbose("Entered ReadonlyConfiguration Instance. My Instance = null");
                    lock (lockInstance)
                    {
                        OdsTrace.Instance.WriteVerbose("Passed the Lock Statement");
                        try
                        {
                            // warned starts true so the warning is written once, on the first
                            // waiting round. After the loop, a false value means at least one
                            // round was waited.
                            bool warned = true;
                            // lock is re-entrant for the thread that holds it, so this flag is
                            // what catches a nested call on the same thread, such as one
                            // dispatched while messages are pumped. Exchange reads the flag and
                            // sets it to 1 in one step, so leaving the loop also claims it. Each
                            // waiting round sleeps 20 ms and pumps messages when a message loop is
                            // running.
                            while (Interlocked.Exchange(ref isGettingReadOnlyConfiguration, 1) == 1)
                            {
                                if (warned)
                                {
                                    OdsTrace.Instance.WriteWarning("Waiting inside Lock !");
                                }
                                warned = false;
                                Thread.Sleep(20);
                                if (Application.MessageLoop == true) { Application.DoEvents(); }
                            }

                            if (!warned)
                            {
                                OdsTrace.Instance.WriteWarning("Stopped Waiting inside Lock !");
                            }

                            if (myInstance == null)
                            {
                                OdsTrace.Instance.WriteVerbose("Start Opening ReadOnly Common Configuration File");
                                // A null result from XmlHelper.GetObject falls through to a
                                // default-built instance whose sections all hold their initial
                                // values.
                                myInstance = (ReadOnlyConfiguration)XmlHelper.GetObject(ReadOnlyConfigurationFileName, typeof(ReadOnlyConfiguration));
                                OdsTrace.Instance.WriteVerbose("Opening ReadOnly Common Configuration File And Xml Conversion finished");
                                if (myInstance == null)
                                {
                                    myInstance = new ReadOnlyConfiguration();
                                }
                            }
                        }
                        finally
                        {
                            // Reset in finally so that a load that throws does not leave the flag
                            // at 1, which would keep every later caller in the wait loop.
                            // myInstance then stays null, so the next read tries the load again.
                            isGettingReadOnlyConfiguration = 0;
                        }
                        OdsTrace.Instance.WriteVerbose("Exiting ReadonlyConfiguration - get");
                    }
				}

				return myInstance;
			}
			set
			{
                // Only a null value is stored. It drops the cached instance so the next get loads
                // the configuration again; non-null values are ignored.
                if (value == null)
			    {
			        myInstance = value;
			    }
			}
		}

		/// <summary>
		/// The public settable section properties are what XmlSerializer reads and writes. The
		/// explicit interface versions return the same object as the backing field, not a copy, and
		/// carry XmlIgnore.
		/// </summary>
		public InstrumentSimulatorSetup InstrumentSimulatorSetup
		{
			get
			{
				return instrumentSimulatorSetup;
			}
			set
			{
				instrumentSimulatorSetup = value;
			}
		}
		
		[XmlIgnore]
		IInstrumentSimulatorSetup IReadOnlyConfiguration.InstrumentSimulatorSetup
		{
			get
			{
				return instrumentSimulatorSetup;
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
		
		[XmlIgnore]
		IAudioPreferences IReadOnlyConfiguration.AudioPreferences
		{
			get
			{
				return audioPreferences;
			}
		}

		public AudiogramConfiguration AudiogramConfiguration
		{
			get
			{
				return audiogramConfiguration;
			}
			set
			{
				audiogramConfiguration = value;
			}
		}
		
		[XmlIgnore]
		IAudiogramConfiguration IReadOnlyConfiguration.AudiogramConfiguration
		{
			get
			{
				return audiogramConfiguration;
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
		
		[XmlIgnore]
		ICalibration IReadOnlyConfiguration.Calibration
		{
			get
			{
				return calibration;
			}
		}

		public CurveColors CurveColors
		{
			get
			{
				return curveColors;
			}
			set
			{
				curveColors = value;
			}
		}
		
		[XmlIgnore]
		ICurveColors IReadOnlyConfiguration.CurveColors
		{
			get
			{
				return curveColors;
			}
		}
		
		/// <summary>
		/// Serialized under the property name GuiColorDefinitions, while IReadOnlyConfiguration
		/// exposes the same object as GuiColors.
		/// </summary>
		public GuiColors GuiColorDefinitions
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
		
		[XmlIgnore]
		IGuiColors IReadOnlyConfiguration.GuiColors
		{
			get
			{
				return guiColors;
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
		
		[XmlIgnore]
		IDebugValidation IReadOnlyConfiguration.DebugValidation
		{
			get
			{
				return debugValidation;
			}
		}
		
		public static string LanguageSpecificConfigurationFileName
		{
			get
			{
                // Uses the current language's folder name if that folder exists under
                // InstalledInfo.BaseDirectory, otherwise "en". For an existing folder fr, the
                // result is fr combined with VsmLanguageSpecific.config. Only the existence check
                // is anchored at the base directory; the returned path itself is relative.
                return Path.Combine(Directory.Exists(Path.Combine(InstalledInfo.BaseDirectory, RuntimeInfo.CurrentLanguageFolderName)) ? RuntimeInfo.CurrentLanguageFolderName : "en", "VsmLanguageSpecific.config");
			}
		}

		public LanguageSpecific LanguageSpecific
		{
			get
			{
				// Fast path without locking once loaded. The lock on this instance and the
				// repeated null check keep two threads from both loading the language
				// configuration.
				if (languageSpecific != null)
				{
					return languageSpecific;
				}

				lock (this)
				{
					OdsTrace.Instance.WriteVerbose("Start Opening ReadOnly Language Specific Configuration File");
					if (languageSpecific == null)
					{
						languageSpecific = (LanguageSpecific)XmlHelper.GetObject(LanguageSpecificConfigurationFileName, typeof(LanguageSpecific));
					}
					OdsTrace.Instance.WriteVerbose("Opening ReadOnly Language Specific Configuration File And Xml Conversion finished");
					// When loading yields null, a LanguageSpecific built with defaults is used
					// instead, which gives the speech banana its eight built-in points.
					if (languageSpecific == null)
					{
						languageSpecific = new LanguageSpecific(true);
					}
					return languageSpecific;
				}
			}
		}
		
		[XmlIgnore]
		IToneAudiogramCurve IReadOnlyConfiguration.SpeechBanana
		{
			get
			{
				// Each of these reads goes through the LanguageSpecific property, so whichever
				// runs first triggers loading of the language configuration.
				return LanguageSpecific.SpeechBanana;
			}
		}
		
		[XmlIgnore]
		public ISymbolPoints SpeechLetters
		{
			get
			{
				return LanguageSpecific.SpeechLetters;
			}
		}
		
		[XmlIgnore]
		public ISymbolPoints Pictures
		{
			get
			{
				return LanguageSpecific.Pictures;
			}
		}
		#endregion Public properties
		
		#region Private data members

		/// <summary>
		/// Set to 1 by Interlocked.Exchange while Instance is loading and reset to 0 in its finally
		/// block. It is an int because that is a type Interlocked.Exchange accepts.
		/// </summary>
		private static int isGettingReadOnlyConfiguration = 0;
		/// <summary>
		/// Cached shared instance: null until the first Instance read, and null again after
		/// Instance is set to null.
		/// </summary>
		private static ReadOnlyConfiguration myInstance = null;
		private LanguageSpecific languageSpecific = null;
		/// <summary>
		/// Static lock guarding the first load of myInstance; language loading locks the
		/// configuration instance instead.
		/// </summary>
		private static Object lockInstance = new Object();

		private InstrumentSimulatorSetup instrumentSimulatorSetup = new InstrumentSimulatorSetup();
		private AudioPreferences audioPreferences = new AudioPreferences();
		private AudiogramConfiguration audiogramConfiguration = new AudiogramConfiguration();
		private Calibration calibration = new Calibration();
		private CurveColors curveColors = new CurveColors();
        private GuiColors guiColors = new GuiColors();
		private DebugValidationConstants debugValidation = new DebugValidationConstants();

		#endregion Private data members

	}

	#endregion ReadOnlyConfiguration

	#region InstrumentSimulatorSetup

	/// <summary>
	/// Simulator settings section. Values absent from the XML keep the field initializers declared
	/// at the end of the class.
	/// </summary>
	public class InstrumentSimulatorSetup : IInstrumentSimulatorSetup
	{
		public int InputLevel
		{
			get
			{
				return inputLevel;
			}
			set
			{
				inputLevel = value;
			}
		}
		
		public BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.HAType HaType
		{
			get
			{
				return haType;
			}
			set
			{
				haType = value;
			}
		}
		
		public BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.Limiting Limiting
		{
			get
			{
				return limiting;
			}
			set
			{
				limiting = value;
			}
		}
		
		public BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.MicrophoneReferencePosition MicrophoneReferencePosition
		{
			get
			{
				return microphoneReferencePosition;
			}
			set
			{
				microphoneReferencePosition = value;
			}
		}
		
		public BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.Orientation Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
			}
		}
		
		public BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.TargetType TargetType
		{
			get
			{
				return targetType;
			}
			set
			{
				targetType = value;
			}
		}
		
		[XmlIgnore]
		public int NumberOfChannels
		{
			// Fixed at 4 and marked XmlIgnore, so the configuration cannot change it.
			get
			{
				return 4;
			}
		}
		
		public BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.Tubing Tubing
		{
			get
			{
				return tubing;
			}
			set
			{
				tubing = value;
			}
		}
		
		public BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.Vent Vent
		{
			get
			{
				return vent;
			}
			set
			{
				vent = value;
			}
		}
		
		public bool IsRearType
		{
			get
			{
				return isRearType;
			}
			set
			{
				isRearType = value;
			}
		}
		
		public bool UseDiscrimination
		{
			get
			{
				return useDiscrimination;
			}
			set
			{
				useDiscrimination = value;
			}
		}
		
		public int WidebandCompressionThreshold
		{
			get 
			{
				return widebandCompressionThreshold;
			}
			set 
			{
				widebandCompressionThreshold = value;
			}
		}
		
		public CrossOverFrequencies CrossOverFrequencies
		{
			get 
			{
				return crossOverFrequencies;
			}
			set 
			{
				crossOverFrequencies = value;
			}
		}
		
		public bool UseStaticCrossOverFrequencies
		{
			get 
			{
				return useStaticCrossOverFrequencies;
			}
			set 
			{
				useStaticCrossOverFrequencies = value;
			}
		}

		[XmlIgnore]
		IFrequencies IInstrumentSimulatorSetup.CrossOverFrequencies
		{
			get 
			{
				return crossOverFrequencies;
			}
		}
		
		public TestFrequencies TestFrequencies
		{
			get 
			{
				return testFrequencies;
			}
			set 
			{
				testFrequencies = value;
			}
		}

		[XmlIgnore]
		IFrequencies IInstrumentSimulatorSetup.TestFrequencies
		{
			get 
			{
				return testFrequencies;
			}
		}

		private int inputLevel;
		private BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.Limiting limiting;
		private BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.Orientation orientation;
		private BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.TargetType targetType;
		private BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary.Tubing tubing;
		private bool useDiscrimination;
		/// <summary>
		/// Defaults when the XML omits these: BTERIC, ONTHEROOF, NOTDEFINED, rear type on,
		/// threshold 52 and static crossover frequencies on. Fields without an initializer start at
		/// zero, false, or the enum's zero value.
		/// </summary>
		private HAType haType = HAType.BTERIC;
		private MicrophoneReferencePosition microphoneReferencePosition = MicrophoneReferencePosition.ONTHEROOF;
		private Vent vent = Vent.NOTDEFINED;
		private bool isRearType = true;
		private int widebandCompressionThreshold = 52;
		private bool useStaticCrossOverFrequencies = true;
		private CrossOverFrequencies crossOverFrequencies = new CrossOverFrequencies();
		private TestFrequencies testFrequencies = new TestFrequencies();
	}
	#endregion InstrumentSimulatorSetup

	#region CrossOverFrequencies

	/// <summary>
	/// Holds three integer frequencies, all zero until set or read from XML. They sit in a public
	/// array field that XmlSerializer writes as an element list.
	/// </summary>
	public class CrossOverFrequencies : IFrequencies
	{
		public int this[int index]
		{
			get 
			{
				// Only the upper bound is checked here. With three entries, index 3 throws
				// IndexOutOfRangeException; a negative index throws the same exception from the
				// array access itself.
				if (index >= frequencies.Length)
				{
					throw new IndexOutOfRangeException();
				}
				return frequencies[index];
			}
			set 
			{
				// Writes at or past the end are dropped silently rather than thrown, so assigning
				// index 5 leaves the array unchanged.
				if (index >= frequencies.Length)
				{
					return;
				}
				frequencies[index] = value;
			}
		}
		
		[XmlIgnore]
		public int length 
		{
			get 
			{
				return frequencies.Length;
			}
		}
		
		[XmlArray]
		public int[] frequencies = new int[3];
	}

	#endregion CrossOverFrequencies

	#region CurveColors

	/// <summary>
	/// Twelve curve colors, filled with fixed defaults by the constructor. String access converts
	/// through ColorConverter, while the ICurveColors view returns the Color values directly.
	/// </summary>
	public class CurveColors : ListHelperBase, ICurveColors
	{
        public CurveColors()
        {
            curveColors[0] = Color.Red;
            curveColors[1] = Color.Green;
            curveColors[2] = Color.Blue;
            curveColors[3] = Color.Yellow;
            curveColors[4] = Color.Purple;
            curveColors[5] = Color.FromArgb(40, 40, 40, 40);
            curveColors[6] = Color.Indigo;
            curveColors[7] = Color.Fuchsia;
            curveColors[8] = Color.Turquoise;
            curveColors[9] = Color.Gray;
            curveColors[10] = Color.Khaki;
            curveColors[11] = Color.Lavender;
        }
        
        /// <summary>
        /// Read-only Color view for consumers; an index of 12 or more throws.
        /// </summary>
        Color ICurveColors.this[int index]
		{
			get 
			{
				if (index >= curveColors.Length)
				{
					throw new IndexOutOfRangeException();
				}
				return curveColors[index];
			}
		}
		
		/// <summary>
		/// String form used by the ListHelperBase get and set overrides. A read past the end
		/// throws, while a write past the end is ignored.
		/// </summary>
		public string this[int index]
		{
			get 
			{
				if (index >= curveColors.Length)
				{
					throw new IndexOutOfRangeException();
				}
				return ColorConverter.FromColor(curveColors[index]);
			}
			set 
			{
				if (index >= curveColors.Length)
				{
					return;
				}
				curveColors[index] = ColorConverter.ToColor(value);
			}
		}
		
		public override int Capacity 
		{
			get 
			{
				return curveColors.Length;
			}
		}
		
		public override int Count 
		{
			get 
			{
				return curveColors.Length;
			}
		}
		
		/// <summary>
		/// Routes ListHelperBase's object-level access through the string indexer, so a value
		/// passed to set that is not a string throws InvalidCastException.
		/// </summary>
		protected override Object get(int index)
		{
			return this[index];
		}

		protected override void set(int index, Object value)
		{
			this[index] = (string)value;
		}

		[XmlIgnore]
		public int length
		{
			get 
			{
				return curveColors.Length;
			}
		}

		/// <summary>
		/// Public so that XmlSerializer writes it; Count, Capacity and length all report its
		/// length.
		/// </summary>
		public System.Drawing.Color[] curveColors = new System.Drawing.Color[12];
	}

	#endregion CurveColors

            #region GuiColorDefinition

    /// <summary>
    /// Pairs a GuiElement with a color. The parameterless constructor lets XmlSerializer create
    /// instances, and the color is kept as a Color but serialized through the string Color
    /// property.
    /// </summary>
    public class GuiColorDefinition
    {
        public GuiColorDefinition() { }
        public GuiColorDefinition(GuiElement elementId, System.Drawing.Color color)
        {
            elementID = elementId;
            this.color = color;
        }

        public GuiElement Element
        {
            get
            {
                return elementID;
            }
            set
            {
                elementID = value;
            }
        }

        public string Color
        {
            get
            {
                return ColorConverter.FromColor(color);
            }
            set
            {
                color = ColorConverter.ToColor(value);
            }
        }

        /// <summary>
        /// Read-only, so XmlSerializer does not write it; it returns the stored Color without
        /// string conversion.
        /// </summary>
        public System.Drawing.Color TheColor
        {
            get
            {
                return color;
            }
        }

        /// <summary>
        /// Defaults are the zero value of GuiElement and an empty Color.
        /// </summary>
        private GuiElement elementID = new GuiElement();
        private System.Drawing.Color color = new System.Drawing.Color();
    }

    #endregion GuiColorDefinition

    #region GuiColors

    /// <summary>
    /// Fifteen color definitions, each stored in the slot given by its Element value, so the array
    /// works as a lookup table from GuiElement to color.
    /// </summary>
    public class GuiColors : ListHelperBase, IGuiColors
    {
        public GuiColors()
        {
            // Each assignment lands in slot (int)Element of the new definition, not the index
            // written here, so these lines would fill the same slots in any order.
            this[0] = new GuiColorDefinition(GuiElement.GraphBackground, Color.AliceBlue);
            this[1] = new GuiColorDefinition(GuiElement.DemoLabel, Color.MistyRose);
            this[2] = new GuiColorDefinition(GuiElement.DemoPeriodLabel, Color.MistyRose);
            this[3] = new GuiColorDefinition(GuiElement.LiveAverageCurve, Color.Blue);
            this[4] = new GuiColorDefinition(GuiElement.LiveAverageCurveFill, Color.Chocolate);
            this[5] = new GuiColorDefinition(GuiElement.BarCurve, Color.SkyBlue);
            this[6] = new GuiColorDefinition(GuiElement.LiveAverageCurveFillGDI, Color.Chocolate);
            this[7] = new GuiColorDefinition(GuiElement.BarCurveGDI, Color.Blue);
            this[8] = new GuiColorDefinition(GuiElement.LiveFallingPeakCurve, Color.DarkSalmon);
            this[9] = new GuiColorDefinition(GuiElement.LivePeakCurve, Color.ForestGreen);
            this[10] = new GuiColorDefinition(GuiElement.NormalAudiogramCurve, Color.Green);
            this[11] = new GuiColorDefinition(GuiElement.SpeechBanana, Color.HotPink);
            this[12] = new GuiColorDefinition(GuiElement.SpeechBananaFill, Color.IndianRed);
            this[13] = new GuiColorDefinition(GuiElement.SpeechLetters, Color.Khaki);
            this[14] = new GuiColorDefinition(GuiElement.UnheardArea, Color.Lime);
        }

        /// <summary>
        /// Looks up by casting the element to int. An element whose value is 15 or more throws
        /// IndexOutOfRangeException, and a slot never assigned holds null, which throws
        /// NullReferenceException when TheColor is read.
        /// </summary>
        Color IGuiColors.this[GuiElement elementId]
        {
            get
            {
                if ((int)elementId >= colorDefinitions.Length)
                {
                    throw new IndexOutOfRangeException();
                }
                return colorDefinitions[(int)elementId].TheColor;
            }
        }

        public GuiColorDefinition this[int index]
        {
            get
            {
                if (index >= colorDefinitions.Length)
                {
                    throw new IndexOutOfRangeException();
                }
                return colorDefinitions[index];
            }
            set
            {
                // The index argument is ignored and the value goes to slot (int)value.Element, so
                // this[0] given a BarCurve definition writes BarCurve's slot. A null value throws
                // NullReferenceException.
                colorDefinitions[(int)value.Element] = value;
            }
        }

        public override int Capacity
        {
            get
            {
                return colorDefinitions.Length;
            }
        }

        public override int Count
        {
            get
            {
                return colorDefinitions.Length;
            }
        }

        protected override Object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, Object value)
        {
            // The cast means ListHelperBase callers must pass a GuiColorDefinition or get
            // InvalidCastException.
            this[index] = (GuiColorDefinition)value;
        }

        [XmlIgnore]
        public int Length
        {
            get
            {
                return colorDefinitions.Length;
            }
        }

        /// <summary>
        /// Public so that XmlSerializer writes it; Count, Capacity and Length all report its
        /// length.
        /// </summary>
        public GuiColorDefinition[] colorDefinitions = new GuiColorDefinition[15];
    }

    #endregion GuiColors

	#region TestFrequencies

	/// <summary>
	/// Same indexing rules as CrossOverFrequencies but with four entries: reads at index 4 or above
	/// throw, and writes there are dropped.
	/// </summary>
	public class TestFrequencies : IFrequencies
	{
		public int this[int index]
		{
			get 
			{
				if (index >= frequencies.Length)
				{
					throw new IndexOutOfRangeException();
				}
				return frequencies[index];
			}
			set 
			{
				if (index >= frequencies.Length)
				{
					return;
				}
				frequencies[index] = value;
			}
		}
		
		[XmlIgnore]
		public int length 
		{
			get 
			{
				return frequencies.Length;
			}
		}
		
		[XmlArray]
		public int[] frequencies = new int[4];
	}

	#endregion TestFrequencies

    #region Calibration

	/// <summary>
	/// Calibration section. The interval, full-scale levels and reserve have initial values; the
	/// file-name strings start null and their dB values start at 0 until the XML supplies them.
	/// </summary>
	public class Calibration : ICalibration
	{
		public int ProbeCalibrationIntervalInMonths
		{
			get 
			{
				return probeCalibrationIntervalInMonths;
			}
			set 
			{
				probeCalibrationIntervalInMonths = value;
			}
		}

		public double FullScaleLevelRMS
		{
			get 
			{
				return fullScaleLevelRMS;
			}
			set 
			{
				fullScaleLevelRMS = value;
			}
		}

		public double FullScaleLevelPeak
		{
			get 
			{
				return fullScaleLevelPeak;
			}
			set 
			{
				fullScaleLevelPeak = value;
			}
		}

		public double RecommendedAmplificationReserve
		{
			get 
			{
				return recommendedAmplificationReserve;
			}
			set 
			{
				recommendedAmplificationReserve = value;
			}
		}

		public string HeadphoneCalibrationFile
		{
			get 
			{
				return headphoneCalibrationFile;
			}
			set 
			{
				headphoneCalibrationFile = value;
			}
		}

		public double HeadphoneCalibrationFileDbOfFullScale
		{
			get 
			{
				return headphoneCalibrationFileDbOfFullScale;
			}
			set 
			{
				headphoneCalibrationFileDbOfFullScale = value;
			}
		}

		public double HeadphoneCalibrationReferenceLevel
		{
			get 
			{
				return headphoneCalibrationReferenceLevel;
			}
			set 
			{
				headphoneCalibrationReferenceLevel = value;
			}
		}

		public string RefMicCalibrationFile
		{
			get 
			{
				return refMicCalibrationFile;
			}
			set 
			{
				refMicCalibrationFile = value;
			}
		}

		public double RefMicCalibrationFileDbOfFullScale
		{
			get 
			{
				return refMicCalibrationFileDbOfFullScale;
			}
			set 
			{
				refMicCalibrationFileDbOfFullScale = value;
			}
		}

		public string SpeakerCalibrationFile
		{
			get 
			{
				return speakerCalibrationFile;
			}
			set 
			{
				speakerCalibrationFile = value;
			}
		}
		
		public double SpeakerCalibrationFileDbOfFullScale
		{
			get 
			{
				return speakerCalibrationFileDbOfFullScale;
			}
			set 
			{
				speakerCalibrationFileDbOfFullScale = value;
			}
		}
		
		public string TubeCalibrationFile
		{
			get 
			{
				return tubeCalibrationFile;
			}
			set 
			{
				tubeCalibrationFile = value;
			}
		}
		
		public double TubeCalibrationFileDbOfFullScale
		{
			get 
			{
				return tubeCalibrationFileDbOfFullScale;
			}
			set 
			{
				tubeCalibrationFileDbOfFullScale = value;
			}
		}

		private int probeCalibrationIntervalInMonths = 12;

		private double fullScaleLevelRMS = 110.0;
		private double fullScaleLevelPeak = 113.0;
		private double recommendedAmplificationReserve = 0.0;

		private string headphoneCalibrationFile;
		private double headphoneCalibrationFileDbOfFullScale;
		private double headphoneCalibrationReferenceLevel;

		private string refMicCalibrationFile = null;
		private double refMicCalibrationFileDbOfFullScale;
		
		private string speakerCalibrationFile = null;
		private double speakerCalibrationFileDbOfFullScale;
		
		private string tubeCalibrationFile;
		private double tubeCalibrationFileDbOfFullScale;
	}

	#endregion Calibration

	#region BaseCurve

	/// <summary>
	/// List of Point entries held in a CollectionBase. The typed members take and return Point,
	/// while the IToneAudiogramCurve members view the same entries as ITonePoint.
	/// </summary>
	public abstract class BaseCurve :  CollectionBase, IToneAudiogramCurve
	{
		/// <summary>
		/// Entries that are not a TonePoint, such as this file's Point, are skipped.
		/// </summary>
		bool IToneAudiogramCurve.AnyVisiblePoints
		{
			get
			{
				// Returns at the first visible TonePoint; an empty list gives false.
				foreach (Object o in base.List)
				{
					BriteMex.Plugin.Shared.Vsm.Data.StateStore.TonePoint tonePoint = o as BriteMex.Plugin.Shared.Vsm.Data.StateStore.TonePoint;
					if (tonePoint != null && tonePoint.Visible)
					{
						return true;
					}
				}

				return false;
			}
		}

		public void Add(Point point)
		{
			List.Add(point);
		}

		public void Remove(Point point)
		{
			List.Remove(point);
		}
		
		public Point this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if the list holds anything other than a
				// Point.
				return (Point)base.List[index];
			}
			set
			{
				base.List[index] = value;
			}
		}

		ITonePoint IToneAudiogramCurve.this[int index]
		{
			get
			{
				return (ITonePoint)base.List[index];
			}
		}

		/// <summary>
		/// The point at exactly this frequency, or null.
		/// </summary>
		ITonePoint IToneAudiogramCurve.GetTonePoint(int frequency)
		{
			// Scans in list order and returns the first match. The default speech banana has two
			// points at 6000, so frequency 6000 gives the (6000, 100) point. The foreach casts
			// every entry to ITonePoint, which throws for an entry that does not implement it.
			foreach (ITonePoint point in base.List)
			{
				if (point.Frequency == frequency)
				{
					return point;
				}
			}

			return null;
		}

		public BriteMex.Plugin.Shared.Vsm.Types.GraphType DBWeighting
		{
			get 
			{
				return dBWeighting;
			}
			set 
			{
				dBWeighting = value;
			}
		}

		private BriteMex.Plugin.Shared.Vsm.Types.GraphType dBWeighting;

		public event AudiogramCurveChangedEventHandler AudiogramCurveChanged;
	}

	#endregion BaseCurve
	
	#region LanguageSpecific
	
	/// <summary>
	/// Content of the language-specific configuration. The parameterless constructor, which
	/// XmlSerializer can use, creates empty collections; the bool constructor passes its flag on,
	/// so true fills in the default speech banana.
	/// </summary>
	public class LanguageSpecific
	{
		public LanguageSpecific()
		{
			Construct(false);
		}
	
		public LanguageSpecific(bool useDefault)
		{
			Construct(useDefault);
		}
		
		private void Construct(bool useDefault)
		{
			// All three collections are created here, so none of the properties returns null
			// unless a caller or the XML assigns null.
			speechBanana = new SpeechBanana(useDefault);
			speechLetters = new SpeechLetters(useDefault);
			pictures = new Pictures(useDefault);
		}
		
		public SpeechBanana SpeechBanana
		{
			get 
			{
				return speechBanana;
			}
			set 
			{
				speechBanana = value;
			}
		}
		
		public SpeechLetters SpeechLetters
		{
			get 
			{
				return speechLetters;
			}
			set 
			{
				speechLetters = value;
			}
		}
		
		public Pictures Pictures
		{
			get 
			{
				return pictures;
			}
			set 
			{
				pictures = value;
			}
		}

		public string DefaultSoundPath
		{
			get 
			{
				return defaultSoundPath;
			}
			set 
			{
				defaultSoundPath = value;
			}
		}
		
		public string DefaultSoundHearingLoss
		{
			get 
			{
				return defaultSoundHearingLoss;
			}
			set 
			{
				defaultSoundHearingLoss = value;
			}
		}
		
		public string DefaultSoundHearingInstrument
		{
			get 
			{
				return defaultSoundHearingInstrument;
			}
			set 
			{
				defaultSoundHearingInstrument = value;
			}
		}

		public string DefaultSoundSpeechMapping
		{
			get 
			{
				return defaultSoundSoundSpeechMapping;
			}
			set 
			{
				defaultSoundSoundSpeechMapping = value;
			}
		}

		public string DefaultTextToReadOutLoud
		{
			get 
			{
				return defaultTextToReadOutLoud;
			}
			set 
			{
				defaultTextToReadOutLoud = value;
			}
		}

		private SpeechBanana speechBanana;
		private SpeechLetters speechLetters;
		private Pictures pictures;
		
		private string defaultSoundPath;
		private string defaultSoundHearingLoss;
		private string defaultSoundHearingInstrument;
		private string defaultSoundSoundSpeechMapping;
		private string defaultTextToReadOutLoud;
	}

	#endregion LanguageSpecific

	#region SpeechBanana

	public class SpeechBanana : BaseCurve
	{
		public SpeechBanana(bool useDefault)
		{
			Construct(useDefault);
		}
		
		public SpeechBanana()
		{
			Construct(false);
		}
		
		private void Construct(bool useDefault)
		{
			// With defaults, the first four points rise in frequency from 250 to 6000 and the last
			// four come back from 6000 to 250 at higher levels, so taken in order they trace a
			// closed outline.
			if (useDefault)
			{
				List.Add(new Point(250, 100));
				List.Add(new Point(500, 200));
				List.Add(new Point(4000, 175));
				List.Add(new Point(6000, 100));
				List.Add(new Point(6000, 400));
				List.Add(new Point(4000, 475));
				List.Add(new Point(500, 500));
				List.Add(new Point(250, 400));
			}
		}
	}

	#endregion SpeechBanana

	#region SpeechLetters

	/// <summary>
	/// Collection of SymbolPoint entries with an ISymbolPoints view that returns null past the end
	/// instead of throwing.
	/// </summary>
	public class SpeechLetters : CollectionBase, ISymbolPoints
	{
		#region constructors

		public SpeechLetters()
		{
			Construct(false);
		}
	
		public SpeechLetters(bool useDefault)
		{
			Construct(false);
		}
		
		private void Construct(bool useDefault)
		{
			if (useDefault)
			{
				List.Add(new SymbolPoint(125,  100, "A"));
				List.Add(new SymbolPoint(177,  125, "B"));
				List.Add(new SymbolPoint(250,  150, "A"));
				List.Add(new SymbolPoint(354,  175, "D"));
				List.Add(new SymbolPoint(500,  200, "F"));
				List.Add(new SymbolPoint(707,  225, "B"));
				List.Add(new SymbolPoint(1000, 250, "G"));
				List.Add(new SymbolPoint(1414, 275, "H"));
				List.Add(new SymbolPoint(2000, 300, "K"));
				List.Add(new SymbolPoint(2828, 325, "L"));
			}
		}
		#endregion constructors
		
		#region ISymbolPoints
		[XmlIgnore]
		ISymbolPoint ISymbolPoints.this[int index]
		{
			get
			{
				// Only the upper bound is checked; a negative index still throws from the
				// underlying list.
				if (index < List.Count)
				{
					return (ISymbolPoint)List[index];
				}
				else
				{
					return null;
				}
			}
		}
		#endregion ISymbolPoints

		#region Public methods
		public void Add(SymbolPoint symbolPoint)
		{
			List.Add(symbolPoint);
		}

		public void Remove(SymbolPoint symbolPoint)
		{
			List.Remove(symbolPoint);
		}
		
		public SymbolPoint this[int index]
		{
			get
			{
				return (SymbolPoint)List[index];
			}
            set
            {
                List[index] = value;
            }
		}
		#endregion Public methods
	}

	#endregion SpeechLetters

	#region Pictures

	/// <summary>
	/// Same collection shape as SpeechLetters. Both constructors leave it empty, so entries come
	/// only from the XML or from Add.
	/// </summary>
	public class Pictures : CollectionBase, ISymbolPoints
	{
		#region constructors
		public Pictures()
		{
		}
	
		public Pictures(bool useDefault)
		{
		}
		#endregion constructors
		
		#region ISymbolPoints
		ISymbolPoint ISymbolPoints.this[int index]
		{
			get
			{
				if (index < List.Count)
				{
					return (ISymbolPoint)List[index];
				}
				else
				{
					return null;
				}
			}
		}

		#endregion ISymbolPoints
		#region Public methods

		public void Add(SymbolPoint symbolPoint)
		{
			List.Add(symbolPoint);
		}

		public void Remove(SymbolPoint symbolPoint)
		{
			List.Remove(symbolPoint);
		}
		
		public SymbolPoint this[int index]
		{
			get
			{
				return (SymbolPoint)List[index];
			}
            set
            {
                List[index] = value;
            }
		}
		#endregion Public methods
	}

	#endregion Pictures

	#region Severity Bands

	/// <summary>
	/// List of SeverityBand entries. Constructors without a frequency use 8000, and only a true
	/// useDefault adds the five built-in bands.
	/// </summary>
	public class SeverityBands : CollectionBase, ISeverityBands
	{
		#region constructor
		
		public SeverityBands()
		{
			Construct(false, 8000);
		}
		
		public SeverityBands(int maxFrequency)
		{
			Construct(false, maxFrequency);
		}
		
		public SeverityBands(bool useDefault)
		{
			Construct(useDefault, 8000);
		}
		
		public SeverityBands(bool useDefault, int maxFrequency)
		{
			Construct(useDefault, maxFrequency);
		}
		
		private void Construct(bool useDefault, int maxFrequency)
		{
			this.maxFrequency = maxFrequency;
			
			// The first two arguments of successive bands step by 200, from 100 and 300 up to 900
			// and 1100. Every band gets the stored maxFrequency, and each color component rises by
			// 20 per band, from 0 to 80.
			if (useDefault)
			{
				List.Add(new SeverityBand(100, 300, maxFrequency, Color.FromArgb(0, 0, 0, 0), 105, 130, "Normal"));
				List.Add(new SeverityBand(300, 500, maxFrequency, Color.FromArgb(20, 20, 20, 20), 305, 130, "Mild"));
				List.Add(new SeverityBand(500, 700, maxFrequency, Color.FromArgb(40, 40, 40, 40), 505, 130, "Moderate"));
				List.Add(new SeverityBand(700, 900, maxFrequency, Color.FromArgb(60, 60, 60, 60), 705, 130, "Severe"));
				List.Add(new SeverityBand(900, 1100, maxFrequency, Color.FromArgb(80, 80, 80, 80), 905, 130, "Profound"));
			}
		}
		#endregion constructor
		
		#region ISeverityBands
		
		ISeverityBand ISeverityBands.this[int index]
		{
			get
			{
				// Returns null instead of throwing when index is at or past Count.
				if (index < List.Count)
				{
					return (ISeverityBand)List[index];
				}
				else
				{
					return null;
				}
			}
		} 
		
		#endregion ISeverityBands
		
		#region Public methods
		public void Add(SeverityBand severityBand)
		{
			List.Add(severityBand);
		}

		public void Remove(SeverityBand severityBand)
		{
			List.Remove(severityBand);
		}
		
		public SeverityBand this[int index]
		{
			get
			{
				return (SeverityBand)List[index];
			}
			set
			{
				List[index] = value;
			}
		}
		#endregion Public methods

		private int maxFrequency;
	}

	#endregion Severity Bands

	#region Point

	/// <summary>
	/// Frequency and level pair used by the curves. The type is placed in this namespace for XML,
	/// while Frequency and Level are written with no namespace.
	/// </summary>
	[XmlType(Namespace="BriteMex.Plugin.Shared.Vsm.Data.Configuration")]
	public class Point : ITonePoint
	{
		/// <summary>
		/// Leaves both fields at int.MinValue, which is also what a deserialized Point keeps for
		/// any element the XML omits.
		/// </summary>
		public Point()
		{}
		
		public Point(int frequency, int level)
		{
			this.frequency = frequency;
			this.level = level;
		}
		
		[XmlElement(Namespace = "")]
		public int Frequency
		{
			get 
			{
				return frequency;
			}
			set 
			{
				frequency = value;
			}
		}
		
		[XmlElement(Namespace = "")]
		public int Level
		{
			get 
			{
				return level;
			}
			set 
			{
				level = value;
			}
		}

		/// <summary>
		/// Deletable and Visible always read false and discard assignments, so a Point never counts
		/// as deletable or visible.
		/// </summary>
		[XmlIgnore]
		public bool Deletable
		{
			get
			{
				return false;
			}
			
			set
			{
			}
		}	

		[XmlIgnore]
		public bool Visible
		{
			get
			{
				return false;
			}
			
			set
			{
			}
		}	

		[XmlIgnore]
		int ITonePoint.MaskingLevel
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		[XmlIgnore]
		bool ITonePoint.NoResponse
		{
			get
			{
				return false;
			}
		}
			
		private int frequency = int.MinValue;
		private int level = int.MinValue;
	}
	#endregion Point
}
