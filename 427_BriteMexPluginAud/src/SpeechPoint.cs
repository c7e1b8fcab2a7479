using System;
using System.Collections.Generic;
using BriteMex.Data.Audiogram;
using AudCommon = BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Denna klass beskriver ett uppmätningsäldgege i speltestet.
    /// Varje ålgege innehåller både score (antal rätt) och ord (antal ord totalt).
    /// För ordlistor för vilka score inte gäller sätts score till -32767.
    /// </summary>
    public class SpeechPoint : ISpeechPoint, ICloneable, IDeltaSpeechPoint
    {
        /// <summary>
        /// The -32767 sentinel marks a value that was never measured; IsDefined, ToString and
        /// AveragedAdaptiveLevel compare against these constants, so changing one changes what
        /// counts as undefined.
        /// </summary>
        private const short ScoreDefault = -32767;
        private const short WordsDefault = -32767;
        private const short Intensity1Default = -32767;
        private const short Intensity2Default = -32767;
        private const AudCommon.TPointStatus StatusDefault = AudCommon.TPointStatus.psNone;

        private short? _score;
        private short? _words;
        private short? _intensity1;
        private short? _intensity2;
        private AudCommon.TPointStatus? _status;
        private InternalSpeechSentenceList _internalSpeechSentenceList;
        private List<int> _adaptivePointList;
        private SpeechPointMethod? _method;
        private int? _requiredResponses;
        private AmbientNoiseStatus? _ambientNoiseStatus;


        /// <summary>
        /// Constructor for Deltahandler to be able to differentiate between Initialize not to initialize defaultvalues (for deltacalculations).
        /// </summary>
        /// <param name="initialize">Represent whether to initialize or not.</param>
        public SpeechPoint(bool initialize)
        {
            // With initialize false every field stays null, which the delta logic reads as
            // "unchanged"; the explicit ISpeechPoint getters throw on such an instance because
            // they call .Value.
            if (initialize)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Initializes values to default values for instance of type SpeechPoint.
        /// </summary>
        private void Initialize()
        {
            _score = ScoreDefault;
            _words = WordsDefault;
            Intensity1 = Intensity1Default;
            _intensity2 = Intensity2Default;
            Status = StatusDefault;
            // Fresh list and sentence list per instance so that defaults never share mutable state
            // between points.
            _internalSpeechSentenceList = new InternalSpeechSentenceList();
            _ambientNoiseStatus = default(AmbientNoiseStatus);
            _adaptivePointList = new List<int>();
            _method = SpeechPointMethod.Standard;
        }

        /// <summary>
        /// Creates an instance of SpeechPoint with default values.
        /// </summary>
        public SpeechPoint() : this(true) { }

        /// <summary>
        /// Creates an instance of SpeechPoint with given values.
        /// </summary>
        /// <param name="intensity1">The primary SpeechPoint intensity level.</param>
        /// <param name="intensity2">The secondary SpeechPoint intensity level. Only used with maskning noise in combination with bone up or bone down.</param>
        /// <param name="score">The SpeechPoint score level.</param>
        /// <param name="words">The SpeechPoint words.</param>
        /// <param name="ambientNoiseStatus">The ambient noise status.</param>
        public SpeechPoint(
            short intensity1,
            short intensity2,
            short score,
            short words,
            AmbientNoiseStatus ambientNoiseStatus)
        {
            _score = score;
            _words = words;
            Intensity1 = intensity1;
            _intensity2 = intensity2;
            Status = AudCommon.TPointStatus.psNone;
            _internalSpeechSentenceList = new InternalSpeechSentenceList();
            _ambientNoiseStatus = ambientNoiseStatus;
            _adaptivePointList = new List<int>();
            _method = SpeechPointMethod.Standard;
        }


        /// <summary>
        /// Creates an instance of SpeechPoint with given values.
        /// </summary>
        /// <param name="intensity1">The primary SpeechPoint intensity level.</param>
        /// <param name="intensity2">The secondary SpeechPoint intensity level. Only used with maskning noise in combination with bone up or bone down.</param>
        /// <param name="score">The SpeechPoint score level.</param>
        /// <param name="words">The SpeechPoint words.</param>
        /// <param name="status">The SpeechPoint status.</param>
        /// <param name="ambientNoiseStatus">The ambient noise status.</param>
        public SpeechPoint(
            short intensity1,
            short intensity2,
            short score,
            short words,
            AudCommon.TPointStatus status,
            AmbientNoiseStatus ambientNoiseStatus)
            : this(intensity1, intensity2, score, words, ambientNoiseStatus)
        {
            Status = status;
        }


        /// <summary>
        /// Creates an instance of SpeechPoint with given values.
        /// </summary>
        /// <param name="intensity1">The primary SpeechPoint intensity level.</param>
        /// <param name="intensity2">The secondary SpeechPoint intensity level. Only used with maskning noise in combination with bone up or bone down.</param>
        /// <param name="score">The SpeechPoint score level.</param>
        /// <param name="words">The SpeechPoint words.</param>
        /// <param name="status">The SpeechPoint status.</param>
        /// <param name="ambientNoiseStatus">The ambient noise status.</param>
        /// <param name="method">The SpeechPoint method</param>
        /// <param name="adaptivePoints">The optional adaptive points for the adaptive test method.</param>
        public SpeechPoint(
            short intensity1,
            short intensity2,
            short score,
            short words,
            AudCommon.TPointStatus status,
            AmbientNoiseStatus ambientNoiseStatus,
            SpeechPointMethod method,
            List<int> adaptivePoints = null)
            : this(intensity1, intensity2, score, words, ambientNoiseStatus)
        {
            // Runs after the chained constructor, so these values replace the Standard method,
            // psNone status and empty list it set; a null adaptivePoints leaves the list null.
            _method = method;
            Status = status;
            _adaptivePointList = adaptivePoints;
        }


        /// <summary>
        /// Creates an instance of SpeechPoint with given values.
        /// </summary>
        /// <param name="intensity1">The primary SpeechPoint intensity level.</param>
        /// <param name="intensity2">The secondary SpeechPoint intensity level. Only used with maskning noise in combination with bone up or bone down.</param>
        /// <param name="score">The SpeechPoint score level.</param>
        /// <param name="words">The SpeechPoint words.</param>
        /// <param name="status">The SpeechPoint status.</param>
        /// <param name="internalSpeechSentenceList">The individual sentences in the speechpoint sentence list.</param>
        /// <param name="method">The SpeechPoint method</param>
        /// <param name="ambientNoiseStatus">The ambient noise status.</param>
        /// <param name="adaptivePoints">The optional adaptive points for the adaptive test method.</param>
        public SpeechPoint(
            short intensity1,
            short intensity2,
            short score,
            short words,
            AudCommon.TPointStatus status,
            InternalSpeechSentenceList internalSpeechSentenceList,
            AmbientNoiseStatus ambientNoiseStatus,
            SpeechPointMethod method,
            List<int> adaptivePoints = null
            )
            : this(intensity1, intensity2, score, words, status, ambientNoiseStatus, method, adaptivePoints)
        {
            // Copies both collections so that later edits to the source point do not show up in
            // this one.
            _internalSpeechSentenceList = internalSpeechSentenceList == null ? null : internalSpeechSentenceList.CloneTyped();
            _adaptivePointList = adaptivePoints == null ? null : new List<int>(adaptivePoints);
        }


        /// <summary>
        /// Creates an instance of SpeechPoint with given values.
        /// </summary>
        /// <param name="speechPoint">Speechpoint interface including data. This is the only way to create a speechpoint with the old filename.</param>
        public SpeechPoint(ISpeechPoint speechPoint)
            : this(
            speechPoint.Intensity1,
            speechPoint.Intensity2,
            speechPoint.Score,
            speechPoint.Words,
            speechPoint.Status,
            speechPoint.InternalSpeechSentenceList,
            speechPoint.AmbientNoiseStatus,
            speechPoint.Method,
            speechPoint.AdaptivePointList) { }

        /// <summary>
        /// Creates an instance of SpeechPoint with given values.
        /// </summary>
        /// <param name="src">Speechpoint to clone.</param>
        public static SpeechPoint FromISpeechPoint(ISpeechPoint src)
        {
            // Copies through the interface getters, so every nullable field of src must already
            // hold a value or the call throws.
            return new SpeechPoint(src);
        }

        /// <summary>
        /// Gets or sets the riktig förmedlade score för detta ålgege.
        /// </summary>
        public short? Score
        {
            get { return _score; }
            set { _score = value; }
        }

        /// <summary>
        /// Gets or sets the antal ord score skall beräknas på.
        /// </summary>
        public short? Words
        {
            get { return _words; }
            set { _words = value; }
        }

        /// <summary>
        /// Gets or sets the main intensity level for speech signal, obs (dB inte indexlevel).
        /// </summary>
        public short? Intensity1
        {
            get { return _intensity1; }
            set { _intensity1 = value; }
        }

        /// <summary>
        /// Gets or sets the second intensity level for speech signal, eg the opposite ear of intensity1, obs (dB inte indexlevel).
        /// Only used for spiq test.
        /// </summary>
        public short? Intensity2
        {
            get { return _intensity2; }
            set { _intensity2 = value; }
        }

        /// <summary>
        /// Gets or sets the measurement status for the speech point.
        /// </summary>
        public AudCommon.TPointStatus? Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Holds data that represents a sentence list that is not part of a standard "Sentence list".
        /// Ex: Inlandskartan, Spiq
        /// </summary>
        public InternalSpeechSentenceList InternalSpeechSentenceList
        {
            get { return _internalSpeechSentenceList; }
            set { _internalSpeechSentenceList = value; }
        }

        /// <summary>
        /// Status representing if and if yes what kind of background noise that was used.
        /// </summary>
        public AmbientNoiseStatus? AmbientNoiseStatus
        {
            get { return _ambientNoiseStatus; }
            set { _ambientNoiseStatus = value; }
        }

        /// <summary>
        /// Adaptive points only used used with adaptive tests with method "Adaptive".
        /// </summary>
        public List<int> AdaptivePointList
        {
            get { return _adaptivePointList; }
            set { _adaptivePointList = value; }
        }

        /// <summary>
        /// The speechpointmethod used. Possible values Standard, Adaptive and Spin. 
        /// </summary>
        public SpeechPointMethod? Method
        {
            get { return _method; }
            set { _method = value; }
        }

        /// <summary>
        /// Represent the requested amount of required responses in adaptive speech point measurements.
        /// </summary>
        public int? RequiredResponses
        {
            get { return _requiredResponses; }
            set { _requiredResponses = value; }
        }

        #region ISpeechPoint Members
        short ISpeechPoint.Score
        {
            get
            {
                // Score is only meaningful for the Standard method; other methods report a fixed
                // 5000, which ScorePercentage turns into the same fixed 50.
                if (_method == SpeechPointMethod.Standard)
                {
                    return _score.Value;
                }
                else
                {
                    return 5000;
                }
            }
        }

        short ISpeechPoint.ScorePercentage
        {
            get
            {
                // Score is stored in hundredths of a percent: 5050 gives 50.5, which rounds to 51.
                if (_method == SpeechPointMethod.Standard)
                {
                    // Round AwayFromZero to keep 50,5% score as 51%.
                    return Convert.ToInt16(
                            Math.Round(Convert.ToDouble(_score.Value) / 100,
                                       MidpointRounding.AwayFromZero));
                }
                else
                {
                    return 50;
                }
            }
        }

        // Only used for adaptive measurements.
        bool ISpeechPoint.IsValid
        {
            get
            {
                bool isValid = false;

                // Only Spin and Spiq runs are checked; every other method counts as valid.
                if (_method == SpeechPointMethod.Spin || _method == SpeechPointMethod.Spiq)
                {
                    // A first reversal must exist, and at least RequiredResponses
                    // points must follow it, e.g. first reversal at 2 with 4 required needs 6 or
                    // more points.
                    if (IndexOfFirstPositiveScore() >= 0
                        && IndexOfFirstPositiveScore() + _requiredResponses.Value <= _adaptivePointList.Count)
                    {
                        // Steps are counted from the first reversal: a step down or flat counts as
                        // positive, a step up or flat as negative, so a flat step counts as both.
                        // Example: 3 down and 2 up give 60%, which fails the open 40 to 60 window.
                        var percentCorrect =
                            (GetNumberOfPositiveScores(_adaptivePointList) /
                             ((Double)GetNumberOfPositiveScores(_adaptivePointList) +
                              GetNumberOfNegativeScores(_adaptivePointList))) * 100;
                        //Check that we don't have too many correct or too many incorrect ratio
                        // This will avoid a single positive or negative value to break the entire measurement.
                        if (percentCorrect > 40 && percentCorrect < 60)
                        {
                            isValid = true;
                        }
                    }
                }
                else
                {
                    isValid = true;
                }
                return isValid;
            }
        }
        private int GetNumberOfPositiveScores(List<int> adaptivePointList)
        {
            int numberOfPositiveScores = 0;
            // The loop stops one short of the end because each step compares a point with the next
            // one.
            for (int i = IndexOfFirstPositiveScore(); i < adaptivePointList.Count - 1; i++)
            {
                if (adaptivePointList[i + 1] - adaptivePointList[i] <= 0)
                {
                    numberOfPositiveScores++;
                }
            }
            return numberOfPositiveScores;
        }
        private int GetNumberOfNegativeScores(List<int> adaptivePointList)
        {
            int numberOfNegativeScores = 0;
            for (int i = IndexOfFirstPositiveScore(); i < adaptivePointList.Count - 1; i++)
            {
                if (adaptivePointList[i + 1] - adaptivePointList[i] >= 0)
                {
                    numberOfNegativeScores++;
                }
            }
            return numberOfNegativeScores;
        }

        short ISpeechPoint.Words { get { return _words.Value; } }

        short ISpeechPoint.Intensity1 { get { return _intensity1.Value; } }

        short ISpeechPoint.Intensity2 { get { return _intensity2.Value; } }

        AudCommon.TPointStatus ISpeechPoint.Status { get { return _status.Value; } }

        AmbientNoiseStatus ISpeechPoint.AmbientNoiseStatus { get { return _ambientNoiseStatus.Value; } }

        List<int> ISpeechPoint.AdaptivePointList { get { return _adaptivePointList; } }

        SpeechPointMethod ISpeechPoint.Method { get { return _method.Value; } }

        int? ISpeechPoint.RequiredResponses { get { return _requiredResponses; } }

        /// <summary>
        /// Returns the index of the first point followed by a lower level, or -1 if the run never
        /// goes down; every later check depends on this -1.
        /// </summary>
        private int IndexOfFirstPositiveScore()
        {
            var firstPositiveScoreIndex = -1;
            for (int i = 0; i < _adaptivePointList.Count; i++)
            {
                if (firstPositiveScoreIndex == -1 && i < _adaptivePointList.Count - 1 && _adaptivePointList[i] > _adaptivePointList[i + 1])
                {
                    firstPositiveScoreIndex = i;
                }
            }
            return firstPositiveScoreIndex;
        }

        int ISpeechPoint.IndexOfFirstPositiveResponse
        {
            get { return IndexOfFirstPositiveScore(); }
        }

        short ISpeechPoint.AveragedAdaptiveLevel
        {
            get
            {
                if (_method == SpeechPointMethod.Standard)
                {
                    return Intensity1.Value;
                }
                else
                {
                    if (_adaptivePointList == null)
                    {
                        return ScoreDefault;
                    }
                    // The average covers the points from the first downward step to the end.
                    // Example: with list 60, 55, 50, 55 and first index 0, the sum is 220 over 4
                    // points, giving 55; integer division truncates.
                    var indexOfFirstPointAnswered = IndexOfFirstPositiveScore();
                    long sum = 0;
                    if (indexOfFirstPointAnswered == -1)
                    {
                        return ScoreDefault;
                    }

                    bool stopConditionMet = false;
                    /* Should never exist for Spin/Spiq test! */
                    if (_requiredResponses == null && _adaptivePointList.Count > indexOfFirstPointAnswered)
                    {
                        stopConditionMet = true;
                    }
                    //Required responses for this adaptive measurement. The value is set in the settings.xml to the test definitions.
                    if (_requiredResponses != null && _requiredResponses != null)
                    {
                        stopConditionMet = (_adaptivePointList.Count - indexOfFirstPointAnswered >=
                                            _requiredResponses);
                    }

                    // Until enough responses exist, the sentinel is returned instead of a partial
                    // average.
                    if (stopConditionMet)
                    {
                        for (int i = indexOfFirstPointAnswered; i < _adaptivePointList.Count; i++)
                        {
                            sum += _adaptivePointList[i];
                        }

                        return
                            (short)(
                                (sum) / (_adaptivePointList.Count - (indexOfFirstPointAnswered))
                                ); /* Removes the number of points withoutt answer. */
                    }
                    return ScoreDefault;
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns true if speech point is defined, else false.
        /// </summary>
        /// <returns>True if speech point is defined, else false.</returns>
        public bool IsDefined
        {
            get
            {
                if (_intensity1 == null)
                {
                    return false;
                }
                // An intensity still at its sentinel counts as undefined just like a null one.
                if (_intensity1 == Intensity1Default)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Checks if two speech points are equal.
        /// </summary>
        /// <param name="obj">The object to check against.</param>
        /// <returns>True if equal, false if not.</returns>
        public override bool Equals(object obj)
        {
            return (obj is SpeechPoint) && (this == (SpeechPoint)obj);
        }

        /// <summary>
        /// Compares two SpeechPoint instances.
        /// </summary>
        /// <param name="x">The first SpeechPoint instance.</param>
        /// <param name="y">The second SpeechPoint instance.</param>
        /// <returns>True if x and y are equal, otherwise false.</returns>
        public static bool operator ==(SpeechPoint x, SpeechPoint y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if ((Object)x == null || (Object)y == null)
            {
                return false;
            }
            // The adaptive lists are compared by reference, so two points with equal lists that
            // are separate objects are not equal.
            return
                x._intensity1 == y._intensity1 &&
                x._intensity2 == y._intensity2 &&
                x._score == y._score &&
                x._words == y._words &&
                x._status == y._status &&
                x._method == y._method &&
                x._adaptivePointList == y._adaptivePointList;
        }

        /// <summary>
        /// Compares two SpeechPoint instances.
        /// </summary>
        /// <param name="x">The first SpeechPoint instance.</param>
        /// <param name="y">The second SpeechPoint instance.</param>
        /// <returns>True if x and y are not equal, otherwise false.</returns>
        public static bool operator !=(SpeechPoint x, SpeechPoint y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Gets the hash code for a SpeechPoint instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Casting a null field throws, so hashing a point built with initialize false fails.
            return (int)_score ^ (int)_words << 4 ^ (int)_intensity1 << 8 ^ (int)_intensity2 << 12;
        }


        /// <summary>
        /// Converts a TSpeechPoint type to a SpeechPoint type.
        /// </summary>
        /// <param name="source">The TSpeechPoint instance to convert.</param>
        /// <returns>The result specified as a SpeechPoint.</returns>
        public static explicit operator SpeechPoint(AudCommon.TSpeechPoint source)
        {
            return new SpeechPoint
            {
                Intensity1 = source.Intensity1,
                Intensity2 = source.Intensity2,
                Score = source.ScorePct,
                Words = (short)source.Words,
                AmbientNoiseStatus = default(AmbientNoiseStatus)
            };
        }

        /// <summary>
        /// Converts a SpeechPoint type to a TSpeechPoint type.
        /// </summary>
        /// <param name="source">The SpeechPoint instance to convert.</param>
        /// <returns>The result specified as a TSpeechPoint.</returns>
        public static explicit operator AudCommon.TSpeechPoint(SpeechPoint source)
        {
            var speechPoint = new AudCommon.TSpeechPoint
            {
                ScorePct = source._score.Value,
                Words = source._words.Value,
                Intensity1 = source._intensity1.Value,
                Intensity2 = source._intensity2.Value
            };

            // old speech file format do not support research scores
            return speechPoint;
        }


        public static SpeechPoint CreateMergedSpeechPoint(SpeechPoint orgSpeechPoint, SpeechPoint deltaSpeechPoint)
        {
            var mergedSpeechPoint = new SpeechPoint();
            MergeDeltaSpeechPoint(mergedSpeechPoint, orgSpeechPoint, deltaSpeechPoint);
            return mergedSpeechPoint;
        }

        public static void MergeDeltaSpeechPoint(SpeechPoint newSpeechPoint, SpeechPoint orgSpeechPoint,
            SpeechPoint deltaSpeechPoint)
        {
            var propertyList = typeof(SpeechPoint).GetProperties(System.Reflection.BindingFlags.Public |
                                                                 System.Reflection.BindingFlags.Instance);
            // Only public read/write properties are merged; the explicit interface members are
            // skipped because they are not public.
            foreach (var property in propertyList)
            {
                if (property.CanRead && property.CanWrite)
                {
                    var value = deltaSpeechPoint != null ? property.GetValue(deltaSpeechPoint, null) : null;
                    // Null in the delta means "unchanged", so the original value is used.
                    if (value == null)
                    {
                        value = property.GetValue(orgSpeechPoint, null);
                    }
                    property.SetValue(newSpeechPoint, value, null);
                }
            }
        }

        public static SpeechPoint CreateDeltaSpeechPoint(SpeechPoint newSpeechPoint, SpeechPoint oldSpeechPoint)
        {
            var deltaSpeechPoint = new SpeechPoint(false);
            ExtractDeltaSpeechPoint(deltaSpeechPoint, newSpeechPoint, oldSpeechPoint);
            return deltaSpeechPoint;
        }

        public static void ExtractDeltaSpeechPoint(SpeechPoint deltaSpeechPoint, SpeechPoint newSpeechPoint,
            SpeechPoint oldSpeechPoint)
        {
            var propertyList = typeof(SpeechPoint).GetProperties(System.Reflection.BindingFlags.Public |
                                                                 System.Reflection.BindingFlags.Instance);
            foreach (var property in propertyList)
            {
                if (property.CanRead && property.CanWrite)
                {
                    var newValue = property.GetValue(newSpeechPoint, null);
                    var oldValue = property.GetValue(oldSpeechPoint, null);
                    object deltaValue;
                    // A value equal to the old one becomes null in the delta; a new null value
                    // also becomes null, so the delta cannot set a property back to null.
                    if (newValue != null && !newValue.Equals(oldValue))
                    {
                        deltaValue = newValue;
                    }
                    else
                    {
                        deltaValue = null;
                    }

                    property.SetValue(deltaSpeechPoint, deltaValue, null);
                }
            }
        }

        /// <summary>
        /// Returns a string containing the content of the DasSpeechPoint
        /// </summary>
        /// <returns>A string containing the content of the DasSpeechPoint</returns>
        public override string ToString()
        {
            // Undefined intensities print as empty text or a blank instead of -32767.
            return Score + "% @" + (Intensity1 == Intensity1Default ? "" : Intensity1.ToString()) + "[" +
                   (Intensity2 == Intensity2Default ? " " : Intensity2.ToString()) + "] " + Status;
        }

        /// <summary>
        /// Swaps the intensity1 to intensity2 and intensity2 to intensity1.
        /// </summary>
        public void Swap()
        {
            var q = Intensity1;
            Intensity1 = Intensity2;
            Intensity2 = q;
        }

        /// <summary>
        /// Creates a new SpeechPoint object being a copy of the current SpeechPoint object.
        /// </summary>
        /// <returns>A copy of the current SpeechPoint object.</returns>
        public object Clone()
        {
            // MemberwiseClone shares references, so both collections are copied again to keep the
            // clone independent.
            var cloneSpeechPoint = (SpeechPoint)MemberwiseClone();
            cloneSpeechPoint.InternalSpeechSentenceList = this.InternalSpeechSentenceList == null ? null : this.InternalSpeechSentenceList.CloneTyped();
            cloneSpeechPoint._adaptivePointList = _adaptivePointList == null ? null : new List<int>(_adaptivePointList);
            return cloneSpeechPoint;
        }


        /// <summary>
        /// Returns an instanse of SpeechPoint object with default values.
        /// </summary>
        public static readonly SpeechPoint Empty = new SpeechPoint((short)ScoreDefault,
                                                                   (short)WordsDefault,
                                                                   (short)Intensity1Default,
                                                                   (short)Intensity2Default,
                                                                   AudCommon.TPointStatus.psNone,
                                                                   new AmbientNoiseStatus(),
                                                                    SpeechPointMethod.Standard,
                                                                   new List<int>());
    }
}
