/*
 * Models tinnitus evaluations in memory. TinnitusData keys TinnitusEvalData objects by their
 * DateTime. Each TinnitusEvalData holds one TinnitusEvalSingle per TinnitusEar, and each
 * TinnitusEvalSingle holds optional TinnitusMeasCond measurements plus nullable maskability,
 * inhibition and residual-inhibition values. TinnitusDataHelper supplies the enum value lists that
 * drive the per-ear and per-field loops, and maps two enums to display text. Cloning walks the
 * same levels: TinnitusData clones each evaluation, which clones each ear entry, which copies each
 * field through the field indexer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// One measurement condition. All six values are set in the constructor and have private
    /// setters, so an instance does not change after construction.
    /// </summary>
    public class TinnitusMeasCond : ICloneable
    {
       
        public TinnitusMeasCond(TransducerSelection transducer, RoutingSelection routing, Signal signal, short frequency, double level_dB, bool pulsed)
        {
            Transducer = transducer;
            Routing = routing;
            Signal = signal;
            Frequency = frequency;
            Level_dB = level_dB;
            Pulsed = pulsed;
        }
        
        public TransducerSelection Transducer { get; private set; }
        public RoutingSelection Routing { get; private set; }
        public Signal Signal { get; private set; }
        public short Frequency { get; private set; }
        public double Level_dB { get; private set; }
        public bool Pulsed { get; private set; }

        /// <summary>
        /// Builds a new instance from the current six values; Clone returns the same result typed
        /// as object for ICloneable.
        /// </summary>
        public TinnitusMeasCond CloneTyped()
        {
            return new TinnitusMeasCond(Transducer, Routing, Signal, Frequency, Level_dB, Pulsed);
        }
        public object Clone()
        {
            return CloneTyped();
        }
    }

    /// <summary>
    /// Static lists of enum values, computed once at type initialization, plus display-text lookups
    /// for two enums.
    /// </summary>
    public static class TinnitusDataHelper
    {
        /// <summary>
        /// Distinct drops enum names that share one underlying value. Without it, the per-ear loop
        /// in the TinnitusEvalData constructor would call Dictionary.Add twice with the same key
        /// and throw.
        /// </summary>
        public static readonly IEnumerable<TinnitusEar> TinnitusEars = Enum.GetValues(typeof(TinnitusEar)).Cast<TinnitusEar>().Distinct();
        /// <summary>
        /// Holds the fields in the order Enum.GetValues returns them; CloneTyped of
        /// TinnitusEvalSingle walks the fields in this order.
        /// </summary>
        public static readonly IEnumerable<TinnitusEvalField> TinnitusEvalFields = Enum.GetValues(typeof(TinnitusEvalField)).Cast<TinnitusEvalField>();
        public static readonly List<TinnitusMaskability> TinnitusMaskabilitys = Enum.GetValues(typeof(TinnitusMaskability)).Cast<TinnitusMaskability>().ToList();
        public static readonly List<TinnitusInhibChar> TinnitusInhibChars = Enum.GetValues(typeof(TinnitusInhibChar)).Cast<TinnitusInhibChar>().ToList();
      
        /// <summary>
        /// Null maps to an empty string, and each of the four handled values maps to an Enumx text.
        /// Any other value, such as an undefined integer cast to the enum, throws
        /// ArgumentException.
        /// </summary>
        public static string ToString(TinnitusInhibChar? val)
        {
            if (!val.HasValue) { return string.Empty; }
            switch (val.Value)
            {
                case TinnitusInhibChar.Complete:
                    return Enumx.TinnitusComplete;
                case TinnitusInhibChar.Partial:
                    return Enumx.TinnitusPartial;
                case TinnitusInhibChar.Reduced:
                    return Enumx.TinnitusReduced;
                case TinnitusInhibChar.Absent:
                    return Enumx.TinnitusAbsent;
            }
            throw new ArgumentException("Unknown TinnitusInhibChar: " + val);
        }

        /// <summary>
        /// Follows the same pattern as the inhibition overload. Complete and Partial reuse the same
        /// Enumx texts as the inhibition characteristic.
        /// </summary>
        public static string ToString(TinnitusMaskability? val)
        {
            if (!val.HasValue) { return string.Empty; }
            switch (val.Value)
            {
                case TinnitusMaskability.Complete:
                    return Enumx.TinnitusComplete;
                case TinnitusMaskability.Partial:
                    return Enumx.TinnitusPartial;
                case TinnitusMaskability.None:
                    return Enumx.TinnitusNone;
                case TinnitusMaskability.Exacerbation:
                    return Enumx.TinnitusExacerbation;
            }
            throw new ArgumentException("Unknown TinnitusMaskability: " + val);
        }
    }

    /// <summary>
    /// A data structure that holds data for a single evaluation (one point of time). 
    /// Contains data for evaluation for each ear (left, right and both)
    /// </summary>
    public class TinnitusEvalData : ICloneable, IComparable, IEquatable<TinnitusEvalData>
    {
        /// <summary>
        /// Holds one entry per TinnitusEar, filled in the constructor so the indexer getter finds
        /// every ear; an entry may later be set to null.
        /// </summary>
        Dictionary<TinnitusEar, TinnitusEvalSingle> tinnitusEvaluationEars;

        /// <summary>
        /// Stamps the new evaluation with the local current time, which becomes its key once added
        /// to TinnitusData, and starts every ear with an empty TinnitusEvalSingle.
        /// </summary>
        public TinnitusEvalData()
        {
            this.DateTime = System.DateTime.Now;
            this.Note = string.Empty;

            tinnitusEvaluationEars = new Dictionary<TinnitusEar, TinnitusEvalSingle>();
            foreach (var ear in TinnitusDataHelper.TinnitusEars)
            {
                tinnitusEvaluationEars.Add(ear, new TinnitusEvalSingle());
            }
        }

        public DateTime DateTime { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// The getter throws KeyNotFoundException only for a TinnitusEar value outside the enum.
        /// The setter replaces the ear's entry, null included.
        /// </summary>
        public TinnitusEvalSingle this[TinnitusEar ear]
        {
            get { return tinnitusEvaluationEars[ear]; }
            set { tinnitusEvaluationEars[ear] = value; }
        }

        /// <summary>
        /// Passes null through, so CloneTyped can copy ears whose entry was set to null.
        /// </summary>
        private TinnitusEvalSingle Clone(TinnitusEvalSingle obj)
        {
            if (obj == null)
                return null;

            return obj.CloneTyped();
        }

        /// <summary>
        /// Starts from a fresh instance, then overwrites its timestamp, note and every ear entry,
        /// so none of the constructor's defaults survive. Note must not be null, since Clone is
        /// called on it.
        /// </summary>
        public TinnitusEvalData CloneTyped()
        {
            TinnitusEvalData obj = new TinnitusEvalData();
            obj.DateTime = this.DateTime;
            obj.Note = this.Note.Clone() as string;

            foreach (var ear in TinnitusDataHelper.TinnitusEars)
            {
                obj.tinnitusEvaluationEars[ear] = Clone(this.tinnitusEvaluationEars[ear]);
            }
            return obj;
        }

        public object Clone()
        {
            return CloneTyped();
        }

        #region IComparable Members

        /// <summary>
        /// Orders evaluations by timestamp. A null or non-TinnitusEvalData argument returns 1, so
        /// this instance sorts after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            TinnitusEvalData eval = obj as TinnitusEvalData;
            if (eval == null)
                return 1;

            return DateTime.CompareTo(eval.DateTime);
        }

        #endregion

        #region IEquatable<TinnitusEvalData> Members

        /// <summary>
        /// Equality rests on the timestamp alone, matching the key used by TinnitusData; notes and
        /// ear data are ignored.
        /// </summary>
        public bool Equals(TinnitusEvalData other)
        {
            return this.DateTime.Equals(other.DateTime);
        }

        #endregion
    }

    /// <summary>
    /// A data structure that holds data for a single evaluation (one combination of tinnitus ear and point of time).
    /// </summary>
    public class TinnitusEvalSingle : ICloneable
    {
        /// <summary>
        /// All nine fields start null, meaning nothing has been measured yet.
        /// </summary>
        public TinnitusEvalSingle()
        {
            PitchMatching = null;
            LoudnessMatching = null;
            HearingThreshold = null;
            MaskingNoiseThreshold = null;
            MinimumMaskingLevel = null;
            Maskability = null;
            ResidualInhibition = null;
            ResidualInhibitionMeasCond = null;
            InhibChar = null;
        }

        public TinnitusMeasCond PitchMatching { get; set; }
        public TinnitusMeasCond LoudnessMatching { get; set; }
        public TinnitusMeasCond HearingThreshold { get; set; }
        public TinnitusMeasCond MaskingNoiseThreshold { get; set; }
        public TinnitusMeasCond MinimumMaskingLevel { get; set; }
        public TinnitusMeasCond ResidualInhibitionMeasCond { get; set; }

        public TinnitusMaskability? Maskability { get; set; }
        public TinnitusInhibChar? InhibChar { get; set; }
        public double? ResidualInhibition { get; set; }

        /// <summary>
        /// Gives field-by-field access keyed by TinnitusEvalField, which CloneTyped uses to copy
        /// every field in one loop. The getter returns the nullable enum and double fields boxed,
        /// or null when they have no value.
        /// </summary>
        public object this[TinnitusEvalField meastype]
        {
            get
            {
                switch (meastype)
                {
                    case TinnitusEvalField.PitchMatching: 
                        return PitchMatching;
                    case TinnitusEvalField.LoudnessMatching:
                        return LoudnessMatching;
                    case TinnitusEvalField.HearingThreshold:
                        return HearingThreshold;
                    case TinnitusEvalField.MaskingNoiseThreshold:
                        return MaskingNoiseThreshold;
                    case TinnitusEvalField.MinimumMaskingLevel:
                        return MinimumMaskingLevel;
                    case TinnitusEvalField.Maskability:
                        return Maskability;
                    case TinnitusEvalField.ResidualInhibition:
                        return ResidualInhibition;
                    case TinnitusEvalField.InhibitionCharacteristic:
                        return InhibChar;
                    case TinnitusEvalField.ResidualInhibitionMeasCond:
                        return ResidualInhibitionMeasCond;

                    default:
                        throw new ArgumentException("Not valid TinnitusEvalField: " + meastype);
                }
            }
            set
            {
                // Measurement fields use as, so a value of another type is stored as null.
                // Maskability and InhibChar use a cast, so a value of the wrong type throws
                // InvalidCastException.
                switch (meastype)
                {
                    case TinnitusEvalField.PitchMatching:
                        PitchMatching = value as TinnitusMeasCond;
                        break;
                    case TinnitusEvalField.LoudnessMatching:
                        LoudnessMatching = value as TinnitusMeasCond;
                        break;
                    case TinnitusEvalField.HearingThreshold:
                        HearingThreshold = value as TinnitusMeasCond;
                        break;
                    case TinnitusEvalField.MaskingNoiseThreshold:
                        MaskingNoiseThreshold = value as TinnitusMeasCond;
                        break;
                    case TinnitusEvalField.MinimumMaskingLevel:
                        MinimumMaskingLevel = value as TinnitusMeasCond;
                        break;
                    case TinnitusEvalField.Maskability:
                        Maskability = value == null ? (TinnitusMaskability?)null : (TinnitusMaskability)value;
                        break;
                    case TinnitusEvalField.ResidualInhibition:
                        // Unboxing to double? accepts a boxed double. Clearing the residual
                        // inhibition also clears its measurement condition.
                        ResidualInhibition = value == null ? (double?)null : (double?)value;
                        if (value == null)
                        {
                            ResidualInhibitionMeasCond = null;
                        }
                        break;
                    case TinnitusEvalField.InhibitionCharacteristic:
                        InhibChar = value == null ? (TinnitusInhibChar?)null : (TinnitusInhibChar)value;
                        break;
                    case TinnitusEvalField.ResidualInhibitionMeasCond:
                        ResidualInhibitionMeasCond = value as TinnitusMeasCond;
                        break;

                    default:
                        throw new ArgumentException("Unknown TinnitusEvalField: " + meastype);
                }
            }
        }
        
        /// <summary>
        /// Copies each field through the indexer in TinnitusEvalFields order. A null field is
        /// written back as null, which for ResidualInhibition also clears
        /// ResidualInhibitionMeasCond on the copy.
        /// </summary>
        public TinnitusEvalSingle CloneTyped()
        {
            TinnitusEvalSingle obj = new TinnitusEvalSingle();
            foreach (var meastype in TinnitusDataHelper.TinnitusEvalFields)
            {
                if (this[meastype] == null)
                {
                    obj[meastype] = null;
                }
                else if (typeof(Type) == typeof(TinnitusMeasCond))
                {
                    obj[meastype] = ((TinnitusMeasCond)this[meastype]).CloneTyped();
                }
                else
                {
                    obj[meastype] = this[meastype];
                }
            }
            // Assigned directly after the loop, so the copy's ResidualInhibition matches the
            // original whatever the field order was.
            obj.ResidualInhibition = this.ResidualInhibition;

            return obj;
        }

        public object Clone()
        {
            return CloneTyped();
        }

    }

    /// <summary>
    /// This class contains Tinnitus evaluation data
    /// </summary>
    public class TinnitusData : ICloneable
    {
        /// <summary>
        /// Keyed by each evaluation's DateTime, so two evaluations with equal timestamps cannot
        /// coexist.
        /// </summary>
        Dictionary<DateTime, TinnitusEvalData> tinnitusEvaluations;

        #region Properties

        /// <summary>
        /// True when no evaluation is stored.
        /// </summary>
        public bool IsEmpty
        {
            get { return tinnitusEvaluations == null || tinnitusEvaluations.Count == 0; }
        }

        #endregion //Properties

        public TinnitusData()
        {
            tinnitusEvaluations = new Dictionary<DateTime, TinnitusEvalData>();
        }

        /// <summary>
        /// Returns null when empty. Otherwise it returns the value the dictionary enumerates last;
        /// no date comparison is made here.
        /// </summary>
        public TinnitusEvalData GetLatestEvaluation()
        {
            if (tinnitusEvaluations.Values.Count == 0)
            {
               return null;
            }
            return tinnitusEvaluations.Values.Last();
        }

        /// <summary>
        /// Keys come in dictionary enumeration order, not sorted. The list is a copy, so changing
        /// it does not affect the stored data.
        /// </summary>
        public List<DateTime> GetEvaluationDates()
        {
            return tinnitusEvaluations.Keys.ToList();
        }

        /// <summary>
        /// Requires an exact DateTime match, ticks included. An unknown date yields null rather
        /// than throwing.
        /// </summary>
        public TinnitusEvalData GetEvaluation(DateTime datetime)
        {
            if (tinnitusEvaluations.ContainsKey(datetime))
            {
                return tinnitusEvaluations[datetime];
            }
            return null;
        }

        public int EvaluationsCount { get { return tinnitusEvaluations.Count; } }

        /// <summary>
        /// The collection is a snapshot that cannot be changed, but its items are the stored
        /// evaluation objects themselves.
        /// </summary>
        public ReadOnlyCollection<TinnitusEvalData> GetEvaluations()
        {
            return new ReadOnlyCollection<TinnitusEvalData>(tinnitusEvaluations.Values.ToList());
        }

        /// <summary>
        /// An existing timestamp has its entry replaced by a clone of eval, while a new timestamp
        /// stores eval itself. Later edits to eval therefore reach the stored data only in the
        /// second case. eval must not be null.
        /// </summary>
        public void AddOrChangeTinnitusEvaluation(TinnitusEvalData eval)
        {
            if (tinnitusEvaluations.ContainsKey(eval.DateTime))
            {
                tinnitusEvaluations[eval.DateTime] = eval.CloneTyped();
            }
            else
            {
                tinnitusEvaluations.Add(eval.DateTime, eval);
            }
        }

        /// <summary>
        /// Makes a deep copy: each evaluation is cloned under its same key.
        /// </summary>
        public TinnitusData CloneTyped()
        {
            TinnitusData obj = new TinnitusData();
            foreach (KeyValuePair<DateTime, TinnitusEvalData> item in tinnitusEvaluations)
            {
                obj.tinnitusEvaluations.Add(item.Key, item.Value.CloneTyped());
            }
            return obj;
        }

        public object Clone()
        {
            return CloneTyped();
        }
    }
}
