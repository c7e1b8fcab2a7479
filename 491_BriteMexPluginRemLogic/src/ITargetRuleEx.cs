using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using System.Collections.Generic;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// The interface for a TargetRule
    /// </summary>
    public interface ITargetRuleEx
    {
        /// <summary>
        /// Apply the TargetRule
        /// </summary>
        ///
        /// <param name="level_dB_">Right and left measured levels.</param>
        /// <param name="audiogramData">A pair containing the audiogram curves.</param>
        /// <param name="leftRecord">RecordEntry containing all result data for left ear.</param>
        /// <param name="rightRecord">RecordEntry containing all result data for right ear.</param>
        /// <param name="appliedReugCurves">REUG curves already applied.</param>
        /// <param name="appliedRecdCurves">RECD curves already applied.</param>
        /// <param name="calculationType">A flag indicating the type of calculation context.</param>
        /// <param name="predictedUclLeft">Left predicted UCL values.</param>
        /// <param name="predictedUclRight">Right predicted UCL values.</param>
        /// <param name="curveId">Identification of the selected target</param>
        /// <param name="fittingDetails">A object containing the parameters selected by the user.</param>
        /// <returns>A string containing any updates made to the measurement.</returns>
        string Apply(System.Collections.Generic.Dictionary<Ear, int> level_dB_,
                 IAudiogramCurveSetPair audiogramData,
                 RecordEntry leftRecord,
                 RecordEntry rightRecord,
                 Dictionary<Ear, Curve> appliedReugCurves,
                 Dictionary<Ear, Curve> appliedRecdCurves,
                 Dictionary<Ear, Curve> recdtAverageCurves,
                 Dictionary<Ear, Curve> adultAverageReugCurves,
                 Dictionary<Ear, Curve> adultAverageRecdtCurves,
                 TargetRule.CalculationType calculationType,
                 ref ToneAudiogramCurve predictedUclLeft,
                 ref ToneAudiogramCurve predictedUclRight,
                 int curveId,
                 FittingDetailsSettings fittingDetails,
                 Dictionary<Ear, Curve> signalSpectrums,
                 EarStates measurementEar,
                 ILoudnessScalingDataSetPair loudnessScalingData);
    }
}
