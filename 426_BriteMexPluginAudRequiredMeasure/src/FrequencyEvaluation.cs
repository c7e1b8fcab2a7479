/*
 * Holds a list of frequency points with a met flag; XML serialization keeps only the list, and
 * Clone copies each point so the copy shares no mutable state.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    public class FrequencyEvaluation : ICloneable {
        private List<FrequencyPoint> frequencies;
        private bool requirementMet;

        /// <summary>
        /// Constructor for use by serialization code ONLY
        /// </summary>
        public FrequencyEvaluation () {
            frequencies = new List<FrequencyPoint>();
        }

        public FrequencyEvaluation (List<FrequencyPoint> frequencies, bool requirementMet) {
            // The caller's list is stored by reference, so later changes to it show through
            // Frequencies.
            this.frequencies = frequencies;
            this.requirementMet = requirementMet;
        }

        public List<FrequencyPoint> Frequencies {
            get { return frequencies; }
            set { frequencies = value; }
        }

        /// <summary>
        /// Excluded from XML output, so a deserialized instance reports false until the flag is set
        /// again.
        /// </summary>
        [XmlIgnore]
        public bool RequirementsMet {
            get { return requirementMet; }
            set { requirementMet = value; }
        }

        #region ICloneable interface implementation

        public object Clone () {
            var clonedFrequencies = new List<FrequencyPoint>();

            // A null list or a null entry makes this loop throw.
            foreach (FrequencyPoint frequencyPoint in frequencies) {
                clonedFrequencies.Add((FrequencyPoint) frequencyPoint.Clone());
            }

            return new FrequencyEvaluation(clonedFrequencies, requirementMet);
        }

        #endregion
    }
}
