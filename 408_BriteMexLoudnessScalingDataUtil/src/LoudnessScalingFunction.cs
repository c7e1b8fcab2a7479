/*
 * Holds one frequency's loudness scaling measurement and reads or writes the norm curves it is
 * compared against. LoudnessScalingFunction keeps the measured points in Data and fits a curve
 * through the points not marked Excluded. From that fit it derives the three Result points, and
 * from a supplied norm fit it derives the three Norm points. LoudnessScalingNormCurve keeps lower,
 * mean and upper point lists, and XML serialization sees them only as text of the form "(x, y);
 * (x, y)". LoudnessScalingNormData reads and writes a set of these curves as one XML file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using NorsaVel.BinarySerializer;

namespace BriteMex.LoudnessScaling.DataUtil
{
    public class LoudnessScalingFunction : ICloneable
    {
        private VarList<LoudnessScalingPoint> data;
        /// <summary>
        /// Lazily built fit of the included Data points. Every method here that changes Data or an
        /// Excluded flag sets it back to null. Adding to or editing the list returned by Data
        /// directly does not, so the old fit would still be returned.
        /// </summary>
        private FunctionGraphFit dataFitCache;

        public LoudnessScalingFunction()
        {
            this.Frequency = -32767;
            this.Comment = string.Empty;
            this.Data = new VarList<LoudnessScalingPoint>();
            this.Norm = new VarList<LoudnessScalingPoint>();
            this.Result = new VarList<LoudnessScalingPoint>();
        }
        public int Frequency { get; set; }
        public string Comment { get; set; }
        public VarList<LoudnessScalingPoint> Data
        {
            get { return this.data; }
            set
            {
                this.data = value;
                this.dataFitCache = null; // reset cache
            }
        }

        public VarList<LoudnessScalingPoint> Result { get; set; }
        public VarList<LoudnessScalingPoint> Norm { get; set; }
        public int ExternalResultCount
        {
            // Capped at 3 because UpdateResultFromData produces at most three points; a null list
            // counts as 0.
            get { return this.Result != null ? Math.Min(3, this.Result.Count) : 0; }
        }
        public int ExternalNormCount
        {
            get { return this.Norm != null ? Math.Min(3, this.Norm.Count) : 0; }
        }

        public List<Point> DataPoints
        {
            get
            {
                return this.Data.Select(lsp => lsp.ToPoint()).ToList();
            }
        }

        public List<LoudnessScalingPoint> IncludedData
        {
            get
            {
                return this.Data.Where(lsp => !lsp.Excluded).ToList();
            }
        }

        public List<Point> IncludedDataPoints
        {
            get
            {
                return this.IncludedData.Select(lsp => lsp.ToPoint()).ToList();
            }
        }

        public List<LoudnessScalingPoint> ExcludedData
        {
            get
            {
                return this.Data.Where(lsp => lsp.Excluded).ToList();
            }
        }

        public List<Point> ExcludedDataPoints
        {
            get
            {
                return this.ExcludedData.Select(lsp => lsp.ToPoint()).ToList();
            }
        }

        /// <summary>
        /// Returns the loudness of the first point whose Intensity matches exactly, in tenths as
        /// stored rather than the scaled X of ToPoint. First throws InvalidOperationException when
        /// no point matches.
        /// </summary>
        public short GetLoudness(short intensity)
        {
            return this.Data.First(lsPoint => lsPoint.Intensity == intensity).Loudness;
        }

        public void Remove(LoudnessScalingPoint point)
        {
            // Matches on intensity and loudness only, so every copy of the point is removed
            // whether or not it is excluded.
            this.Data.RemoveAll(lsPoint => lsPoint.EqualityWithoutExcluded(point));
            this.dataFitCache = null;
        }

        public void ChangeExclusionStatus(LoudnessScalingPoint point, bool exclude)
        {
            // Flips the flag on every point with the same intensity and loudness, then drops the
            // cached fit so the next DataFit reflects the new inclusion set.
            foreach (LoudnessScalingPoint lsPoint in this.Data.Where(lsPoint => lsPoint.EqualityWithoutExcluded(point)))
            {
                lsPoint.Excluded = exclude;
            }

            this.dataFitCache = null;
        }

        /// <summary>
        /// Result and Norm are not compared, so two functions with the same frequency, comment and
        /// data are equal even when their derived points differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            LoudnessScalingFunction lsFunction = obj as LoudnessScalingFunction;
            
            if (lsFunction == null)
            {
                return false;
            }

            if (this.Frequency != lsFunction.Frequency)
            {
                return false;
            }

            if (this.Comment != lsFunction.Comment)
            {
                return false;
            }

            if (!this.Data.AreEqualIfOrdered(lsFunction.Data))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Frequency is the only field used in the hash, which keeps equal functions on equal
            // hashes since Equals also requires matching Frequency.
            return this.Frequency;
        }

        public void AddToData(LoudnessScalingPoint point)
        {
            this.dataFitCache = null;
            this.Data.Add(point);
        }

        public void AddToData(short intensity, short loudness, bool excluded = false)
        {
            this.AddToData(new LoudnessScalingPoint(intensity, loudness, excluded));
        }

        public void AddToNorm(LoudnessScalingPoint point)
        {
            this.Norm.Add(point);
        }

        public void AddToResult(LoudnessScalingPoint point)
        {
            this.Result.Add(point);
        }

        /// <summary>
        /// Result is always replaced. It stays empty when no valid fit exists, otherwise it holds
        /// the intensities at which the fit reaches the fixed loudness values 5, 25 and 45.
        /// </summary>
        public void UpdateResultFromData()
        {
            this.Result = new VarList<LoudnessScalingPoint>();
            if (this.DataFit != null)
            {
                List<Point> pts = new List<Point>
                {
                    new Point(this.DataFit.FInverse(5), 5),
                    new Point(this.DataFit.FInverse(25), 25),
                    new Point(this.DataFit.FInverse(45), 45)
                };
                foreach (Point pt in pts)
                {
                    // The fitted X is scaled back to the stored tenths and truncated: an inverse
                    // of 62.37 becomes Intensity 623.
                    this.Result.Add(new LoudnessScalingPoint((short)(pt.X * 10), (short)pt.Y, false));
                }
            }
        }

        /// <summary>
        /// Same derivation as UpdateResultFromData, but it takes the mean curve of the supplied
        /// norm fit. A null fit or null mean leaves Norm empty.
        /// </summary>
        public void UpdateNormFromData(FittedNormDataCurve normFit)
        {
            this.Norm = new VarList<LoudnessScalingPoint>();
            if (normFit != null && normFit.Mean != null)
            {
                List<Point> pts = new List<Point>
                {
                    new Point(normFit.Mean.FInverse(5), 5),
                    new Point(normFit.Mean.FInverse(25), 25),
                    new Point(normFit.Mean.FInverse(45), 45)
                };
                foreach (Point pt in pts)
                {
                    this.Norm.Add(new LoudnessScalingPoint((short)(pt.X * 10), (short)pt.Y, false));
                }
            }
        }

        public object Clone()
        {
            // The three lists come from their own Clone calls and are not shared by reference.
            // Assigning Data through its setter also starts the copy with an empty fit cache.
            LoudnessScalingFunction result = new LoudnessScalingFunction
            {
                Frequency = this.Frequency,
                Comment = this.Comment,
                Data = (VarList<LoudnessScalingPoint>)this.Data.Clone(),
                Result = (VarList<LoudnessScalingPoint>)this.Result.Clone(),
                Norm = (VarList<LoudnessScalingPoint>)this.Norm.Clone()
            };
            return result;
        }

        /// <summary>
        /// Builds the fit from the included points on first use and keeps it until Data changes.
        /// When ArePointsValid rejects the points the result is null, and the check is run again on
        /// every later access.
        /// </summary>
        public FunctionGraphFit DataFit
        {
            get
            {
                if (this.dataFitCache == null)
                {
                    IEnumerable<Point> validPoints =
                        this.Data.Where(d => !d.Excluded).Select(d => d.ToPoint()).ToList();
                    if (FunctionGraphFit.ArePointsValid(validPoints))
                    {
                        this.dataFitCache = new FunctionGraphFit(validPoints);
                    }
                }

                return this.dataFitCache;
            }
        }
    }

    public class LoudnessScalingNormCurve
    {
        /// <summary>
        /// Whole numbers print without decimals and all others with one decimal in invariant
        /// culture: 40.0 gives "40", 40.46 gives "40.5".
        /// </summary>
        private static string ToMyString(double d)
        {
            int i = (int)d;
            if (i == d)
            {
                return i.ToString(CultureInfo.InvariantCulture);
            }

            return d.ToString("F1", CultureInfo.InvariantCulture);
        }

        private static string ToMyString(Point p)
        {
            return "(" + ToMyString(p.X) + ", " + ToMyString(p.Y) + ")";
        }

        /// <summary>
        /// Expects "x,y" with optional parentheses and a dot as the decimal separator. Too few
        /// parts or unparsable numbers throw, and FromString catches this.
        /// </summary>
        private static Point PointFromString(string s)
        {
            string[] v = s.Replace("(", "").Replace(")", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            double x = double.Parse(v[0], CultureInfo.InvariantCulture);
            double y = double.Parse(v[1], CultureInfo.InvariantCulture);
            return new Point(x, y);
        }

        private static string ToString(List<Point> list)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; ++i)
            {
                sb.Append(ToMyString(list[i]));
                if (i != list.Count - 1)
                {
                    sb.Append("; ");
                }
            }
            return sb.ToString();
        }

        private static List<Point> FromString(string text)
        {
            // All whitespace and line breaks are stripped before splitting on ';', so "(0,
            // 0);\n(2.5, 10)" yields two points. Any entry that fails to parse, including the
            // single empty entry of an empty string, is silently skipped.
            string[] ss = text.Replace("\r", "").Replace("\n", "").Replace(" ", "").Replace("\t", "").Split(new[] { ';' });
            List<Point> list = new List<Point>();
            foreach (string s in ss)
            {
                try
                {
                    list.Add(PointFromString(s));
                }
                catch
                {
                }
            }
            return list;
        }

        public LoudnessScalingNormCurve()
        {
            this.Lower = new List<Point>();
            this.Mean = new List<Point>();
            this.Upper = new List<Point>();
            this.Frequency = 1000;
        }

        [XmlAttribute]
        public int Frequency { get; set; }

        [XmlIgnore]
        public List<Point> Lower { get; set; }

        [XmlIgnore]
        public List<Point> Mean { get; set; }

        [XmlIgnore]
        public List<Point> Upper { get; set; }

        /// <summary>
        /// The point lists are XmlIgnore'd and travel through these string properties.
        /// DefaultValue("") lets XmlSerializer omit the element when the list is empty.
        /// </summary>
        [XmlElement("Lower")]
        [DefaultValue("")]
        public string LowerString
        {
            get { return ToString(this.Lower); }
            set { this.Lower = FromString(value); }
        }

        [XmlElement("Mean")]
        [DefaultValue("")]
        public string MeanString
        {
            get { return ToString(this.Mean); }
            set { this.Mean = FromString(value); }
        }

        [XmlElement("Upper")]
        [DefaultValue("")]
        public string UpperString
        {
            get { return ToString(this.Upper); }
            set { this.Upper = FromString(value); }
        }
    }

    public class LoudnessScalingNormData
    {
        public LoudnessScalingNormData()
        {
            this.Curves = new List<LoudnessScalingNormCurve>();
        }

        [XmlArray]
        public List<LoudnessScalingNormCurve> Curves { get; set; }

        /// <summary>
        /// Returns null both for a missing file and for any deserialization failure, which is
        /// logged, so callers cannot tell the two cases apart.
        /// </summary>
        public static LoudnessScalingNormData ReadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            try
            {
                return GenericXmlSerializer.XmlFileToObject<LoudnessScalingNormData>(path, null);
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("LoudnessScalingNormData failed: " + ex.Message);
            }
            return null;
        }

        public void WriteToFile(string path)
        {
            // Unlike ReadFromFile this catches nothing, so serializer or IO exceptions reach the
            // caller.
            OdsTrace.Instance.WriteVerbose("LoudnessScalingNormData.WriteToFile(" + path + ")");
            GenericXmlSerializer.ObjectToXmlFile(this, path, null);
        }
    }
}
