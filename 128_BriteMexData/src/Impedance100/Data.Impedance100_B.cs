/*
 * Defines the XML-serializable data model for an impedance session (tympanometry, acoustic reflex
 * and Eustachian-tube tests) and three variants of it, each in its own namespace. Scalar fields
 * start at a -32767 sentinel or an Undefined enum value, and each IsValid method reports whether
 * anything has been set since construction. Fixed-length collections are ArrayOf subclasses whose
 * GetSize override gives the element count. The Impedance100_Zodiac and Impedance100_NOAHAud
 * sessions reach the Impedance100 session only through explicit conversion operators, which build
 * fresh Impedance100 objects and fill them through Common.Helper.CopyElements. The Size classes
 * hold one size constant per type for each layout.
 */
using System;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;
using System.Xml.Serialization;
using System.ComponentModel;

namespace BriteMex.Data.Impedance100
{
	#region TImpMeasCond

	/// <summary>
	/// Measurement conditions for one reflex test. A new instance holds only sentinels and
	/// Undefined values, so IsValid is false until a caller sets a field.
	/// </summary>
	public class TImpMeasCond : BriteMex.Data.Common.IBaseElement
	{
	    public const short SignalLevelDefault = -32767;
	    public const TSignalType SignalTypeDefault = TSignalType.Undefined;
	    public const TSignalOutput SignalOutputDefault = TSignalOutput.Undefined;
	    public const short FrequencyDefault = -32767;
	    public const short PressureDefault = -32767;
	    public const short ProbeFreqDefault = -32767;
	    public const TRflxTestType TestTypeDefault = TRflxTestType.Undefined;
	    /// <summary>
	    /// Every DefaultValue literal must match the constant that initializes its backing field.
	    /// XmlSerializer leaves out an attribute whose value equals its DefaultValue, so unset
	    /// fields never appear in the XML.
	    /// </summary>
	    [XmlAttribute]
	    [DefaultValue((short)-32767)]
	    public short SignalLevel
	    {
	        get { return signalLevel; }
	        set { signalLevel = value; }
	    }
	    [XmlAttribute]
	    [DefaultValue(TSignalType.Undefined)]
	    public TSignalType SignalType
	    {
	        get { return signalType; }
	        set { signalType = value; }
	    }
	    [XmlAttribute]
	    [DefaultValue(TSignalOutput.Undefined)]
	    public TSignalOutput SignalOutput
	    {
	        get { return signalOutput; }
	        set { signalOutput = value; }
	    }
	    [XmlAttribute]
	    [DefaultValue((short)-32767)]
	    public short Frequency
	    {
	        get { return frequency; }
	        set { frequency = value; }
	    }
	    [XmlAttribute]
	    [DefaultValue((short)-32767)]
	    public short Pressure
	    {
	        get { return pressure; }
	        set { pressure = value; }
	    }
	    [XmlAttribute]
	    [DefaultValue((short)-32767)]
	    public short ProbeFreq
	    {
	        get { return probeFreq; }
	        set { probeFreq = value; }
	    }
	    [XmlAttribute]
	    [DefaultValue(TRflxTestType.Undefined)]
	    public TRflxTestType TestType
	    {
	        get { return testType; }
	        set { testType = value; }
	    }
	    private short signalLevel = SignalLevelDefault;
	    private TSignalType signalType = SignalTypeDefault;
	    private TSignalOutput signalOutput = SignalOutputDefault;
	    private short frequency = FrequencyDefault;
	    private short pressure = PressureDefault;
	    private short probeFreq = ProbeFreqDefault;
	    private TRflxTestType testType = TestTypeDefault;
	    /// <summary>
	    /// Created at construction because IsValid calls canalVol.IsValid() with no null check, so
	    /// CanalVol must stay non-null.
	    /// </summary>
	    private TCompliance canalVol = new TCompliance();
	    public TCompliance CanalVol
	    {
	        get { return canalVol; }
	        set { canalVol = value; }
	    }
	    /// <summary>
	    /// Returns true as soon as one field differs from its default. For example, an instance
	    /// where only Pressure was set to 0 is valid, and so is one where only the canal volume
	    /// reports valid.
	    /// </summary>
	    public bool IsValid()
	    {
	        if (signalLevel != SignalLevelDefault)
	            return true;
	        if (signalType != SignalTypeDefault)
	            return true;
	        if (signalOutput != SignalOutputDefault)
	            return true;
	        if (frequency != FrequencyDefault)
	            return true;
	        if (pressure != PressureDefault)
	            return true;
	        if (probeFreq != ProbeFreqDefault)
	            return true;
	        if (testType != TestTypeDefault)
	            return true;
	        if (canalVol.IsValid())
	            return true;
	        return false;
	    }
	}

	#endregion

	#region TReflexTest

	/// <summary>
	/// The full dotted XML type name keeps this type apart from other TReflexTest types in
	/// XmlSerializer's type map.
	/// </summary>
	[XmlType("BriteMex.Data.Impedance100.TReflexTest")]
	public class TReflexTest : TReflexTestBase
	{
	    private TImpMeasCond impMeasCond = new TImpMeasCond();
	    public TImpMeasCond ImpMeasCond
	    {
	        get { return impMeasCond; }
	        set { impMeasCond = value; }
	    }
	    /// <summary>
	    /// Validity depends only on the measurement conditions. The curve and the result are not
	    /// looked at.
	    /// </summary>
	    public override bool IsValid()
	    {
	        return impMeasCond.IsValid();
	    }
	}

	/// <summary>
	/// Shared base for reflex tests. The curve is written to XML only when the derived test reports
	/// valid, and Result can only hold ImpFALSE or ImpTRUE.
	/// </summary>
	public abstract class TReflexTestBase : BriteMex.Data.Common.IBaseElement
	{
	    public const TReflexResult ResultDefault = TReflexResult.ImpFALSE;
	    private TReflexCrv reflexCrv = new TReflexCrv();
	    private TReflexResult result;
	    public abstract bool IsValid();
	    /// <summary>
	    /// XmlSerializer calls ShouldSerialize{PropertyName} before it writes ReflexCrv. Returning
	    /// IsValid() drops the curve element for tests whose measurement conditions were never set.
	    /// </summary>
	    public bool ShouldSerializeReflexCrv()
	    {
	        return IsValid();
	    }
	    public TReflexCrv ReflexCrv
	    {
	        get { return reflexCrv; }
	        set { reflexCrv = value; }
	    }
	    [XmlAttribute]
	    [DefaultValue(TReflexResult.ImpFALSE)]
	    public TReflexResult Result
	    {
	        get { return result; }
	        set
	        {
	            // Any other value, such as an out-of-range number read from input, is stored as
	            // ImpFALSE, so only the two boolean-like results are ever kept.
	            if ((TReflexResult.ImpFALSE != value) && (TReflexResult.ImpTRUE != value))
	                value = TReflexResult.ImpFALSE;
	            result = value;
	        }
	    }
	}

	#endregion

	#region TComplCrv3

	/// <summary>
	/// GetSize tells the ArrayOf base that this array has 3 compliance-curve elements.
	/// </summary>
	public class TComplCrv3 : ArrayOf<TComplCrv>
	{
	    protected override int GetSize()
	    {
	        return 3;
	    }
	}

	#endregion

	#region TdaPa3

	/// <summary>
	/// GetSize tells the Int16 array base that it holds 3 values.
	/// </summary>
	public class TdaPa3 : ArrayOfInt16
	{
	    protected override int GetSize()
	    {
	        return 3;
	    }
	}

	#endregion

	#region TEtfIntactTest

	/// <summary>
	/// Both complliance data and pressure data of an intact-ear Eustachian-tube test, plus canal
	/// volume, with every member created at construction. The base IsValid always returns true, and
	/// subclasses narrow it.
	/// </summary>
	public class TEtfIntactBase : BriteMex.Data.Common.IBaseElement
	{
	    private TComplCrv3 complCrv = new TComplCrv3();
	    private TdaPa3 pressure = new TdaPa3();
	    private TCompliance canalVolume = new TCompliance();

	    public TComplCrv3 ComplCrv { get { return complCrv; } set { complCrv = value; } }
	    public TdaPa3 Pressure { get { return pressure; } set { pressure = value; } }
	    public TCompliance CanalVolume { get { return canalVolume; } set { canalVolume = value; } }

	    public virtual bool IsValid()
	    {
	        return true;
	    }
	}

	[XmlType("BriteMex.Data.Impedance100.TEtfIntactTest")]
	public class TEtfIntactTest : TEtfIntactBase
	{
	    private TTyMeasCond measCond = new TTyMeasCond();
	    public TTyMeasCond MeasCond
	    {
	        get { return measCond; }
	        set { measCond = value; }
	    }
	    /// <summary>
	    /// An intact test is valid only when its TTyMeasCond reports valid. The curves and
	    /// pressures take no part in that answer.
	    /// </summary>
	    public override bool IsValid()
	    {
	        return measCond.IsValid();
	    }
	}

	#endregion

	#region TEtfPerfTest

	/// <summary>
	/// One sample of a pressure-over-time trace, with both coordinates starting at the -32767
	/// sentinel.
	/// </summary>
	public class TPressurePoint : BriteMex.Data.Common.IBaseElement
	{
	    public const short TimeDefault = -32767;
	    public const short PressureDefault = -32767;

	    [XmlAttribute]
	    [DefaultValue(TimeDefault)]
	    public short Time
	    {
	        get { return _time; }
	        set { _time = value; }
	    }
	    [XmlAttribute]
	    [DefaultValue(PressureDefault)]
	    public short Pressure
	    {
	        get { return _pressure; }
	        set { _pressure = value; }
	    }
	    private short _time = TimeDefault;
	    private short _pressure = PressureDefault;

	    public bool IsValid()
	    {
	        // Only Pressure decides validity. A point that has a Time but still holds the pressure
	        // sentinel counts as invalid.
	        return Pressure != PressureDefault ? true : false;
	    }
	}

	/// <summary>
	/// Fixed array of 200 pressure points.
	/// </summary>
	public class TPressurePoint200 : ArrayOf<TPressurePoint>
	{
	    protected override int GetSize()
	    {
	        return 200;
	    }
	}

	/// <summary>
	/// Perforated-ear Eustachian-tube test: a 200-point pressure trace plus 3-value open and close
	/// point arrays.
	/// </summary>
	[XmlType("BriteMex.Data.Impedance100.TEtfPerfTest")]
	public class TEtfPerfTest : BriteMex.Data.Common.IBaseElement
	{
	    public const short TimeBaseDefault = -32767;

	    public TPressurePoint200 PressurePoint
	    {
	        get { return pressurePoint; }
	        set { pressurePoint = value; }
	    }
	    TPressurePoint200 pressurePoint = new TPressurePoint200();
	    public TdaPa3 OpenPoint
	    {
	        get { return openPoint; }
	        set { openPoint = value; }
	    }
	    TdaPa3 openPoint = new TdaPa3();
	    public TdaPa3 ClosePoint
	    {
	        get { return closePoint; }
	        set { closePoint = value; }
	    }
	    TdaPa3 closePoint = new TdaPa3();
	    public bool IsValid()
	    {
	        // Valid as soon as the pressure trace has at least one element. The points' own
	        // IsValid results are not checked.
	        return (pressurePoint.Count > 0) ? true : false;
	    }
	}

	#endregion

	#region TTympTest

	/// <summary>
	/// Fixed array of 3 tympanometry tests.
	/// </summary>
	public class TTympTest3 : ArrayOf<TTympTest>
	{
	    protected override int GetSize()
	    {
	        return 3;
	    }
	}

	#endregion

	#region TReflexTest

	/// <summary>
	/// Fixed array of 16 reflex tests.
	/// </summary>
	public class TReflexTest16 : ArrayOf<TReflexTest>
	{
	    protected override int GetSize()
	    {
	        return 16;
	    }
	}

	#endregion

	#region TEtfIntactTest

	/// <summary>
	/// Fixed array holding a single intact Eustachian-tube test.
	/// </summary>
	public class TEtfIntactTest1 : ArrayOf<TEtfIntactTest>
	{
	    protected override int GetSize()
	    {
	        return 1;
	    }
	}

	#endregion

	#region TEtfPerfTest

	/// <summary>
	/// Fixed array holding a single perforated Eustachian-tube test.
	/// </summary>
	public class TEtfPerfTest1 : ArrayOf<TEtfPerfTest>
	{
	    protected override int GetSize()
	    {
	        return 1;
	    }
	}

	#endregion

	#region TImpedanceSession

	/// <summary>
	/// The session root. XmlType and XmlRoot both use the nameSpace constant, so the root element
	/// and its type are namespace-qualified. The class adds the perforated test to the members
	/// inherited from the base.
	/// </summary>
	[XmlType(Namespace = nameSpace)]
	[XmlRoot(Namespace = nameSpace)]
	public class TImpedanceSession : TImpedanceSessionBase
	{
	    public const string nameSpace = "urn:schemas-jaldera-com:impedance100";
	    /// <summary>
	    /// Holds the CLR namespace name as a string, kept apart from the XML namespace in
	    /// nameSpace.
	    /// </summary>
	    public const string currentNameSpace = "BriteMex.Data.Impedance100";
	    public TEtfPerfTest1 EtfPerforatedTest
	    {
	        get { return etfPerforatedTest; }
	        set { etfPerforatedTest = value; }
	    }
	    private TEtfPerfTest1 etfPerforatedTest = new TEtfPerfTest1();
	}

	#endregion

	#region TImpedanceSessionBase

	/// <summary>
	/// Holds the three test collections shared by all sessions in this namespace, each created at
	/// construction so callers can index into them straight away.
	/// </summary>
	public class TImpedanceSessionBase
	{
	    private TTympTest3 _tympTest = new TTympTest3();
	    private TReflexTest16 _reflexTest = new TReflexTest16();
	    private TEtfIntactTest1 _etfIntactTest = new TEtfIntactTest1();

	    public TTympTest3 TympTest
	    {
	        get { return _tympTest; }
	        set { _tympTest = value; }
	    }
	    public TReflexTest16 ReflexTest
	    {
	        get { return _reflexTest; }
	        set { _reflexTest = value; }
	    }
	    public TEtfIntactTest1 EtfIntactTest
	    {
	        get { return _etfIntactTest; }
	        set { _etfIntactTest = value; }
	    }

	    /// <summary>
	    /// Hands the copy to Common.Helper.CopyElements. It passes this session as the first
	    /// argument, format100_X as the second, and the derived TImpedanceSession type as the
	    /// third. Because the method is protected internal virtual, a subclass can replace it.
	    /// </summary>
	    protected internal virtual void Initialize(TImpedanceSessionBase format100_X)
	    {
	        Common.Helper.CopyElements(this, format100_X, typeof(TImpedanceSession));
	    }
	}

	#endregion

	#region Size

	/// <summary>
	/// Size constants for each type of this layout. TPressurePoint = 4 matches its two Int16 fields
	/// at Int16 = 2 each.
	/// </summary>
	public class Size
	{
	    public const int TComplUnit = 4;
	    public const int TComplVal = 4;
	    public const int TCompliance = 8;
	    public const int TComplPoint = 6;
	    public const int TComplCrv = 1504;
	    public const int TGradient = 6;
	    public const int TTyMeasCond = 6;
	    public const int TTympTest = 1538;

	    public const int TReflexPoint = 6;
	    public const int TReflexCrv = 772;

	    public const int TImpMeasCond = 22;
	    public const int TReflexTest = 796;

	    public const int TEtfIntactTest = 4532;

	    public const int TPressurePoint = 4;
	    /// <summary>
	    /// This value is 2 more than TEtfPerfTest in the Zodiac Size class (812), and
	    /// TImpedanceSession below is likewise 2 more (22696 against 22694).
	    /// </summary>
	    public const int TEtfPerfTest = 814;

	    public const int TImpedanceSession = 22696;

	    public const int Int16 = 2;
	}

	#endregion
}

namespace BriteMex.Data.Impedance100_Zodiac
{
    #region TEtfPerfTest

    /// <summary>
    /// A separate 200-element pressure-point array for the Zodiac layout. Its elements are the
    /// Impedance100 TPressurePoint type.
    /// </summary>
    public class TPressurePoint200 : ArrayOf<BriteMex.Data.Impedance100.TPressurePoint>
    {
        protected override int GetSize()
        {
            return 200;
        }
    }

    /// <summary>
    /// Mirrors the Impedance100 TEtfPerfTest in the Zodiac layout. Its own XmlType name keeps it
    /// apart from that type in XmlSerializer.
    /// </summary>
    [XmlType("BriteMex.Data.Impedance100_Zodiac.TEtfPerfTest")]
    public class TEtfPerfTest : BriteMex.Data.Common.IBaseElement
    {
        public const short TimeBaseDefault = -32767;

        public TPressurePoint200 PressurePoint
        {
            get { return pressurePoint; }
            set { pressurePoint = value; }
        }
        TPressurePoint200 pressurePoint = new TPressurePoint200();
        public BriteMex.Data.Impedance100.TdaPa3 OpenPoint
        {
            get { return openPoint; }
            set { openPoint = value; }
        }
        BriteMex.Data.Impedance100.TdaPa3 openPoint = new BriteMex.Data.Impedance100.TdaPa3();
        public BriteMex.Data.Impedance100.TdaPa3 ClosePoint
        {
            get { return closePoint; }
            set { closePoint = value; }
        }
        BriteMex.Data.Impedance100.TdaPa3 closePoint = new BriteMex.Data.Impedance100.TdaPa3();
        public bool IsValid()
        {
            return (pressurePoint.Count > 0) ? true : false;
        }

        /// <summary>
        /// Builds a new Impedance100 TEtfPerfTest and copies the trace, open points and close
        /// points into it, so the result shares no member objects with the source. Inside this
        /// namespace the unqualified TPressurePoint200 resolves to the Zodiac class. The zodiac
        /// argument must be non-null.
        /// </summary>
        public static explicit operator BriteMex.Data.Impedance100.TEtfPerfTest(TEtfPerfTest zodiac)
        {
            BriteMex.Data.Impedance100.TEtfPerfTest noah = new BriteMex.Data.Impedance100.TEtfPerfTest();

            Common.Helper.CopyElements(noah.PressurePoint, zodiac.PressurePoint, typeof(TPressurePoint200));
            Common.Helper.CopyElements(noah.OpenPoint, zodiac.OpenPoint, typeof(Impedance100.TdaPa3));
            Common.Helper.CopyElements(noah.ClosePoint, zodiac.ClosePoint, typeof(Impedance100.TdaPa3));

            return noah;
        }
    }

    public class TEtfPerfTest1 : ArrayOf<TEtfPerfTest>
    {
        protected override int GetSize()
        {
            return 1;
        }
        public static explicit operator BriteMex.Data.Impedance100.TEtfPerfTest1(TEtfPerfTest1 zodiac)
        {
            BriteMex.Data.Impedance100.TEtfPerfTest1 noah = new BriteMex.Data.Impedance100.TEtfPerfTest1();
            // Copies up to the source's Count, converting each element through the TEtfPerfTest
            // operator above. The new array's indexer must accept every index below zodiac.Count,
            // and both arrays are declared with size 1.
            for (int i = 0; i < zodiac.Count;i++)
            {
                noah[i] = (BriteMex.Data.Impedance100.TEtfPerfTest)zodiac[i];
            }
            return noah;
        }
    }
    #endregion

    #region TImpedanceSession

    /// <summary>
    /// The Zodiac session does not derive from TImpedanceSessionBase. It reuses the Impedance100
    /// arrays for tympanometry, reflex and intact tests, but has its own perforated-test array.
    /// </summary>
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    public class TImpedanceSession
    {
        public const string nameSpace = "urn:schemas-jaldera-com:Impedance100_Zodiac";
        public const string currentNameSpace = "BriteMex.Data.Impedance100_Zodiac";

        public BriteMex.Data.Impedance100.TTympTest3 TympTest
        {
            get { return tympTest; }
            set { tympTest = value; }
        }
        BriteMex.Data.Impedance100.TTympTest3 tympTest = new BriteMex.Data.Impedance100.TTympTest3();
        public BriteMex.Data.Impedance100.TReflexTest16 ReflexTest
        {
            get { return reflexTest; }
            set { reflexTest = value; }
        }
        BriteMex.Data.Impedance100.TReflexTest16 reflexTest = new BriteMex.Data.Impedance100.TReflexTest16();
        public BriteMex.Data.Impedance100.TEtfIntactTest1 EtfIntactTest
        {
            get { return etfIntactTest; }
            set { etfIntactTest = value; }
        }
        BriteMex.Data.Impedance100.TEtfIntactTest1 etfIntactTest = new BriteMex.Data.Impedance100.TEtfIntactTest1();
        public TEtfPerfTest1 EtfPerforatedTest
        {
            get { return etfPerforatedTest; }
            set { etfPerforatedTest = value; }
        }
        TEtfPerfTest1 etfPerforatedTest = new TEtfPerfTest1();

        /// <summary>
        /// The three shared collections are copied straight into a new Impedance100 session. The
        /// perforated tests must first go through the explicit TEtfPerfTest1 operator, because the
        /// element types differ between the two layouts. Here the unqualified TEtfPerfTest1
        /// resolves to the Zodiac class.
        /// </summary>
        public static explicit operator BriteMex.Data.Impedance100.TImpedanceSession(TImpedanceSession zodiac)
        {
            BriteMex.Data.Impedance100.TImpedanceSession noah = new BriteMex.Data.Impedance100.TImpedanceSession();

            Common.Helper.CopyElements(noah.TympTest, zodiac.TympTest, typeof(Impedance100.TTympTest3));
            Common.Helper.CopyElements(noah.ReflexTest, zodiac.ReflexTest, typeof(Impedance100.TReflexTest16));
            Common.Helper.CopyElements(noah.EtfIntactTest, zodiac.EtfIntactTest, typeof(Impedance100.TEtfIntactTest1));
            Common.Helper.CopyElements(noah.EtfPerforatedTest, (BriteMex.Data.Impedance100.TEtfPerfTest1)zodiac.EtfPerforatedTest, typeof(TEtfPerfTest1));

            return noah;
        }
    }

    /// <summary>
    /// Same constants as the Impedance100 Size class except TEtfPerfTest and TImpedanceSession.
    /// </summary>
    internal class Size
    {
        public const int TComplUnit = 4;
        public const int TComplVal = 4;
        public const int TCompliance = 8;
        public const int TComplPoint = 6;
        public const int TComplCrv = 1504;
        public const int TGradient = 6;
        public const int TTyMeasCond = 6;
        public const int TTympTest = 1538;

        public const int TReflexPoint = 6;
        public const int TReflexCrv = 772;

        public const int TImpMeasCond = 22;
        public const int TReflexTest = 796;

        public const int TEtfIntactTest = 4532;

        public const int TPressurePoint = 4;
        /// <summary>
        /// 200 points × 4 = 800, plus two 3-value Int16 arrays at 6 each, gives 800 + 6 + 6 = 812.
        /// </summary>
        public const int TEtfPerfTest = 812;

        public const int TImpedanceSession = 22694;

        public const int Int16 = 2;
    }
    #endregion

}

namespace BriteMex.Data.Impedance100_NOAHAud
{
    /// <summary>
    /// Inherits every member of the Zodiac session. It changes only the XML namespace and adds its
    /// own conversion to the Impedance100 session.
    /// </summary>
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    public class TImpedanceSession : Impedance100_Zodiac.TImpedanceSession
    {
        public const string nameSpace = "urn:schemas-jaldera-com:Impedance100_NOAHAud";

        /// <summary>
        /// A cast from this type picks this operator over the inherited Zodiac one, because C#
        /// prefers the most specific source type. The copy steps are the same, and the perforated
        /// tests are converted through the Zodiac TEtfPerfTest1 operator before copying.
        /// </summary>
        public static explicit operator BriteMex.Data.Impedance100.TImpedanceSession(TImpedanceSession noahAud)
        {
            BriteMex.Data.Impedance100.TImpedanceSession noah = new Impedance100.TImpedanceSession();

            Common.Helper.CopyElements(noah.TympTest, noahAud.TympTest, typeof(Impedance100.TTympTest3));
            Common.Helper.CopyElements(noah.ReflexTest, noahAud.ReflexTest, typeof(Impedance100.TReflexTest16));
            Common.Helper.CopyElements(noah.EtfIntactTest, noahAud.EtfIntactTest, typeof(Impedance100.TEtfIntactTest1));
            Common.Helper.CopyElements(noah.EtfPerforatedTest, (Impedance100.TEtfPerfTest1)noahAud.EtfPerforatedTest, typeof(Impedance100.TEtfPerfTest1));

            return noah;
        }
    }
}
