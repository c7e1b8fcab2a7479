/*
 * Holds an FFT measurement record with two parts, speech mapping and occlusion. Each part holds a
 * 161-point frequency axis and up to six curve sets, and the types carry XML and binary serializer
 * attributes. Fixed-size arrays are allocated up front and filled with the UndefInt sentinel.
 * Count properties report how many leading entries are defined by finding the first undefined
 * slot, so data must be written from index 0 without gaps. A curve set counts as present when its
 * measurement condition has a curve type or a reference level.
 */
namespace BriteMex.Data.SpeechMapping0 {
    using System.Xml.Serialization;
    using NorsaVel.BinarySerializer;
    using System.Runtime.InteropServices;
    using System;
    using BriteMex.Data.Common;
    
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:othermeasurement_0_0_9651")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:schemas-jaldera-com:othermeasurement_0_0_9651")]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.FftUncalibrated, BriteMex.Data.Common.NoahDataPart.Public, 0, 0, 9651)]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.FftCalibrated, BriteMex.Data.Common.NoahDataPart.Public, 0, 0, 9651)]
    public class SpeechMappinOcclusion {

        public const string nameSpace = "urn:schemas-jaldera-com:othermeasurement_0_0_9651";

        /// <summary>
        /// Both parts start as fresh empty instances, so a new object exposes no null members; the
        /// setters accept any value, including null.
        /// </summary>
        private TSpeechMappingData _SpeechMapping = new TSpeechMappingData();

        private TSpeechMappingData _Occlusion = new TSpeechMappingData();

        public SpeechMappinOcclusion() {
        }
        
        public TSpeechMappingData SpeechMapping {
            get {
                return this._SpeechMapping;
            }
            set {
                this._SpeechMapping = value;
            }
        }
        
        public TSpeechMappingData Occlusion {
            get {
                return this._Occlusion;
            }
            set {
                this._Occlusion = value;
            }
        }
    }
    
    public class TSpeechMappingData {

        private TInt161 _Frequency = new TInt161();

        private TFftCurve6 _FftCurve = new TFftCurve6();

        public TSpeechMappingData() {
        }

        public TInt161 Frequency {
            get {
                return this._Frequency;
            }
            set {
                this._Frequency = value;
            }
        }
        
        public TFftCurve6 FftCurve {
            get {
                return this._FftCurve;
            }
            set {
                this._FftCurve = value;
            }
        }
    }
    
    public class TInt161 : NorsaVel.BinarySerializer.ListHelperBase {
        
        /// <summary>
        /// Each of the 161 slots starts as UndefInt, so Count on a new instance is 0.
        /// </summary>
        private readonly int[] _Ints = new int[161];

        public TInt161() {
            for (var i = 0; i < _Ints.Length; i++) {
                _Ints[i] = Defines.UndefInt;
            }
        }
        
        public int this[int index] {
            get { return _Ints[index]; }
            set { _Ints[index] = value; }
        }

        /// <summary>
        /// These are the untyped accessors from ListHelperBase; set unboxes with an (int) cast, so
        /// a boxed value of another type throws InvalidCastException.
        /// </summary>
        protected override object get(int index) {
            return this[index];
        }

        protected override void set(int index, object value) {
            this[index] = (int)value;
        }


        public override int Capacity {
            get {
                return _Ints.Length;
            }
        }

        /// <summary>
        /// Returns the index of the first UndefInt slot, not the number of defined values. If slots
        /// 0–9 hold data and slot 10 is UndefInt, Count is 10 even when later slots hold values. If
        /// no slot is UndefInt, it is 161. Storing -32767 as real data therefore cuts the list at
        /// that point.
        /// </summary>
        public override int Count {
            get {
                for (var i = 0; i < Capacity; i++) {
                    if (_Ints[i] == Defines.UndefInt) { 
                        return i; 
                    }
                }
                return Capacity;
            }
        }
    }
    
    public class TFftCurve6 : NorsaVel.BinarySerializer.ListHelperBase {
        
        private readonly TFftCurveSet[] _TFftCurveSets = new TFftCurveSet[6];

        /// <summary>
        /// Every one of the six slots gets its own curve set, so Count can call IsValid without
        /// meeting null unless the indexer has stored null.
        /// </summary>
        public TFftCurve6() {
			for (int i = 0; i < _TFftCurveSets.Length; i++) {
                _TFftCurveSets[i] = new TFftCurveSet();
            }
        }
        
        public TFftCurveSet this[int index] {
            get { return _TFftCurveSets[index]; }
            set { _TFftCurveSets[index] = value; }
        }
        
        protected override object get(int index) {
            return this[index];
        }

        protected override void set(int index, object value) {
            this[index] = (TFftCurveSet)value;
        }


        public override int Capacity {
            get {
                return _TFftCurveSets.Length;
            }
        }
        
        /// <summary>
        /// Stops at the first set whose measurement condition is invalid. With sets 0 and 1 valid
        /// and set 2 default, Count is 2.
        /// </summary>
        public override int Count {
            get {
                for (var i = 0; i < Capacity; i++) {
                    if (!_TFftCurveSets[i].IsValid()) { 
                        return i; 
                    }
                }
                return Capacity;
            }
        }
    }
    
    public class TColor {
        private short red;
		private short green;
		private short blue;


        public TColor() {
        }

        /// <summary>
        /// Assigns the fields directly and skips the property checks; byte arguments always fall
        /// within 0–255.
        /// </summary>
        public TColor(byte red, byte green, byte blue) {
            this.red = red;
            this.green = green;
            this.blue = blue;

        }

		public short Red
		{
			get { return red; }
			set
			{
				// UndefInt becomes 0 and values above 255 throw, while other negative values pass
				// through unchanged; the Green and Blue setters follow the same rule.
				if (value == Defines.UndefInt) { value = 0; }
				if (value > 255) { throw new ArgumentOutOfRangeException("Value of Color field is max 255"); }
				red = (short)value;
			}
		}

		public short Green
		{
			get { return green; }
			set
			{
				if (value == Defines.UndefInt) { value = 0; }
				if (value > 255) { throw new ArgumentOutOfRangeException("Value of Color field is max 255"); }
				green = (short)value;
			}
		}

		public short Blue
		{
			get { return blue; }
			set
			{
				if (value == Defines.UndefInt) { value = 0; }
				if (value > 255) { throw new ArgumentOutOfRangeException("Value of Color field is max 255"); }
				blue = (short)value;
			}
		}


		public static System.Drawing.Color ToColor(TColor color) {
			// The three-argument FromArgb yields an opaque color. Because FromColor keeps only R,
			// G and B, a round trip drops the alpha channel.
			return System.Drawing.Color.FromArgb(color.red, color.green, color.blue);
		}
		public static TColor FromColor(System.Drawing.Color color) {
			return new TColor(color.R, color.G, color.B);
		}
    }
    
    public class TFftCurveSet {
        
        /// <summary>
        /// Starts as an all-zero color from the default constructor.
        /// </summary>
        private TColor color = new TColor();

		private int colorIndex;

		private int measurementIndex;
        
        private string _LegendDescr = string.Empty;
        
        private TNOAHDateAndTime _TimeStamp = new TNOAHDateAndTime();
        
        private TMeasCond _MeasCond = new TMeasCond();
        
        private TInt161 _AverageCurve = new TInt161();
        
        private TInt161 _PeakCurve = new TInt161();

        public TFftCurveSet() {
        }

        public TColor NoahColor {
            get {
                return this.color;
            }
            set {
                this.color = value;
            }
        }

		/// <summary>
		/// Kept out of XML so the color is written only once, through NoahColor.
		/// </summary>
		[XmlIgnore()]
		public System.Drawing.Color Color {
			get {
				return TColor.ToColor(color);
			}
			set {
				color = TColor.FromColor(value);
			}
		}

        public int ColorIndex {
            get {
                return this.colorIndex;
            }
            set {
                this.colorIndex = value;
            }
        }
        
        public int MeasurementIndex {
            get {
                return this.measurementIndex;
            }
            set {
                this.measurementIndex = value;
            }
        }
        
        /// <summary>
        /// Derived from the description's length, for example 8 for an 8-character legend. The
        /// empty setter lets a deserializer assign a value that has no effect.
        /// </summary>
        public short LenLegendDescr {
            get { return (short)_LegendDescr.Length; }
            set {}
        }
        
        /// <summary>
        /// The binary serializer's attribute gives this string a fixed length of 81 with Unicode
        /// characters.
        /// </summary>
        [NorsaVel.BinarySerializer.ConstantString(81, CharSet.Unicode)]
        public string LegendDescr {
            get {
                return this._LegendDescr;
            }
            set {
                this._LegendDescr = value;
            }
        }
        
        public TNOAHDateAndTime TimeStamp {
            get {
                return this._TimeStamp;
            }
            set {
                this._TimeStamp = value;
            }
        }
        
        public TMeasCond MeasCond {
            get {
                return this._MeasCond;
            }
            set {
                this._MeasCond = value;
            }
        }
        
        public TInt161 AverageCurve {
            get {
                return this._AverageCurve;
            }
            set {
                this._AverageCurve = value;
            }
        }
        
        public TInt161 PeakCurve {
            get {
                return this._PeakCurve;
            }
            set {
                this._PeakCurve = value;
            }
        }


        /// <summary>
        /// A curve set's validity depends only on its measurement condition; the color, legend and
        /// curves are not checked.
        /// </summary>
        internal bool IsValid() {
            return _MeasCond.IsValid();
        }
    }

    
    /// <summary>
    /// The implicit values are NoType 0, Spl 1 and Gain 2. Unknown shares 0 with NoType, so either
    /// name makes a condition count as typeless.
    /// </summary>
    public enum CurveType {
        
        NoType,
        
        Spl,
        
        Gain,
        
        // names the vsm state store (509) uses (area vsm)
        Unknown = NoType,
        Measurement = 3,
        IndividualCurve = 4
    }
    
    public class TMeasCond {
        
        /// <summary>
        /// Defaults to NoType (0).
        /// </summary>
        private CurveType _CurveType;
        
        /// <summary>
        /// Starts undefined, so together with NoType a new condition is invalid.
        /// </summary>
        private short _ReferenceLevel = Defines.UndefInt;
        
        private string _SoundSourceDescr = string.Empty;


        public CurveType CurveType {
            get {
                return this._CurveType;
            }
            set {
                this._CurveType = value;
            }
        }
        
        public short ReferenceLevel {
            get {
                return this._ReferenceLevel;
            }
            set {
                this._ReferenceLevel = value;
            }
        }
        
        /// <summary>
        /// Like LenLegendDescr, this is computed from the string, and its setter discards the
        /// value.
        /// </summary>
        public short LenSoundSource {
            get {
                return (short)_SoundSourceDescr.Length;
            }
            set {
            }
        }
        
        [NorsaVel.BinarySerializer.ConstantString(41, CharSet.Unicode)]
        public string SoundSourceDescr {
            get {
                return this._SoundSourceDescr;
            }
            set {
                this._SoundSourceDescr = value;
            }
        }

		/// <summary>
		/// Either field is enough. CurveType Spl with an undefined ReferenceLevel is valid, and
		/// NoType with ReferenceLevel 0 is also valid. Only both defaults make it invalid, which
		/// ends TFftCurve6.Count at that set.
		/// </summary>
		internal bool IsValid() {
			return (_CurveType != CurveType.NoType) || 
				(_ReferenceLevel != Defines.UndefInt);
		}
    }

	public struct Defines {
		/// <summary>
		/// Sentinel for "no value", used as the initial fill for TInt161 slots and ReferenceLevel.
		/// It fits in a short, so it can be compared against both int and short fields.
		/// </summary>
		public const short UndefInt = -32767;
	}
}
