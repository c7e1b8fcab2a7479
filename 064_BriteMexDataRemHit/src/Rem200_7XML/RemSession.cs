/*
 * Maps one remote-measurement session between its in-memory model and an XML form, in both
 * directions. RemSession holds the XML-side copy and is written to and read from XML through its
 * public properties. ShouldSerializeX methods and DefaultValue attributes keep empty or default
 * parts out of the output. The implicit operator from Rem200_7.RemSession calls ConvertToXML,
 * which copies targets, the RE coupler and scalar fields, then the base measurements
 * (XmlBaseFromRem200_6) and then the reference-mic dynamic curves (XmlFromRem200_6). The implicit
 * operator back calls ConvertToNoah, which runs the mirror steps in the same order. Targets and
 * measurements are matched by their Id in some steps and by list position in others, so Ids must
 * stay in range of the receiving lists.
 */
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_2;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Data.RemHit.Rem200_5;
using BriteMex.Data.RemHit.Rem200_6;
using BriteMex.Data.RemHit.Rem200_6XML;
using MeasurementWithRefMicDynamic = BriteMex.Data.RemHit.Rem200_6XML.Measurement;
using DynamicCurveWithExtension6 = BriteMex.Data.RemHit.Rem200_6XML.DynamicCurveWithExtension6;
using DynamicCurveWithExtension = BriteMex.Data.RemHit.Rem200_6XML.DynamicCurveWithExtension;
using TTargetCurve5 = BriteMex.Data.RemHit.Rem200_2XML.TTargetCurve5;
using TTargetCurve = BriteMex.Data.RemHit.Rem200_2XML.TTargetCurve;


namespace BriteMex.Data.RemHit.Rem200_7XML
{
    /// <summary>
    /// Both the type and the root element use the nameSpace constant, so XML written here is read
    /// back only under this same namespace URI.
    /// </summary>
    [XmlType(Namespace=nameSpace)]
    [XmlRoot(Namespace=nameSpace)]
    public class RemSession : IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-gnjaltatec-com:rem200_7XML";
        /// <summary>
        /// Each field below is given a non-null starting value. The ShouldSerialize methods call
        /// IsValid or Count on these fields without a null check, so the properties are expected
        /// never to be set to null.
        /// </summary>
        private Measurement rEUR = new Measurement();
        private Measurement rEOR = new Measurement();
        private TMeasurement5 rEAR = new TMeasurement5();
        private TIOMeas5 iOMeas = new TIOMeas5();
        private TTHDDistMeas3 hrmDistortion = new TTHDDistMeas3();
        private TOcclMeas3 occlusion = new TOcclMeas3();
        /// <summary>
        /// A field with a DefaultValue attribute has a starting value equal to that attribute. The
        /// serializer omits a member that equals its default, and on reading the missing element
        /// leaves the starting value in place, so the two must stay equal for a round trip to keep
        /// the value.
        /// </summary>
        private TAppliedReur appliedReur = TAppliedReur.Undefined;
        private CurveWithExtension6 noiseReduction = new CurveWithExtension6();
        private DynamicCurveWithExtension6 freeStyle = new DynamicCurveWithExtension6();
        private TTargetCurve5 target = new TTargetCurve5();
        private TFreqMeasPoint169 appliedREUGCurve = new TFreqMeasPoint169();

        private Measurement rECoupler = new Measurement();
        private TCouplerType recdCouplerType = TCouplerType.Undefined;
        private TNOAHDateAndTime recdCouplerMeasurementTime = new TNOAHDateAndTime();

        private TAppliedRecd appliedRecd = TAppliedRecd.Undefined;
        private TFreqMeasPoint169 appliedRECDCurve = new TFreqMeasPoint169();
        private TCouplerAdapter recdCouplerAdapter = TCouplerAdapter.HA2;
        private TEarpiece recdEarpiece = TEarpiece.Tip;
        private TFreqMeasPoint169 tubeCalibrationCurve = new TFreqMeasPoint169();
        private TNOAHDateAndTime tubeCalibrationTime = new TNOAHDateAndTime();
        /// <summary>
        /// Starts at the same -32767 named in the DefaultValue attribute on TubeCalibrationLevel,
        /// so an unset level is not written and reads back unchanged.
        /// </summary>
        private short tubeCalibrationLevel = -32767;
        private TRecdSoundPresenter recdSoundPresenter = TRecdSoundPresenter.Unknown;
        private string recdSoundPresenterId = string.Empty;
        private string appliedReurName;
        private string appliedRecdName;
        private TStimulusCorrection stimulusCorrection;
        /// <summary>
        /// Starts at 1 and has no DefaultValue, so it is always written. Neither conversion method
        /// reads or sets it, so every converted instance carries 1.
        /// </summary>
        private int xmlDataVersion = 1;
        /// <summary>
        /// DateTime is a value type, so this member is always written, even when it was never set.
        /// </summary>
        private System.DateTime refenceMicCalibrationDate;
        private string machineName;

        #region Noah XML properties
        
        public Measurement REUR
        {
            get { return rEUR; }
            set { rEUR = value; }
        }


        /// <summary>
        /// The serializer calls ShouldSerialize followed by the property name to decide whether to
        /// write that property. Here REUR is written only when its measurement reports IsValid.
        /// </summary>
        public bool ShouldSerializeREUR()
        {
            return rEUR.IsValid();
        }

        
        public Measurement REOR
        {
            get { return rEOR; }
            set { rEOR = value; }
        }

        public bool ShouldSerializeREOR()
        {
            return rEOR.IsValid();
        }

        public TMeasurement5 REAR
        {
            get { return rEAR; }
            set { rEAR = value; }
        }
        /// <summary>
        /// REAR is a collection, so it is written only when it holds at least one entry. An empty
        /// collection leaves no element at all.
        /// </summary>
        public bool ShouldSerializeREAR()
        {
            return this.rEAR.Count > 0;
        }

        
        public TIOMeas5 IOMeas
        {
            get { return iOMeas; }
            set { iOMeas = value; }
        }

        public bool ShouldSerializeIOMeas()
        {
            return this.iOMeas.Count > 0;
        }

        
        public TTHDDistMeas3 HrmDistortion
        {
            get { return hrmDistortion; }
            set { hrmDistortion = value; }
        }

        public bool ShouldSerializeHrmDistortion()
        {
            return this.hrmDistortion.Count > 0;
        }
        
        public TOcclMeas3 Occlusion
        {
            get { return occlusion; }
            set { occlusion = value; }
        }

        public bool ShouldSerializeOcclusion()
        {
            return this.occlusion.Count > 0;
        }



        
        /// <summary>
        /// Omitted from the XML while it equals Undefined, which is also the field's starting
        /// value, so a missing element reads back as Undefined.
        /// </summary>
        [DefaultValue(TAppliedReur.Undefined)]
        public TAppliedReur AppliedReur
        {
            get { return appliedReur; }
            set { appliedReur = value; }
        }


        public CurveWithExtension6 NoiseReduction
        {
            get { return noiseReduction; }
            set { noiseReduction = value; }
        }

        /// <summary>
        /// The noise-reduction curve is written only when it reports IsValid, unlike the free-style
        /// and target collections, which are checked by Count.
        /// </summary>
        public bool ShouldSerializeNoiseReduction()
        {
            return this.noiseReduction.IsValid();
        }

        public DynamicCurveWithExtension6 FreeStyle
        {
            get { return freeStyle; }
            set { freeStyle = value; }
        }

        public bool ShouldSerializeFreeStyle()
        {
            return this.freeStyle.Count > 0;
        }

        public TTargetCurve5 Target
        {
            get { return target; }
            set { target = value; }
        }

        /// <summary>
        /// Virtual, so a derived class can change when targets are written. The base rule writes
        /// them whenever the collection has any entry.
        /// </summary>
        public virtual bool ShouldSerializeTarget()
        {
            return this.target.Count > 0;
        }
        /// <summary>
        /// Has no ShouldSerialize method and no DefaultValue, so the serializer writes it whenever
        /// the reference is non-null.
        /// </summary>
        public TFreqMeasPoint169 AppliedREUGCurve
        {
            get { return appliedREUGCurve; }
            set { appliedREUGCurve = value; }
        }

        #endregion

        #region RECoupler
        /// <summary>
        /// Holds the coupler measurement in the XML shape. ConvertToXML fills this existing
        /// instance in place through GetXmlRECoupler instead of replacing it.
        /// </summary>
        public Measurement RECoupler
        {
            get { return rECoupler; }
            set { rECoupler = value; }
        }

        public bool ShouldSerializeRECoupler()
        {
            return this.rECoupler.IsValid();
        }
    
        [DefaultValue(TCouplerType.Undefined)]
        public TCouplerType RecdCouplerType
        {
            get { return recdCouplerType; }
            set { recdCouplerType = value; }
        }

        public TNOAHDateAndTime RecdCouplerMeasurementTime
        {
            get { return recdCouplerMeasurementTime; }
            set { recdCouplerMeasurementTime = value; }
        }

        public bool ShouldSerializeCouplerMeasurementTime()
        {
            return this.recdCouplerMeasurementTime.IsValid();
        }
        #endregion

        #region Manual Entered Recd   
        [DefaultValue(TAppliedRecd.Undefined)]
        public TAppliedRecd AppliedRecd
        {
            get { return appliedRecd; }
            set { appliedRecd = value; }
        }
        /// <summary>
        /// An auto-property that starts false, matching its DefaultValue, so only a true value
        /// appears in the XML.
        /// </summary>
        [DefaultValue(false)]
        public bool ManualEnteredRecd { get; set; }

        public TFreqMeasPoint169 AppliedRECDCurve
        {
            get { return appliedRECDCurve; }
            set { appliedRECDCurve = value; }
        }

        #endregion

        #region Tube Calibration
        [DefaultValue(TCouplerAdapter.HA2)]
        public TCouplerAdapter RecdCouplerAdapter
        {
            get { return recdCouplerAdapter; }
            set { recdCouplerAdapter = value; }
        }
        [DefaultValue(TEarpiece.Tip)]
        public TEarpiece RecdEarpiece
        {
            get { return recdEarpiece; }
            set { recdEarpiece = value; }
        }

        public TFreqMeasPoint169 TubeCalibrationCurve
        {
            get { return tubeCalibrationCurve; }
            set { tubeCalibrationCurve = value; }
        }

        public bool ShouldSerializeTubeCalibrationCurve()
        {
            return this.tubeCalibrationCurve.Count > 0;
        }

        public TNOAHDateAndTime TubeCalibrationTime
        {
            get { return tubeCalibrationTime; }
            set { tubeCalibrationTime = value; }
        }

        [DefaultValue((short)(-32767))]
        public short TubeCalibrationLevel
        {
            get { return tubeCalibrationLevel; }
            set { tubeCalibrationLevel = value; }
        }
        #endregion

        #region RecdSoundPresenter

        [DefaultValue(TRecdSoundPresenter.Unknown)]
        public TRecdSoundPresenter RecdSoundPresenter
        {
            get { return recdSoundPresenter; }
            set { recdSoundPresenter = value; }
        }

        /// <summary>
        /// The field starts as string.Empty, so an empty id is neither written nor changed on
        /// reading.
        /// </summary>
        [DefaultValue("")]
        public string RecdSoundPresenterId
        {
            get { return recdSoundPresenterId; }
            set { recdSoundPresenterId = value; }
        }
        #endregion


        public string AppliedReurName
        {
            get { return appliedReurName; }
            set { appliedReurName = value; }
        }

        public string AppliedRecdName
        {
            get { return appliedRecdName; }
            set { appliedRecdName = value; }
        }

        public TStimulusCorrection StimulusCorrection
        {
            get { return stimulusCorrection; }
            set { stimulusCorrection = value; }
        }

        public System.DateTime ReferenceMicCalibrationDate
        {
            get { return refenceMicCalibrationDate; }
            set { refenceMicCalibrationDate = value; }
        }

        [DefaultValue("")]
        public string MachineName
        {
            get { return machineName; }
            set { machineName = value; }
        }

        public int XmlDataVersion
        {
            get { return xmlDataVersion; }
            set { xmlDataVersion = value; }
        }

        /// <summary>
        /// Explicit interface implementation. The cast runs the implicit operator to
        /// Rem200_7.RemSession below, so callers get a newly built model object and not this
        /// instance.
        /// </summary>
        object IFriendlyConverter.Convert()
        {
            return (RemHit.Rem200_7.RemSession)this;
        }
        /// <summary>
        /// Builds a new XML instance and fills it from the model. A null argument fails inside
        /// ConvertToXML on its first member access.
        /// </summary>
        public static implicit operator RemSession(RemHit.Rem200_7.RemSession remSession200_7)
        {
            RemSession remSessionXml = new RemSession();
            ConvertToXML(remSession200_7, remSessionXml);
            return remSessionXml;
        }

        /// <summary>
        /// Protected internal, so other code in the assembly and derived types can fill an existing
        /// instance. Targets and the RE coupler are copied first, then scalar fields. The base
        /// measurements and the reference-mic curves come last, in that order.
        /// </summary>
        protected internal static void ConvertToXML(RemHit.Rem200_7.RemSession remSession200_7, RemSession remSessionXml)
        {
            GetXmltargets(remSession200_7.AllTargets , remSession200_7.SplTargets ,remSession200_7.AidedGainTargets ,
                remSession200_7.RearExtension, remSession200_7.FittingRuleSettings, remSessionXml.Target);

            GetXmlRECoupler(remSession200_7.RECoupler, remSession200_7.RECouplerExtension, remSessionXml.RECoupler);

            // These assignments overwrite the fields directly, bypassing the property setters,
            // with the matching model values.
            remSessionXml.appliedREUGCurve = remSession200_7.AppliedREUGCurve;
            remSessionXml.appliedRecd = remSession200_7.AppliedRecd;
            remSessionXml.ManualEnteredRecd = remSession200_7.ManualEnteredRecd;
            remSessionXml.appliedRECDCurve = remSession200_7.AppliedRECDCurve;
            remSessionXml.recdCouplerType = remSession200_7.RecdCouplerType;
            remSessionXml.recdCouplerMeasurementTime = remSession200_7.RecdCouplerMeasurementTime;

            remSessionXml.RecdCouplerAdapter = remSession200_7.RecdCouplerAdapter;
            remSessionXml.RecdEarpiece = remSession200_7.RecdEarpiece;
            // The model keeps tube calibration in a nested TubeCalibration object, while the XML
            // form keeps its three parts as flat properties.
            remSessionXml.TubeCalibrationCurve = remSession200_7.TubeCalibration.TubeCalibrationCurve;
            remSessionXml.TubeCalibrationTime = remSession200_7.TubeCalibration.TubeCalibrationTime;
            remSessionXml.TubeCalibrationLevel = remSession200_7.TubeCalibration.TubeCalibrationLevel;

            remSessionXml.RecdSoundPresenter = remSession200_7.RecdSoundPresenter;
            remSessionXml.RecdSoundPresenterId = remSession200_7.RecdSoundPresenterId;
            remSessionXml.StimulusCorrection = remSession200_7.StimulusCorrection;

            remSessionXml.AppliedRecdName = remSession200_7.AppliedRecdName;
            remSessionXml.AppliedReurName = remSession200_7.AppliedReurName;

            remSessionXml.ReferenceMicCalibrationDate = remSession200_7.ReferenceMicCalibrationDate;
            remSessionXml.MachineName = remSession200_7.MachineName;

            // Passes the Rem200_7 session where the helper's parameter is a Rem200_6 session.
            // These two steps fill REUR, REOR, REAR, FreeStyle and the other base measurements,
            // then add the reference-mic dynamic curves to the REAR and FreeStyle entries.
            XmlBaseFromRem200_6(remSession200_7, remSessionXml);
            XmlFromRem200_6(remSession200_7, remSessionXml);
        }
    
        /// <summary>
        /// Fills xmlTargets from the model's insertion-gain, SPL and aided-gain target lists plus
        /// the fitting-rule settings. Each copied entry takes its Id from the REAR extension at the
        /// same position.
        /// </summary>
        private static void GetXmltargets(IMaxList<Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets,
            TDynamicCurve5 noahRearExtension, TFittingRuleSettings5 fittingRuleSettings, TTargetCurve5 xmlTargets)
        {
            // The loop bound is the largest of the three list counts. For example, counts of 2, 3
            // and 1 give 3, so indexes 0 to 2 are visited in every list, including the REAR
            // extension.
            int numTargets = noahIgTargets.Count;

            if (numTargets < noahSplTargets.Count)
                numTargets = noahSplTargets.Count;
            if (numTargets < noahAgTargets.Count)
                numTargets = noahAgTargets.Count;

            for (int i = 0; i < numTargets; i++)
            {
                // A position is copied only when its REAR extension entry is valid. Positions
                // whose extension is not valid leave the XML target at that index untouched.
                if (noahRearExtension[i].IsValid())
                {
                    TTargetCurve xmlTarget = xmlTargets[i];
                    // The fitting-rule setting is copied at position i before the remaining
                    // fields. Reading it back, GetNoahTargets stores it at the target's Id, so the
                    // two match only when that Id equals i.
                    xmlTarget.FittingRuleSetting = fittingRuleSettings[i];
                    GetXmlTarget(noahIgTargets, noahSplTargets, noahAgTargets, noahRearExtension, i, xmlTarget);
                }
            }
        }

        /// <summary>
        /// Maps the model coupler measurement into the XML Measurement. RECDCrv becomes FreqCrv,
        /// and comment, id, level and timestamp come from the separate extension object.
        /// </summary>
        private static void GetXmlRECoupler(TRECMeas noah, RemCurveExtension noahExtension, Measurement xml)
        {
            xml.FreqCrv = noah.RECDCrv;
            xml.MeasCond = noah.MeasCond;
            xml.CurveUserComment = noahExtension.CurveUserComment;
            xml.LenCurveUserComment = noahExtension.LenCurveUserComment;
            xml.Id = noahExtension.Id;
            xml.MeasuredLevel = noahExtension.MeasuredLevel;
            xml.Timestamp = noahExtension.Timestamp;
        }
        #region Noah methods
        /// <summary>
        /// Builds a new model session and fills it from this XML instance through ConvertToNoah,
        /// the inverse of the operator above.
        /// </summary>
        public static implicit operator RemHit.Rem200_7.RemSession(RemSession remSessionXml)
        {
            Rem200_7.RemSession remSession200_7 = new RemHit.Rem200_7.RemSession();
            ConvertToNoah(remSessionXml, remSession200_7);
            return remSession200_7;
        }

        /// <summary>
        /// Mirrors ConvertToXML. Targets and the RE coupler go first, then scalar fields, then base
        /// measurements, then the reference-mic curves, which are written into the REAR and
        /// FreeStyle slots by position.
        /// </summary>
        private static void ConvertToNoah(RemSession remSessionXml, RemHit.Rem200_7.RemSession remSession200_7)
        {
            GetNoahTargets(remSessionXml.Target, remSession200_7.AllTargets, remSession200_7.SplTargets , remSession200_7.AidedGainTargets, remSession200_7.FittingRuleSettings);
            GetNoahRECoupler(remSessionXml.RECoupler, remSession200_7.RECoupler, remSession200_7.RECouplerExtension);

            remSession200_7.AppliedREUGCurve = remSessionXml.appliedREUGCurve;
            remSession200_7.RecdCouplerMeasurementTime = remSessionXml.recdCouplerMeasurementTime;
            remSession200_7.AppliedRecd = remSessionXml.appliedRecd;
            remSession200_7.ManualEnteredRecd = remSessionXml.ManualEnteredRecd;
            remSession200_7.AppliedRECDCurve = remSessionXml.appliedRECDCurve;
            remSession200_7.RecdCouplerType = remSessionXml.recdCouplerType;

            remSession200_7.RecdCouplerAdapter = remSessionXml.RecdCouplerAdapter;
            remSession200_7.RecdEarpiece = remSessionXml.RecdEarpiece;
            // The three flat XML tube-calibration values are written back into the model's nested
            // TubeCalibration object.
            remSession200_7.TubeCalibration.TubeCalibrationCurve = remSessionXml.TubeCalibrationCurve;
            remSession200_7.TubeCalibration.TubeCalibrationTime = remSessionXml.TubeCalibrationTime;
            remSession200_7.TubeCalibration.TubeCalibrationLevel = remSessionXml.TubeCalibrationLevel;

            remSession200_7.RecdSoundPresenter = remSessionXml.RecdSoundPresenter;
            remSession200_7.RecdSoundPresenterId = remSessionXml.RecdSoundPresenterId;

            remSession200_7.AppliedRecdName = remSessionXml.AppliedRecdName;
            remSession200_7.AppliedReurName = remSessionXml.AppliedReurName;

            remSession200_7.StimulusCorrection = remSessionXml.StimulusCorrection;

            remSession200_7.ReferenceMicCalibrationDate = remSessionXml.ReferenceMicCalibrationDate;
            remSession200_7.MachineName = remSessionXml.MachineName;

            Rem200_1BaseFromXmlBase(remSessionXml, remSession200_7);
            Rem200_6FromXml(remSessionXml, remSession200_7);
        }
        
        /// <summary>
        /// Only valid XML targets are copied. Each target's Id is its slot in the fitting-rule
        /// settings and in all three model target lists, so an Id outside those lists' range would
        /// fail at the indexer.
        /// </summary>
        private static void GetNoahTargets(TTargetCurve5 xmlTargets, IMaxList<Rem200.TTargetCurve> noahIgTargets, 
            TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, TFittingRuleSettings5 fittingRuleSettings)
        {
            foreach (TTargetCurve xmlTarget in xmlTargets)
            {
                if (xmlTarget.IsValid())
                {
                    int ix = xmlTarget.Id;
                    fittingRuleSettings[ix] = xmlTarget.FittingRuleSetting;
                    GetNoahTarget(noahIgTargets, noahSplTargets, noahAgTargets, xmlTarget);
                }
            }
        }

        private static void GetNoahRECoupler(Measurement xml, TRECMeas noah, RemCurveExtension noahExtension)
        {   
            noah.RECDCrv = xml.FreqCrv;
            noah.MeasCond = xml.MeasCond;
            noahExtension.CurveUserComment = xml.CurveUserComment;
            noahExtension.LenCurveUserComment = xml.LenCurveUserComment;
            noahExtension.Id = xml.Id;
            noahExtension.MeasuredLevel = xml.MeasuredLevel;
            noahExtension.Timestamp = xml.Timestamp;
        }

        /// <summary>
        /// Copies element data from initObj into this instance through the shared Helper, using
        /// RemSession as the type whose members are copied.
        /// </summary>
        protected internal void Initialize(RemSession initObj)
        {
            Helper.CopyElements(this, initObj, typeof(RemSession));
        }



        /// <summary>
        /// Copies the two reference-mic dynamic curves of each REAR and FreeStyle entry into the
        /// model by list position, not by Id. This differs from Rem200_1BaseFromXmlBase, which
        /// places measurements by Id. Each inner block limits the scope of its own numCurves.
        /// </summary>
        private static void Rem200_6FromXml(RemSession remSessionXml, Rem200_6.RemSession remSession200_6)
        {
            {
                int numCurves = remSessionXml.REAR.Count;
                // Runs up to the XML list count, so the model's RearRefMicDynamicCurves must hold
                // at least that many entries.
                for (int i = 0; i < numCurves; i++)
                {
                    remSession200_6.RearRefMicDynamicCurves[i].RefMicDynamicR21Curve = remSessionXml.REAR[i].RefMicDynamicR21Curve;
                    remSession200_6.RearRefMicDynamicCurves[i].RefMicDynamicR161Curve = remSessionXml.REAR[i].RefMicDynamicR161Curve;
                }
            }

            {
                int numCurves = remSessionXml.FreeStyle.Count;
                for (int i = 0; i < numCurves; i++)
                {
                    remSession200_6.FreestyleRefMicDynamicCurves[i].RefMicDynamicR21Curve = remSessionXml.FreeStyle[i].RefMicDynamicR21Curve;
                    remSession200_6.FreestyleRefMicDynamicCurves[i].RefMicDynamicR161Curve = remSessionXml.FreeStyle[i].RefMicDynamicR161Curve;
                }
            }
        }

 
        /// <summary>
        /// Writes REUR and REOR into the model's measurement and extension pairs. REAR is split
        /// into REAR, REIR and RearExtension, and FreeStyle goes to the model FreeStyle list. The
        /// remaining five members are assigned whole.
        /// </summary>
        private static void Rem200_1BaseFromXmlBase(RemSession remSessionXml, Rem200_6.RemSession  remSession200_6)
        {
            GetNoahMeasurement(remSessionXml.REUR, remSession200_6.REUR, remSession200_6.ReurExtension);
            GetNoahMeasurement(remSessionXml.REOR, remSession200_6.REOR, remSession200_6.ReorExtension);
            // This call selects the four-argument overload, because each REAR entry also carries
            // the REIR curve that goes to the separate REIR list.
            GetNoahMeasurements(remSessionXml.REAR, remSession200_6.REAR, remSession200_6.REIR, remSession200_6.RearExtension);
            GetNoahMeasurements(remSessionXml.FreeStyle, remSession200_6.FreeStyle);

            remSession200_6.NoiseReduction = remSessionXml.NoiseReduction;
            remSession200_6.AppliedReur = remSessionXml.AppliedReur;
            remSession200_6.HrmDistortion = remSessionXml.HrmDistortion;
            remSession200_6.IOMeas = remSessionXml.IOMeas;
            remSession200_6.Occlusion = remSessionXml.Occlusion;
        }

        /// <summary>
        /// Copies only valid XML free-style entries. Each entry's Id, cast to int, picks the model
        /// slot, so an entry with Id 3 lands in slot 3 wherever it sits in the XML list.
        /// </summary>
        private static void GetNoahMeasurements(DynamicCurveWithExtension6 xmlMeasurements, Rem200_1.DynamicCurveWithExtension6 tDynamicMeas6)
        {
            foreach (DynamicCurveWithExtension xmlMeasurement in xmlMeasurements)
            {
                if (xmlMeasurement.IsValid())
                {
                    GetNoahMeasurement(xmlMeasurement, tDynamicMeas6[(int)xmlMeasurement.Id]);
                }
            }

        }

        /// <summary>
        /// Copies every field of the dynamic curve one to one. Unlike the Measurement overload,
        /// this includes FreqMeas and LenStimulusFile, because both sides share this richer curve
        /// shape.
        /// </summary>
        private static void GetNoahMeasurement(DynamicCurveWithExtension xmlMeasurement, Rem200_1.DynamicCurveWithExtension tDynamicMeas)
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

        /// <summary>
        /// Same placement rule as the REAR variant: valid entries only, with the slot chosen by Id
        /// in both the frequency list and the dynamic-curve list. No REIR curve is written.
        /// </summary>
        private static void GetNoahMeasurements(TMeasurement5 xmlMeasurements , TFreqMeas5 tFreqMeas5, TDynamicCurve5 tDynamicCurve5)
        {
            foreach (MeasurementWithRefMicDynamic xmlMeasurement in xmlMeasurements)
            {
                if (xmlMeasurement.IsValid())
                {
                    GetNoahMeasurement(xmlMeasurement, tFreqMeas5[(int)xmlMeasurement.Id], tDynamicCurve5[(int)xmlMeasurement.Id]);
                }
            }
        }

        /// <summary>
        /// For each valid REAR entry, the same Id picks the slot in three parallel lists: REAR,
        /// REIR and the REAR extension. For example, Id 2 writes index 2 in all three.
        /// </summary>
        private static void GetNoahMeasurements(TMeasurement5 xmlMeasurements, TFreqMeas5 tFreqMeas5, TFreqMeas5 tFreqMeas5REIR, TDynamicCurve5 tDynamicCurve5)
        {
            foreach (MeasurementWithRefMicDynamic xmlMeasurement in xmlMeasurements)
            {
                if (xmlMeasurement.IsValid())
                {
                    GetNoahMeasurement(xmlMeasurement, tFreqMeas5[(int)xmlMeasurement.Id], tFreqMeas5REIR[(int)xmlMeasurement.Id], tDynamicCurve5[(int)xmlMeasurement.Id]);
                }
            }
        }

        private static void GetNoahMeasurement(MeasurementWithRefMicDynamic xmlMeasurement, TFreqMeas tFreqMeas, TFreqMeas tFreqMeasREIR, TDynamicCurve tDynamicCurve)
        {
            // REIR receives its own curve but reuses the REAR entry's MeasCond. The XML holds only
            // one measurement condition per entry.
            tFreqMeasREIR.FreqCrv = xmlMeasurement.FreqCrvREIR;
            tFreqMeasREIR.MeasCond = xmlMeasurement.MeasCond;
            GetNoahMeasurement(xmlMeasurement, tFreqMeas, tDynamicCurve);
        }

        /// <summary>
        /// Splits one XML measurement into two model objects. The curve and its measurement
        /// condition go to the TFreqMeas, and the comment, id, level, R21 and R161 curves, SII,
        /// snapshot, stimulus file and timestamp go to the TDynamicCurve.
        /// </summary>
        private static void GetNoahMeasurement(Measurement xmlMeasurement, TFreqMeas tFreqMeas, TDynamicCurve tDynamicCurve)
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
        /// The XML target's Id picks the same slot in all three lists. The SPL and aided-gain
        /// entries are replaced outright, while the insertion-gain entry already in place has its
        /// fields overwritten one by one.
        /// </summary>
        private static void GetNoahTarget(IMaxList<Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, TTargetCurve xmlTarget)
        {
            int id = xmlTarget.Id;

            noahIgTargets[id].Target = xmlTarget.Target;
            noahSplTargets[id] = xmlTarget.SplTarget;
            noahAgTargets[id] = xmlTarget.AidedGainTarget;
            noahIgTargets[id].CouplerType = xmlTarget.CouplerType;
            noahIgTargets[id].DevTypeCode = xmlTarget.DevTypeCode;
            noahIgTargets[id].FittingRule = xmlTarget.FittingRule;
            noahIgTargets[id].HIType = xmlTarget.HIType;
            noahIgTargets[id].ManufCode = xmlTarget.ManufCode;
            noahIgTargets[id].ResGain = xmlTarget.ResGain;
            noahIgTargets[id].RuleName = xmlTarget.RuleName;
            noahIgTargets[id].SignalLevel = xmlTarget.SignalLevel;
            noahIgTargets[id].VentDiam = xmlTarget.VentDiam;
            noahIgTargets[id].VentLen = xmlTarget.VentLen;
        }

        #endregion

        

        #region Noah XML/Nuah methods
        /// <summary>
        /// Inverse of Rem200_6FromXml. It adds each model reference-mic curve pair to the XML REAR
        /// and FreeStyle entry at the same position. The loop count comes from the model lists, so
        /// the XML lists must hold at least that many entries.
        /// </summary>
        private static void XmlFromRem200_6(RemHit.Rem200_6.RemSession remSession200_6, RemSession remSessionXml)
        {
            {
                int numCurves = remSession200_6.RearRefMicDynamicCurves.Count;
                for (int i = 0; i < numCurves; i++)
                {
                    remSessionXml.REAR[i].RefMicDynamicR21Curve = remSession200_6.RearRefMicDynamicCurves[i].RefMicDynamicR21Curve;
                    remSessionXml.REAR[i].RefMicDynamicR161Curve = remSession200_6.RearRefMicDynamicCurves[i].RefMicDynamicR161Curve;
                }
            }

            {
                int numCurves = remSession200_6.FreestyleRefMicDynamicCurves.Count;
                for (int i = 0; i < numCurves; i++)
                {
                    remSessionXml.FreeStyle[i].RefMicDynamicR21Curve = remSession200_6.FreestyleRefMicDynamicCurves[i].RefMicDynamicR21Curve;
                    remSessionXml.FreeStyle[i].RefMicDynamicR161Curve = remSession200_6.FreestyleRefMicDynamicCurves[i].RefMicDynamicR161Curve;
                }
            }
        }

        /// <summary>
        /// Mirrors Rem200_1BaseFromXmlBase. REUR and REOR come from their measurement and extension
        /// pairs, REAR from REAR, REIR and RearExtension together, and FreeStyle from the model
        /// FreeStyle list.
        /// </summary>
        private static void XmlBaseFromRem200_6(RemHit.Rem200_6.RemSession remSession200_6, RemSession remSessionXml)
        {
            GetXmlMeasurement(remSession200_6.REUR, remSession200_6.ReurExtension, remSessionXml.REUR);
            GetXmlMeasurement(remSession200_6.REOR, remSession200_6.ReorExtension, remSessionXml.REOR);
            GetXmlMeasurements(remSession200_6.REAR, remSession200_6.REIR, remSession200_6.RearExtension, remSessionXml.REAR);
            GetXmlMeasurements(remSession200_6.FreeStyle, remSessionXml.FreeStyle);
            remSessionXml.NoiseReduction = remSession200_6.NoiseReduction;
            remSessionXml.AppliedReur = remSession200_6.AppliedReur;
            remSessionXml.HrmDistortion = remSession200_6.HrmDistortion;
            remSessionXml.IOMeas = remSession200_6.IOMeas;
            remSessionXml.Occlusion = remSession200_6.Occlusion;
        }

        /// <summary>
        /// Only valid model curves are copied, each into the XML slot named by its Id. Invalid ones
        /// leave their XML slot as it was, so the FreeStyle Count check alone decides whether the
        /// list is written.
        /// </summary>
        private static void GetXmlMeasurements(Rem200_1.DynamicCurveWithExtension6 tDynamicMeas6, DynamicCurveWithExtension6 xmlMeasurements)
        {
            foreach (Rem200_1.DynamicCurveWithExtension tDynamicMeas in tDynamicMeas6)
            {
                if (tDynamicMeas.IsValid())
                {
                    GetXmlMeasurement(tDynamicMeas, xmlMeasurements[(int)tDynamicMeas.Id]);
                }
            }
        }

        private static void GetXmlMeasurement(Rem200_1.DynamicCurveWithExtension tDynamicMeas, DynamicCurveWithExtension xmlMeasurement)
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

        /// <summary>
        /// Copies every position without an IsValid check, unlike the reverse direction. Entry ix
        /// of the frequency list pairs with entry ix of the dynamic list, and the XML Id comes from
        /// the dynamic curve.
        /// </summary>
        private static void GetXmlMeasurements(TFreqMeas5 tFreqMeas5, TDynamicCurve5 tDynamicCurve5 , TMeasurement5 xmlMeasurements)
        {
            int numMeasurements = tFreqMeas5.Count;
            for (int ix = 0; ix < numMeasurements; ix++)
            {
                GetXmlMeasurement(tFreqMeas5[ix], tDynamicCurve5[ix], xmlMeasurements[ix]);
            }

        }

        private static void GetXmlMeasurements(TFreqMeas5 tFreqMeas5, TFreqMeas5 tFreqMeas5REIR, TDynamicCurve5 tDynamicCurve5, TMeasurement5 xmlMeasurements)
        {
            // The frequency list count drives the loop, so the REIR, dynamic-curve and XML lists
            // must each hold at least that many entries.
            int numMeasurements = tFreqMeas5.Count;
            for (int ix = 0; ix < numMeasurements; ix++)
            {
                GetXmlMeasurement(tFreqMeas5[ix], tFreqMeas5REIR[ix], tDynamicCurve5[ix], xmlMeasurements[ix]);
            }
        }

        private static void GetXmlMeasurement(TFreqMeas tFreqMeas, TFreqMeas tFreqMeasREIR, TDynamicCurve tDynamicCurve, MeasurementWithRefMicDynamic xmlMeasurement)
        {
            // Only the REIR curve itself is carried. Its MeasCond is not stored, and on reading
            // REIR takes the REAR entry's MeasCond instead.
            xmlMeasurement.FreqCrvREIR = tFreqMeasREIR.FreqCrv;
            GetXmlMeasurement(tFreqMeas, tDynamicCurve, xmlMeasurement);
        }

        /// <summary>
        /// Joins a TFreqMeas and its TDynamicCurve into one XML measurement. The Id comes from the
        /// dynamic curve and is what the reverse conversion later uses to choose the model slot.
        /// </summary>
        private static void GetXmlMeasurement(TFreqMeas tFreqMeas, TDynamicCurve tDynamicCurve, Measurement xmlMeasurement)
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

        private static void GetXmlTarget(IMaxList<Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, TDynamicCurve5 noahRearExtension, int ix, TTargetCurve xmlTarget)
        {
            // The Id is taken from the REAR extension at this position, not from ix. GetNoahTarget
            // uses this Id to choose the slot, so a target returns to index ix only when the
            // extension's Id equals ix.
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
        #endregion
    }

}
