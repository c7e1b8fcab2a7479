/*
 * Holds the four tone evaluation groups Ac, Bc, Mcl and Ucl plus an overall met flag. The
 * parameterless constructor gives each group an empty list, so the tree can be walked and cloned
 * at once, while the other constructor takes the four groups by reference. XML serialization keeps
 * the groups but drops the flag, and Clone rebuilds the tree by cloning each group, which in turn
 * clones each frequency point.
 */
using System;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    [Serializable]
    public class ToneDataRequirements : ICloneable {
        private FrequencyEvaluation ac;
        private FrequencyEvaluation bc;
        private FrequencyEvaluation mcl;
        private FrequencyEvaluation ucl;
        private bool requirementsMet;

        /// <summary>
        /// Constructor for use by serialization code ONLY
        /// </summary>
        public ToneDataRequirements () {
            ac = new FrequencyEvaluation();
            bc = new FrequencyEvaluation();
            mcl = new FrequencyEvaluation();
            ucl = new FrequencyEvaluation();
            requirementsMet = false;
        }

        /// <summary>
        /// There are no null checks; a null group is stored as given and makes Clone throw.
        /// </summary>
        public ToneDataRequirements (FrequencyEvaluation ac, FrequencyEvaluation bc, FrequencyEvaluation mcl, FrequencyEvaluation ucl, bool requirementsMet) {
            this.ac = ac;
            this.bc = bc;
            this.mcl = mcl;
            this.ucl = ucl;
            this.requirementsMet = requirementsMet;
        }

        public FrequencyEvaluation Ac {
            get { return ac; }
            set { ac = value; }
        }

        public FrequencyEvaluation Bc {
            get { return bc; }
            set { bc = value; }
        }

        public FrequencyEvaluation Mcl {
            get { return mcl; }
            set { mcl = value; }
        }

        public FrequencyEvaluation Ucl {
            get { return ucl; }
            set { ucl = value; }
        }

        /// <summary>
        /// Excluded from XML output, so deserialized requirements read as not met until the flag is
        /// set.
        /// </summary>
        [XmlIgnore]
        public bool RequirementsMet {
            get { return requirementsMet; }
            set { requirementsMet = value; }
        }

        #region ICloneable interface implementation

        public object Clone () {
            // Groups are cloned in the order the constructor takes them, so each copy lands in its
            // matching slot.
            return new ToneDataRequirements((FrequencyEvaluation) ac.Clone(),
                                            (FrequencyEvaluation) bc.Clone(),
                                            (FrequencyEvaluation) mcl.Clone(),
                                            (FrequencyEvaluation) ucl.Clone(),
                                            requirementsMet);
        }

        #endregion
    }
}
