namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;

    using NorsaVel.BinarySerializer;

    using BriteMex.LoudnessScaling.DataUtil;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>
    /// The ILoudnessScalingPairs interface.
    /// </summary>
    public interface ILoudnessScalingDataSetPair
    {
        /// <summary>
        /// Occurs when [Loudness scaling data changed].
        /// </summary>
        event EventHandler LoudnessScalingDataChanged;

        /// <summary>
        /// Gets the <see cref="VarList{LoudnessScalingData}"/> at the specified indexer.
        /// </summary>
        /// <param name="ear">The current ear.</param>
        VarList<LoudnessScalingData> this[EarStates ear] { get; }
    }
}
