/*
 * Converts a session of measurements, targets and RECD settings between the in-memory
 * Rem200_6.RemSession and an XML-serializable mirror of it. Each of the two implicit operators
 * builds a fresh object on the other side and fills it. ConvertToXML copies the targets, the
 * coupler measurement and the flat RECD, tube-calibration and sound-presenter values, then lets
 * XmlBaseFromRem200_6 fill REUR, REOR, REAR and FreeStyle, and lets XmlFromRem200_6 add the
 * reference-microphone curves. ConvertToNoah runs the mirror-image steps in the same order. Some
 * helpers pair list entries by the Id carried in the data and others by position, and the
 * ShouldSerialize methods and DefaultValue attributes let XmlSerializer leave out parts that hold
 * nothing.
 */
using System.ComponentModel;
using System.Xml.Serialization;

using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_1XML;
using BriteMex.Data.RemHit.Rem200_2;
using BriteMex.Data.RemHit.Rem200_2XML;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Data.RemHit.Rem200_5;
using BriteMex.Data.RemHit.Rem200_6;
using BriteMex.Data.RemHit.RemHit200;
using TTargetCurve5 = BriteMex.Data.RemHit.Rem200_2XML.TTargetCurve5;

namespace BriteMex.Data.RemHit.Rem200_6XML
{
	/// <summary>
	/// Both the type and the root element use the rem200_6XML namespace held in nameSpace. Members
	/// whose XmlElement attribute names another namespace are written and read in that namespace
	/// instead.
	/// </summary>
	[XmlType(Namespace = nameSpace)]
	[XmlRoot(Namespace = nameSpace)]
	public class RemSession : IFriendlyConverter
	{
		public const string nameSpace = "urn:schemas-jaldera-com:rem200_6XML";

		/// <summary>
		/// Each measurement field starts as an empty instance, so its ShouldSerialize check can
		/// call IsValid without testing for null. A null assigned through the setter would make
		/// that check throw during serialization.
		/// </summary>
		Rem200_1XML.Measurement rEUR = new Rem200_1XML.Measurement();
		/// <summary>
		/// Keeps this element in the rem200_1XML namespace rather than the class namespace, so its
		/// qualified name matches that schema's measurement type.
		/// </summary>
		[XmlElement(Namespace = "urn:schemas-jaldera-com:rem200_1XML")]
		public Rem200_1XML.Measurement REUR
		{
			get
			{
				return rEUR;
			}

			set
			{
				rEUR = value;
			}
		}

		/// <summary>
		/// XmlSerializer finds this method by its name and writes REUR only when it returns true,
		/// so an invalid measurement leaves no element at all, not an empty one.
		/// </summary>
		public bool ShouldSerializeREUR()
		{
			return rEUR.IsValid();
		}

		Rem200_1XML.Measurement rEOR = new Rem200_1XML.Measurement();
		[XmlElement(Namespace = "urn:schemas-jaldera-com:rem200_1XML")]
		public Rem200_1XML.Measurement REOR
		{
			get
			{
				return rEOR;
			}

			set
			{
				rEOR = value;
			}
		}

		public bool ShouldSerializeREOR()
		{
			return rEOR.IsValid();
		}

		/// <summary>
		/// This typed list has no namespace override, so its element takes the class namespace.
		/// </summary>
		TMeasurement5 rEAR = new TMeasurement5();
		public TMeasurement5 REAR
		{
			get
			{
				return rEAR;
			}

			set
			{
				rEAR = value;
			}
		}

		/// <summary>
		/// List-valued parts are written only when they hold at least one entry; an empty list
		/// produces no element.
		/// </summary>
		public bool ShouldSerializeREAR()
		{
			return rEAR.Count > 0;
		}

		TIOMeas5 iOMeas = new TIOMeas5();
		public TIOMeas5 IOMeas
		{
			get
			{
				return iOMeas;
			}

			set
			{
				iOMeas = value;
			}
		}

		public bool ShouldSerializeIOMeas()
		{
			return iOMeas.Count > 0;
		}

		TTHDDistMeas3 hrmDistortion = new TTHDDistMeas3();
		public TTHDDistMeas3 HrmDistortion
		{
			get
			{
				return hrmDistortion;
			}

			set
			{
				hrmDistortion = value;
			}
		}

		public bool ShouldSerializeHrmDistortion()
		{
			return hrmDistortion.Count > 0;
		}

		TOcclMeas3 occlusion = new TOcclMeas3();
		public TOcclMeas3 Occlusion
		{
			get
			{
				return occlusion;
			}

			set
			{
				occlusion = value;
			}
		}

		public bool ShouldSerializeOcclusion()
		{
			return occlusion.Count > 0;
		}

		/// <summary>
		/// The initializer and the DefaultValue attribute agree, so XmlSerializer omits this
		/// element while the value is still Undefined. On reading, a missing element leaves the
		/// initializer's value in place.
		/// </summary>
		TAppliedReur appliedReur = TAppliedReur.Undefined;
		[DefaultValue(TAppliedReur.Undefined)]
		public TAppliedReur AppliedReur
		{
			get
			{
				return appliedReur;
			}

			set
			{
				appliedReur = value;
			}
		}

		/// <summary>
		/// This curve is gated by its own IsValid check rather than by an entry count.
		/// </summary>
		CurveWithExtension6 noiseReduction = new CurveWithExtension6();
		public CurveWithExtension6 NoiseReduction
		{
			get
			{
				return noiseReduction;
			}

			set
			{
				noiseReduction = value;
			}
		}

		public bool ShouldSerializeNoiseReduction()
		{
			return noiseReduction.IsValid();
		}

		DynamicCurveWithExtension6 freeStyle = new DynamicCurveWithExtension6();
		public DynamicCurveWithExtension6 FreeStyle
		{
			get
			{
				return freeStyle;
			}

			set
			{
				freeStyle = value;
			}
		}

		public bool ShouldSerializeFreeStyle()
		{
			return freeStyle.Count > 0;
		}

		TTargetCurve5 target = new TTargetCurve5();
		public TTargetCurve5 Target
		{
			get
			{
				return target;
			}

			set
			{
				target = value;
			}
		}

		/// <summary>
		/// Being virtual, this check can be overridden by a derived class to change whether Target
		/// is written.
		/// </summary>
		public virtual bool ShouldSerializeTarget()
		{
			return target.Count > 0;
		}

		/// <summary>
		/// No ShouldSerialize method guards this curve, so XmlSerializer writes it whenever the
		/// reference is non-null, even if it holds no data.
		/// </summary>
		TFreqMeasPoint169 appliedREUGCurve = new TFreqMeasPoint169();
		public TFreqMeasPoint169 AppliedREUGCurve
		{
			get
			{
				return appliedREUGCurve;
			}

			set
			{
				appliedREUGCurve = value;
			}
		}

		/// <summary>
		/// The coupler measurement uses the same Rem200_1XML type and namespace as REUR and REOR,
		/// but its own copy helpers map the domain's RECDCrv.
		/// </summary>
		Rem200_1XML.Measurement rECoupler = new Rem200_1XML.Measurement();
		[XmlElement(Namespace = "urn:schemas-jaldera-com:rem200_1XML")]
		public Rem200_1XML.Measurement RECoupler
		{
			get
			{
				return rECoupler;
			}

			set
			{
				rECoupler = value;
			}
		}

		public bool ShouldSerializeRECoupler()
		{
			return rECoupler.IsValid();
		}

		/// <summary>
		/// The field starts at the same cast value that DefaultValue names, so the coupler type is
		/// written only after another value replaces it.
		/// </summary>
		TCouplerType recdCouplerType = (TCouplerType)(-32767);
		[DefaultValue((TCouplerType)(-32767))]
		public TCouplerType RecdCouplerType
		{
			get
			{
				return recdCouplerType;
			}

			set
			{
				recdCouplerType = value;
			}
		}

		TNOAHDateAndTime recdCouplerMeasurementTime = new TNOAHDateAndTime();
		public TNOAHDateAndTime RecdCouplerMeasurementTime
		{
			get
			{
				return recdCouplerMeasurementTime;
			}

			set
			{
				recdCouplerMeasurementTime = value;
			}
		}

		public bool ShouldSerializeCouplerMeasurementTime()
		{
			return recdCouplerMeasurementTime.IsValid();
		}

		TAppliedRecd appliedRecd = TAppliedRecd.Undefined;
		[DefaultValue(TAppliedRecd.Undefined)]
		public TAppliedRecd AppliedRecd
		{
			get
			{
				return appliedRecd;
			}

			set
			{
				appliedRecd = value;
			}
		}

		/// <summary>
		/// With a DefaultValue of false, the flag is written only when it is true.
		/// </summary>
		[DefaultValue(false)]
		public bool ManualEnteredRecd { get; set; }

		TFreqMeasPoint169 appliedRECDCurve = new TFreqMeasPoint169();
		public TFreqMeasPoint169 AppliedRECDCurve
		{
			get
			{
				return appliedRECDCurve;
			}

			set
			{
				appliedRECDCurve = value;
			}
		}

		/// <summary>
		/// HA2 is both the starting value and the default, so only a different adapter produces an
		/// element.
		/// </summary>
		TCouplerAdapter recdCouplerAdapter = TCouplerAdapter.HA2;
		[DefaultValue(TCouplerAdapter.HA2)]
		public TCouplerAdapter RecdCouplerAdapter
		{
			get
			{
				return recdCouplerAdapter;
			}

			set
			{
				recdCouplerAdapter = value;
			}
		}

		TEarpiece recdEarpiece = TEarpiece.Tip;
		[DefaultValue(TEarpiece.Tip)]
		public TEarpiece RecdEarpiece
		{
			get
			{
				return recdEarpiece;
			}

			set
			{
				recdEarpiece = value;
			}
		}

		TFreqMeasPoint169 tubeCalibrationCurve = new TFreqMeasPoint169();
		public TFreqMeasPoint169 TubeCalibrationCurve
		{
			get
			{
				return tubeCalibrationCurve;
			}

			set
			{
				tubeCalibrationCurve = value;
			}
		}

		public bool ShouldSerializeTubeCalibrationCurve()
		{
			return tubeCalibrationCurve.Count > 0;
		}

		TNOAHDateAndTime tubeCalibrationTime = new TNOAHDateAndTime();
		public TNOAHDateAndTime TubeCalibrationTime
		{
			get
			{
				return tubeCalibrationTime;
			}

			set
			{
				tubeCalibrationTime = value;
			}
		}

		/// <summary>
		/// This follows the RecdCouplerType pattern: the initializer and DefaultValue match, so the
		/// level is omitted until it is set to something else.
		/// </summary>
		short tubeCalibrationLevel = -32767;
		[DefaultValue((short)-32767)]
		public short TubeCalibrationLevel
		{
			get
			{
				return tubeCalibrationLevel;
			}

			set
			{
				tubeCalibrationLevel = value;
			}
		}

		TRecdSoundPresenter recdSoundPresenter = TRecdSoundPresenter.Unknown;
		[DefaultValue(TRecdSoundPresenter.Unknown)]
		public TRecdSoundPresenter RecdSoundPresenter
		{
			get
			{
				return recdSoundPresenter;
			}

			set
			{
				recdSoundPresenter = value;
			}
		}

		/// <summary>
		/// The initializer matches DefaultValue, so an untouched session writes no element for the
		/// id.
		/// </summary>
		string  recdSoundPresenterId = string.Empty;
		[DefaultValue("")]
		public string RecdSoundPresenterId
		{
			get
			{
				return recdSoundPresenterId;
			}

			set
			{
				recdSoundPresenterId = value;
			}
		}

		/// <summary>
		/// This string has no initializer and starts null, and XmlSerializer writes no element for
		/// a null string.
		/// </summary>
		string appliedReurName;
		public string AppliedReurName
		{
			get
			{
				return appliedReurName;
			}

			set
			{
				appliedReurName = value;
			}
		}

		string appliedRecdName;
		public string AppliedRecdName
		{
			get
			{
				return appliedRecdName;
			}

			set
			{
				appliedRecdName = value;
			}
		}

		TStimulusCorrection stimulusCorrection;
		public TStimulusCorrection StimulusCorrection
		{
			get
			{
				return stimulusCorrection;
			}

			set
			{
				stimulusCorrection = value;
			}
		}

		#region IFriendlyConverter Members
		/// <summary>
		/// Goes through the implicit operator to Rem200_6.RemSession further down, so each call
		/// returns a newly filled domain object rather than this instance.
		/// </summary>
		object IFriendlyConverter.Convert()
		{
			return (Rem200_6.RemSession)this;
		}
		#endregion

		/// <summary>
		/// Creates an empty XML session and has ConvertToXML fill it. The target, coupler and
		/// measurement helpers write into sub-objects the new instance already owns. A null
		/// argument throws NullReferenceException at the first member read.
		/// </summary>
		public static implicit operator RemSession(Rem200_6.RemSession remSession200_6)
		{
			var value = new RemSession();

			RemSession.ConvertToXML(remSession200_6, value);

			return value;
		}

		/// <summary>
		/// The steps run in a fixed order. Targets and RECoupler come first because each needs its
		/// own index or field mapping. The flat values follow. XmlBaseFromRem200_6 then fills the
		/// measurement lists, and XmlFromRem200_6 runs last, adding the reference-microphone curves
		/// to the REAR and FreeStyle entries.
		/// </summary>
		protected internal static void ConvertToXML(Rem200_6.RemSession remSession200_6, RemSession remSessionXml)
		{
			// Target data is spread over several domain lists (IG, SPL, aided-gain, fitting-rule
			// settings), and the REAR extension decides which slots are written.
			GetXmltargets(remSession200_6.AllTargets, remSession200_6.SplTargets, remSession200_6.AidedGainTargets, remSession200_6.RearExtension, remSession200_6.FittingRuleSettings, remSessionXml.Target);
			GetXmlRECoupler(remSession200_6.RECoupler, remSession200_6.RECouplerExtension, remSessionXml.RECoupler);

			remSessionXml.appliedREUGCurve = remSession200_6.AppliedREUGCurve;
			remSessionXml.appliedRecd = remSession200_6.AppliedRecd;
			remSessionXml.ManualEnteredRecd = remSession200_6.ManualEnteredRecd;
			remSessionXml.appliedRECDCurve = remSession200_6.AppliedRECDCurve;
			remSessionXml.recdCouplerType = remSession200_6.RecdCouplerType;
			remSessionXml.recdCouplerMeasurementTime = remSession200_6.RecdCouplerMeasurementTime;
			remSessionXml.RecdCouplerAdapter = remSession200_6.RecdCouplerAdapter;
			remSessionXml.RecdEarpiece = remSession200_6.RecdEarpiece;
			// Tube calibration is one nested object on the domain side but three flat properties
			// here, so both directions copy it member by member.
			remSessionXml.TubeCalibrationCurve = remSession200_6.TubeCalibration.TubeCalibrationCurve;
			remSessionXml.TubeCalibrationTime = remSession200_6.TubeCalibration.TubeCalibrationTime;
			remSessionXml.TubeCalibrationLevel = remSession200_6.TubeCalibration.TubeCalibrationLevel;
			remSessionXml.RecdSoundPresenter = remSession200_6.RecdSoundPresenter;
			remSessionXml.RecdSoundPresenterId = remSession200_6.RecdSoundPresenterId;
			remSessionXml.StimulusCorrection = remSession200_6.StimulusCorrection;

			remSessionXml.AppliedRecdName = remSession200_6.AppliedRecdName;
			remSessionXml.AppliedReurName = remSession200_6.AppliedReurName;

			// XmlBaseFromRem200_6 must come before XmlFromRem200_6 so that the REAR and FreeStyle
			// entries the second step touches already hold their measurement data.
			XmlBaseFromRem200_6(remSession200_6, remSessionXml);
			XmlFromRem200_6(remSession200_6, remSessionXml);
		}

		/// <summary>
		/// The loop bound is the longest of the three target lists. For example, 2 IG, 3 SPL and 1
		/// aided-gain entries give 3 passes, and every list passed in is indexed up to that bound.
		/// </summary>
		static void GetXmltargets(IMaxList<Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, TDynamicCurve5 noahRearExtension, TFittingRuleSettings5 fittingRuleSettings, TTargetCurve5 xmlTargets)
		{
			int nNoahTargets = noahIgTargets.Count;
			if (nNoahTargets < noahSplTargets.Count)
				nNoahTargets = noahSplTargets.Count;
			if (nNoahTargets < noahAgTargets.Count)
				nNoahTargets = noahAgTargets.Count;

			for (int ix = 0; ix < nNoahTargets; ix++)
			{
				// A slot is written only when the REAR extension at the same index is valid;
				// otherwise the XML target at ix keeps the values it started with.
				if (noahRearExtension[ix].IsValid())
				{
					Rem200_2XML.TTargetCurve xmlTarget = xmlTargets[ix];
					xmlTarget.FittingRuleSetting = fittingRuleSettings[ix];
					GetXmlTarget(noahIgTargets, noahSplTargets, noahAgTargets, noahRearExtension, ix, xmlTarget);
				}
			}
		}

		/// <summary>
		/// Copies the coupler curve from the domain's RECDCrv into the XML FreqCrv, and takes the
		/// comment, id, level and timestamp from the separate extension object. GetNoahRECoupler
		/// reverses exactly these assignments.
		/// </summary>
		static void GetXmlRECoupler(TRECMeas noah, RemCurveExtension noahExtension, Rem200_1XML.Measurement xml)
		{
			xml.FreqCrv = noah.RECDCrv;
			xml.MeasCond = noah.MeasCond;
			xml.CurveUserComment = noahExtension.CurveUserComment;
			xml.LenCurveUserComment = noahExtension.LenCurveUserComment;
			xml.Id = noahExtension.Id;
			xml.MeasuredLevel = noahExtension.MeasuredLevel;
			xml.Timestamp = noahExtension.Timestamp;
		}

		/// <summary>
		/// Mirrors the other operator: it builds a fresh Rem200_6.RemSession and has ConvertToNoah
		/// fill it from this XML session.
		/// </summary>
		public static implicit operator Rem200_6.RemSession(RemSession remSessionXml)
		{
			var value = new Rem200_6.RemSession();

			RemSession.ConvertToNoah(remSessionXml, value);

			return value;
		}

		/// <summary>
		/// This uses the same stage order as ConvertToXML but reads from the XML side, so the
		/// targets land before the flat values and the measurement lists are handled last.
		/// </summary>
		protected internal static void ConvertToNoah(RemSession remSessionXml, Rem200_6.RemSession remSession200_6)
		{
			// Targets
			GetNoahTargets(remSessionXml.Target, remSession200_6.AllTargets, remSession200_6.SplTargets, remSession200_6.AidedGainTargets, remSession200_6.FittingRuleSettings);

			// RECoupler
			GetNoahRECoupler(remSessionXml.RECoupler, remSession200_6.RECoupler, remSession200_6.RECouplerExtension);

			// RemSession
			remSession200_6.AppliedREUGCurve = remSessionXml.appliedREUGCurve;
			remSession200_6.RecdCouplerMeasurementTime = remSessionXml.recdCouplerMeasurementTime;
			remSession200_6.AppliedRecd = remSessionXml.appliedRecd;
			remSession200_6.ManualEnteredRecd = remSessionXml.ManualEnteredRecd;
			remSession200_6.AppliedRECDCurve = remSessionXml.appliedRECDCurve;
			remSession200_6.RecdCouplerType = remSessionXml.recdCouplerType;
			remSession200_6.RecdCouplerAdapter = remSessionXml.RecdCouplerAdapter;
			remSession200_6.RecdEarpiece = remSessionXml.RecdEarpiece;
			remSession200_6.TubeCalibration.TubeCalibrationCurve = remSessionXml.TubeCalibrationCurve;
			remSession200_6.TubeCalibration.TubeCalibrationTime = remSessionXml.TubeCalibrationTime;
			remSession200_6.TubeCalibration.TubeCalibrationLevel = remSessionXml.TubeCalibrationLevel;
			remSession200_6.RecdSoundPresenter = remSessionXml.RecdSoundPresenter;
			remSession200_6.RecdSoundPresenterId = remSessionXml.RecdSoundPresenterId;
			remSession200_6.AppliedRecdName = remSessionXml.AppliedRecdName;
			remSession200_6.AppliedReurName = remSessionXml.AppliedReurName;
			remSession200_6.StimulusCorrection = remSessionXml.StimulusCorrection;

			Rem200_1BaseFromXmlBase(remSessionXml, remSession200_6);
			Rem200_6XmlFromXml(remSessionXml, remSession200_6);
		}

		/// <summary>
		/// Each valid XML target goes to the slot named by its own Id, not its position in the
		/// list; targets that fail IsValid are skipped. GetXmlTarget takes that Id from the REAR
		/// extension, so a round trip returns a target to its original slot only when the
		/// extension's Id equals its index.
		/// </summary>
		static void GetNoahTargets(TTargetCurve5 xmlTargets, IMaxList<Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, TFittingRuleSettings5 fittingRuleSettings)
		{
			foreach (Rem200_2XML.TTargetCurve target in xmlTargets)
			{
				if (target.IsValid())
				{
					int i = target.Id;

					fittingRuleSettings[i] = target.FittingRuleSetting;

					GetNoahTarget(noahIgTargets, noahSplTargets, noahAgTargets, target);
				}
			}
		}

		static void GetNoahRECoupler(Rem200_1XML.Measurement xml, TRECMeas noah, RemCurveExtension noahExtension)
		{
			noah.RECDCrv = xml.FreqCrv;
			noah.MeasCond = xml.MeasCond;
			noahExtension.CurveUserComment = xml.CurveUserComment;
			noahExtension.LenCurveUserComment = xml.LenCurveUserComment;
			noahExtension.Id = xml.Id;
			noahExtension.MeasuredLevel = xml.MeasuredLevel;
			noahExtension.Timestamp = xml.Timestamp;
		}

		protected internal void Initialize(RemSession initObj)
		{
			Helper.CopyElements(this, initObj, typeof(RemSession));
		}
		
		/// <summary>
		/// Pairs entries by position: REAR entry i feeds reference-microphone curve set i, and
		/// FreeStyle does the same. Every XML entry is copied, whether or not it is valid.
		/// </summary>
		protected internal static void Rem200_6XmlFromXml(RemSession remSessionXml, Rem200_6.RemSession remSession200_6)
		{
			// REAR
			int numberOfMeasurements = remSessionXml.REAR.Count; 
			for (int i = 0; i < numberOfMeasurements; i++)
			{
				remSession200_6.RearRefMicDynamicCurves[i].RefMicDynamicR21Curve = remSessionXml.REAR[i].RefMicDynamicR21Curve;
				remSession200_6.RearRefMicDynamicCurves[i].RefMicDynamicR161Curve = remSessionXml.REAR[i].RefMicDynamicR161Curve;
			}

			// FreeStyle
			numberOfMeasurements = remSessionXml.FreeStyle.Count;
			for (int i = 0; i < numberOfMeasurements; i++)
			{
				remSession200_6.FreestyleRefMicDynamicCurves[i].RefMicDynamicR21Curve = remSessionXml.FreeStyle[i].RefMicDynamicR21Curve;
				remSession200_6.FreestyleRefMicDynamicCurves[i].RefMicDynamicR161Curve = remSessionXml.FreeStyle[i].RefMicDynamicR161Curve;
			}
		}
        
		/// <summary>
		/// REUR and REOR use the single-measurement overload. REAR also fills REIR from the same
		/// XML entries, and FreeStyle uses the dynamic-curve overload. The remaining parts are
		/// assigned whole.
		/// </summary>
		protected internal static void Rem200_1BaseFromXmlBase(RemSession remSessionXml, Rem200_6.RemSession remSession200_6)
		{
			// REUR
			GetNoahMeasurement(remSessionXml.REUR, remSession200_6.REUR, remSession200_6.ReurExtension);

			// REOR
			GetNoahMeasurement(remSessionXml.REOR, remSession200_6.REOR, remSession200_6.ReorExtension);

			// REAR
			GetNoahMeasurements(remSessionXml.REAR, remSession200_6.REAR, remSession200_6.REIR, remSession200_6.RearExtension);

			// FreeStyle
			GetNoahMeasurements(remSessionXml.FreeStyle, remSession200_6.FreeStyle);

			remSession200_6.NoiseReduction = remSessionXml.NoiseReduction;
			remSession200_6.AppliedReur = remSessionXml.AppliedReur;
			remSession200_6.HrmDistortion = remSessionXml.HrmDistortion;
			remSession200_6.IOMeas = remSessionXml.IOMeas;

			remSession200_6.Occlusion = remSessionXml.Occlusion;
		}

		/// <summary>
		/// Only valid entries are copied, each into the domain slot given by its Id cast to int, so
		/// the domain order follows the Ids.
		/// </summary>
		static void GetNoahMeasurements(DynamicCurveWithExtension6 xmlMeasurements, Rem200_1.DynamicCurveWithExtension6 tDynamicMeas6)
		{
			foreach (DynamicCurveWithExtension measurement in xmlMeasurements)
			{
				if (measurement.IsValid())
				{
					GetNoahMeasurement(measurement, tDynamicMeas6[(int)measurement.Id]);
				}
			}
		}

		/// <summary>
		/// Copies each listed field one for one, including FreqMeas, the stimulus-file length and
		/// the snapshot. GetXmlMeasurement for the same pair of types copies this set back.
		/// </summary>
		static void GetNoahMeasurement(DynamicCurveWithExtension xmlMeasurement, Rem200_1.DynamicCurveWithExtension tDynamicMeas)
		{
			tDynamicMeas.CurveUserComment = xmlMeasurement.CurveUserComment;
			tDynamicMeas.FreqMeas = xmlMeasurement.FreqMeas;
			tDynamicMeas.Id = xmlMeasurement.Id;
			tDynamicMeas.LenCurveUserComment = xmlMeasurement.LenCurveUserComment;
			tDynamicMeas.LenStimulusFile = xmlMeasurement.LenStimulusFile;
			tDynamicMeas.MeasuredLevel = xmlMeasurement.MeasuredLevel;
			tDynamicMeas.R161Curve = xmlMeasurement.R161Curve;
			tDynamicMeas.R21Curve = xmlMeasurement.R21Curve;
			tDynamicMeas.SII = xmlMeasurement.SII;
			tDynamicMeas.SnapShot = xmlMeasurement.SnapShot;
			tDynamicMeas.StimulusFile = xmlMeasurement.StimulusFile;
			tDynamicMeas.Timestamp = xmlMeasurement.Timestamp;
		}

		static void GetNoahMeasurements(TMeasurement5 xmlMeasurements, TFreqMeas5 tFreqMeas5, TDynamicCurve5 tDynamicCurve5)
		{
			foreach (Measurement measurement in xmlMeasurements)
			{
				if (measurement.IsValid())
				{
					GetNoahMeasurement(measurement, tFreqMeas5[(int)measurement.Id], tDynamicCurve5[(int)measurement.Id]);
				}
			}
		}

		/// <summary>
		/// Each valid XML measurement fills three domain lists at index Id: the REAR curve, the
		/// matching REIR curve and the extension data.
		/// </summary>
		static void GetNoahMeasurements(TMeasurement5 xmlMeasurements, TFreqMeas5 tFreqMeas5, TFreqMeas5 tFreqMeas5REIR, TDynamicCurve5 tDynamicCurve5)
		{
			foreach (Measurement measurement in xmlMeasurements)
			{
				if (measurement.IsValid())
				{
					GetNoahMeasurement(measurement, tFreqMeas5[(int)measurement.Id], tFreqMeas5REIR[(int)measurement.Id], tDynamicCurve5[(int)measurement.Id]);
				}
			}
		}

		/// <summary>
		/// The XML entry holds one MeasCond, so the REIR curve gets the REAR entry's condition.
		/// Only its curve comes from the separate FreqCrvREIR field.
		/// </summary>
		static void GetNoahMeasurement(Measurement xmlMeasurement, TFreqMeas tFreqMeas, TFreqMeas tFreqMeasREIR, TDynamicCurve tDynamicCurve)
		{
			tFreqMeasREIR.FreqCrv = xmlMeasurement.FreqCrvREIR;
			tFreqMeasREIR.MeasCond = xmlMeasurement.MeasCond;

			GetNoahMeasurement(xmlMeasurement, tFreqMeas, tDynamicCurve);
		}

		/// <summary>
		/// This overload serves REUR and REOR, which use the Rem200_1XML measurement type. The
		/// compiler treats that type as distinct from the REAR measurement type, hence the second
		/// body with the same assignments.
		/// </summary>
		static void GetNoahMeasurement(Rem200_1XML.Measurement xmlMeasurement, TFreqMeas tFreqMeas, TDynamicCurve tDynamicCurve)
		{
			tFreqMeas.FreqCrv = xmlMeasurement.FreqCrv;
			tFreqMeas.MeasCond = xmlMeasurement.MeasCond;

			tDynamicCurve.CurveUserComment = xmlMeasurement.CurveUserComment;
			tDynamicCurve.Id = xmlMeasurement.Id;
			tDynamicCurve.MeasuredLevel = xmlMeasurement.MeasuredLevel;
			tDynamicCurve.R161Curve = xmlMeasurement.R161Curve;
			tDynamicCurve.R21Curve = xmlMeasurement.R21Curve;
			tDynamicCurve.SII = xmlMeasurement.SII;
			tDynamicCurve.SnapShot = xmlMeasurement.SnapShot;
			tDynamicCurve.StimulusFile = xmlMeasurement.StimulusFile;
			tDynamicCurve.Timestamp = xmlMeasurement.Timestamp;
		}

		static void GetNoahMeasurement(Measurement xmlMeasurement, TFreqMeas tFreqMeas, TDynamicCurve tDynamicCurve)
		{
			tFreqMeas.FreqCrv = xmlMeasurement.FreqCrv;
			tFreqMeas.MeasCond = xmlMeasurement.MeasCond;

			tDynamicCurve.CurveUserComment = xmlMeasurement.CurveUserComment;
			tDynamicCurve.Id = xmlMeasurement.Id;
			tDynamicCurve.MeasuredLevel = xmlMeasurement.MeasuredLevel;
			tDynamicCurve.R161Curve = xmlMeasurement.R161Curve;
			tDynamicCurve.R21Curve = xmlMeasurement.R21Curve;
			tDynamicCurve.SII = xmlMeasurement.SII;
			tDynamicCurve.SnapShot = xmlMeasurement.SnapShot;
			tDynamicCurve.StimulusFile = xmlMeasurement.StimulusFile;
			tDynamicCurve.Timestamp = xmlMeasurement.Timestamp;
		}

		/// <summary>
		/// Writes into the slot named by xmlTarget.Id. The SPL and aided-gain entries are replaced
		/// outright, while the IG target's fields are set on the entry already at that index.
		/// </summary>
		protected internal static void GetNoahTarget(IMaxList<Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, Rem200_2XML.TTargetCurve xmlTarget)
		{
			int i = xmlTarget.Id;
			noahIgTargets[i].Target = xmlTarget.Target;
			noahSplTargets[i] = xmlTarget.SplTarget;
			noahAgTargets[i] = xmlTarget.AidedGainTarget;
			noahIgTargets[i].CouplerType = xmlTarget.CouplerType;
			noahIgTargets[i].DevTypeCode = xmlTarget.DevTypeCode;
			noahIgTargets[i].FittingRule = xmlTarget.FittingRule;
			noahIgTargets[i].HIType = xmlTarget.HIType;
			noahIgTargets[i].ManufCode = xmlTarget.ManufCode;
			noahIgTargets[i].ResGain = xmlTarget.ResGain;
			noahIgTargets[i].RuleName = xmlTarget.RuleName;
			noahIgTargets[i].SignalLevel = xmlTarget.SignalLevel;
			noahIgTargets[i].VentDiam = xmlTarget.VentDiam;
			noahIgTargets[i].VentLen = xmlTarget.VentLen;
		}

		/// <summary>
		/// Pairs entries by position over the domain counts, and indexes the XML REAR and FreeStyle
		/// lists up to those counts.
		/// </summary>
		protected internal static void XmlFromRem200_6(Rem200_6.RemSession remSession200_6, RemSession remSessionXml)
		{
			// REAR
			int numberOfIGs = remSession200_6.RearRefMicDynamicCurves.Count; 
			for (int i = 0; i < numberOfIGs; i++)
			{
				remSessionXml.REAR[i].RefMicDynamicR21Curve = remSession200_6.RearRefMicDynamicCurves[i].RefMicDynamicR21Curve;
				remSessionXml.REAR[i].RefMicDynamicR161Curve = remSession200_6.RearRefMicDynamicCurves[i].RefMicDynamicR161Curve;
			}

			// FreeStyle
			int numberOfFreeStyleMeasurements = remSession200_6.FreestyleRefMicDynamicCurves.Count;
			for (int i = 0; i < numberOfFreeStyleMeasurements; i++)
			{
				remSessionXml.FreeStyle[i].RefMicDynamicR21Curve = remSession200_6.FreestyleRefMicDynamicCurves[i].RefMicDynamicR21Curve;
				remSessionXml.FreeStyle[i].RefMicDynamicR161Curve = remSession200_6.FreestyleRefMicDynamicCurves[i].RefMicDynamicR161Curve;
			}
		}
        
		/// <summary>
		/// This is the write-side counterpart of Rem200_1BaseFromXmlBase, with the same grouping:
		/// single measurements for REUR and REOR, REAR together with REIR, then FreeStyle, then
		/// whole-object assignments.
		/// </summary>
		protected internal static void XmlBaseFromRem200_6(Rem200_6.RemSession remSession200_6, RemSession remSessionXml)
		{
			// REUR
			GetXmlMeasurement(remSession200_6.REUR, remSession200_6.ReurExtension, remSessionXml.REUR);

			// REOR
			GetXmlMeasurement(remSession200_6.REOR, remSession200_6.ReorExtension, remSessionXml.REOR);

			// REAR
			GetXmlMeasurements(remSession200_6.REAR, remSession200_6.REIR, remSession200_6.RearExtension, remSessionXml.REAR);

			// FreeStyle
			GetXmlMeasurements(remSession200_6.FreeStyle, remSessionXml.FreeStyle);

			remSessionXml.NoiseReduction = remSession200_6.NoiseReduction;
			remSessionXml.AppliedReur = remSession200_6.AppliedReur;
			remSessionXml.HrmDistortion = remSession200_6.HrmDistortion;
			remSessionXml.IOMeas = remSession200_6.IOMeas;

			remSessionXml.Occlusion = remSession200_6.Occlusion;
		}

		/// <summary>
		/// Writes each valid domain entry into the XML slot at its Id, so positions in the XML list
		/// follow the Ids rather than the domain order.
		/// </summary>
		static void GetXmlMeasurements(Rem200_1.DynamicCurveWithExtension6 tDynamicMeas6, DynamicCurveWithExtension6 xmlMeasurements)
		{
			foreach (Rem200_1.DynamicCurveWithExtension tDynamicCurveWithExtension6 in tDynamicMeas6)
			{
				if(tDynamicCurveWithExtension6.IsValid())
				{
					GetXmlMeasurement(tDynamicCurveWithExtension6, xmlMeasurements[(int)tDynamicCurveWithExtension6.Id]);
				}
			}
		}

		static void GetXmlMeasurement(Rem200_1.DynamicCurveWithExtension tDynamicMeas, DynamicCurveWithExtension xmlMeasurement)
		{
			xmlMeasurement.CurveUserComment = tDynamicMeas.CurveUserComment;
			xmlMeasurement.FreqMeas = tDynamicMeas.FreqMeas;
			xmlMeasurement.Id = tDynamicMeas.Id;
			xmlMeasurement.LenCurveUserComment = tDynamicMeas.LenCurveUserComment;
			xmlMeasurement.LenStimulusFile = tDynamicMeas.LenStimulusFile;
			xmlMeasurement.MeasuredLevel = tDynamicMeas.MeasuredLevel;
			xmlMeasurement.R161Curve = tDynamicMeas.R161Curve;
			xmlMeasurement.R21Curve = tDynamicMeas.R21Curve;
			xmlMeasurement.SII = tDynamicMeas.SII;
			xmlMeasurement.SnapShot = tDynamicMeas.SnapShot;
			xmlMeasurement.StimulusFile = tDynamicMeas.StimulusFile;
			xmlMeasurement.Timestamp = tDynamicMeas.Timestamp;
		}
		
		static void GetXmlMeasurements(TFreqMeas5 tFreqMeas5, TDynamicCurve5 tDynamicCurve5, TMeasurement5 xmlMeasurements)
		{
			for (int count = tFreqMeas5.Count, ix = 0; ix < count; ix++)
			{
				GetXmlMeasurement(tFreqMeas5[ix], tDynamicCurve5[ix], xmlMeasurements[ix]);
			}
		}

		/// <summary>
		/// Unlike the Id-based loops, this one walks by position and copies every entry without a
		/// validity test. The count comes from tFreqMeas5 and is read once; the REIR, extension and
		/// XML lists are indexed up to that same count.
		/// </summary>
		static void GetXmlMeasurements(TFreqMeas5 tFreqMeas5, TFreqMeas5 tFreqMeas5REIR, TDynamicCurve5 tDynamicCurve5, TMeasurement5 xmlMeasurements)
		{
			for (int count = tFreqMeas5.Count, ix = 0; ix < count; ix++)
			{
				GetXmlMeasurement(tFreqMeas5[ix], tFreqMeas5REIR[ix], tDynamicCurve5[ix], xmlMeasurements[ix]);
			}
		}

		/// <summary>
		/// Only the REIR curve is carried over, not its MeasCond. On the way back, REIR therefore
		/// receives the REAR entry's condition.
		/// </summary>
		static void GetXmlMeasurement(TFreqMeas tFreqMeas, TFreqMeas tFreqMeasREIR, TDynamicCurve tDynamicCurve, Measurement xmlMeasurement)
		{
			xmlMeasurement.FreqCrvREIR = tFreqMeasREIR.FreqCrv;

			GetXmlMeasurement(tFreqMeas, tDynamicCurve, xmlMeasurement);
		}

		static void GetXmlMeasurement(TFreqMeas tFreqMeas, TDynamicCurve tDynamicCurve, Measurement xmlMeasurement)
		{
			xmlMeasurement.FreqCrv = tFreqMeas.FreqCrv;
			xmlMeasurement.MeasCond = tFreqMeas.MeasCond;

			xmlMeasurement.CurveUserComment = tDynamicCurve.CurveUserComment;
			xmlMeasurement.Id = tDynamicCurve.Id;
			xmlMeasurement.MeasuredLevel = tDynamicCurve.MeasuredLevel;
			xmlMeasurement.R161Curve = tDynamicCurve.R161Curve;
			xmlMeasurement.R21Curve = tDynamicCurve.R21Curve;
			xmlMeasurement.SII = tDynamicCurve.SII;
			xmlMeasurement.SnapShot = tDynamicCurve.SnapShot;
			xmlMeasurement.StimulusFile = tDynamicCurve.StimulusFile;
			xmlMeasurement.Timestamp = tDynamicCurve.Timestamp;
		}

		/// <summary>
		/// This is the Rem200_1XML overload used for REUR and REOR, with the same field set as the
		/// one above.
		/// </summary>
		static void GetXmlMeasurement(TFreqMeas tFreqMeas, TDynamicCurve tDynamicCurve, Rem200_1XML.Measurement xmlMeasurement)
		{
			xmlMeasurement.FreqCrv = tFreqMeas.FreqCrv;
			xmlMeasurement.MeasCond = tFreqMeas.MeasCond;

			xmlMeasurement.CurveUserComment = tDynamicCurve.CurveUserComment;
			xmlMeasurement.Id = tDynamicCurve.Id;
			xmlMeasurement.MeasuredLevel = tDynamicCurve.MeasuredLevel;
			xmlMeasurement.R161Curve = tDynamicCurve.R161Curve;
			xmlMeasurement.R21Curve = tDynamicCurve.R21Curve;
			xmlMeasurement.SII = tDynamicCurve.SII;
			xmlMeasurement.SnapShot = tDynamicCurve.SnapShot;
			xmlMeasurement.StimulusFile = tDynamicCurve.StimulusFile;
			xmlMeasurement.Timestamp = tDynamicCurve.Timestamp;
		}

		/// <summary>
		/// The XML Id comes from the REAR extension at ix, while every other field comes from index
		/// ix of its own list. GetNoahTarget later uses that Id as the slot index.
		/// </summary>
		protected internal static void GetXmlTarget(IMaxList<Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, TDynamicCurve5 noahRearExtension, int ix, Rem200_2XML.TTargetCurve xmlTarget)
		{
			xmlTarget.Id = noahRearExtension[ix].Id;
			xmlTarget.Target = noahIgTargets[ix].Target;
			xmlTarget.SplTarget = noahSplTargets[ix];
			xmlTarget.AidedGainTarget = noahAgTargets[ix];
			xmlTarget.CouplerType = noahIgTargets[ix].CouplerType;
			xmlTarget.DevTypeCode = noahIgTargets[ix].DevTypeCode;
			xmlTarget.FittingRule = noahIgTargets[ix].FittingRule;
			xmlTarget.HIType = noahIgTargets[ix].HIType;
			xmlTarget.ManufCode = noahIgTargets[ix].ManufCode;
			xmlTarget.ResGain = noahIgTargets[ix].ResGain;
			xmlTarget.RuleName = noahIgTargets[ix].RuleName;
			xmlTarget.SignalLevel = noahIgTargets[ix].SignalLevel;
			xmlTarget.VentDiam = noahIgTargets[ix].VentDiam;
			xmlTarget.VentLen = noahIgTargets[ix].VentLen;
		}
	}
}
