namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Encapsulates normative data for an entire normative data file.
    /// </summary>
    [XmlRoot("ArrayOfSpeechNormPoint")]
    [DataContract]
    public class SpeechNormativeData
    {
        /// <summary>
        /// Gets or sets the file name of the normative data item.
        /// </summary>
        [XmlElement("Name")]
        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// Gets the normative data points for this object.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<SpeechNormPoint> SpeechNormPoints { get { return NormPoints; } }

        /// <summary>
        /// Gets or sets the collection of normative data points (for XML serialization and display purpose).
        /// </summary>
        [XmlElement("SpeechNormPoint")]
        [DataMember]
        public List<SpeechNormPoint> NormPoints { get; set; }

        /// <summary>
        /// Constructor. Required for XML serialization.
        /// </summary>
        public SpeechNormativeData() { }

        /// <summary>
        /// Constructs a new instance of the SpeechNormativeData class.
        /// </summary>
        /// <param name="name">The name of the normative data item.</param>
        /// <param name="normPoints">The collection of normative data points.</param>
        public SpeechNormativeData(String name, IEnumerable<SpeechNormPoint> normPoints)
        {
            Name = name;
            // A null input leaves NormPoints null, so SpeechNormPoints can also return null;
            // otherwise the points are copied into a new list.
            NormPoints = normPoints != null ? normPoints.ToList() : null;
        }
    }
}
