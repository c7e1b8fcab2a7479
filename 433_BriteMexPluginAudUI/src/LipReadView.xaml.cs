/*
 * Converts lip-read sentence data between three shapes: a LineOfTextListCollection holding
 * LineOfText items, a PotentialSentenceList of PotentialSentenceData, and the sentence lists
 * configured in LIPreadSentenceSettings. ConvertSingleton and CreateSingleton go in opposite
 * directions between the first two, and both work on a collection with exactly one list. The two
 * conversions do not carry the same fields: SNR goes only from LineOfText to
 * PotentialSentenceData, and scored words come back only for sentences marked as defined.
 * GetLotListCollection builds a new single-list collection from the settings by splitting each
 * sentence into words.
 */
using System;
using System.Windows;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Plugin.Aud.Logic;
using System.Linq;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.GeneralScoreControlNs;

namespace BriteMex.Plugin.Aud.UI
{
    internal static class LineOfTextHelper
    {
        internal static PotentialSentenceList ConvertSingleton( LineOfTextListCollection lists )
        {
            // Any count other than one, including an empty collection, throws, so callers must
            // pass exactly one list.
            if ( lists.Count != 1 )
            {
                throw new ArgumentException(
                    "LineOfTextHelper.ConvertSingleton says: I expected 1 element. I got " + lists.Count + " elements." );
            }
            var lotList = lists.Single();

            var result = new PotentialSentenceList();

            foreach ( var lot in lotList )
            {
                var data = Convert( lot );
                result.RawSentenceList.Add( data );
            }

            result.ListId = lotList.Id;

            return result;
        }

        private static PotentialSentenceData Convert( LineOfText lineOfText )
        {
            var result = new PotentialSentenceData { Sentence = lineOfText.LineOfTextString_LipRead };

            result.ScoreAbleWords = (NorsaVel.BinarySerializer.ByteList)lineOfText.ScorableWords;
            result.ScoredWords = (NorsaVel.BinarySerializer.ByteList)lineOfText.ScoredWords;
            result.IsDefined = lineOfText.HasBeenPlayed;

            // Snr is assigned only when LipReadSnr has a value. Otherwise it keeps whatever
            // default PotentialSentenceData gives it. The stored value goes through FromInt_toDB10
            // and is then truncated to int.
            if ( lineOfText.LipReadSnr.HasValue )
            {
                result.Snr = (int)MeasurementSettingsHelper.FromInt_toDB10( (int)lineOfText.LipReadSnr.Value );
            }

            return result;
        }

        internal static LineOfTextListCollection CreateSingleton( LipReadTestData lipReadTestData )
        {
            if ( lipReadTestData == null ) return null;

            var result = new LineOfTextListCollection();

            var list = new LineOfTextList();

            foreach ( PotentialSentenceData item in lipReadTestData.SentencesList.RawSentenceList )
            {
                var lineOfText = Convert( item );
                list.Add( lineOfText );
            }

            list.Id = lipReadTestData.SentencesList.ListId;
            list.ListName = lipReadTestData.ListName;


            result.Add( list );

            return result;
        }

        private static LineOfText Convert( PotentialSentenceData sentenceData )
        {
            // Only the sentence text and word marks are set here. HasBeenPlayed and LipReadSnr are
            // not assigned, so they keep LineOfText's defaults.
            var result = new LineOfText { IsUsedByLipRead = true }; 

            result.LineOfTextString_LipRead = sentenceData.Sentence;
            result.ScorableWords = (byte[])sentenceData.ScoreAbleWords;
            // Scored words are copied only for defined (played) sentences, so unplayed ones keep
            // LineOfText's default ScoredWords.
            if ( sentenceData.IsDefined )
            {
                result.ScoredWords = (byte[])sentenceData.ScoredWords;
            }

            return result;
        }

        internal static LineOfTextListCollection GetLotListCollection( LIPreadSentenceSettings css,
            int selectedList )
        {
            var result = new LineOfTextListCollection();

            // selectedList is used directly as an index into SentenceLists, so it must be a valid
            // position there.
            var list = css.SentenceLists[selectedList];
            var sentences = list.Sentences;

            var losList = new LineOfTextList { Index = selectedList, ListName = list.Name };

            int sentencesIndex = 0;
            foreach ( var s in sentences )
            {
                var los = new LineOfText { Index = sentencesIndex++, ListIndex = selectedList, IsUsedByLipRead = true};

                // The text is split on single spaces, so two spaces in a row produce an empty word
                // item. IsScorable sees the word before '=' is removed. For example, "the =cat"
                // gives the items "the" and "cat", and the second is checked as "=cat".
                string[] stutextArr = s.Text.Split( ' ' );
                for ( byte wordsIndex = 0; wordsIndex < stutextArr.Length; wordsIndex++ )
                {
                    string word = stutextArr[wordsIndex];

                    var lot = new LineOfTextItem
                    {
                        Index = wordsIndex,
                        IsIndividuallyScorable = LIPreadTypesHelper.IsScorable( word ),
                        Text = word.Replace( "=", "" ),
                        Parent = los,
                    };

                    los.Add( lot );
                }

                losList.Add( los );
            }

            result.Add( losList );

            return result;
        }
    }
}
