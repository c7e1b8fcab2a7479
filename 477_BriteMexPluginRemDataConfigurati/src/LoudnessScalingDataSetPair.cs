using System;
using NorsaVel.BinarySerializer;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Keeps separate left and right lists of loudness-scaling data.
    /// </summary>
    public class LoudnessScalingDataSetPair : ILoudnessScalingDataSetPair, ICloneable
    {
        VarList<LoudnessScalingData> left = new VarList<LoudnessScalingData>();
        VarList<LoudnessScalingData> right = new VarList<LoudnessScalingData>();

        /// <summary>
        /// Default c'tor, e.g. for serialization.
        /// </summary>
        public LoudnessScalingDataSetPair()
        {
            var emptyDate = DateTime.Now;
        }

        /// <summary>
        /// Contructor. Adds an ear pair to the collection.
        /// </summary>
        /// <param name="left">Left Ear data</param>
        /// <param name="right">Right ear data.</param>
        public LoudnessScalingDataSetPair(LoudnessScalingData left, LoudnessScalingData right)
        {
            // Both lists get exactly one entry, so the pair counts as non-empty unless an argument
            // lacks content.
            this.left.Add(left);
            this.right.Add(right);
        }

        /// <summary>Converts cross-plugin IPluginMeasurementData to LoudnessScalingDataSetPair</summary>
        public static LoudnessScalingDataSetPair FromPluginMeasurementData(IPluginMeasurementData cwis)
        {
            PluginMeasurementData temp = cwis as PluginMeasurementData;
            // A PluginMeasurementData wrapper is unwrapped through Cloneable; any other input is
            // used directly if it is ICloneable, otherwise null.
            var @base = (temp == null) ? (cwis as ICloneable) : temp.Cloneable;

            // A failed cast is logged by CastWithErrorLog rather than handled here.
            return OdsTrace.Instance.CastWithErrorLog<LoudnessScalingDataSetPair>(@base);
        }

        /// <summary>Converts cross-plugin IPluginMeasurementData to ILoudnessScalingDataSetPair</summary>
        public static ILoudnessScalingDataSetPair FromPluginMeasurementData_interface(IPluginMeasurementData cwis)
        {
            var temp = cwis as PluginMeasurementData;
            var @base = (temp == null) ? (cwis as ICloneable) : temp.Cloneable;

            return OdsTrace.Instance.CastWithErrorLog<ILoudnessScalingDataSetPair>(@base);
        }

        /// <summary>
        /// Return VarList for ear
        /// </summary>
        /// <param name="ear">Ear to access VarList for.</param>
        /// <returns>VarList for <paramref name="ear"/></returns>
        public VarList<LoudnessScalingData> this[EarStates ear]
        {
            get
            {
                // Only Left and Right are accepted. Other EarStates values, such as both ears, are
                // logged and throw.
                if (ear == EarStates.Left)
                    return left;
                else if (ear == EarStates.Right)
                    return right;

                OdsTrace.Instance.WriteError($"Unsupported Earstate. ear = {ear.ToString()}");
                throw new UnsupportedEarStateException();
            }
        }

        /// <summary>Return VarList from interface</summary>
        VarList<LoudnessScalingData> ILoudnessScalingDataSetPair.this[EarStates ear]
        {
            get
            {
                return this[ear];
            }
        }

        /// <summary>
        /// True if set has no elemets, false otherwise.
        /// </summary>
        public bool IsEmpty
        {
            // The pair counts as empty when either ear has no entries, not only when both lack
            // them.
            get { return (this.left.Count > 0 && this.right.Count > 0) ? false : true; }
        }

        public object Clone()
        {
            // MemberwiseClone gives a shallow copy, so each list is cloned again to keep the
            // copy's list changes away from the original.
            var pair = (LoudnessScalingDataSetPair)MemberwiseClone();
            pair.left = (VarList<LoudnessScalingData>)this.left.Clone();
            pair.right = (VarList<LoudnessScalingData>)this.right.Clone();
            return pair;
        }

        /// <summary>
        /// Occurs when content of sets are changed.
        /// </summary>
        public event EventHandler LoudnessScalingDataChanged;

    }
}
