using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// One speech curve of a session with the measurement condition it was taken under.
    /// Aiding, side, type and transducer group are read from the condition.
    /// </summary>
    public class SpeechMeasurement : ISpeechMeasurement, ICloneable
    {
        public SpeechMeasurement() : this(new SpeechAudiogramCurve(), new MeasCond())
        {
        }

        public SpeechMeasurement(SpeechAudiogramCurve curve, MeasCond measCond)
        {
            Curve = curve;
            MeasCond = measCond;
        }

        public SpeechAudiogramCurve Curve { get; set; }

        public MeasCond MeasCond { get; set; }

        public string Description { get; set; }

        ISpeechAudiogramCurve ISpeechMeasurement.Curve { get { return Curve; } }

        IMeasCond ISpeechMeasurement.MeasCond { get { return MeasCond; } }

        public AidedCondition Aiding { get { return EnumUtil.AidedConditionFromTHICondition(((IMeasCond)MeasCond).Condition1); } }

        public SpeechMeasurementType Type { get { return ((IMeasCond)MeasCond).SpeechMeasurementType; } }

        public EarStates Side { get { return MeasCondHelper.GetSide(MeasCond); } }

        public TransducerGroup TransducerGroup
        {
            get
            {
                TSignalOutput output = MeasCondHelper.GetStimulusOutput(MeasCond);
                return MeasCondHelper.IsAir(output) ? TransducerGroup.AC : output.IsBone() ? TransducerGroup.BC : TransducerGroup.SF;
            }
        }

        public int Index { get { return MeasCond.Index ?? 0; } }

        public object Clone()
        {
            var curve = new SpeechAudiogramCurve();
            foreach (ISpeechPoint point in Curve)
            {
                curve.Add((ISpeechPoint)point.Clone());
            }
            return new SpeechMeasurement(curve, (MeasCond)MeasCond.Clone()) { Description = Description };
        }
    }

    /// <summary>The points of one speech curve; a curve holds at most 24 points as in the AudCommon speech arrays.</summary>
    public class SpeechAudiogramCurve : List<ISpeechPoint>, ISpeechAudiogramCurve
    {
        public int MaxCount { get { return 24; } }

        /// <summary>The valid point with the highest score, or null when none is valid.</summary>
        public ISpeechPoint HighestScorePoint
        {
            get { return this.Where(p => p.IsValid).OrderByDescending(p => p.Score).FirstOrDefault(); }
        }

        /// <summary>Removes the points at the intensities of the given point.</summary>
        public void RemovePointAtSameIntensity(ISpeechPoint point)
        {
            RemoveAll(p => p.Intensity1 == point.Intensity1 && p.Intensity2 == point.Intensity2);
        }
    }
}
