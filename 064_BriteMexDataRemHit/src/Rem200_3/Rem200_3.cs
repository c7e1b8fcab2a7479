using System.ComponentModel;
using System.Xml.Serialization;
using NoahCompression = NorsaVel.BinarySerializer.Compression;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Rem_200;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_2;
using BriteMex.Data.RemHit.RemHit200;
using Measurement = BriteMex.Data.RemHit.Rem200_1XML.Measurement;
using TRECMeas = BriteMex.Data.RemHit.Rem200.TRECMeas;

namespace BriteMex.Data.RemHit.Rem200_3
{
    #region Enums

    #region TAppliedRecd

    /// <summary>
    /// Undefined and the two Predicted values after it are negative, so code that indexes by this
    /// enum or checks for a non-negative range will miss them.
    /// </summary>
    [TypeConverter(typeof(TAppliedRecdConverter))]
    public enum TAppliedRecd
    {
        CustomAverageRECD = 0,
        MeasuredRECD = 1,
        PredictedDsl = 2,
        PredictedNalNl1 = 3,
        PredictedNalNl2 = 4,

        /// <summary>
        /// Undefined is tied to the shared Enumx sentinel so every enum in these formats uses the
        /// same "not set" number.
        /// </summary>
        Undefined = (int) Enumx.Undefined,

        PredictedDsl4 = -32766,
        PredictedCustom = -32765,

        // names the REM plug-in's data types (480 AppliedRecdType) use, paired by their display texts
        arecdCustomAverage = CustomAverageRECD,
        arecdMeasured = MeasuredRECD,
        arecdPredicted = PredictedDsl,
        arecdCustomNAL1 = PredictedNalNl1,
        arecdCustomNAL2 = PredictedNalNl2,
        arecdCustomNAL = PredictedDsl4,
        arecdCustom = PredictedCustom,
        Unspecified = Undefined, // the REM storage's (479) default
        // names the REM configuration (477) uses: the initial value; the DSL4 and custom rules' defaults (as 493 gives them)
        CannotChange = 32768,
        DSL4_0_MAX = PredictedDsl4,
        CUSTOM_MAX = PredictedCustom,
        // The REM Noah converters' (075) names: none given, and the recorded ear impedance they then apply (no counterpart)
        None = Undefined,
        RecordedEarImpedance = 28672,
        // The REM service interface's (489) names: undefined, custom average, measured (applied); the calculated, hearing-aid-style and field kinds no counterpart
        NotDefined = Undefined,
        CustomAverage = CustomAverageRECD,
        Custom = CustomAverageRECD,
        MeasuredR9 = MeasuredRECD,
        Recd = MeasuredRECD,
        measuredRecd = MeasuredRECD,
        Yes = MeasuredRECD,
        tRecd = MeasuredRECD,
        RecdPointer = MeasuredRECD,
        Calculated = 28673,
        Calculated_Insert = 28674,
        Calculated_Child = 28675,
        Calculated_Adult = 28676,
        Calculated_EarPhone = 28677,
        BodyWorn = 28678,
        Ite = 28679,
        ItcOrItc = 28680,
        PredictedRecdH = 28681,
        Field = 28682,
    }

    public class TAppliedRecdConverter : EnumTypeConverter
    {
        public TAppliedRecdConverter() : base(typeof (Enumx))
        {
            // Undefined is hidden from choice lists but stays the initial value of AppliedRecd.
            Hide(TAppliedRecd.Undefined);
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// This namespace separates the 200_3 session from the other versions when serialized.
    /// </summary>
    [XmlType(Namespace = nameSpace)] // Needed to match namespace for XmlElement
    [XmlRoot(Namespace = nameSpace)] // Needed to match namespace for XmlElement
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class RemSession : Rem200_2.RemSession, IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:rem200_3";

        #region Authorable

        /// <summary>
        /// Kept beside the inherited RECoupler. The XML form merges the two into a single
        /// Measurement.
        /// </summary>
        private RemCurveExtension reCouplerExtension = new RemCurveExtension();

        public RemCurveExtension RECouplerExtension
        {
            get { return reCouplerExtension; }
            set { reCouplerExtension = value; }
        }

        private TAppliedRecd appliedRecd = TAppliedRecd.Undefined;

        [DefaultValue(TAppliedRecd.Undefined)]
        public TAppliedRecd AppliedRecd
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

        /// <summary>
        /// The XmlSerializer ShouldSerialize pattern: the curve is written only when it holds valid
        /// data.
        /// </summary>
        public bool ShouldSerializeAppliedRECDCurve()
        {
            return appliedRECDCurve.IsValid();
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

        // Will be TDateAndTime.Undefined if no coupler  measurement was performed (see AppliedRecd field in the RemSession structure).
        public TNOAHDateAndTime RecdCouplerMeasurementTime
        {
            get { return recdCouplerMeasurementTime; }
            set { recdCouplerMeasurementTime = value; }
        }

        /// <summary>
        /// The name does not match the property RecdCouplerMeasurementTime. The XmlSerializer pairs
        /// a ShouldSerialize method with a property only by exact name, so it does not control that
        /// property.
        /// </summary>
        public bool ShouldSerializeCouplerMeasurementTime()
        {
            return recdCouplerMeasurementTime.IsValid();
        }

        #endregion

        #region Methods

        /// <summary>
        /// An input that is already a 200_3 session is returned as the same instance, without a
        /// copy.
        /// </summary>
        public static RemSession FromFormat200_X(Rem200.RemSession format200)
        {
            var rem200_3 = format200 as RemSession;
            if (rem200_3 != null)
                return rem200_3;
            rem200_3 = new RemSession();
            rem200_3.Initialize(format200);
            return rem200_3;
        }

        /// <summary>
        /// An exact match copies all elements directly. Any older format is upgraded through the
        /// base chain.
        /// </summary>
        protected internal override void Initialize(Rem200.RemSession format200)
        {
            var rem200_3 = format200 as RemSession;
            if (rem200_3 != null)
            {
                // Trivial case. Exactly the same object. No conversion needed.
                Helper.CopyElements(this, rem200_3, typeof (RemSession));
                return;
            }
            base.Initialize(format200);
        }

        #endregion

        #region IFriendlyConverter

        object IFriendlyConverter.Convert()
        {
            return (Rem200_3XML.RemSession) this;
        }

        #endregion
    }
}
