/*
 * Serializable summary of a stored data entity, holding a time stamp, a free-text description and
 * a CreatedByZalriVio flag.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class DataEntitySummary
    {
        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool CreatedByZalriVio { get; set; }
    }
}
