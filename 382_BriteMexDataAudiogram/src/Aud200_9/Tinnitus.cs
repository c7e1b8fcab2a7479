/*
 * Stores tinnitus evaluations as a tree. A Tinnitus holds a list of dated evaluations. Each
 * evaluation holds a note and three per-side results (left, right, binaural), and each per-side
 * result holds six measurement conditions plus maskability, inhibition character and a residual
 * inhibition value. Copying walks the same tree: each Clone delegates to a CloneTyped that builds
 * a new instance from its children's CloneTyped results. TinnitusMeasCond and TinnitusEvalSingle
 * count as empty when every field still holds its initial default, while Tinnitus is empty when
 * its list is null or has no entries.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_9
{
    public class Tinnitus : ICloneable
    {
        public Tinnitus()
        {
            EvaluationList = new VarList<TinnitusEvalData>();
        }
        public VarList<TinnitusEvalData> EvaluationList { get; set; }
        #region ICloneable Members
        public object Clone()
        {
            // The list comes from EvaluationList.Clone, cast back with as. EvaluationList must not
            // be null here, even though IsEvaluationListEmpty accepts null.
            return new Tinnitus()
            {
                EvaluationList = EvaluationList.Clone() as VarList<TinnitusEvalData>
            };
        }
        #endregion
        private bool IsEvaluationListEmpty()
        {
            return EvaluationList == null || EvaluationList.Count == 0;
        }

        /// <summary>
        /// Only checks whether entries exist, not whether they hold data, so a list with one blank
        /// evaluation is not empty.
        /// </summary>
        public bool IsEmpty()
        {
            return IsEvaluationListEmpty();
        }
    }


    public class TinnitusEvalData : ICloneable
    {
        public TinnitusEvalData()
        {
            Note = "";
            // DateTime starts at DateTime.MinValue and Note as an empty string. Each of the three
            // sides gets its own blank result, so no side object is shared.
            DateTime = new DateTime();
            Left = new TinnitusEvalSingle();
            Right = new TinnitusEvalSingle();
            Binaural = new TinnitusEvalSingle();
        }
        [ConstantString(0, CharSet.Auto)]
        public string Note { get; set; }
        public DateTime DateTime { get; set; }
        public TinnitusEvalSingle Left { get; set; }
        public TinnitusEvalSingle Right { get; set; }
        public TinnitusEvalSingle Binaural { get; set; }

        public TinnitusEvalData CloneTyped()
        {
            // Left, Right, Binaural and Note must all be non-null, since a method is called on
            // each of them. string.Clone returns the same instance, which is harmless because
            // strings are immutable.
            return new TinnitusEvalData()
                       {
                           Left = this.Left.CloneTyped(),
                           Right = this.Right.CloneTyped(),
                           Binaural = this.Binaural.CloneTyped(),
                           Note = this.Note.Clone() as string,
                           DateTime = DateTime
                       };
        }
        #region ICloneable Members
        public object Clone()
        {
            return CloneTyped();
        }
        #endregion
    }

    public class TinnitusMeasCond : ICloneable
    {
        public TinnitusMeasCond()
        {
            // Frequency and Level_dB both start at Helper.NaValShort, with Level_dB holding it as
            // a double. IsEmpty later compares both fields against that value.
            Frequency = Helper.NaValShort;
            Level_dB = Helper.NaValShort;
            PresentType = TPresentType.Unpulsed;
            TransducerAndRouting = TSignalOutput.Undefined;
            Signal = TSignalType.Undefined;
        }

        public Int16 Frequency { get; set; }
        public double Level_dB { get; set; }
        public TSignalOutput TransducerAndRouting { get; set; }
        public TPresentType PresentType { get; set; }
        public TSignalType Signal { get; set; }

        public TinnitusMeasCond CloneTyped()
        {
            return new TinnitusMeasCond()
            {
                Frequency = Frequency,
                Level_dB = Level_dB,
                PresentType = PresentType,
                TransducerAndRouting = TransducerAndRouting,
                Signal = Signal
            };
        }


        public bool IsEmpty()
        {
            // Returns true only when all five properties still hold their initial defaults.
            // Setting any one of them, even PresentType alone, makes the condition non-empty.
            return Frequency == Helper.NaValShort && Level_dB == Helper.NaValShort && PresentType == TPresentType.Unpulsed &&
                   TransducerAndRouting == TSignalOutput.Undefined && Signal == TSignalType.Undefined;
        }
        #region ICloneable Members
        public object Clone()
        {
            return CloneTyped();
        }
        #endregion
    }
    public class TinnitusEvalSingle : ICloneable
    {
        public TinnitusEvalSingle()
        {
            PitchMatching = new TinnitusMeasCond();
            LoudnessMatching = new TinnitusMeasCond();
            HearingThreshold = new TinnitusMeasCond();
            MaskingNoiseThreshold = new TinnitusMeasCond();
            MinimumMaskingLevel = new TinnitusMeasCond();
            ResidualInhibitionMeasCond = new TinnitusMeasCond();
            // NaN marks an unset residual inhibition, and IsEmpty tests for it.
            ResidualInhibition = double.NaN;
            InhibChar = TinnitusInhibChar.Undefined;
            Maskability = TinnitusMaskability.Undefined;
        }

        public TinnitusMeasCond PitchMatching { get; set; }
        public TinnitusMeasCond LoudnessMatching { get; set; }
        public TinnitusMeasCond HearingThreshold { get; set; }
        public TinnitusMeasCond MaskingNoiseThreshold { get; set; }
        public TinnitusMeasCond MinimumMaskingLevel { get; set; }
        public TinnitusMeasCond ResidualInhibitionMeasCond { get; set; }
        public TinnitusMaskability Maskability { get; set; }
        public TinnitusInhibChar InhibChar { get; set; }
        public double ResidualInhibition { get; set; }

        public TinnitusEvalSingle CloneTyped()
        {
            // Each of the six conditions is cloned, so the copy shares no condition object with
            // the source.
            return new TinnitusEvalSingle()
                       {
                           PitchMatching = this.PitchMatching.CloneTyped(),
                           LoudnessMatching = this.LoudnessMatching.CloneTyped(),
                           HearingThreshold = this.HearingThreshold.CloneTyped(),
                           MaskingNoiseThreshold = this.MaskingNoiseThreshold.CloneTyped(),
                           MinimumMaskingLevel = this.MinimumMaskingLevel.CloneTyped(),
                           ResidualInhibitionMeasCond = this.ResidualInhibitionMeasCond.CloneTyped(),
                           ResidualInhibition = this.ResidualInhibition,
                           InhibChar = this.InhibChar,
                           Maskability = this.Maskability
                       };
        }
        public bool IsEmpty()
        {
            // IsNaN is needed because NaN never compares equal to itself, so == against double.NaN
            // would always be false and IsEmpty could never return true.
            return PitchMatching.IsEmpty() && LoudnessMatching.IsEmpty() && HearingThreshold.IsEmpty() && MaskingNoiseThreshold.IsEmpty()
                && MinimumMaskingLevel.IsEmpty() && ResidualInhibitionMeasCond.IsEmpty() && Double.IsNaN(ResidualInhibition)
                && InhibChar == TinnitusInhibChar.Undefined && Maskability == TinnitusMaskability.Undefined;
        }
        #region ICloneable Members
        public object Clone()
        {
            return CloneTyped();
        }
        #endregion
    }
}
