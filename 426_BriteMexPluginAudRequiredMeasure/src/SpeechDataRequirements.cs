/*
 * Groups the Ac and Sf speech evaluations under one met flag; XML serialization keeps the two
 * evaluations but not the flag, and Clone copies both evaluations in depth.
 */
using System;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    public class SpeechDataRequirements : ICloneable {
        private SpeechEvaluation ac;
        private SpeechEvaluation sf;

        private bool requirementsMet;

        /// <summary>
        /// Constructor for use by serialization code ONLY
        /// </summary>
        public SpeechDataRequirements () {
            ac = new SpeechEvaluation();
            sf = new SpeechEvaluation();
        }

        /// <summary>
        /// Both evaluations are stored by reference, not copied.
        /// </summary>
        public SpeechDataRequirements (SpeechEvaluation ac, SpeechEvaluation sf, bool requirementsMet) {
            this.ac = ac;
            this.sf = sf;
            this.requirementsMet = requirementsMet;
        }

        public SpeechEvaluation Ac {
            get { return ac; }
            set { ac = value; }
        }

        public SpeechEvaluation Sf {
            get { return sf; }
            set { sf = value; }
        }

        /// <summary>
        /// Ignored by XML serialization, so it comes back false after deserializing.
        /// </summary>
        [XmlIgnore]
        public bool RequirementsMet {
            get { return requirementsMet; }
            set { requirementsMet = value; }
        }

        #region ICloneable interface implementation

        public object Clone () {
            // Throws NullReferenceException if either evaluation was set to null; each child clone
            // copies its test points, masking option and percentage limits.
            var clonedAc = (SpeechEvaluation) ac.Clone();
            var clonedSf = (SpeechEvaluation) sf.Clone();
            return new SpeechDataRequirements(clonedAc, clonedSf, requirementsMet);
        }

        #endregion
    }
}
