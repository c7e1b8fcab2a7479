using System;

using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_9
{
    /// <summary>
    /// A list of presented sentences of one speech sentence measurement.
    /// </summary>
    public class SpeechSentenceList : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpeechSentenceList"/> class.
        /// </summary>
        public SpeechSentenceList()
        {
            SpeechMeasurementType = SpeechMeasurementType.High50;
            SignalOutput1 = TSignalOutput.FreeField; // 1
            Condition1 = THICondition.Aided; //2
            // -32767 matches Helper.NaValShort used as the XML default, so an unset Index and
            // intensity are left out of the XML.
            Index = -32767;
            Intensity1 = -32767;
            MaterialName = "";
            WordListName = "";
            SentenceDataList = new VarList<SpeechSentenceData>();
        }


        /// <summary>
        /// Gets or sets measurement type of this sentence list.
        /// </summary>
        /// <seealso cref="SpeechMeasurementType"/>
        /// <value>The type of the speech measurement.</value>
        [XmlAttribute, DefaultValue(SpeechMeasurementType.High50)]
        public SpeechMeasurementType SpeechMeasurementType { get; set; }
        /// <summary>
        /// Gets or sets the signal output.
        /// </summary>
        /// <seealso cref="TSignalOutput"/>
        /// <value>The signal output.</value>
        [XmlAttribute, DefaultValue(TSignalOutput.FreeField)]
        public TSignalOutput SignalOutput1 { get; set; }
        /// <summary>
        /// Gets or sets the hearing instrument condition.
        /// </summary>
        /// <seealso cref="THICondition"/>
        /// <value>The condition.</value>
        [XmlAttribute, DefaultValue(THICondition.Aided)]
        public THICondition Condition1 { get; set; }
        /// <summary>
        /// Gets or sets the index. This is an internal system for differentiation of several measurements witin one subject's database.
        /// </summary>
        [XmlAttribute, DefaultValue(Helper.NaValShort)]
        public short Index { get; set; }
        /// <summary>
        /// Gets or sets the intensity of the sentence list.
        /// </summary>
        [XmlAttribute, DefaultValue(Helper.NaValShort)]
        public short Intensity1 { get; set; }
        /// <summary>
        /// Gets or sets the name of the material (sentence list).
        /// </summary>
        [ConstantString(0, CharSet.Auto)]
        public string MaterialName { get; set; }
        /// <summary>
        /// Gets or sets the name of the word list.
        /// </summary>
        [ConstantString(0, CharSet.Auto)]
        public string WordListName { get; set; }
        /// <summary>
        /// Gets or sets the list of presented sentences including detailed information about the reception of every single sentence.
        /// </summary>
        public VarList<SpeechSentenceData> SentenceDataList { get; set; }
        /// <summary>
        /// Gets the score count.
        /// </summary>
        public int ScoreCount
        {
            // Sums GetActualScore, so unpresented sentences add nothing to the score.
            get { return SentenceDataList.Count == 0 ? 0 : SentenceDataList.ToArray().Sum(sentenceData => sentenceData.GetActualScore()); }
        }
        /// <summary>
        /// Gets the total count.
        /// </summary>
        public int TotalCount
        {
            // Uses TotalCount directly, so unpresented sentences still count toward the total;
            // score over total is therefore lower when some sentences were not presented.
            get { return SentenceDataList.Count == 0 ? 0 : SentenceDataList.ToArray().Sum(sentenceData => sentenceData.TotalCount); }
        }


        /// <summary>
        /// Creates a deep copy of this structure.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // SentenceDataList is cloned while the strings are shared; strings are immutable, so
            // the copy stays independent.
            var data = new SpeechSentenceList()
            {
                SpeechMeasurementType = SpeechMeasurementType,
                SignalOutput1 = SignalOutput1,
                Condition1 = Condition1,
                Index = Index,
                Intensity1 = Intensity1,
                MaterialName = MaterialName,
                WordListName = WordListName,
                SentenceDataList = (VarList<SpeechSentenceData>)SentenceDataList.Clone()
            };
            return data;
        }
    }
}
