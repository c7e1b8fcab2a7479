using System.Xml.Serialization;


namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface
{
    public enum TestType
    {
        Unaided,
        Occluded,
        Aided,
        // the PMM requirement tests the required-measurement tab (502) offers: stimulus against
        // noise, and the signal-to-noise ratio with a noise or a speech stimulus
        StimulusVsNoise,
        SnrNoise,
        SnrSpeech
    }

    public class PmmTest
    {
        public TestType TestType { get; set; }

        public string StimulusSignalId { get; set; }
        public int StimulusLevel { get; set; }

        public bool Supported { get; set; }
        public bool Selected { get; set; }

        /// <summary>
        /// Runtime state only; XmlSerializer skips it, so it resets on reload.
        /// </summary>
        [XmlIgnoreAttribute]
        public bool RequirementMet { get; set; }

        /// <summary>
        /// Display text only, not persisted; refill it after deserializing.
        /// </summary>
        [XmlIgnoreAttribute]
        public string StimulusTitle { get; set; }
    }
}
