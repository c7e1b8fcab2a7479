using System.Collections.Generic;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Configuration for QuickSIN sentence lists and how they are streamed to the device.
    /// </summary>
    public interface IQuickSinConfiguration
    {
        /// False if HFE isn't supported
        bool IsHfeSupported();

        /// <summary>
        /// Returns the sentence list file at index.
        /// </summary>
        SentenceListFile GetFile(int index);

        /// <summary>
        /// Only files that are named in listIds and accepted by predicate are returned.
        /// </summary>
        List<SentenceListFile> GetMatchingSentenceListsFrom(ByteList listIds, System.Func<SentenceListFile, bool> predicate);
        List<SentenceListFile> GetPracticeSentenceListsFrom(ByteList listIds);

        /* Before sending to device end times has to be corrected according to jalvetro's 
         * GetCorrectedEndTime 
         */
        void CorrectEndTimeValues();

        /// <summary>
        /// Streaming level used for playback of the sentence lists.
        /// </summary>
        short StreamingLevel { get; set; }

        /// The amount of lists in sentence
        int ListCount { get; }
    }
}
