/*
 * Holds configuration data for real-ear measurement: per-ear room calibration vectors, a
 * probe-tube normative area with derived low and high limit arrays, vocal effort tables, binaural
 * check limits, and the measurement and view settings for the rear screen.
 * ProbeTubeCalibrationNormativeArea wraps a TubeNormativeArea curve and builds its two 161-point
 * limit arrays from it on first read, caching them. If the curve does not hold exactly 322 points,
 * those arrays get constant fallback levels. RearMeasurement and RearView send most setting
 * changes through SetAndNotify with a notification ID. RearView backs both OnTargetView and
 * DeltaView with one field and copies overlay selections into a single instance it owns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;

using NorsaVel.BinarySerializer;
using BriteMex.Data;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Data;
using BriteMex.SoundUtility;
using BriteMex.Utility;

using NoahChanges=BriteMex.Plugin.Rem.Types;
using AggregatedTypesREM=BriteMex.Plugin.Rem;
using AggregatedTypesVSM=BriteMex.Plugin.Shared.Vsm;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Keeps one 161-point vector for each of right ear, left ear and both ears.
	/// </summary>
	public class RoomCalibration
	{
		/// <summary>
		/// All three keys are inserted here, so the properties below and the indexer can look them
		/// up directly without a missing-key case.
		/// </summary>
		private Dictionary<EarStates, IntVector161> side_ = new Dictionary<EarStates, IntVector161>()
																{{EarStates.RightEar, new IntVector161()}, 
																 {EarStates.LeftEar, new IntVector161()},
																 {EarStates.BothEars, new IntVector161()}};

		public IntVector161 RoomCalibration161Left { get { return side_[EarStates.LeftEar]; } }
		public IntVector161 RoomCalibration161Right { get { return side_[EarStates.RightEar]; } }
		public IntVector161 RoomCalibration161Average { get { return side_[EarStates.BothEars]; } }

		/// <summary>
		/// Any EarStates value other than the three stored ones is rejected with an
		/// ArgumentException before the dictionary lookup. The caller gets that message instead of
		/// a KeyNotFoundException. There is no setter, so the vectors themselves cannot be swapped
		/// out through this indexer.
		/// </summary>
		public IntVector161 this[EarStates e]
		{
			get
			{
				if (e != EarStates.LeftEar && e != EarStates.RightEar && e != EarStates.BothEars)
				{
					throw new ArgumentException("Only \"Left\" / \"Right\" / \"Both\" setting supported");
				}

				return side_[e];
			}
		}

		/// <summary>
		/// Writes one verbose trace line per dictionary entry: the ear name followed by every
		/// vector value. Entries come out in the dictionary's enumeration order.
		/// </summary>
		public void WriteRoomcalibrationToLog()
		{
			foreach (KeyValuePair<EarStates, IntVector161> x in side_)
			{
				var sb = new System.Text.StringBuilder(string.Format("Ear: {0}\t :", x.Key.ToString()));

				for (int k = 0; k < x.Value.Count; k++)
				{
					// The {0,5} format right-aligns each value in five characters after a tab, so
					// the columns line up across the three ear lines.
					sb.Append(string.Format("\t{0,5}", x.Value[k]));
				}

				OdsTrace.Instance.WriteVerbose(sb.ToString());
			}
		}
	}

	/// <summary>
	/// Pairs a normative area curve with two tolerance values. The low and high limit arrays are
	/// derived from the curve rather than stored.
	/// </summary>
	public class ProbeTubeCalibrationNormativeArea
	{
		#region Private Variables

		/// <summary>
		/// Stays null until LowLimit is first read, then is reused. It is not rebuilt if
		/// TubeNormativeArea is replaced afterwards, so the area must be set before the limits are
		/// read.
		/// </summary>
		private int[] lowLimit = null;

		private int[] highLimit = null;

		private int additionalToleranceLowLimit = 100;

		private int additionalToleranceHighLimit = 50;

		/// <summary>
		/// The constructors below replace this instance through Construct, so this initializer only
		/// matters until Construct runs.
		/// </summary>
		private TubeNormativeArea tubeNormativeArea = new TubeNormativeArea();

		#endregion

		#region Construction

		public ProbeTubeCalibrationNormativeArea()
		{
			// Starts with an empty curve, because useDefault is false.
			Construct(false);
		}

		public ProbeTubeCalibrationNormativeArea(bool useDefault)
		{
			Construct(useDefault);
		}

		private void Construct(bool useDefault)
		{
			tubeNormativeArea = new TubeNormativeArea(useDefault);
		}

		#endregion

		#region Properties

		public int AdditionalToleranceLowLimit 
		{ 
			get 
			{ 
				return additionalToleranceLowLimit; 
			} 
			set 
			{ 
				additionalToleranceLowLimit = value; 
			} 
		}

		public int AdditionalToleranceHighLimit 
		{ 
			get 
			{ 
				return additionalToleranceHighLimit; 
			} 
			set 
			{ 
				additionalToleranceHighLimit = value; 
			} 
		}

		public TubeNormativeArea TubeNormativeArea 
		{ 
			get 
			{ 
				return tubeNormativeArea; 
			} 
			set 
			{ 
				tubeNormativeArea = value; 
			} 
		}

		/// <summary>
		/// Excluded from XML because it is recomputed from TubeNormativeArea.
		/// </summary>
		[XmlIgnore]
		public int[] LowLimit
		{
			get
			{
				if (lowLimit == null)
				{
					lowLimit = new int[161];

					// 322 points means two 161-point curves stored back to back. The first half is
					// the high limit in ascending order; the second half is the low limit, stored
					// in reverse.
					if (TubeNormativeArea.Count == 322)
					{
						// Set low limits (built in reverse order)
						for (int i = 321; i >= 161; i--)
						{
							// The reversed half is flipped back into ascending order: i = 321
							// fills lowLimit[0], and i = 161 fills lowLimit[160].
							lowLimit[321 - i] = TubeNormativeArea[i].Level;
						}
					}
					else
					{
						// With a wrong point count, every low limit becomes -500, after an error
						// is logged.
						HandleInvalidArea(lowLimit, -500);
					}
				}
				
				return lowLimit;
			}
		}

		[XmlIgnore]
		public int[] HighLimit
		{
			get
			{
				if (highLimit == null)
				{
					highLimit = new int[161];
					
					// Uses the same 322-point check as LowLimit. Each getter checks on its own, so
					// a bad area logs one error per getter on first access.
					if (TubeNormativeArea.Count == 322)
					{
						// Set high limits
						for (int i = 0; i < 161; i++)
						{
							highLimit[i] = TubeNormativeArea[i].Level;
						}
					}
					else
					{
						// With a wrong point count, every high limit becomes +500.
						HandleInvalidArea(highLimit, 500);
					}
				}

				return highLimit;
			}
		}

		/// <summary>
		/// Logs the actual point count, then overwrites all 161 entries of the given array with one
		/// level. The array must therefore hold at least 161 entries.
		/// </summary>
		private void HandleInvalidArea(int[] limit, int level)
		{
			OdsTrace.Instance.WriteError(string.Format("ProbeTubeNormativeArea fault. " + 
														"The file ProbeTubeCalibrationNormativeArea.config contains {0} values " +
														"instead of 2x161 (2 1/24 octave curves)", 
														TubeNormativeArea.Count));

			for (int i = 0; i < 161; i++)
			{
				limit[i] = level;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Copies the probetube normative area to a CSV file
		/// </summary>
		/// <param name="filename">Destination file</param>
		public void ExportToCsvFile(string filename)
		{
			string str;

			// File.CreateText creates the file, or overwrites it if it already exists.
			System.IO.StreamWriter writer = System.IO.File.CreateText(filename);

			// Starts at index 8 and stops at half the point count. With 322 points that gives rows
			// for indices 8 to 160, which is 153 lines. The frequency comes from the high-limit
			// half, at the same index as both limit arrays.
			for (int i = 8; i < TubeNormativeArea.Count/2; i++)
			{
				// Each field is rounded to a whole number, padded to width 6 and followed by a
				// semicolon, for example "   125;  -500;   500;".
				str = string.Format("{0,6:0};{1,6:0};{2,6:0};",
							TubeNormativeArea[i].Frequency,
							LowLimit[i],                            
							HighLimit[i]);

				writer.WriteLine(str);
			}

			writer.Close();
		}
		#endregion
	}

	/// <summary>
	/// A curve of frequency/level points used as the probe-tube normative area. Its constructors
	/// can seed it with a default outline.
	/// </summary>
	public class TubeNormativeArea : BaseCurve
	{
		#region Construction

		public TubeNormativeArea(bool useDefault)
		{
			Construct(useDefault);
		}

		public TubeNormativeArea()
		{
			Construct(false);
		}

		private void Construct(bool useDefault)
		{
			// if true, then fill with default values
			if (useDefault)
			{
				// The defaults trace the upper edge at level 50 with rising frequency from 125 to
				// 10000, then return along the lower edge at -50 with falling frequency. This
				// follows the same upper-then-reversed-lower layout that LowLimit and HighLimit
				// read.
				List.Add(new Point(125, 50));
				List.Add(new Point(250, 50));
				List.Add(new Point(500, 50));
				List.Add(new Point(750, 50));
				List.Add(new Point(1000, 50));
				List.Add(new Point(1500, 50));
				List.Add(new Point(2000, 50));
				List.Add(new Point(3000, 50));
				List.Add(new Point(4000, 50));
				List.Add(new Point(6000, 50));
				List.Add(new Point(8000, 50));
				List.Add(new Point(10000, 50));
				List.Add(new Point(10000, - 50));
				List.Add(new Point(8000, - 50));
				List.Add(new Point(6000, - 50));
				List.Add(new Point(4000, - 50));
				List.Add(new Point(3000, - 50));
				List.Add(new Point(2000, - 50));
				List.Add(new Point(1500, - 50));
				List.Add(new Point(1000, - 50));
				List.Add(new Point(750, - 50));
				List.Add(new Point(500, - 50));
				List.Add(new Point(250, - 50));
				List.Add(new Point(125, - 50));
			}
		}

		#endregion
	}

	/// <summary>
	/// Holds a single 21-point loud correction vector. The getter returns the vector created here,
	/// and there is no setter.
	/// </summary>
	public class VocalEffortCorrection
	{
		private IntVector21 loud = new IntVector21();

		public IntVector21					Loud { get { return loud; } }
	}

	/// <summary>
	/// Holds three 21-point reference vectors for soft, average and loud effort. Each is created
	/// once and exposed without a setter.
	/// </summary>
	public class VocalEffortReference
	{
		private IntVector21 soft	= new IntVector21();

		private IntVector21 average	= new IntVector21();

		private IntVector21 loud	= new IntVector21();

		public IntVector21					Soft { get { return soft; } }

		public IntVector21					Average { get { return average; } }

		public IntVector21					Loud { get { return loud; } }
	}

	/// <summary>
	/// Two tiers of limits, each made of an overall RMS value and a 21-point per-band vector. The
	/// parameterized constructor makes the second tier double the first.
	/// </summary>
	public class BinauralCheckLimits
	{
		private int firstLimitOverallRMS;

		private int secondLimitOverallRMS;

		private IntVector21 firstLimitFrequencyBand = new IntVector21();

		private IntVector21 secondLimitFrequencyBand = new IntVector21();
		
        /// <summary>
        /// Leaves both RMS limits at zero and both band vectors as newly created.
        /// </summary>
        public BinauralCheckLimits()
        {
        }

		/// <summary>
		/// For example, arguments 30 and 20 give a first RMS limit of 30 and a second of 60. Every
		/// first-tier band gets 20 and every second-tier band gets 40.
		/// </summary>
		public BinauralCheckLimits(int limitRMS_cB, int limitPerFrequencyBand_cB)
		{
			firstLimitOverallRMS  = limitRMS_cB;
			secondLimitOverallRMS = 2 * limitRMS_cB;
			// The loop stops at the shorter of the two vectors, so a mismatch in length cannot
			// index past either one.
			for (int i = 0; i < firstLimitFrequencyBand.Count && i < secondLimitFrequencyBand.Count; i++)
			{
				firstLimitFrequencyBand[i]  = limitPerFrequencyBand_cB;
				secondLimitFrequencyBand[i] = 2 * limitPerFrequencyBand_cB;
			}
		}

		public int FirstLimitOverallRMS
		{
			get { return firstLimitOverallRMS; }
			set { firstLimitOverallRMS = value; }
		}

		public IntVector21 FirstLimitFrequencyBand
		{
			get { return firstLimitFrequencyBand; }
			set { firstLimitFrequencyBand = value; }
		}

		public int SecondLimitOverallRMS
		{
			get { return secondLimitOverallRMS; }
			set { secondLimitOverallRMS = value; }
		}

		public IntVector21 SecondLimitFrequencyBand
		{
			get { return secondLimitFrequencyBand; }
			set { secondLimitFrequencyBand = value; }
		}
	}

	[Serializable]
	[XmlRoot(Namespace="BriteMex.Plugin.Rem.Data.Configuration")]
	public class RearMeasurement : CommonMeasurement, ICloneable
	{
		private bool loopSignal;

		/// <summary>
		/// Default value for loop-function
		/// </summary>
		private const bool loopSignalDefault = false;

		/// <summary>
		/// Unlike LoopSignal, this collection is replaced by plain assignment in its setter, with
		/// no notification.
		/// </summary>
		private RearButtonCollection rear = new RearButtonCollection();	// holds different Rear configurations

		public RearMeasurement()
		{
		}

		[TypeConverter(typeof(YesNoConverter))]
		[System.ComponentModel.DefaultValue(false)]
		[GlobalizedProperty("LoopSignal", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Stimulus")]
		public bool LoopSignal
		{
			get
			{
				return loopSignal;
			}
			set
			{
				// Goes through SetAndNotify with the LoopSignal ID, not a direct assignment.
				SetAndNotify(ref loopSignal, value, MeasurementSettingsNotificationID.LoopSignal);
			}
		}

		[GlobalizedProperty("RearButtonConfig", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Stimulus")]
		public RearButtonCollection RearButtonConfig
		{
			get
			{
				return rear;
			}

			set
			{
				rear = value;
			}
		}

		/// <summary>
		/// Creates a clone of this object
		/// </summary>
		/// <returns>Clone of this object</returns>
		public override object Clone()
		{
			// Delegates to the generic base Clone helper, passing this type.
			return Clone<RearMeasurement>(this);
		}
	}

	[Serializable]
	[XmlRoot(Namespace="BriteMex.Plugin.Rem.Data.Configuration")]
	public class RearView : CommonView, ICloneable
	{
		private bool showSymbolOnTargetCurve = showSymbolOnTargetCurveDefault;

		/// <summary>
		/// Value to display
		/// </summary>
		private RearOverlaySelection currentOverlaySelection = new RearOverlaySelection();

		/// <summary>
		/// Sets the size of curveVisibility, which is built below with room for five curves.
		/// </summary>
		private const int numberOfCurves = 5;

		private AggregatedTypesREM.Types.GraphLocation primaryGraphs;

		private CompressionRatioResolution compressionRatioResolution = CompressionRatioResolution.OneOctave;

		private bool onTargetView;

		private Visibility curveVisibility = new Visibility(numberOfCurves);

		/// <summary>
		/// Default value for show symbol on target curve
		/// </summary>
		private const bool showSymbolOnTargetCurveDefault = true;

		private const ViewMode viewModeDefaultValue = ViewMode.withChessboard;

		/// <summary>
		/// Default value for real ear view scale
		/// </summary>
		private const AggregatedTypesVSM.Types.GraphType viewModeScaleDefaultValue = AggregatedTypesVSM.Types.GraphType.DB;

		/// <summary>
		/// Writes the base fields directly so the initial values match the DefaultValue attributes
		/// on ViewMode and ViewModeScale. XmlSerializer omits a member whose value equals its
		/// DefaultValue.
		/// </summary>
		public RearView()
		{
			viewMode = viewModeDefaultValue;
			viewModeScale = viewModeScaleDefaultValue;
		}

		[TypeConverter(typeof(YesNoConverter))]
		[System.ComponentModel.DefaultValue(showSymbolOnTargetCurveDefault)]
		[GlobalizedProperty("ShowSymbolsOnTargetCurves", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "Misc")]
		public bool ShowSymbolOnTargetCurve
		{
			get
			{
				return showSymbolOnTargetCurve;
			}
			set
			{
				SetAndNotify(ref showSymbolOnTargetCurve, value, ViewOptionsNotificationID.ShowSymbolOnTargetCurve);
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(viewModeDefaultValue)]
		[GlobalizedProperty("ViewModeRear", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "GraphSettings")]
		[TypeConverter(typeof(RearViewModeConverter))]
		public override ViewMode ViewMode
		{
			get
			{
				return base.ViewMode;
			}
			set
			{
				// Values not in RearViewModes are ignored without any error, and the previous mode
				// stays in place.
				if (NoahChanges.RearViewModes.Contains(value))
				{
					base.ViewMode = value;
				}
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(viewModeScaleDefaultValue)]
		[GlobalizedProperty("ViewModeScaleRear", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "GraphSettings")]
		[TypeConverter(typeof(BriteMex.Plugin.Shared.Vsm.Types.GraphTypeConverter))]
		public override AggregatedTypesVSM.Types.GraphType ViewModeScale
		{
			get
			{
				return base.ViewModeScale;
			}
			set
			{
				base.ViewModeScale = value;
			}
		}

		[TypeConverter(typeof(ExpandableObjectConverter<RearOverlaySelection, Overlay>))]
		[GlobalizedProperty("RearOverlaySelection", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		public RearOverlaySelection RearOverlaySelection
		{
			get { return currentOverlaySelection; }
			set
			{
				// Copies the incoming selection into the existing instance through Initialize
				// instead of replacing the reference. CurrentOverlaySelection therefore keeps
				// returning the same object.
				currentOverlaySelection.Initialize(value);
			}
		}

		public override OverlaySelectionBase CurrentOverlaySelection
		{
			get { return currentOverlaySelection; }
		}

		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("OnTargetView", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[System.ComponentModel.DefaultValue(false)]
		public override bool OnTargetView
		{
			get { return onTargetView; }
			set
			{
				SetAndNotify(ref onTargetView, value, ViewOptionsNotificationID.OnTargetView);
			}
		}

		[GlobalizedProperty("CompressionRatioResolution", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[System.ComponentModel.DefaultValue(CompressionRatioResolution.OneOctave)]
		public CompressionRatioResolution CompressionRatioResolution
		{
			get { return compressionRatioResolution; }
			set
			{
				SetAndNotify(ref compressionRatioResolution, value, ViewOptionsNotificationID.CompressionRatioResolution);
			}
		}

		/// <summary>
		/// Excluded from XML; the five-curve Visibility is created in the field initializer.
		/// </summary>
		[XmlIgnore]
		public override Visibility CurveVisibility
		{
			get
			{
				return curveVisibility;
			}
			set
			{
				curveVisibility = value;
			}
		}

		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public GraphLocation PrimaryGraphs
		{
			get
			{
				return primaryGraphs;
			}
			set
			{
				SetAndNotify(ref primaryGraphs, value, ViewOptionsNotificationID.PrimaryGraphs);
			}
		}

		/// <summary>
		/// Another name for OnTargetView: it uses the same field and the same notification ID. It
		/// is excluded from XML so the value is written only once, through OnTargetView.
		/// </summary>
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public override bool DeltaView
		{
			get { return onTargetView; }
			set { SetAndNotify(ref onTargetView, value, ViewOptionsNotificationID.OnTargetView); }
		}

		/// <summary>
		/// Creates a clone of this object
		/// </summary>
		/// <returns>Clone of this object</returns>
		public override object Clone()
		{
			// Delegates to the generic base Clone helper, passing this type.
			return Clone<RearView>(this);
		}
	}

	/// <summary>
	/// Overlay selection values of the rear view
	/// </summary>
	public class RearOverlaySelection : OverlaySelectionBase
	{
		/// <summary>
		/// Turns on the three overlays whose DefaultValue below is true, so that new instances
		/// agree with those attributes.
		/// </summary>
		public RearOverlaySelection()
		{

			SpeechBanana = true;
			UnheardArea = true;
			TargetCurve = true;
		}
		/// <summary>
		/// These overrides all forward to the base property. They exist to attach DefaultValue,
		/// Browsable or XmlIgnore attributes for the rear view's property grid and serialization.
		/// </summary>
		[DefaultValue(false)]
		public override bool Pictures
		{
			get { return base.Pictures; }
			set { base.Pictures = value; }
		}

		[DefaultValue(false)]
		public override bool Severity
		{
			get { return base.Severity; }
			set { base.Severity = value; }
		}

		[DefaultValue(true)]
		public override bool UnheardArea
		{
			get { return base.UnheardArea; }
			set { base.UnheardArea = value; }
		}

		[DefaultValue(true)]
		public override bool SpeechBanana
		{
			get { return base.SpeechBanana; }
			set { base.SpeechBanana = value; }
		}

		[DefaultValue(false)]
		public override bool SpeechLetters
		{
			get { return base.SpeechLetters; }
			set { base.SpeechLetters = value; }
		}

		[DefaultValue(true)]
		public override bool TargetCurve
		{
			get { return base.TargetCurve; }
			set { base.TargetCurve = value; }
		}

		[DefaultValue(false)]
		public override bool PreviewTargetCurve1
		{
			get { return base.PreviewTargetCurve1; }
			set { base.PreviewTargetCurve1 = value; }
		}

		[DefaultValue(false)]
		public override bool PreviewTargetCurve2
		{
			get { return base.PreviewTargetCurve2; }
			set { base.PreviewTargetCurve2 = value; }
		}

		[DefaultValue(false)]
		public override bool PreviewTargetCurve3
		{
			get { return base.PreviewTargetCurve3; }
			set { base.PreviewTargetCurve3 = value; }
		}

		[DefaultValue(false)]
		public override bool PreviewTargetCurve4
		{
			get { return base.PreviewTargetCurve4; }
			set { base.PreviewTargetCurve4 = value; }
		}

		[DefaultValue(false)]
		public override bool PreviewTargetCurve5
		{
			get { return base.PreviewTargetCurve5; }
			set { base.PreviewTargetCurve5 = value; }
		}

		/// <summary>
		/// Hidden from the property grid and left out of XML, so it is never saved with the rear
		/// overlay selection.
		/// </summary>
		[DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		[XmlIgnore]
		public override bool TargetAidedAudiogram
		{
			get
			{
				return base.TargetAidedAudiogram;
			}

			set
			{
				base.TargetAidedAudiogram = value;
			}
		}

		[DefaultValue(false)]
		public override bool PeakCurve
		{
			get { return base.PeakCurve; }
			set { base.PeakCurve = value; }
		}

		[DefaultValue(false)]
		public override bool ReferenceCurve
		{
			get { return base.ReferenceCurve; }
			set { base.ReferenceCurve = value; }
		}

		[DefaultValue(false)]
		public override bool ReferencedAudiogram
		{
			get { return base.ReferencedAudiogram; }
			set { base.ReferencedAudiogram = value; }
		}

		[DefaultValue(false)]
		public override bool UsedReug
		{
			get { return base.UsedReug; }
			set { base.UsedReug = value; }
		}

		[DefaultValue(false)]
		public override bool MeasuredReorReog
		{
			get { return base.MeasuredReorReog; }
			set { base.MeasuredReorReog = value; }
		}

		[DefaultValue(false)]
		public override bool MeasuredReurReug
		{
			get { return base.MeasuredReurReug; }
			set { base.MeasuredReurReug = value; }
		}

		/// <summary>
		/// Like TargetAidedAudiogram, this is hidden and not serialized, and it has no DefaultValue
		/// attribute.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[XmlIgnore]
		public override bool NormalAudiogram
		{
			get { return base.NormalAudiogram; }
			set { base.NormalAudiogram = value; }
		}

		[DefaultValue(false)]
		public override bool PersonalSpeechBanana
		{
			get { return base.PersonalSpeechBanana; }
			set { base.PersonalSpeechBanana = value; }
		}

		/// <summary>
		/// Hidden and not serialized, the same as NormalAudiogram.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[XmlIgnore]
		public override bool VisibleSpeech
		{
			get { return base.VisibleSpeech; }
			set { base.VisibleSpeech = value; }
		}

		[DefaultValue(false)]
		public override bool Percentile
		{
			get { return base.Percentile; }
			set { base.Percentile = value; }
		}

		[DefaultValue(false)]
		public override bool CompressionRatio
		{
			get { return base.CompressionRatio; }
			set { base.CompressionRatio = value; }
		}

		[DefaultValue(false)]
		public override bool Tinnitus
		{
			get { return base.Tinnitus; }
			set { base.Tinnitus = value; }
		}
	}
}
