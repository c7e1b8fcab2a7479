/*
 * Describes the conditions of a loudness scaling measurement and provides helpers for signal
 * output values. LsMeasCond is a plain settable record whose equality and hash look only at
 * method, signal output, signal type and aided condition. MeasCondHelper sorts TSignalOutput
 * values into five families: plain, Phone2, Masked, Alternate and Active. Each family has left,
 * right, binaural and binaural-total members. The helpers move an output to another ear within its
 * family, or read back which ear an output addresses.
 */
using System;
using System.Diagnostics;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.Plugin;

namespace BriteMex.LoudnessScaling.DataUtil
{
    [DebuggerDisplay("{DebugString}")]
    public class LsMeasCond : ICloneable
    {
        public LsMeasCond()
        {
            this.SignalOutput = TSignalOutput.None;
            this.SignalType = TSignalType.Pure1996;
        }

        public TSignalType SignalType { get; set; }

        public TSignalOutput SignalOutput { get; set; }

        public THICondition Aided { get; set; }

        public bool ShuffleFrequencies { get; set; }

        public bool ApplyDoublePresentation { get; set; }

        public int MeasurementsPerPoint { get; set; }

        public int LevelInterval { get; set; }

        public LoudnessScalingMethod Method { get; set; }

        public int DoublePresentationTime { get; set; }

        public int UclOffet { get; set; }

        public Int16 NumberOfCategories { get; set; }

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies every property value into the new object.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Shuffle, presentation, interval, category and offset settings are ignored, so conditions
        /// differing only in those count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            LsMeasCond mc = obj as LsMeasCond;
            if (mc == null)
            {
                return false;
            }

            if (this.Method != mc.Method)
            {
                return false;
            }

            if (this.SignalOutput != mc.SignalOutput)
            {
                return false;
            }

            if (this.SignalType != mc.SignalType)
            {
                return false;
            }

            if (this.Aided != mc.Aided)
            {
                return false;
            }


            return true;
        }

        public override int GetHashCode()
        {
            int hashMethod = (int)this.Method;
            int hashSignalOutput = (int)this.SignalOutput;
            int hashSignalType = (int)this.SignalType;
            int hashAided = (int)this.Aided;

            // Combines the four compared values in base 5: Aided 1, SignalType 2, SignalOutput 3
            // and Method 4 give 125+50+15+4 = 194. Values of 5 or more can collide, but equal
            // conditions still always hash alike.
            return 5 * 5 * 5 * hashAided + 5 * 5 * hashSignalType + 5 * hashSignalOutput + hashMethod;
        }

        #endregion

        public string DebugString
        {
            get
            {
                return string.Format(
                    "SignalType = {0}. SignalOutput = {1}.", this.SignalType, this.SignalOutput);
            }
        }
    }

    public static class MeasCondHelper
    {
        /// <summary>
        /// Keeps the family of the output and swaps only the ear: LeftMasked with side Right gives
        /// RightMasked. Any side other than Left or Right, such as Both, gives the family's
        /// binaural member, and a total member is never returned.
        /// </summary>
        public static TSignalOutput ChangeToSide(TSignalOutput signalOutput, EarStates side)
        {
            switch (signalOutput)
            {
                case TSignalOutput.Binaural:
                case TSignalOutput.Left:
                case TSignalOutput.Right:
                case TSignalOutput.BinauralTotal:
                    switch (side)
                    {
                        case EarStates.Right:
                            return TSignalOutput.Right;
                        case EarStates.Left:
                            return TSignalOutput.Left;
                        default:
                            return TSignalOutput.Binaural;
                    }

                case TSignalOutput.BinauralPhone2:
                case TSignalOutput.LeftPhone2:
                case TSignalOutput.RightPhone2:
                case TSignalOutput.BinauralPhone2Total:
                    switch (side)
                    {
                        case EarStates.Right:
                            return TSignalOutput.RightPhone2;
                        case EarStates.Left:
                            return TSignalOutput.LeftPhone2;
                        default:
                            return TSignalOutput.BinauralPhone2;
                    }

                case TSignalOutput.BinauralMasked:
                case TSignalOutput.LeftMasked:
                case TSignalOutput.RightMasked:
                case TSignalOutput.BinauralMaskedTotal:
                    switch (side)
                    {
                        case EarStates.Right:
                            return TSignalOutput.RightMasked;
                        case EarStates.Left:
                            return TSignalOutput.LeftMasked;
                        default:
                            return TSignalOutput.BinauralMasked;
                    }

                case TSignalOutput.BinauralAlternate:
                case TSignalOutput.LeftAlternate:
                case TSignalOutput.RightAlternate:
                case TSignalOutput.BinauralAlternateTotal:
                    switch (side)
                    {
                        case EarStates.Right:
                            return TSignalOutput.RightAlternate;
                        case EarStates.Left:
                            return TSignalOutput.LeftAlternate;
                        default:
                            return TSignalOutput.BinauralAlternate;
                    }

                case TSignalOutput.BinauralActive:
                case TSignalOutput.LeftActive:
                case TSignalOutput.RightActive:
                case TSignalOutput.BinauralActiveTotal:
                    switch (side)
                    {
                        case EarStates.Right:
                            return TSignalOutput.RightActive;
                        case EarStates.Left:
                            return TSignalOutput.LeftActive;
                        default:
                            return TSignalOutput.BinauralActive;
                    }

                default:
                    // Outputs outside the five families, such as None, come back unchanged
                    // whatever the side.
                    return signalOutput;
            }
        }

        /// <summary>
        /// Only the five plain binaural members count. The total members do not, so GetSide reports
        /// None for them.
        /// </summary>
        public static bool IsBinaural(this TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.Binaural:
                case TSignalOutput.BinauralPhone2:
                case TSignalOutput.BinauralMasked:
                case TSignalOutput.BinauralAlternate:
                case TSignalOutput.BinauralActive:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Left is tested before right, which does not change the result because no output belongs
        /// to both lists.
        /// </summary>
        public static EarStates GetSide(this TSignalOutput signalOutput)
        {
            if (IsLeft(signalOutput))
            {
                return EarStates.Left;
            }

            if (IsRight(signalOutput))
            {
                return EarStates.Right;
            }

            if (IsBinaural(signalOutput))
            {
                return EarStates.Both;
            }

            return EarStates.None;
        }

        /// <summary>
        /// Unlike IsBinaural, GetSide and IsPhone2, this and IsRight are not extension methods and
        /// must be called through MeasCondHelper.
        /// </summary>
        public static bool IsLeft(TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.Left:
                case TSignalOutput.LeftPhone2:
                case TSignalOutput.LeftMasked:
                case TSignalOutput.LeftAlternate:
                case TSignalOutput.LeftActive:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsRight(TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.Right:
                case TSignalOutput.RightPhone2:
                case TSignalOutput.RightMasked:
                case TSignalOutput.RightAlternate:
                case TSignalOutput.RightActive:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsPhone2(this TSignalOutput signalOutput)
        {
            // Unlike IsBinaural, this includes the total member of its family.
            return
                signalOutput == TSignalOutput.BinauralPhone2 ||
                signalOutput == TSignalOutput.LeftPhone2 ||
                signalOutput == TSignalOutput.RightPhone2 ||
                signalOutput == TSignalOutput.BinauralPhone2Total;
        }
    }
}
