/*
 * Describes one test frequency with whether it is supported, selected and met; every field is a
 * value type, so the member-wise Clone already yields a fully independent copy.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    [Serializable]
    [DebuggerDisplay("Freq: {Frequency}, Supported: {Supported}, Selected: {Selected}, ReqMet: {RequirementMet}")]
    public sealed class FrequencyPoint : ICloneable {
        private int frequency;
        private bool supported;
        private bool selected;
        private bool requirementMet;

        public FrequencyPoint () {
            // These match the field defaults, so a parameterless instance is frequency 0 with
            // every flag false.
            frequency = 0;
            supported = false;
            selected = false;
            requirementMet = false;
        }

        public FrequencyPoint (int frequency, bool supported, bool selected, bool requirementMet) {
            this.frequency = frequency;
            this.supported = supported;
            this.selected = selected;
            this.requirementMet = requirementMet;
        }

        /// <summary>
        /// No range check: zero or negative values are stored as given.
        /// </summary>
        public int Frequency {
            get { return frequency; }
            set { frequency = value; }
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
        /// Left out of XML output, so it reads false after XML deserialization.
        /// </summary>
        [XmlIgnore]
        public bool RequirementMet {
            get { return requirementMet; }
            set { requirementMet = value; }
        }

        #region ICloneable interface implementation

        public object Clone () {
            // Copies all four fields, and none of them is a reference, so nothing is shared with
            // the original.
            return MemberwiseClone();
        }

        #endregion
    }
}
