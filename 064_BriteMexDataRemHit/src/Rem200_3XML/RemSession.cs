/*
 * Converts a Rem200_3 session to and from its XML-shaped counterpart, in both directions. Each
 * implicit operator creates an empty target and fills it. To XML, ConvertToXML merges the split
 * target lists into one Target list and folds the coupler measurement and its extension into one
 * Measurement. It then copies the RECD fields and finishes with the base-class step. ConvertToNoah
 * does the same in reverse. IFriendlyConverter.Convert goes through these operators. The
 * fromExt1to3 flag is passed to the base step: the public operators pass true, and the overloads
 * the 200_4 XML class calls pass false.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Rem_200;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_1XML;
using BriteMex.Data.RemHit.Rem200_2XML;
using BriteMex.Data.RemHit.RemHit200;
using TTargetCurve5 = BriteMex.Data.RemHit.Rem200_2XML.TTargetCurve5;

namespace BriteMex.Data.RemHit.Rem200_3XML
{
    [XmlRoot(Namespace = nameSpace)] // Needed to match namespace for XmlElement
    public class RemSession : RemSessionBase, IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:rem200_3XML";

        #region Authorable

        /// <summary>
        /// One list holding every kind of target. On the binary side the targets are split across
        /// AllTargets, SplTargets and AidedGainTargets, and Rem200_2XML.RemSession merges or splits
        /// them.
        /// </summary>
        private TTargetCurve5 target = new TTargetCurve5();

        public TTargetCurve5 Target
        {
            get { return target; }
            set { target = value; }
        }

        /// <summary>
        /// XmlSerializer calls this by name and leaves out the Target element when the list is
        /// empty.
        /// </summary>
        public bool ShouldSerializeTarget()
        {
            return target.Count > 0;
        }

        /// <summary>
        /// There is no ShouldSerialize method for this curve, so it is written whatever its state.
        /// </summary>
        private TFreqMeasPoint169 appliedREUGCurve = new TFreqMeasPoint169();

        public TFreqMeasPoint169 AppliedREUGCurve
        {
            get { return appliedREUGCurve; }
            set { appliedREUGCurve = value; }
        }

        /// <summary>
        /// Holds in one element what the binary session keeps in two objects: RECoupler, a
        /// TRECMeas, and RECouplerExtension.
        /// </summary>
        private Measurement rECoupler = new Measurement();

        public Measurement RECoupler
        {
            get { return rECoupler; }
            set { rECoupler = value; }
        }

        /// <summary>
        /// Leaves out the coupler element unless the Measurement reports itself valid.
        /// </summary>
        public bool ShouldSerializeRECoupler()
        {
            return rECoupler.IsValid();
        }

        private TCouplerType recdCouplerType = TCouplerType.Undefined;

        [DefaultValue(TCouplerType.Undefined)]
        public TCouplerType RecdCouplerType
        {
            // Identifies the type of coupler used in this RECD measurement.  If no RECD measurement was performed (see the AppliedRecd
            // field in the Rem200_3.RemSession structure), it will have a value of TCouplerType.Undefined.
            get { return recdCouplerType; }
            set { recdCouplerType = value; }
        }

        private TNOAHDateAndTime recdCouplerMeasurementTime = new TNOAHDateAndTime();

        // Will be TDateAndTime.Undefined if no coupler measurement was performed (see AppliedRecd field in the RemSession structure).
        public TNOAHDateAndTime RecdCouplerMeasurementTime
        {
            get { return recdCouplerMeasurementTime; }
            set { recdCouplerMeasurementTime = value; }
        }

        public bool ShouldSerializeCouplerMeasurementTime()
        {
            return recdCouplerMeasurementTime.IsValid();
        }

        /// <summary>
        /// Uses the binary format's own enum type, so the conversions copy the value without
        /// mapping it.
        /// </summary>
        private Rem200_3.TAppliedRecd appliedRecd = Rem200_3.TAppliedRecd.Undefined;

        [DefaultValue(Rem200_3.TAppliedRecd.Undefined)]
        public Rem200_3.TAppliedRecd AppliedRecd
        {
            get { return appliedRecd; }
            set { appliedRecd = value; }
        }

        [DefaultValue(false)]
        public bool ManualEnteredRecd { get; set; }

        private TFreqMeasPoint169 appliedRECDCurve = new TFreqMeasPoint169();

        public TFreqMeasPoint169 AppliedRECDCurve
        {
            get { return appliedRECDCurve; }
            set { appliedRECDCurve = value; }
        }

        #endregion

        #region IFriendlyConverter

        /// <summary>
        /// The cast runs the implicit operator below, which builds a new Rem200_3.RemSession
        /// through ConvertToNoah.
        /// </summary>
        object IFriendlyConverter.Convert()
        {
            return (Rem200_3.RemSession) this;
        }

        #endregion

        #region Conversions

        #region To XML

        /// <summary>
        /// Always passes fromExt1to3 as true. The 200_4 conversion calls the overloads directly
        /// with false instead.
        /// </summary>
        public static implicit operator RemSession(Rem200_3.RemSession remSession200_3)
        {
            var remSessionXml = new RemSession();
            ConvertToXML(remSession200_3, remSessionXml, fromExt1to3: true);
            return remSessionXml;
        }

        /// <summary>
        /// Fills an existing XML object rather than creating one, so that a derived XML class can
        /// reuse this step and then add its own fields.
        /// </summary>
        protected internal static void ConvertToXML(Rem200_3.RemSession remSession200_3, RemSession remSessionXml, bool fromExt1to3 = false)
        {
            Rem200_2XML.RemSession.GetXmltargets(
                remSession200_3.AllTargets, remSession200_3.SplTargets,
                remSession200_3.AidedGainTargets, remSession200_3.RearExtension,
                remSession200_3.FittingRuleSettings, remSessionXml.Target);
            // Writes into the Measurement the XML object already holds instead of replacing it.
            GetXmlRECoupler(remSession200_3.RECoupler, remSession200_3.RECouplerExtension, remSessionXml.RECoupler);
            remSessionXml.appliedREUGCurve = remSession200_3.AppliedREUGCurve;
            remSessionXml.appliedRecd = remSession200_3.AppliedRecd;
            remSessionXml.ManualEnteredRecd = remSession200_3.ManualEnteredRecd;
            remSessionXml.appliedRECDCurve = remSession200_3.AppliedRECDCurve;
            remSessionXml.recdCouplerType = remSession200_3.RecdCouplerType;
            remSessionXml.recdCouplerMeasurementTime = remSession200_3.RecdCouplerMeasurementTime;
            // The shared base fields are converted last, and the flag is passed on unchanged.
            XmlBaseFromRem200_1(remSession200_3, remSessionXml, fromExt1to3);
        }

        /// <summary>
        /// The RECD curve of the coupler measurement becomes the generic FreqCrv. Comment, id,
        /// level and timestamp come from the extension.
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

        #endregion

        #region From XML

        /// <summary>
        /// Mirror of the operator above, also with fromExt1to3 set to true.
        /// </summary>
        public static implicit operator Rem200_3.RemSession(RemSession remSessionXml)
        {
            var remSession200_3 = new Rem200_3.RemSession();
            ConvertToNoah(remSessionXml, remSession200_3, fromExt1to3: true);
            return remSession200_3;
        }

        /// <summary>
        /// Targets are written into the session's existing AllTargets, SplTargets, AidedGainTargets
        /// and FittingRuleSettings objects.
        /// </summary>
        protected internal static void ConvertToNoah(RemSession remSessionXml, Rem200_3.RemSession remSession200_3, bool fromExt1to3 = false)
        {
            Rem200_2XML.RemSession.GetNoahTargets(
                remSessionXml.Target,
                remSession200_3.AllTargets, remSession200_3.SplTargets,
                remSession200_3.AidedGainTargets, remSession200_3.FittingRuleSettings);
            GetNoahRECoupler(remSessionXml.RECoupler, remSession200_3.RECoupler, remSession200_3.RECouplerExtension);
            remSession200_3.AppliedREUGCurve = remSessionXml.AppliedREUGCurve;
            remSession200_3.AppliedRecd = remSessionXml.AppliedRecd;
            remSession200_3.ManualEnteredRecd = remSessionXml.ManualEnteredRecd;
            remSession200_3.AppliedRECDCurve = remSessionXml.AppliedRECDCurve;
            remSession200_3.RecdCouplerType = remSessionXml.RecdCouplerType;
            remSession200_3.RecdCouplerMeasurementTime = remSessionXml.RecdCouplerMeasurementTime;
            Rem200_1BaseFromXmlBase(remSessionXml, remSession200_3, fromExt1to3);
        }

        /// <summary>
        /// Reverse of GetXmlRECoupler: FreqCrv goes back to RECDCrv, and the other fields are split
        /// between the TRECMeas and the extension.
        /// </summary>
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

        #endregion

        #endregion
    }
}
