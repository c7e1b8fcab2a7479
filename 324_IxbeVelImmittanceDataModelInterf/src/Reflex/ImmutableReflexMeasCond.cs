/*
 * Frozen, serializable snapshot of a set of reflex measurement conditions. The copy constructor
 * reads each of the thirteen values once from another IReflexMeasCond. After that, private setters
 * keep the values fixed for callers. The data-member attributes let the snapshot pass through
 * data-contract serialization.
 */
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    [DataContract]
    public class ImmutableReflexMeasCond : IReflexMeasCond
    {
        /// <summary>
        /// Obsolete and empty: every value stays at its default, so numbers are 0.
        /// </summary>
        [System.Obsolete]
        public ImmutableReflexMeasCond()
        {
        }

        /// <summary>
        /// A null argument throws on the first read. Each value is read once here, so later
        /// assignments on the source do not reach this object.
        /// </summary>
        public ImmutableReflexMeasCond(IReflexMeasCond meascond)
        {
            this.ReflexType = meascond.ReflexType;
            this.ProbeToneFrequency = meascond.ProbeToneFrequency;
            this.PreTime = meascond.PreTime;
            this.StimTime = meascond.StimTime;
            this.PostTime = meascond.PostTime;
            this.StimulusLevel = meascond.StimulusLevel;
            this.StimulusIncrementLevel = meascond.StimulusIncrementLevel;
            this.StimulusType = meascond.StimulusType;
            this.StimulusOutput = meascond.StimulusOutput;
            this.Pressure = meascond.Pressure;
            this.ReflexCriterion = meascond.ReflexCriterion;
            this.StimulusStartLevel = meascond.StimulusStartLevel;
            this.StimulusMaxLevel = meascond.StimulusMaxLevel;
        }

        [DataMember]
        public int ProbeToneFrequency { get; private set; }

        [DataMember]
        public ReflexType ReflexType { get; private set; }

        [DataMember]
        public ReflexSignalType StimulusType{ get; private set; }

        /// <summary>
        /// The criterion, pressure and stimulus levels are plain doubles with no range check at
        /// this layer.
        /// </summary>
        [DataMember]
        public double ReflexCriterion { get; private set; }

        [DataMember]
        public double Pressure { get; private set; }

        [DataMember]
        public double StimulusLevel { get; private set; }

        [DataMember]
        public double StimulusStartLevel { get; private set; }

        [DataMember]
        public double StimulusIncrementLevel { get; private set; }

        [DataMember]
        public double StimulusMaxLevel { get; private set; }

        [DataMember]
        public IxbeVel.Immittance.Interface.Reflex.StimulusOutput StimulusOutput { get; private set; }

        [DataMember]
        public double PreTime { get; private set; }

        [DataMember]
        public double StimTime { get; private set; }

        [DataMember]
        public double PostTime { get; private set; }
    }    
}
