/*
 * Value pair stating whether word lists are used and which word counter mode applies; its default
 * has UsingWordLists false.
 */
using System.Xml.Serialization;  

using BriteMex.Data.Audiogram.AudCommon;  

namespace BriteMex.Plugin.Aud
{
    public struct SpeechCounterSetup
    {
        public bool UsingWordLists;
        public WordCounterMode WordCounterMode;

        public SpeechCounterSetup(bool usingWordLists, WordCounterMode wordCounterMode)
        {
            this.UsingWordLists = usingWordLists;
            this.WordCounterMode = wordCounterMode;
        }
    }
}
