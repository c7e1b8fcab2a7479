/*
 * Data contracts for a named set of norm areas, each with two integer levels and an array of
 * frequency/level points.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class NormativeData
    {
        private string name = string.Empty;
        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Starts as an empty list, so a new instance can be filled without a null check.
        /// </summary>
        private List<NormArea> normAreas = new List<NormArea>();
        [DataMember]
        public List<NormArea> NormAreas
        {
            get { return normAreas; }
            set { normAreas = value; }
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the same NormAreas list and its NormArea
        /// objects, so changes made through either instance show in both.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    [DataContract]
    public class NormArea
    {
        [DataMember]
        public int Level1
        {
            get;
            set;
        }

        [DataMember]
        public int Level2
        {
            get;
            set;
        }

        [DataMember]
        public FrequencyPoint[] Points
        {
            get;
            set;
        }
    }

    [DataContract]
    public class FrequencyPoint
    {
        [DataMember]
        public int Freq { get; set; }

        [DataMember]
        public int Level { get; set; }
    }
}
