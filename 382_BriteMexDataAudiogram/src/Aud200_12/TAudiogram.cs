/*
 * Defines the QuickSIN test type values and a QuickSin record extended with a TestType field that
 * defaults to Standard. QuickSinExt can copy itself with its own sentence-list collection, or step
 * back to a plain QuickSin that carries every field except TestType.
 */
using System;

using System.Xml.Serialization;
using IxbeVel.XmlActionSerializer.Interface;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_6XML;
using BriteMex.Data.Audiogram.Aud200_7;




namespace BriteMex.Data.Audiogram.Aud200_12
{
    public enum TQuickSinTestTypeEnum
    {
        Standard    =   0x00,
        Augmented   =   0x01,
        // names Aud200_12XML uses
        qstNormal   =   Standard,
        qstSpeechTest = Augmented,
        // names the audiometry action deserializer (137) uses
        qstUserMonitoredND = 0x02,
        qstListPasswordUnknown = 0x03,
        qstListSequential = 0x04,
        qstListRandom = 0x05,
        qstUnknownND = 0x06,
        qstForceNoRandomSeed = 0x07
    }
}



namespace BriteMex.Data.Audiogram.Aud200_12XML
{
    public class QuickSinExt : Aud200_7.QuickSin, ICloneable
    {
        public QuickSinExt()
        {
            this.TestType = Aud200_12.TQuickSinTestTypeEnum.Standard;
        }

        public BriteMex.Data.Audiogram.Aud200_12.TQuickSinTestTypeEnum TestType { get; set; }

        /// <summary>
        /// The copy gets a cloned SentencesListList rather than the same collection object, and it
        /// assumes that list is not null.
        /// </summary>
        public object Clone()
        {
            return new QuickSinExt()
            {
                TestNumber  = this.TestNumber,
                Intensity1  = this.Intensity1,
                Intensity2  = this.Intensity2,
                SignalOutput1 = this.SignalOutput1,
                SignalOutput2 = this.SignalOutput2,
                Comment = this.Comment,
                SentencesListList       = (VarList<SentenceList>)this.SentencesListList.Clone(),
                TestType    = this.TestType,
            };
        }

        /// <summary>
        /// TestType has no place in QuickSin and is dropped, so converting a session with an
        /// Augmented test (value 1) and reading it back gives Standard (value 0).
        /// </summary>
        internal object ToQuickSin()
        {
            return new QuickSin()
            {
                TestNumber      = this.TestNumber,
                Intensity1      = this.Intensity1,
                Intensity2      = this.Intensity2,
                SignalOutput1   = this.SignalOutput1,
                SignalOutput2   = this.SignalOutput2,
                Comment         = this.Comment,
                SentencesListList       = (VarList<SentenceList>)this.SentencesListList.Clone()
            };
        }
    }
}
