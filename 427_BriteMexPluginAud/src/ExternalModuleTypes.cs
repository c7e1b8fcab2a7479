namespace BriteMex.Plugin.Aud
{
    using System;
    using System.Reflection;
    using System.Xml.Serialization;

    using IxbeVel.MeasurementMetaData;
    using BriteMex.Data.Audiogram;
    using BriteMex.Data.Common;
    using BriteMex.Utility;
    using BriteMex.Data.LoudnessScaling;

    /// <summary>
    /// Defines a number of user defined variables and indicators
    /// associated with the measurement. Delta changes for the user
    /// defined variables can be included - See interface
    /// IDeltaUserDefinedFrequencyRange.
    /// </summary>
    public sealed class UserDefinedFrequencyRange : IUserDefinedFrequencyRange, IDeltaUserDefinedFrequencyRange
    {
        /// <summary>
        /// Fallback limits in Hz applied by the parameterless constructor and by Initialize. Each
        /// transducer has a min and a max; min is never above max in these defaults.
        /// </summary>
        private const short boneMinFreqDefault = 250;
        private const short boneMaxFreqDefault = 8000;
        private const short phoneMinFreqDefault = 125;
        private const short phoneMaxFreqDefault = 12500;
        private const short hfphoneMinFreqDefault = 125;
        private const short hfphoneMaxFreqDefault = 20000;
        private const short speakerMinFreqDefault = 125;
        private const short speakerMaxFreqDefault = 20000;
        private const short insertPhoneMinFreqDefault = 125;
        private const short insertPhoneMaxFreqDefault = 8000;

        #region Private

        /// <summary>
        /// Nullable so that one type can hold both a full range and a delta; in a delta, null means
        /// the value is unchanged.
        /// </summary>
        private short? boneMinFreq;
        private short? boneMaxFreq;

        private short? hfPhoneMinFreq;
        private short? hfPhoneMaxFreq;

        private short? phoneMinFreq;
        private short? phoneMaxFreq;

        private short? insertPhoneMinFreq;
        private short? insertPhoneMaxFreq;

        private short? speakerMinFreq;
        private short? speakerMaxFreq;

        #endregion Private

        #region Construction

        /// <summary>
        /// Instantiates a UserDefinedFrequencyRange object.
        /// </summary>
        public UserDefinedFrequencyRange()
        {
            // The parameterless constructor always fills in every default, so a merge target
            // starts from a complete range.
            this.Initialize();
        }

        /// <summary>
        /// Instantiates a UserDefinedFrequencyRange object.
        /// </summary>
        /// <param name="initialize">If true initializes to system settings.</param>
        public UserDefinedFrequencyRange(bool initialize)
        {
            // Passing false leaves every field null; CreateDeltaUserDefinedFrequencyRange relies
            // on this so that unset values read as "no change".
            if (initialize)
            {
                this.Initialize();
            }
        }

        /// <summary>
        /// Initializes the values to default values.
        /// </summary>
        private void Initialize()
        {
            this.boneMinFreq = boneMinFreqDefault;
            this.boneMaxFreq = boneMaxFreqDefault;

            this.phoneMinFreq = phoneMinFreqDefault;
            this.phoneMaxFreq = phoneMaxFreqDefault;

            this.hfPhoneMinFreq = hfphoneMinFreqDefault;
            this.hfPhoneMaxFreq = hfphoneMaxFreqDefault;

            this.speakerMinFreq = speakerMinFreqDefault;
            this.speakerMaxFreq = speakerMaxFreqDefault;

            this.insertPhoneMinFreq = insertPhoneMinFreqDefault;
            this.insertPhoneMaxFreq = insertPhoneMaxFreqDefault;
        }

        /// <summary>
        /// Instantiates a UserDefinedFrequencyRange object.
        /// </summary>
        /// <param name="boneMinFreq">Bone used min frequency.</param>
        /// <param name="boneMaxFreq">Bone used max frequency.</param>
        /// <param name="phoneMinFreq">Phone used min frequency.</param>
        /// <param name="phoneMaxFreq">Phone used max frequency.</param>
        /// <param name="hfPhoneMinFreq">High frequency Phone used min frequency.</param>
        /// <param name="hfPhoneMaxFreq">High frequency Phone used max frequency.</param>
        /// <param name="speakerMinFreq">Speaker used min frequency.</param>
        /// <param name="speakerMaxFreq">Speaker used max frequency.</param>
        /// <param name="insertPhoneMinFreq">Insert Phone used min frequency.</param>
        /// <param name="insertPhoneMaxFreq">Insert Phone used max frequency.</param>
        public UserDefinedFrequencyRange(short boneMinFreq, short boneMaxFreq, short phoneMinFreq,
            short phoneMaxFreq, short hfPhoneMinFreq, short hfPhoneMaxFreq, short speakerMinFreq,
            short speakerMaxFreq, short insertPhoneMinFreq, short insertPhoneMaxFreq)
        {
            this.boneMinFreq = boneMinFreq;
            this.boneMaxFreq = boneMaxFreq;

            this.phoneMinFreq = phoneMinFreq;
            this.phoneMaxFreq = phoneMaxFreq;

            this.hfPhoneMinFreq = hfPhoneMinFreq;
            this.hfPhoneMaxFreq = hfPhoneMaxFreq;

            this.speakerMinFreq = speakerMinFreq;
            this.speakerMaxFreq = speakerMaxFreq;

            this.insertPhoneMinFreq = insertPhoneMinFreq;
            this.insertPhoneMaxFreq = insertPhoneMaxFreq;
        }

        /// <summary>
        /// Instantiates a UserDefinedFrequencyRange object.
        /// </summary>
        /// <param name="userDefinedFrequencyRange">Used to copy the input object into a new object instance.</param>
        public UserDefinedFrequencyRange( IUserDefinedFrequencyRange userDefinedFrequencyRange)
        {
            // Copies through the interface's non-nullable shorts, so the copy always has all ten
            // values set, even when the source was a sparse delta.
            this.boneMinFreq = userDefinedFrequencyRange.BoneMinFreq;
            this.boneMaxFreq = userDefinedFrequencyRange.BoneMaxFreq;

            this.phoneMinFreq = userDefinedFrequencyRange.PhoneMinFreq;
            this.phoneMaxFreq = userDefinedFrequencyRange.PhoneMaxFreq;

            this.hfPhoneMinFreq = userDefinedFrequencyRange.HFPhoneMinFreq;
            this.hfPhoneMaxFreq = userDefinedFrequencyRange.HFPhoneMaxFreq;

            this.speakerMinFreq = userDefinedFrequencyRange.SpeakerMinFreq;
            this.speakerMaxFreq = userDefinedFrequencyRange.SpeakerMaxFreq;

            this.insertPhoneMinFreq = userDefinedFrequencyRange.InsertPhoneMinFreq;
            this.insertPhoneMaxFreq = userDefinedFrequencyRange.InsertPhoneMaxFreq;
        }

        #endregion Construction

        #region Propertys

        #region Public

        /// <summary>
        /// Gets or sets Bone used min frequency.
        /// </summary>
        public short? BoneMinFreq
        {
            get
            {
                return this.boneMinFreq;
            }
            set
            {
                this.boneMinFreq = value;
            }
        }

        /// <summary>
        /// Gets or sets Bone used max frequency.
        /// </summary>
        public short? BoneMaxFreq
        {
            get
            {
                return this.boneMaxFreq;
            }
            set
            {
                this.boneMaxFreq = value;
            }
        }

        /// <summary>
        /// Gets or sets Hight frequency Phone used min frequency.
        /// </summary>
        public short? HFPhoneMinFreq
        {
            get
            {
                return this.hfPhoneMinFreq;
            }
            set
            {
                this.hfPhoneMinFreq = value;
            }
        }

        /// <summary>
        /// Gets or sets Hight frequency Phone used max frequency.
        /// </summary>
        public short? HFPhoneMaxFreq
        {
            get
            {
                return this.hfPhoneMaxFreq;
            }
            set
            {
                this.hfPhoneMaxFreq = value;
            }
        }

        /// <summary>
        /// Gets or sets Phone used min frequency.
        /// </summary>
        public short? PhoneMinFreq
        {
            get
            {
                return this.phoneMinFreq;
            }
            set
            {
                this.phoneMinFreq = value;
            }
        }

        /// <summary>
        /// Gets or sets Phone used max frequency.
        /// </summary>
        public short? PhoneMaxFreq
        {
            get
            {
                return this.phoneMaxFreq;
            }
            set
            {
                this.phoneMaxFreq = value;
            }
        }

        /// <summary>
        /// Gets or sets Insert Phone used min frequency.
        /// </summary>
        public short? InsertPhoneMinFreq
        {
            get
            {
                return this.insertPhoneMinFreq;
            }
            set
            {
                this.insertPhoneMinFreq = value;
            }
        }

        /// <summary>
        /// Gets or sets Insert Phone used max frequency.
        /// </summary>
        public short? InsertPhoneMaxFreq
        {
            get
            {
                return this.insertPhoneMaxFreq;
            }
            set
            {
                this.insertPhoneMaxFreq = value;
            }
        }

        /// <summary>
        /// Gets or sets Speaker used min frequency.
        /// </summary>
        public short? SpeakerMinFreq
        {
            get
            {
                return this.speakerMinFreq;
            }
            set
            {
                this.speakerMinFreq = value;
            }
        }

        /// <summary>
        /// Gets or sets Speaker used max frequency.
        /// </summary>
        public short? SpeakerMaxFreq
        {
            get
            {
                return this.speakerMaxFreq;
            }
            set
            {
                this.speakerMaxFreq = value;
            }
        }

        #endregion

        #region Private for IDeltaUserDefinedFrequencyRange

        /// <summary>
        /// Gets Bone used min frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.BoneMinFreq
        {
            get
            {
                // The cast to short throws InvalidOperationException when the field is null, so a
                // delta built with initialize false must not be read through
                // IUserDefinedFrequencyRange.
                return (short)this.boneMinFreq;
            }
        }

        /// <summary>
        /// Gets Bone used max frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.BoneMaxFreq
        {
            get
            {
                return (short)this.boneMaxFreq;
            }
        }

        /// <summary>
        /// Gets Hight frequency Phone used min frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.HFPhoneMinFreq
        {
            get
            {
                return (short)this.hfPhoneMinFreq;
            }
        }

        /// <summary>
        /// Gets Hight frequency Phone used max frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.HFPhoneMaxFreq
        {
            get
            {
                return (short)this.hfPhoneMaxFreq;
            }
        }

        /// <summary>
        /// Gets Insert Phone used min frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.InsertPhoneMinFreq
        {
            get
            {
                return (short)this.insertPhoneMinFreq;
            }
        }

        /// <summary>
        /// Gets Insert Phone used max frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.InsertPhoneMaxFreq
        {
            get
            {
                return (short)this.insertPhoneMaxFreq;
            }
        }

        /// <summary>
        /// Gets Phone used min frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.PhoneMinFreq
        {
            get
            {
                return (short)this.phoneMinFreq;
            }
        }

        /// <summary>
        /// Gets Phone used max frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.PhoneMaxFreq
        {
            get
            {
                return (short)this.phoneMaxFreq;
            }
        }

        /// <summary>
        /// Gets Speaker used min frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.SpeakerMinFreq
        {
            get
            {
                return (short)this.speakerMinFreq;
            }
        }

        /// <summary>
        /// Gets Speaker used max frequency.
        /// </summary>
        short IUserDefinedFrequencyRange.SpeakerMaxFreq
        {
            get
            {
                return (short)this.speakerMaxFreq;
            }
        }

        #endregion Private for IDeltaUserDefinedFrequencyRange

        #region Private Help functions

        private static UserDefinedFrequencyRange CreateMergedUserDefinedFrequencyRange(
            UserDefinedFrequencyRange orgRange, UserDefinedFrequencyRange deltaRange)
        {
            // The defaults set here are overwritten for every readable and writable public
            // property by the merge that follows.
            UserDefinedFrequencyRange mergedRange = new UserDefinedFrequencyRange();

            MergeDeltaUserDefinedFrequencyRange(mergedRange, orgRange, deltaRange);

            return mergedRange;
        }

        #endregion

        #endregion Propertys

        #region Public Methods

        /// <summary>
        /// Create a UserDefinedFrequencyRange object from a orginal object and a IDeltaUserDefinedFrequencyRange object.
        /// </summary>
        /// <param name="newRange">Destination object.</param>
        /// <param name="orgRange">Original object.</param>
        /// <param name="deltaRange">IDeltaUserDefinedFrequencyRange object. Values that are null indicates a full scale value.</param>
        public static void MergeDeltaUserDefinedFrequencyRange( UserDefinedFrequencyRange newRange,
            UserDefinedFrequencyRange orgRange, UserDefinedFrequencyRange deltaRange)
        {
            // Reflection picks up every public instance property that has both a getter and a
            // setter. A new property with a setter joins the merge automatically; the explicit
            // interface getters are not public and are skipped.
            PropertyInfo[] properties = typeof(UserDefinedFrequencyRange).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo property in properties)
            {
                if (property.CanRead && property.CanWrite)
                {
                    object value;
                    // The delta wins wherever it holds a value. Example: org PhoneMaxFreq 12500
                    // and delta 8000 give 8000; a null delta keeps 12500.
                    object deltaValue = property.GetValue(deltaRange,null);
                    if (deltaValue != null)
                    {
                        value = deltaValue;
                    }
                    else
                    {
                        // If orgRange also holds null, the destination is set to null, so a merge
                        // result is only complete when orgRange is complete.
                        value = property.GetValue(orgRange, null);
                    }
                    property.SetValue(newRange, value, null);
                }
            }
        }

        /// <summary>
        /// Extracts UserDefinedFrequencyRange delta value from two main objects.
        /// </summary>
        /// <param name="newRange">New user defined range.</param>
        /// <param name="oldRange">Old user defined range.</param>
        /// <returns>Delta user defined range.</returns>
        public static UserDefinedFrequencyRange CreateDeltaUserDefinedFrequencyRange(
            UserDefinedFrequencyRange newRange, UserDefinedFrequencyRange oldRange)
        {
            // Starts with all values null so that properties equal in both ranges stay null in the
            // result.
            UserDefinedFrequencyRange deltaRange = new UserDefinedFrequencyRange(false);

            ExtractDeltaUserDefinedFrequencyRange(deltaRange, newRange, oldRange);

            return deltaRange;
        }

        /// <summary>
        /// Extracts UserDefinedFrequencyRange delta value from two main objects.
        /// </summary>
        /// <param name="deltaRange">Destination object.</param>
        /// <param name="newRange">New user defined range.</param>
        /// <param name="oldRange">Old user defined range.</param>
        public static void ExtractDeltaUserDefinedFrequencyRange( UserDefinedFrequencyRange deltaRange,
            UserDefinedFrequencyRange newRange, UserDefinedFrequencyRange oldRange)
        {
            // Same property set as the merge, so applying the delta produced here to oldRange
            // gives back newRange.
            PropertyInfo[] properties = typeof(UserDefinedFrequencyRange).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo property in properties)
            {
                if (property.CanRead && property.CanWrite)
                {
                    object newValue = property.GetValue(newRange, null);
                    object oldValue = property.GetValue(oldRange, null);

                    object deltaValue;
                    // Equals is called on newValue, so newRange must hold a value for every
                    // property; a null there throws NullReferenceException. A null in oldRange
                    // alone counts as a change.
                    if (!newValue.Equals(oldValue))
                    {
                        deltaValue = newValue;
                    }
                    else
                    {
                        // Example: old BoneMaxFreq 8000 and new 8000 give null; new 6000 gives
                        // 6000.
                        deltaValue = null;
                    }

                    property.SetValue( deltaRange, deltaValue, null);
                }
            }
        }

        #endregion Public Methods
    }

    /// <summary>
    /// This class contains additional settings for a WordList.
    /// </summary>
    public class WordListSettings 
    {
        #region Private
        
        private string wordListName;
        private short snr;
        private SnrMode snrMode;
        
        #endregion

        #region Construction

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="wordListName">Name of wordlist that the manufacturer has specified as norm for the list.</param>
        /// <param name="snr">Signal noise Ratio in the range of 0-30 dB</param>
        /// <param name="snrMode">Mode of SNR. True if the SRN is a shift. I.e. show the difference in the stimulus and masking level. If False the SNR is show as fixed value.</param>
        public WordListSettings(string wordListName, short snr, SnrMode snrMode)
        {
            // The range and meaning of snr are not checked here; the caller has to keep it within
            // the expected dB span.
            this.wordListName = wordListName;
            this.snr = snr;
            this.snrMode = snrMode;
        }         

        #endregion

        #region Public Propertys

        /// <summary>
        /// Gets or sets name of wordlist that the manufacturer has specified as norm for the list.
        /// </summary>
        public string WordListName
        {
            get
            {
                return this.wordListName;
            }
            set
            {
                this.wordListName = value;
            }
        }

        /// <summary>
        /// Gets or sets Signal noise Ratio (SNR).
        /// </summary>
        public short SNR
        {
            get
            {
                return this.snr;
            }
            set
            {
                this.snr = value;
            }
        }

        /// <summary>
        /// Gets or sets Signal noise Ratio (SNR) mode.
        /// </summary>
        public SnrMode SnrMode
        {
            get
            {
                return this.snrMode;
            }
            set
            {
                this.snrMode = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// This class contains settings for a stimulus in a wordlist
    /// </summary>
    public class WordSettings 
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stimulus">types of staimuli to be delived.</param>
        /// <param name="masking">types of masking to be delived.</param>
        public WordSettings(EarStates stimulus, EarStates masking) 
        {
            // Both values are stored as given; the constructor does not check that stimulus and
            // masking are compatible.
            this.stimulus = stimulus;
            this.masking = masking;
        }

        #endregion

        #region Public Propertys

        /// <summary>
        ///  An enum describing masking possibilities.
        /// </summary>
        private EarStates masking;
        public EarStates Masking
        {
            get
            {
                return this.masking;
            }
            set
            {
                this.masking = value;
            }
        }

        /// <summary>
        /// An enum describing stimulus possibilities.
        /// </summary>
        private EarStates stimulus;
        public EarStates Stimulus
        {
            get
            {
                return this.stimulus;
            }
            set
            {
                this.stimulus = value;
            }
        }

        #endregion
    }
}
