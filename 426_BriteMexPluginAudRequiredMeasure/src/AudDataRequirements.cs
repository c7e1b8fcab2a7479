/*
 * Bundles the tone and speech requirement trees with an overall met flag, and copies the whole
 * tree through Clone, which asks each child to clone itself.
 */
using System;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    [Serializable]
    public class AudDataRequirements : ICloneable {
        private ToneDataRequirements toneDataRequirements;
        private SpeechDataRequirements speechDataRequirements;
        /// <summary>
        /// Has no property, so it is set only through the three-argument constructor, stays false
        /// from the parameterless one, and is carried unchanged by Clone.
        /// </summary>
        private bool requirementsMet;

        public AudDataRequirements () {
            toneDataRequirements = new ToneDataRequirements();
            speechDataRequirements = new SpeechDataRequirements();
        }

        public AudDataRequirements (ToneDataRequirements toneDataRequirements, SpeechDataRequirements speechDataRequirements, bool requirementsMet) {
            this.toneDataRequirements = toneDataRequirements;
            this.speechDataRequirements = speechDataRequirements;
            this.requirementsMet = requirementsMet;
        }

        public ToneDataRequirements ToneDataRequirements {
            get { return toneDataRequirements; }
            set { toneDataRequirements = value; }
        }

        public SpeechDataRequirements SpeechDataRequirements {
            get { return speechDataRequirements; }
            set { speechDataRequirements = value; }
        }

        #region ICloneable interface implementation

        public object Clone () {
            // The deep copy needs both children to be non-null; a null assigned through either
            // setter makes this throw NullReferenceException.
            return new AudDataRequirements((ToneDataRequirements) toneDataRequirements.Clone(), (SpeechDataRequirements) speechDataRequirements.Clone(), requirementsMet);
        }

        #endregion
    }
}
