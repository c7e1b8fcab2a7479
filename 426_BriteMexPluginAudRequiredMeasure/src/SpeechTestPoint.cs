/*
 * Describes one speech test by kind with supported, selected and met flags; all its state is
 * value-typed, so the member-wise Clone gives an independent copy.
 */
using System;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    [Serializable]
    public sealed class SpeechTestPoint : ICloneable {
        private SpeechMeasType testType;
        private bool supported;
        private bool selected;

        /// <summary>
        /// For use by Serializer only
        /// </summary>
        public SpeechTestPoint () {
            // The default kind is Sdt, not the enum's zero value Srt, so new
            // SpeechTestPoint().TestType is Sdt while default(SpeechMeasType) is Srt.
            testType = SpeechMeasType.Sdt;
        }

        /// <summary>
        /// General use constructor
        /// </summary>
        public SpeechTestPoint (SpeechMeasType testType, bool supported, bool selected) {
            this.testType = testType;
            this.supported = supported;
            this.selected = selected;
        }

        public SpeechMeasType TestType {
            get { return testType; }
            set { testType = value; }
        }

        public bool Supported {
            get { return supported; }
            set { supported = value; }
        }

        public bool Selected {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// Omitted from XML output but still copied by Clone.
        /// </summary>
        [XmlIgnore]
        public bool RequirementMet { get; set; }

        #region ICloneable interface implementation

        public object Clone () {
            return MemberwiseClone();
        }

        #endregion
    }
}
