/*
 * A data-contract holder for values derived from one tymp test; ITympTest exposes it as
 * OriginalDerivedValues. Every property is publicly settable and serialized, and the class has no
 * logic. All properties except Susceptance and IsMirrorImage are nullable, so a missing value can
 * be told apart from zero.
 */
using System.Numerics;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public class TympTestDerivedValues
    {
        [DataMember] public bool? IncludeSeekGain { get; set; }
        [DataMember] public double? SeekGainMagnitude { get; set; }
        [DataMember] public double? SeekGainPhase { get; set; }
        [DataMember] public double? ProbeToneFrequency { get; set; }
        /// <summary>
        /// ProbeToneLevel is an int? while ProbeToneFrequency here is a double?, whereas
        /// ITympTest.ProbeToneFrequency is a plain int.
        /// </summary>
        [DataMember] public int? ProbeToneLevel { get; set; }
        [DataMember] public double? PrimaryPressure { get; set; }
        [DataMember] public double? SecondaryPressure { get; set; }
        [DataMember] public double? Compensated { get; set; }
        [DataMember] public double? PressureSlopeToMaxPeak { get; set; }

        /// <summary>
        /// EarCanalVolume is an int?, unlike the double? values around it, so it holds whole
        /// numbers only.
        /// </summary>
        [DataMember] public int? EarCanalVolume { get; set; }
        /// <summary>
        /// Susceptance is a Complex rather than a nullable type, so it cannot be marked absent; its
        /// default value is 0 + 0i.
        /// </summary>
        [DataMember] public Complex Susceptance { get; set; }
        [DataMember] public double? Conductance { get; set; }
        [DataMember] public double? BFPressure { get; set; }
        [DataMember] public double? BFMagnitude { get; set; }
        [DataMember] public double? Tpp { get; set; }
        [DataMember] public double? PPressure { get; set; }
        [DataMember] public double? PMagnitude { get; set; }
        [DataMember] public double? AdmittanceMagnitude { get; set; }
        [DataMember] public double? AdmittancePhase { get; set; }
        [DataMember] public double? Tvm { get; set; }
        [DataMember] public double? INT { get; set; }
        [DataMember] public double? PressureSlope { get; set; }
        [DataMember] public double? AreaUnderCurve { get; set; }
        [DataMember] public double? PND1 { get; set; }
        [DataMember] public double? PND2 { get; set; }
        [DataMember] public double? GammaMagnitude { get; set; }
        [DataMember] public double? GammaPhase { get; set; }
        [DataMember] public double? PressureAtMinPhase { get; set; }
        [DataMember] public double? MinPhase { get; set; }
        [DataMember] public double? PressureAtMaxPhase { get; set; }
        [DataMember] public double? MaxPhase { get; set; }
        [DataMember] public double? SettlingTime { get; set; }
        [DataMember] public double? TMP { get; set; }
        [DataMember] public double? TmpAP { get; set; }

        [DataMember] public bool? IsWeepGood { get; set; }
        /// <summary>
        /// IsMirrorImage is a plain bool that defaults to false, unlike the nullable IsWeepGood
        /// above it.
        /// </summary>
        [DataMember] public bool IsMirrorImage { get; set; }
        [DataMember] public double? MinPhaseRange { get; set; }
        [DataMember] public double? MaxPhaseRange { get; set; }
        [DataMember] public double? PParameter { get; set; }

        /// <summary>
        /// Both classifications use the same nullable TympClassification enum and are set
        /// independently of each other.
        /// </summary>
        [DataMember] public TympClassification? TympClassification { get; set; }
        [DataMember] public TympClassification? TmpClassification { get; set; }
    }
}
