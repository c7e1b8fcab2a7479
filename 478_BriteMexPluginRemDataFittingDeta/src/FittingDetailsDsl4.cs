/*
 * Holds a second set of fitting options in the same pattern as FittingDetailsDsl: each
 * serializable property has a public default constant that its DefaultValue attribute repeats, and
 * the IGenericFittingDetails members translate the stored enums through Hl2SplTypeConverters. Here
 * the birth-date setter normalizes its text itself by parsing and reformatting it, and SetRecdType
 * picks Dsl4RecdType from the coupler adapter alone. Dsl42SignalSpectrum supplies an 11-entry
 * frequency list to the spectrum base class.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Data.RemHit;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
    [XmlType(Namespace = "") ]
    public class FittingDetailsDsl4 : FittingDetailsBase, IGenericFittingDetails
    {
        public const string dsl4BirthDateDefault = "01/01/1990";
        /// <summary>
        /// Ten characters match the invariant short-date form "MM/dd/yyyy" that the setter always
        /// writes.
        /// </summary>
        [DefaultValue(dsl4BirthDateDefault)]
        [ConstantString(10)]
        public string Dsl4BirthDate
        {
            get { return dsl4BirthDate; }
            // Each assignment, including one from the deserializer, is parsed and written back in
            // one fixed form, so differently formatted input is stored identically.
            set
            {
                // DateTime.Parse throws on null and on text it cannot read as a date, so a bad
                // value aborts the assignment and leaves the previous date in place.
                var val = DateTime.Parse(value, CultureInfo.InvariantCulture);
                // Reformatting with invariant "d" drops any time part, e.g. "1990-01-31 08:00" is
                // stored as "01/31/1990".
                dsl4BirthDate = val.ToString("d", CultureInfo.InvariantCulture);
            }
        }
        private string dsl4BirthDate = dsl4BirthDateDefault;
        [XmlIgnore]
        public DateTime Dsl4BirthDateTime
        {
            // A null string yields DateTime.MinValue; otherwise the stored month-first text is
            // parsed back with the invariant culture.
            get { return dsl4BirthDate == null ? DateTime.MinValue : DateTime.Parse(dsl4BirthDate, CultureInfo.InvariantCulture); }
            // Writes the same month/day/year form as the string setter without going through
            // DateTime.Parse.
            set { dsl4BirthDate = value.ToString("d", CultureInfo.InvariantCulture); }
        }

        public const Dsl4Transducer dsl4TransducerDefault = Dsl4Transducer.ER2;
        [DefaultValue(Dsl4Transducer.ER2)]
        public Dsl4Transducer Dsl4Transducer
        {
            get { return dsl4Transducer; }
            set { dsl4Transducer = value; }
        }
        private Dsl4Transducer dsl4Transducer = dsl4TransducerDefault;

        public const Dsl4HAXformType dsl4HAXformTypeDefault = Dsl4HAXformType.DEFAULT;
        [DefaultValue(Dsl4HAXformType.DEFAULT)]
        public Dsl4HAXformType Dsl4HAXformType
        {
            get { return dsl4HAXformType; }
            set { dsl4HAXformType = value; }
        }
        /// <summary>
        /// DefaultValue does not assign the field, so without an initializer a new instance starts
        /// at the enum's zero member.
        /// </summary>
        private Dsl4HAXformType dsl4HAXformType;

        public const Dsl4XformType dsl4XformTypeDefault = Dsl4XformType.DEFAULT_NORMAL;
        [DefaultValue(Dsl4XformType.DEFAULT_NORMAL)]
        public Dsl4XformType Dsl4XformType
        {
            get { return dsl4XformType; }
            set { dsl4XformType = value; }
        }
        private Dsl4XformType dsl4XformType;

        public const Dsl4RecdType dsl4RecdTypeDefault = Dsl4RecdType.HA2;
        [DefaultValue(Dsl4RecdType.HA2)]
        public Dsl4RecdType Dsl4RecdType
        {
            get { return dsl4RecdType; }
            set { dsl4RecdType = value; }
        }
        private Dsl4RecdType dsl4RecdType = dsl4RecdTypeDefault;
        /// <summary>
        /// The earpiece argument is not consulted: NAA gives HA2 and NAA_CA1_0006 gives HA1, and
        /// any other adapter leaves the current value unchanged.
        /// </summary>
        public override void SetRecdType(TCouplerAdapter couplerAdapter, TEarpiece earPiece)
        {
            // Writing the field directly has the same effect as using the property, whose setter
            // only stores the value.
            if (couplerAdapter == TCouplerAdapter.NAA) dsl4RecdType = Dsl4RecdType.HA2; ;
            if (couplerAdapter == TCouplerAdapter.NAA_CA1_0006) dsl4RecdType = Dsl4RecdType.HA1;
        }

        public const Dsl4HearingAidType dsl4HearingAidTypeDefault = Dsl4HearingAidType.Digital;
        [DefaultValue(Dsl4HearingAidType.Digital)]
        public Dsl4HearingAidType Dsl4HearingAidType
        {
            get { return dsl4HearingAidType; }
            set { dsl4HearingAidType = value; }
        }
        private Dsl4HearingAidType dsl4HearingAidType;

        public const Dsl4PrescType dsl4PrescTypeDefault = Dsl4PrescType.DSL_v4;
        [DefaultValue(Dsl4PrescType.DSL_v4)]
        public Dsl4PrescType Dsl4PrescType
        {
            get { return dsl4PrescType; }
            set { dsl4PrescType = value; }
        }
        private Dsl4PrescType dsl4PrescType = dsl4PrescTypeDefault;

        public const Dsl4HICompressionThreshold dsl4HICompressionThresholdDefault = Dsl4HICompressionThreshold.CompressionThreshold_40dB;
        [DefaultValue(Dsl4HICompressionThreshold.CompressionThreshold_40dB)]
        public Dsl4HICompressionThreshold Dsl4HICompressionThreshold
        {
            get { return dsl4HICompressionThreshold; }
            set { dsl4HICompressionThreshold = value; }
        }
        private Dsl4HICompressionThreshold dsl4HICompressionThreshold;

        public const Dsl4LtassType dsl4LtassTypeDefault = Dsl4LtassType.Preferential;
        [DefaultValue(Dsl4LtassType.Preferential)]
        public Dsl4LtassType Dsl4LtassType
        {
            get { return dsl4LtassType; }
            set { dsl4LtassType = value; }
        }
        private Dsl4LtassType dsl4LtassType;

        public const Dsl4IDRType dsl4IDRTypeDefault = Dsl4IDRType.NormalIDR;
        [DefaultValue(Dsl4IDRType.NormalIDR)]
        public Dsl4IDRType Dsl4IDRType
        {
            get { return dsl4IDRType; }
            set { dsl4IDRType = value; }
        }
        private Dsl4IDRType dsl4IDRType;

        public const Dsl4Orientation dsl4OrientationDefault = Dsl4Orientation.Orientation_2cc;
        [DefaultValue(Dsl4Orientation.Orientation_2cc)]
        public Dsl4Orientation Dsl4Orientation
        {
            get { return dsl4Orientation; }
            set { dsl4Orientation = value; }
        }
        private Dsl4Orientation dsl4Orientation;

        public const Dsl4CompType dsl4CompressionTypeDefault = Dsl4CompType.CT_WDRC;
        [DefaultValue(Dsl4CompType.CT_WDRC)]
        public Dsl4CompType Dsl4CompressionType
        {
            get { return dsl4CompressionType; }
            set { dsl4CompressionType = value; }
        }
        private Dsl4CompType dsl4CompressionType = dsl4CompressionTypeDefault;

        public const AppliedRedd dsl4AppliedReddDefault = AppliedRedd.No;
        [DefaultValue(AppliedRedd.No)]
        public AppliedRedd Dsl4AppliedRedd
        {
            get { return dsl4AppliedRedd; }
            set { dsl4AppliedRedd = value; }
        }
        private AppliedRedd dsl4AppliedRedd;

        public const AppliedUcl dsl4AppliedUclDefault = AppliedUcl.Yes;
        [DefaultValue(AppliedUcl.Yes)]
        public AppliedUcl Dsl4AppliedUcl
        {
            get { return dsl4AppliedUcl; }
            set { dsl4AppliedUcl = value; }
        }
        private AppliedUcl dsl4AppliedUcl = dsl4AppliedUclDefault;
        
        public Dsl42SignalSpectrum SignalSpectrum
        {
            get { return signalSpectrum; }
            set { signalSpectrum = value; }
        }
        private Dsl42SignalSpectrum signalSpectrum = new Dsl42SignalSpectrum();

        /// <summary>
        /// Read by the XML serializer by name; the spectrum element is written only when IsValid is
        /// nbTrue, and SignalSpectrum must not be null because IsValid is read from it directly.
        /// </summary>
        public bool ShouldSerializeSignalSpectrum()
        {
            return signalSpectrum.IsValid == RemHit200.TNoahBool.nbTrue;
        }

        /// <summary>
        /// XmlIgnore keeps these interface-only values out of the XML; each read recomputes them
        /// from the stored properties.
        /// </summary>
        [XmlIgnore]
        ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer IGenericFittingDetails.Transducer
        {
            get { return Hl2SplTypeConverters.ToHl2SplTransducer(Dsl4Transducer); }
        }

        [XmlIgnore]
        Coupler IGenericFittingDetails.Coupler
        {
            // Coupler and Earpiece both come from Dsl4RecdType, so SetRecdType changes both.
            get { return Hl2SplTypeConverters.ToHl2SplCouplerType(Dsl4RecdType); }
        }

        [XmlIgnore]
        Earpiece IGenericFittingDetails.Earpiece
        {
            get { return Hl2SplTypeConverters.ToHl2SplEarpiece(Dsl4RecdType); }
        }

        [XmlIgnore]
        ReugOrientation IGenericFittingDetails.ReugOrientation
        {
            get { return Hl2SplTypeConverters.ToHl2SplReugOrientation(Dsl4Orientation); }
        }

        [XmlIgnore]
        DateTime IGenericFittingDetails.BirthDate 
        {
            // Passes on DateTime.MinValue when the birth-date string is null.
            get { return Dsl4BirthDateTime; }
        }
    }

    /// <summary>
    /// Differs from DslSignalSpectrum only in the list returned through Spectrumfrequencies.
    /// </summary>
    public class Dsl42SignalSpectrum : SignalSpectrumBase
    {
        /// <summary>
        /// Holds 11 ascending entries in a static array shared by all instances and returned by
        /// reference, so it must not be modified.
        /// </summary>
        private static readonly int[] spectrumfrequencies = new[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        private int[] signalLevels = new int[spectrumfrequencies.Length];
        protected override int[] Spectrumfrequencies
        {
            get { return spectrumfrequencies; }
        }
        
    }
}
