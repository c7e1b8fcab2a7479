namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum RowSortingType
    {
        /// <summary>
        /// No explicit values; inserting a member shifts the numbers of those after it.
        /// </summary>
        [EnumMember]
        IndexAsc,
        [EnumMember]
        TimeAsc,
        [EnumMember]
        TimeDesc,
        // names the speech configuration model (304) uses
        SDT,
        // Names the speech presentation (306) gives; TestedOrder and BeginStimulus have no counterpart
        Index = IndexAsc,
        HighestTimeFirst = TimeDesc,
        LowestTimeFirst = TimeAsc,
        TestedOrder = 49212,
        BeginStimulus = 49213
    }
}
