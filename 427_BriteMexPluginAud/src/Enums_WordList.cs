using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Defines the valid options for automatically scoring and/sorting a word list.</summary>
    [Flags]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum SortingOptions
    {
        /// <summary>Order the words in the sequence order</summary>
        IndexAsc = 0x0001,
        /// <summary>Order the words with the shortest response time first</summary>
        TimeAsc = 0x0002,
        /// <summary>Order the words with the longest response time first</summary>
        TimeDesc = 0x0004,
        // names the configuration defaults use
        StoredOrder = IndexAsc
    }

    /// <summary>Defines the word list playback mode.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum WordListMode
    {
        /// <summary>User input is sensed via a timing mechanism</summary>
        TimerOn,

        /// <summary>List words are played back continuously</summary>
        ContinuousPlayback,

        /// <summary>
        /// Implicit value 2. New modes must be appended here so the existing values stay the same.
        /// </summary>
        PlayOnCount,
        // names the configuration defaults use
        Short = TimerOn,
        // names the demo and manual devices use
        Words = TimerOn, CUVA = 3,
        // names the audiometer driver (413) uses
        OnePresentation = 20480,
        // names the Itera/Xeta driver (418) uses
        RandomSelect = 20481,
        Rehabilitation = 20482,
        // names 432 uses (other version), no counterpart
        FixedSpeech = 28672,
        // name 433's score control uses (other version): no counterpart
        None = 22734,
        // name 432's speech defaults use for random word selection
        Random = RandomSelect
    }

    /// <summary>Defines options for scoring a word list.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ScoreCounterMode
    {
        /// <summary>Scoring is done per each list word.</summary>
        WordScoring,
        /// <summary>Scoring is done per each list phoneme</summary>
        PhonemeScoring,
        // names the configuration defaults use
        PerWord = WordScoring,
        // names the speech views use
        Points = 2,
        // names of the version 424 uses
        Items = WordScoring, Phonemes = PhonemeScoring,
        // names 433's speech player and score controls use for the two counting modes
        ModeScores = WordScoring, ModePhonemes = PhonemeScoring, Word = WordScoring, Phoneme = PhonemeScoring,
        // name 433's speech player uses (other version): no counterpart
        NumberOfKnownPhonemes = 22735
    }

    /// <summary>Allows the user to select score options on the WordListSpirit2</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum WordCounterMode
    {
        /// <summary>User can only select CORRECT word score color value.</summary>
        CorrectsOnly,
        /// <summary>User can only select INCORRECT word score color value.</summary>
        IncorrectsOnly,
        /// <summary>User can select all the word score color values.</summary>
        Both,
        // names the configuration defaults use
        SinglePress = Both,
        // names the demo and manual devices use
        IncorrectResponses = IncorrectsOnly, PlusMinus = Both,
        // names the speech views use
        Points = 3,
        // names of the version 424 uses
        FromIncorrectResponses = 12288, FromWordList = 12289,
        // names the audiometer driver (413) uses
        WithoutWords = 20480,
        // names the Itera/Xeta driver (418) uses
        Ascending = 20481,
        OnlyWord = 20482,
        // names 433's score counting uses: what the user marks (the wrong words, the correct words) or a number
        Wrong = IncorrectsOnly, Correct = CorrectsOnly, Number = Points,
        // the custom counter mode 432's speech panel checks (other version), no counterpart
        Custom = 30720
    }

    /// <summary>Allows the user to choose between 1 word at a time to playback or consecutively playback.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum WordListPlayMode
    {
        /// <summary>Play only 1 word</summary>
        PlaySingleWord,

        /// <summary>Play every word in the list consecutively</summary>
        PlayEntireWordList,
        // names the demo and manual devices use
        Continuous = PlayEntireWordList, Auto = PlaySingleWord,
        // names 423 uses (other version)
        Normal = 12288,
        // names the audiometer driver (413) uses
        Off = 20480,
        // names the Itera/Xeta driver (418) uses
        OnlyOnce = PlaySingleWord,
        Unknown = 20481,
    }
}
