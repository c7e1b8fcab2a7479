using System;
using System.Collections.Generic;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    /// <summary>
    /// List of speech test points for one route with a requirements flag.
    /// </summary>
    public class SpeechEvaluation : ICloneable {
        private List<SpeechTestPoint> speechTest;
        private bool requirementsMet;

        /// <summary>
        /// Constructor for use by serialization code ONLY
        /// </summary>
        public SpeechEvaluation () {
            speechTest = new List<SpeechTestPoint>();
        }

        /// <summary>
        /// Keeps the caller's list by reference rather than copying it.
        /// </summary>
        public SpeechEvaluation (List<SpeechTestPoint> speechTest, bool requirementsMet) {
            this.speechTest = speechTest;
            this.requirementsMet = requirementsMet;
        }

        public List<SpeechTestPoint> SpeechTest {
            get { return speechTest; }
            set { speechTest = value; }
        }

        /// <summary>
        /// Unlike the tone evaluation flag, this one has no XmlIgnore, so it is written to and read
        /// from XML.
        /// </summary>
        public bool RequirementsMet {
            get { return requirementsMet; }
            set { requirementsMet = value; }
        }

        // The limits of the speech requirement that 423's speech validator checks
        /// <summary>Whether effective masking of the non-test ear is required.</summary>
        public bool EffectiveMaskingSelected { get; set; }

        /// <summary>The share of tests (percent) that may be entered by hand; 0 turns the check off.</summary>
        public double MaxManualEntryPercentage { get; set; }

        /// <summary>The share of tests (percent) that may be could-not/did-not test or no-response; 0 turns the check off.</summary>
        public double MaxCntDntNrPercentage { get; set; }

        #region ICloneable interface implementation

        /// <summary>
        /// Each point is cloned into a new list, giving a deep copy; a null SpeechTest list throws.
        /// </summary>
        public object Clone () {
            var clonedFrequencies = new List<SpeechTestPoint>();

            foreach (SpeechTestPoint speechTestPoint in speechTest) {
                clonedFrequencies.Add((SpeechTestPoint) speechTestPoint.Clone());
            }

            return new SpeechEvaluation(clonedFrequencies, requirementsMet) {
                EffectiveMaskingSelected = EffectiveMaskingSelected,
                MaxManualEntryPercentage = MaxManualEntryPercentage,
                MaxCntDntNrPercentage = MaxCntDntNrPercentage
            };
        }

        #endregion
    }
}
