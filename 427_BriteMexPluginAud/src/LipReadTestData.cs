/*
 * Carries one lip-reading test result by extending the stored LipRead record with a list name, an
 * action time and a flag for membership in the current audiogram. Instances are filled from a
 * LipRead or from live measurement settings through UpdateWith, and ToExternalFormat turns them
 * back into a plain LipRead. The other members derive report values from the stored state: a score
 * percentage from the sentence list, short and long list names through LipReadPrettyPrinter, an
 * automatic comment, the ear side, and the Snr of the first defined sentence.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Aud
{
    [DebuggerDisplay("List = {DebugString}")]
    public class LipReadTestData : LipRead, IPluginMeasurementData, ICloneable
    {
        public string ListName { get; set; }
        public DateTime ActionTime;
        /// <summary>
        /// Starts true for every new instance, clones included, because Clone does not copy it.
        /// </summary>
        public bool IsPartOfCurrentAudiogram = true;

        public LipReadTestData() { }

        /// <summary>
        /// Copies each listed LipRead field and takes ListName from the argument; ActionTime keeps
        /// its default value.
        /// </summary>
        public LipReadTestData(LipRead lipRead, string listName)
        {
            Comment = lipRead.Comment;
            ListName = listName;
            Intensity1 = lipRead.Intensity1;
            Intensity2 = lipRead.Intensity2;
            SignalOutput1 = lipRead.SignalOutput1;
            SignalOutput2 = lipRead.SignalOutput2;
            UseMultiSpeaker = lipRead.UseMultiSpeaker;
            MultiSpeakerSaveAs = lipRead.MultiSpeakerSaveAs;
            MaterialName = lipRead.MaterialName;
            SentencesList = lipRead.SentencesList;
            DisplayMode = lipRead.DisplayMode;
            Masked = lipRead.Masked;
            IsStimulusOn = lipRead.IsStimulusOn;
            DateTime = lipRead.DateTime;
        }

        public bool IsEmpty
        {
            // A missing list and a list with no sentences both count as empty; GetScorePercentage
            // rejects both with exceptions.
            get { return SentencesList == null || SentencesList.RawSentenceList.Count == 0; }
        }

        public bool IsOld
        {
            // DateTime here refers to the inherited member, which is why today's date needs the
            // System qualifier. Only the date part is compared, so a result from any other day
            // counts as old.
            get { return (DateTime.Date != System.DateTime.Today); }
        }

        public object Clone()
        {
            // string.Copy throws ArgumentNullException when Comment, ListName or MaterialName is
            // null, and a null SentencesList throws on Clone. ActionTime and
            // IsPartOfCurrentAudiogram are not copied, so the clone gets the default time and
            // true.
            var clone = new LipReadTestData
                        {
                            Intensity1 = this.Intensity1,
                            Intensity2 = this.Intensity2,
                            SignalOutput1 = this.SignalOutput1,
                            SignalOutput2 = this.SignalOutput2,
                            UseMultiSpeaker = this.UseMultiSpeaker,
                            MultiSpeakerSaveAs = this.MultiSpeakerSaveAs,
                            Comment = string.Copy(Comment),
                            ListName = string.Copy(ListName),
                            MaterialName = string.Copy(MaterialName),
                            SentencesList = (PotentialSentenceList)this.SentencesList.Clone(),
                            DisplayMode = DisplayMode,
                            Masked = Masked,
                            IsStimulusOn = IsStimulusOn,
                            DateTime = DateTime,
                        };

            return clone;
        }

        public LipRead ToExternalFormat()
        {
            // Leaves out ListName, ActionTime and IsPartOfCurrentAudiogram; the sentence list goes
            // through its Clone, while the strings are handed over as the same references.
            var lipread = new LipRead
                               {
                                   Intensity1 = this.Intensity1,
                                   Intensity2 = this.Intensity2,
                                   SignalOutput1 = this.SignalOutput1,
                                   SignalOutput2 = this.SignalOutput2,
                                   UseMultiSpeaker = this.UseMultiSpeaker,
                                   MultiSpeakerSaveAs = this.MultiSpeakerSaveAs,
                                   Comment = Comment,
                                   MaterialName = MaterialName,
                                   SentencesList = (PotentialSentenceList)this.SentencesList.Clone(),
                                   DisplayMode = DisplayMode,
                                   Masked = Masked,
                                   IsStimulusOn = IsStimulusOn,
                                   DateTime = DateTime,
                               };

            return lipread;
        }

        public int GetScorePercentage()
        {
            if (SentencesList == null)
            {
                throw new NullReferenceException("LipReadTestData.GetScorePercentage says: SentencesList is null!");
            }

            if (SentencesList.RawSentenceList.Count == 0)
            {
                throw new FieldAccessException("LipReadTestData.GetScorePercentage says: SentencesList is empty!");
            }

            var sentenceConfig = SentencesList.RawSentenceList.ToArray();
            // Example: actual scores that sum to 7 out of a possible 8 give 700 / 8 = 87.5, which
            // rounds away from zero to 88. A possible total of zero makes the quotient infinite or
            // NaN, and Convert.ToInt32 then throws OverflowException.
            int actualScore = sentenceConfig.Sum(sentenceData => sentenceData.GetActualScore());
            int highestPossibleScore = sentenceConfig.Sum(sentenceData => sentenceData.GetHighestPossibleScore());

            const int hundred = 100;

            return Convert.ToInt32(Math.Round((double)(hundred * actualScore) / highestPossibleScore, MidpointRounding.AwayFromZero));
        }

        public string GetShortListName()
        {
            // A missing material returns null without a trace, while a missing list name is
            // reported as an error.
            if (MaterialName == null)
            {
                return null;
            }

            if (ListName == null)
            {
                OdsTrace.Instance.WriteErrorAndFail("GetShortListName says: ListName is null.");
                return null;
            }

            return LipReadPrettyPrinter.GetShortListName(MaterialName, ListName);
        }

        public string GetLongListName()
        {
            if (MaterialName == null)
            {
                return null;
            }

            if (ListName == null)
            {
                OdsTrace.Instance.WriteErrorAndFail("GetLongListName says: ListName is null.");
                return null;
            }

            return LipReadPrettyPrinter.GetLongListName(MaterialName, ListName);
        }

        public string GetAutomaticComments()
        {
            var commentBuilder = new StringBuilder();

            // The Mute text is used when the stimulus is off or Intensity1 is exactly 0; otherwise
            // SignalOutput1 names the signal. A separator and the display mode text follow.
            string signal = (IsStimulusOn && (Intensity1 != 0))
                                ? EnumUtil.SignalOutputToString_NoBone(SignalOutput1)
                                : AudStringResources.Mute;
            commentBuilder.Append(signal);

            commentBuilder.Append(AudStringResources.SpaceHyphenSpace);

            string mode = EnumUtil.LipReadDisplayModeToString(DisplayMode);
            commentBuilder.Append(mode);

            return commentBuilder.ToString();
        }

        public EarStates GetSide()
        {
            // Multi-speaker results take the saved ear state; otherwise SignalOutput1 must match
            // exactly one of right, left or binaural.
            if (UseMultiSpeaker)
            {
                return ConvertLipReadEarState(MultiSpeakerSaveAs);
            }
            else
            {
                int count = 0;
                bool isRight = MeasCondHelper.IsRight(SignalOutput1);
                if (isRight)
                {
                    count++;
                }

                bool isLeft = MeasCondHelper.IsLeft(SignalOutput1);
                if (isLeft)
                {
                    count++;
                }

                bool isBinaural = MeasCondHelper.IsBinaural(SignalOutput1);
                if (isBinaural)
                {
                    count++;
                }

                // Zero or several matches mean SignalOutput1 names no single side, so the
                // exception reports all three flags.
                if (count != 1)
                {
                    throw new FieldAccessException(string.Format("LipReadData.GetSide says: Bad ear state. IsRight = {0}. IsLeft = {1}. IsBinaural = {2}.", isRight, isLeft, isBinaural));
                }

                if (isRight)
                {
                    return EarStates.Right;
                }
                else if (isLeft)
                {
                    return EarStates.Left;
                }
                else
                {
                    return EarStates.Binaural;
                }
            }
        }

        /// <summary>
        /// Maps each named lip-read state to the ear state of the same name; any other value falls
        /// back to Mute.
        /// </summary>
        private EarStates ConvertLipReadEarState(LipReadEarStates MultiSpeakerSaveAs)
        {
            switch (MultiSpeakerSaveAs)
            {
                case LipReadEarStates.Binaural:
                    return EarStates.Binaural;

                case LipReadEarStates.Left:
                    return EarStates.Left;

                case LipReadEarStates.Right:
                    return EarStates.Right;

                case LipReadEarStates.RightLeft:
                    return EarStates.RightLeft;

                case LipReadEarStates.Mute:
                    return EarStates.Mute;

                default:
                    return EarStates.Mute;
            }
        }

        public Int16? GetSnr()
        {
            if (SentencesList == null || SentencesList.RawSentenceList == null)
            {
                return null;
            }

            // Only defined sentences count. The first of them in list order supplies the Snr, and
            // null is returned when none is defined.
            var sentences = SentencesList.RawSentenceList.Where(sentence => sentence.IsDefined).ToList();

            if (!sentences.Any())
            {
                return null;
            }

            return AudConverter.From_dB10_to_short(sentences.First().Snr);
        }

        public string DebugString
        {
            get
            {
                if (SentencesList == null)
                {
                    return "No List";
                }

                // ListId 1 is shown as the practice list, and later ids are shifted down by one,
                // so ListId 3 displays as 2.
                if (SentencesList.ListId == 1)
                {
                    return "A (Practice)";
                }

                return (SentencesList.ListId - 1).ToString();
            }
        }

        /// <summary>
        /// Overwrites only the outputs, the speech-point intensities, the multi-speaker settings
        /// and the masking and stimulus flags; sentences, names, comment and times stay as they
        /// were. IsStimulusOn follows whether Ch1 is on.
        /// </summary>
        public void UpdateWith(IMeasurementSettings measSettings)
        {
            SignalOutput1 = measSettings.MeasCond.SignalOutput1;
            SignalOutput2 = measSettings.MeasCond.SignalOutput2;
            Intensity1 = measSettings.SpeechPoint.Intensity1;
            Intensity2 = measSettings.SpeechPoint.Intensity2;

            UseMultiSpeaker = measSettings.MeasCond.UseMultiSpeaker;
            MultiSpeakerSaveAs = ConvertEarStates(measSettings.MeasCond.MultiSpeakerSaveAs);

            Masked = MeasCondHelper.IsMaskingChannelOn(measSettings);
            IsStimulusOn = MeasCondHelper.IsChannelOn(measSettings, Channel.Ch1);
        }

        private LipReadEarStates ConvertEarStates(EarStates earStates)
        {
            switch (earStates)
            {
                case EarStates.Binaural:
                    return LipReadEarStates.Binaural;

                case EarStates.Left:
                    return LipReadEarStates.Left;

                case EarStates.Right:
                    return LipReadEarStates.Right;

                case EarStates.RightLeft:
                    return LipReadEarStates.RightLeft;

                case EarStates.Mute:
                    return LipReadEarStates.Mute;

                // Unknown ear states map to Mute, which mirrors ConvertLipReadEarState.
                default:
                    return LipReadEarStates.Mute;
            }
        }
    }
}
