/*
 * Provides property-grid support for speech measurement settings: editors, converters and option
 * objects that the settings grid uses to show and change values. WordListSetup opens a modal
 * dialog and returns a new word list configuration. MeasurementSNR and CdSelection are expandable
 * options whose setters go through SetAndNotify with an AudNotificationID. SoundFileNameEditor and
 * CdDriveConverter limit choices to sound files and to the CD drive letters found at the moment.
 * The two speech channel types narrow the allowed signals and set their own defaults.
 */
using System.Xml.Serialization;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud;
using BriteMex.SoundUtility;
using BriteMex.Utility;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// One dialog instance is created with the editor and reused for every edit it performs.
	/// </summary>
	public class WordListSetup : UITypeEditor
	{
		private readonly WordListSetupDialog _wordListSetupDialog;

		public WordListSetup()
		{
			_wordListSetupDialog = new WordListSetupDialog();
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// A null value or one of another type throws here, before the dialog opens.
			var wordListConfig = (WordListConfig) value;
			// The configuration is unpacked into nine arguments, and whatever the dialog returns
			// becomes the property's new value in the grid.
			return _wordListSetupDialog.ShowWordListSetupDialog(wordListConfig.ScoreCounterMode, wordListConfig.WordCounterMode, wordListConfig.WordListMode, wordListConfig.Pause,
				wordListConfig.AutoScoreMode, wordListConfig.FixedNumberOfPhonemes, wordListConfig.TotalWordCount, wordListConfig.AlwaysScorePhonemesNumerically, wordListConfig.CalculateWordScore);
		}

		/// <summary>
		/// Modal makes the property grid show an ellipsis button that calls EditValue.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Makes the same dialog call as EditValue, for callers outside the property grid.
		/// </summary>
		public WordListConfig EditWordListConfig(WordListConfig currentConfig)
		{
			return _wordListSetupDialog.ShowWordListSetupDialog(currentConfig.ScoreCounterMode, currentConfig.WordCounterMode, currentConfig.WordListMode, currentConfig.Pause,
				currentConfig.AutoScoreMode, currentConfig.FixedNumberOfPhonemes, currentConfig.TotalWordCount, currentConfig.AlwaysScorePhonemesNumerically, currentConfig.CalculateWordScore);
		}
	}


	[TypeConverter(typeof(ExpandableObjectConverter<MeasurementSNR, AudNotificationID>))]
	public class MeasurementSNR : ExpandableOption<AudNotificationID>, ISpeechMeasurementSNR
	{
		private const short MinSNR = -9;
		private const short MaxSNR = 99;
		/// <summary>
		/// The default sits at the lower bound, so a new object reports -9 dB while its mode
		/// ignores SNR.
		/// </summary>
		private const short SnrInDBDefault = MinSNR;
		private const SnrMode SnrModeDefault = SnrMode.IgnoreSNR;

		private SnrMode _snrMode = SnrModeDefault;
		private short _snrInDB = SnrInDBDefault;

		public MeasurementSNR() : base(AudNotificationID.Invalid)
		{
		}

		[GlobalizedProperty(
		"MeasurementSNRinDB",
		Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public short SNRinDB
		{
			get { return _snrInDB; }
			set
			{
				SetAndNotify(ref _snrInDB, value, MinSNR, MaxSNR, AudNotificationID.SNRinDB);
			}
		}

		[GlobalizedProperty(
		"MeasurementSNRMode",
		Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		[DefaultValue(SnrModeDefault)]
		[TypeConverter(typeof(LocalEnumTypeConverter))]
		public SnrMode SnrMode
		{
			get { return _snrMode; }
			set
			{
				SetAndNotify(ref _snrMode, value, AudNotificationID.SNRMode);
			}
		}

		/// <summary>
		/// Defers to the base class's generic Clone with this instance.
		/// </summary>
		public override object Clone()
		{
			return Clone(this);
		}
	}

	public class SoundFileNameEditor : FileNameEditor
	{
		// Provide a custom dialog box for selecting wave / sound files
		protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
		{
			// The base runs first so that the filter and folder set below replace its settings.
			base.InitializeDialog(openFileDialog);
			openFileDialog.Filter = MeasurementSettings.SoundFileFilter;
			// Starts browsing in the folder of the currently selected file; when no folder can be
			// derived, the dialog keeps its own default.
			var currentDirectory = PathUtility.GetDirectoryPath(SpeechMeasurementSettings.Instance.FileSelection);
			if (!string.IsNullOrEmpty(currentDirectory))
			{
				openFileDialog.InitialDirectory = currentDirectory;
			}
		}
	}

	public class CdDriveConverter : CharConverter
	{
		/// <summary>
		/// Exclusive standard values make the grid show a drop-down list restricted to the drive
		/// letters reported when it opens.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(AudioCD.GetCDDriveLetters());
		}
	}


	[TypeConverter(typeof(ExpandableObjectConverter<CdSelection, AudNotificationID>))]
	public class CdSelection : ExpandableOption<AudNotificationID>, ICdSelection
	{
		private char _currentCdDrive;
		private int _cdTrackIndex;
		private int _cdReferenceId;

		public CdSelection() : base(AudNotificationID.Invalid)
		{
		}

		[TypeConverter(typeof (CdDriveConverter))]
		[GlobalizedProperty(
			"CurrentCdDrive",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public char CurrentCdDrive
		{
			get
			{
				// The getter corrects a stale drive, for example stored 'F' with drives {'D','E'}
				// yields 'D'. The field is written directly, without a notification, and with no
				// drives the stored letter is returned unchanged.
				var driveLetter = AudioCD.GetCDDriveLetters();
				if (driveLetter.Length > 0)
				{
					// BinarySearch finds a match reliably only if the letter array is sorted in
					// ascending order.
					if (Array.BinarySearch(driveLetter, _currentCdDrive) < 0)
					{
						_currentCdDrive = driveLetter[0];
					}
				}
				return _currentCdDrive;
			}
			set
			{
				SetAndNotify(ref _currentCdDrive, value, AudNotificationID.CurrentCdDrive);
			}
		}

		[GlobalizedProperty(
			"CdTrackSelection",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public int CdTrackSelection
		{
			// A one-based view of the zero-based index: index 0 shows as track 1, and entering
			// track 3 stores index 2. Both properties raise the CdTrackIndex notification.
			get { return CdTrackIndex + 1; }
			set
			{
				if (!CheckRange(value, 1, int.MaxValue))
				{
					ThrowRangeException(value.ToString(), value, 1, int.MaxValue);
				}
				SetAndNotify(ref _cdTrackIndex, value - 1, AudNotificationID.CdTrackIndex);
			}
		}

		/// <summary>
		/// Hidden from XML, so the track is persisted only through its one-based form.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public int CdTrackIndex
		{
			get { return _cdTrackIndex; }
			set
			{
				// Negative indexes are rejected, and zero is accepted as the first track.
				if (value < 0)
				{
					ThrowRangeException(value.ToString(), value, 1, int.MaxValue);
				}
				SetAndNotify(ref _cdTrackIndex, value, AudNotificationID.CdTrackIndex);
			}
		}

		/// <summary>
		/// Still serialized, but hidden from the grid, and set with no range check or notification.
		/// </summary>
		[Browsable(false)]
		public int CdReferenceId
		{
			get { return _cdReferenceId; }
			set { _cdReferenceId = value; }
		}

		public override object Clone()
		{
			return Clone(this);
		}
	}


	public class SpeechTMChannel : TMChannel
	{
		/// <summary>
		/// Only these five sources are legal for speech channels.
		/// </summary>
		public SpeechTMChannel()
		{
			LegalSignalValues.Add(Signal.Generator);
			LegalSignalValues.Add(Signal.Mic);
			LegalSignalValues.Add(Signal.Line1);
			LegalSignalValues.Add(Signal.Line2);
			LegalSignalValues.Add(Signal.CdPlayer);
		}
	}

	public class TMSpeechChannel1 : SpeechTMChannel
	{
		private const bool InverseDefault = true;
		private const Signal SignalDefault = Signal.Generator;

		/// <summary>
		/// The defaults are assigned through the overriding properties, which forward to the base
		/// storage.
		/// </summary>
		public TMSpeechChannel1()
		{
			Inverse = InverseDefault;
			Signal = SignalDefault;
		}

		/// <summary>
		/// The DefaultValue constants match what the constructor assigns, so the grid can tell
		/// changed values and reset them.
		/// </summary>
		[DefaultValue(InverseDefault)]
		[PropertyVisibleAttribute(typeof(VisibleWithAsteraOrDemo))]
		public override bool Inverse
		{
			get { return base.Inverse; }
			set { base.Inverse = value; }
		}

		[DefaultValue(SignalDefault)]
		[TypeConverter(typeof(SpeechSignalEnumTypeConverter))]
		[PropertyVisibleAttribute(typeof(VisibleWithAsteraOrDemo))]
		public override Signal Signal
		{
			get { return base.Signal; }
			set { base.Signal = value; }
		}

		/// <summary>
		/// StimulusInverse and StimulusSignal are second views of the same base values, shown under
		/// a different visibility condition with stimulus labels and converters.
		/// </summary>
		[XmlIgnore]
		[PropertyVisibleAttribute(typeof(VisibleWithSparc))]
		[GlobalizedProperty(
			"StimulusPresentation",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool StimulusInverse
		{
			get { return base.Inverse; }
			// Goes through the overridden Inverse, so both views stay in step.
			set { Inverse = value; }
		}

		[GlobalizedProperty(
			"StimulusSource",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		[TypeConverter(typeof(SpeechStimulusSignalT2EnumTypeConverter))]
		[PropertyVisibleAttribute(typeof(VisibleWithSparc))]
		public virtual Signal StimulusSignal
		{
			get { return base.Signal; }
			set { Signal = value; }
		}
	}

	public class TMSpeechChannel2 : SpeechTMChannel
	{
		private const bool InverseDefault = false;
		private const Signal SignalDefault = Signal.Line2;

		/// <summary>
		/// Defaults to not inverted and Line2.
		/// </summary>
		public TMSpeechChannel2()
		{
			Inverse = InverseDefault;
			Signal = SignalDefault;
		}

		[DefaultValue(InverseDefault)]
		[PropertyVisibleAttribute(typeof(VisibleWithAsteraOrDemo))]
		public override bool Inverse
		{
			get { return base.Inverse; }
			set { base.Inverse = value; }
		}

		[DefaultValue(SignalDefault)]
		[TypeConverter(typeof(SpeechSignalEnumTypeConverter))]
		[PropertyVisibleAttribute(typeof(VisibleWithAsteraOrDemo))]
		public override Signal Signal
		{
			get { return base.Signal; }
			set { base.Signal = value; }
		}

		/// <summary>
		/// MaskingInverse and MaskingSignal mirror the stimulus views of the first channel, with
		/// masking labels and converter.
		/// </summary>
		[XmlIgnore]
		[PropertyVisibleAttribute(typeof(VisibleWithSparc))]
		[GlobalizedProperty(
			"MaskingPresentation",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool MaskingInverse
		{
			get { return base.Inverse; }
			set { Inverse = value; }
		}

		[GlobalizedProperty(
			"MaskingSource",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		[TypeConverter(typeof(SpeechMaskingSignalT2EnumTypeConverter))]
		[PropertyVisibleAttribute(typeof(VisibleWithSparc))]
		public virtual Signal MaskingSignal
		{
			get { return base.Signal; }
			set { Signal = value; }
		}
	}
}
