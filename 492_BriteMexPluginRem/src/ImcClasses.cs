/*
 * Models the data exchanged as IMC structures: curve sets with fixed slot counts, presenter ids,
 * versions, size-limited encoded strings and error records. ImcCurve keeps four short arrays whose
 * length follows the resolution (21 points for one-third octave, otherwise 161). Setting
 * CurveResolution is what allocates and fills them, so it must run before the curve accessors are
 * used. StringClass stores text as encoded bytes in a buffer whose size each subclass fixes
 * through MaxBytes. ErrorInfo and ImcSoundPresenterId build on its 500-byte and 160-byte variants.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// A set of up to four curves, plus left and right insertion gain and percentile arrays, all
    /// sized by CurveResolution.
    /// </summary>
    public class ImcCurve
    {
        /// <summary>
        /// Number of preallocated curves. subsequently, the curve hast the allocated size. needed for xmlserialization with xml schema
        /// </summary>
        const int allocatedCurveCount = 4;

        public ImcCurve()
        {
        }

        /// <summary>
        /// initialValue is assigned before CurveResolution because the resolution setter fills
        /// every curve entry with it; in the other order the arrays would be filled with the
        /// default -32767. The cast of curveCount to short keeps only the low 16 bits of values
        /// outside the short range.
        /// </summary>
        public ImcCurve(CurveDataType curveDataType, DataContent dataContent, ActionSide actionSide,
            int curveCount, ImcCurveResolution curveResolution, short initialValue = -32767)
        {
            this.initialValue = initialValue;
            this.CurveDataType = curveDataType;
            this.DataContent = dataContent;
            this.ActionSide = actionSide;
            this.CurveCount = (short)curveCount;
            this.CurveResolution = curveResolution;
        }

        private CurveDataType curveDataType;
        private ImcCurveResolution curveResolution;
        private ActionSide actionSide;
        private DataContent dataContent;
        /// <summary>
        /// -32768 marks a count that has not been set; ToString then prints no curves.
        /// </summary>
        private short curveCount = -32768;
        private short initialValue = -32767;

        /// <summary>
        /// Stays empty until CurveResolution is set, so the indexer and CurveA to CurveD throw
        /// ArgumentOutOfRangeException before then.
        /// </summary>
        private List<short[]> curve = new List<short[]>();

        public CurveDataType CurveDataType
        {
            get
            {
                return curveDataType;
            }
            set
            {
                curveDataType = value;
            }
        }
        public DataContent DataContent
        {
            get
            {
                return dataContent;
            }
            set
            {
                dataContent = value;
            }
        }
        public ActionSide ActionSide
        {
            get
            {
                return actionSide;
            }
            set
            {
                actionSide = value;
            }
        }
        public short CurveCount
        {
            get
            {
                return curveCount;
            }
            set
            {
                curveCount = value;
            }
        }
        public ImcCurveResolution CurveResolution
        {
            get
            {
                return curveResolution;
            }
            set
            {
                var curveCount = this.CurveCount; // easy to see this in the debugger

                this.curveResolution = value;
                // Each set appends four arrays of 21 or 161 entries, then the next loop writes
                // initialValue into every array the list holds.
                for (int i = 0; i < ImcCurve.allocatedCurveCount; i++)
                {
                    this.curve.Add(new short[value == ImcCurveResolution.One3rdOctave ? 21 : 161]);
                }
                for (int i = 0; i < this.curve.Count; i++)
                {
                    for (int j = 0; j < this.curve[i].Length; j++)
                    {
                        this.curve[i][j] = this.initialValue;
                    }
                }

                // The insertion gain arrays are rebuilt at the new length and filled with -32767,
                // whatever initialValue is.
                this.InsertionGainLeft = new short[this.curveResolution == ImcCurveResolution.One3rdOctave ? 21 : 161];
                this.InsertionGainRight = new short[this.curveResolution == ImcCurveResolution.One3rdOctave ? 21 : 161];
                for (int i = 0; i < InsertionGainLeft.Length; i++)
                {
                    this.InsertionGainLeft[i] = -32767;
                    this.InsertionGainRight[i] = -32767;
                }

                // The percentile dictionaries are replaced with fresh Lower and Upper arrays for
                // each side, left at zero.
                this.PercentileLeft = new Dictionary<Percentile, short[]>();
                this.PercentileLeft.Add(Percentile.Lower, new short[this.curveResolution == ImcCurveResolution.One3rdOctave ? 21 : 161]);
                this.PercentileLeft.Add(Percentile.Upper, new short[this.curveResolution == ImcCurveResolution.One3rdOctave ? 21 : 161]);
                this.PercentileRight = new Dictionary<Percentile, short[]>();
                this.PercentileRight.Add(Percentile.Lower, new short[this.curveResolution == ImcCurveResolution.One3rdOctave ? 21 : 161]);
                this.PercentileRight.Add(Percentile.Upper, new short[this.curveResolution == ImcCurveResolution.One3rdOctave ? 21 : 161]);
            }
        }
        public int CurveLength
        {
            get
            {
                // Derived from the resolution alone, not from the stored arrays: One3rdOctave
                // gives 21, any other value gives 161.
                return (CurveResolution == ImcCurveResolution.One3rdOctave ? 21 : 161);
            }
        }


        /// <summary>
        /// The properties that follows are only needed for the serialization into ImcDataset
        /// </summary>
        [XmlIgnore]
        public short[] this[int curveIndex]
        {
            get
            {
                return this.curve[curveIndex];
            }
            set
            {
                this.curve[curveIndex] = value;
            }
        }

        /// <summary>
        /// CurveA to CurveD map to list slots 0 to 3, which the resolution setter creates.
        /// </summary>
        public short[] CurveA
        {
            get
            {
                return this.curve[0];
            }
            set
            {
                this.curve[0] = value;
            }
        }
        public short[] CurveB
        {
            get
            {
                return this.curve[1];
            }
            set
            {
                this.curve[1] = value;
            }
        }
        public short[] CurveC
        {
            get
            {
                return this.curve[2];
            }
            set
            {
                this.curve[2] = value;
            }
        }
        public short[] CurveD
        {
            get
            {
                return this.curve[3];
            }
            set
            {
                this.curve[3] = value;
            }
        }

        [XmlIgnore]
        public short[] InsertionGainLeft { get; set; }
        [XmlIgnore]
        public short[] InsertionGainRight { get; set; }


        /// <summary>
        /// DataContent.Percentile curves, LowerUpper
        /// </summary>
        [XmlIgnore]
        public Dictionary<Percentile, short[]> PercentileLeft { get; set; }
        [XmlIgnore]
        public Dictionary<Percentile, short[]> PercentileRight { get; set; }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(string.Format("IMCCurve Content: {0} Count: {1} Resolution: {2}", DataContent, CurveCount, CurveResolution));
            // Prints CurveCount curves of CurveLength values each; a count above the number of
            // allocated arrays throws, and the default count of -32768 prints only the header.
            for (int i = 0; i < CurveCount; i++)
            {
                sb.Append(string.Format("\r\nCurveNo {0}: ", i));
                for (int j = 0; j < CurveLength; j++)
                {
                    if (j > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(string.Format("{0}", curve[i][j].ToString()));
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Holds two presenter ids for one side, each stored as a 160-byte encoded string.
    /// </summary>
    public class ImcSoundPresenterId
    {
        public ActionSide ActionSide { get; set; }


        StringClass160 presenterIdA = new StringClass160();
        public StringClass160 PresenterIdA
        {
            get
            {
                return this.presenterIdA;
            }
            set
            {
                this.presenterIdA = value;
            }
        }

        StringClass160 presenterIdB = new StringClass160();
        public StringClass160 PresenterIdB
        {
            get
            {
                return this.presenterIdB;
            }
            set
            {
                this.presenterIdB = value;
            }
        }

        [XmlIgnore]
        public StringClass160 this[int index]
        {
            get
            {
                // Index 0 selects A; every other index, negatives included, selects B.
                return index == 0 ? this.presenterIdA : this.presenterIdB;
            }
            set
            {
                if (index == 0)
                {
                    this.presenterIdA = value;
                }
                else
                {
                    this.presenterIdB = value;
                }
            }
        }
    }

    /// <summary>
    /// A four-part version number; the parameterless constructor leaves all four parts at zero.
    /// </summary>
    public class ImcVersion
    {
        public ImcVersion()
        {
        }

        public ImcVersion(int major, int minor, int build, int revision)
        {
            this.Major = major;
            this.Minor = minor;
            this.Build = build;
            this.Revision = revision;
        }

        public int Major { get; set; }
        public int Minor { get; set; }
        public int Revision { get; set; }
        public int Build { get; set; }
    }

    /// <summary>
    /// Caps encoded text at 160 bytes; the text constructor encodes at once through SetString.
    /// </summary>
    public class StringClass160 : StringClass
    {
        public StringClass160()
        {
        }

        public StringClass160(string text, EncodingCode encoding)
        {
            SetString(text, encoding);
        }

        protected override short MaxBytes
        {
            get
            {
                return 160;
            }
        }
    }

    /// <summary>
    /// Caps encoded text at 500 bytes; it has no text constructor, so callers fill it through
    /// SetString.
    /// </summary>
    public class StringClass500 : StringClass
    {
        protected override short MaxBytes
        {
            get
            {
                return 500;
            }
        }
    }

    public abstract class StringClass
    {
        public StringClass()
        {
            // The abstract MaxBytes is called from the base constructor, so each override must
            // return its size without relying on anything set in the subclass constructor body,
            // which has not run yet.
            this.Buffer = new byte[MaxBytes];
        }

        protected abstract short MaxBytes { get; }

        /// <summary>
        /// Encoding is stored even when it is not recognized; in that case Buffer and ByteCount
        /// keep their previous content.
        /// </summary>
        public void SetString(string text, EncodingCode encoding)
        {
            Encoding = encoding;

            System.Text.Encoding encoder = null;

            encoder = GetEncoder(encoding);

            if (null != encoder)
            {
                string txt = text ?? string.Empty;
                // Drops one trailing character at a time until the encoded size fits. For example,
                // 100 characters in Unicode take 200 bytes and are cut to 80 characters (160
                // bytes) in the 160-byte class. A null text is stored as an empty string with
                // ByteCount zero.
                while (encoder.GetByteCount(txt) > this.MaxBytes)
                {
                    txt = txt.Substring(0, txt.Length - 1);
                }
                byte[] buffer = encoder.GetBytes(txt);
                ByteCount = (short)buffer.Length;
                // Only the first ByteCount bytes are overwritten; later bytes keep earlier
                // content, but GetString never reads them.
                Array.Copy(buffer, Buffer, ByteCount);
            }
        }

        private static System.Text.Encoding GetEncoder(EncodingCode encoding)
        {
            // Maps the three supported codes to the framework encodings; any other code yields
            // null.
            switch (encoding)
            {
                case EncodingCode.Unicode:
                    return System.Text.Encoding.Unicode;
                case EncodingCode.UTF8:
                    return System.Text.Encoding.UTF8;
                case EncodingCode.ASCII:
                    return System.Text.Encoding.ASCII;
                default:
                    return null;
            }
        }

        public string GetString()
        {
            // Decodes only the first ByteCount bytes, and Encoding must be one of the three
            // supported codes, because a null encoder makes this call throw.
            return GetEncoder(this.Encoding).GetString(this.Buffer, 0, this.ByteCount);

        }

        public EncodingCode Encoding { get; set; }

        public short ByteCount { get; set; }

        public byte[] Buffer { get; set; }

        public override string ToString()
        {
            return GetString();
        }
    }

    public class ErrorInfo
    {
        /// <summary>
        /// Starts with an empty 500-byte string, so ImcString is non-null after construction.
        /// </summary>
        public ErrorInfo()
        {
            this.ImcString = new StringClass500();
        }

        public ErrorInfo(ErrorCode errorCode, string errorMessage)
            : this()
        {
            this.ErrorCode = errorCode;
            // Stored as UTF-16, so a message keeps at most 250 UTF-16 code units within the 500
            // bytes.
            this.ImcString.SetString(errorMessage, EncodingCode.Unicode);
        }

        public ErrorCode ErrorCode { get; set; }

        public StringClass500 ImcString { get; set; }
    }
}
