/*
 * Holds the fitting options used when targets are entered by hand: a serialized hearing-aid type,
 * plus a target curve type and per-ear curve maps that are kept out of XML. ClearManualTargets
 * resets the stored points of every curve for one ear but keeps the curves and their keys.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.RemHit;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
    [XmlType(Namespace = "") ]
    public class FittingDetailsManual : FittingDetailsBase
    {
        public const ManualHearingAidType manualHearingAidTypeDefault = ManualHearingAidType.Digital;
        [DefaultValue(ManualHearingAidType.Digital)]
        public ManualHearingAidType ManualHearingAidType
        {
            get { return manualHearingAidType; }
            set { manualHearingAidType = value; }
        }
        private ManualHearingAidType manualHearingAidType = manualHearingAidTypeDefault;

        public const TargetCurveType manualTargetCurveTypeDefault = TargetCurveType.Meas649;
        /// <summary>
        /// Excluded from XML, and the field has no initializer, so the property starts at the
        /// enum's zero member rather than the default constant.
        /// </summary>
        [DefaultValue(manualTargetCurveTypeDefault)]
        [XmlIgnore]
        public TargetCurveType ManualTargetCurveType
        {
            get { return manualTargetCurveType; }
            set { manualTargetCurveType = value; }
        }
        private TargetCurveType manualTargetCurveType;


        /// <summary>
        /// Maps each ear to curves keyed by an integer; both Right and Left start with empty maps,
        /// but assigning a new outer dictionary replaces that seeding.
        /// </summary>
        [XmlIgnore]
        public Dictionary<Ear, Dictionary<int, CBCurve>> ManualTargets
        {
            get { return manualTargets; }
            set { manualTargets = value; }
        }
        [XmlIgnore]
        public Dictionary<Ear, Dictionary<int, CBCurve>> manualTargets = new Dictionary<Ear, Dictionary<int, CBCurve>>{{Ear.Right, new Dictionary<int, CBCurve>()}, {Ear.Left, new Dictionary<int, CBCurve>()}};

        /// <summary>
        /// Throws KeyNotFoundException when the ear has no entry. Only values inside each curve
        /// change, not the dictionary itself, so enumerating it while writing does not disturb the
        /// loop.
        /// </summary>
        public void ClearManualTargets(Ear ear)
        {
            foreach (KeyValuePair<int, CBCurve> cbCurve in ManualTargets[ear])
            {
                // Writes -32767 into points 0 through 10 of each curve; a curve with fewer than 11
                // points makes the indexer throw partway through the reset.
                for (int index = 0; index < 11; ++index)
                    ManualTargets[ear][cbCurve.Key].FftPoints[index] = -32767;
            }
        }
    }
}
