/*
 * Converts tinnitus data between the plugin's in-memory classes and the Aud200_9 data classes, one
 * level at a time: the whole record, each evaluation, each ear and each measurement condition.
 * From methods build plugin objects from Aud200_9 objects, and To methods do the reverse. Only
 * timestamps, notes and the frequency and level of the six measurement conditions cross over;
 * other fields are not carried.
 */
using System;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public static class TinnitusNoahConverter
    {
        /// <summary>
        /// Null or empty input yields null. Only Frequency and Level_dB come from ext; transducer,
        /// routing, signal and pulsed are filled with fixed values (Phone, Left, Tone, pulsed).
        /// </summary>
        internal static TinnitusMeasCond From(BriteMex.Data.Audiogram.Aud200_9.TinnitusMeasCond ext)
        {
            if (ext == null || ext.IsEmpty())
                return null;

            return new TinnitusMeasCond(TransducerSelection.Phone, RoutingSelection.Left, Signal.Tone, ext.Frequency, ext.Level_dB, true);
        }

        /// <summary>
        /// Null input yields an empty Aud200_9 object, never null. Transducer, routing, signal and
        /// pulsed are not written.
        /// </summary>
        internal static BriteMex.Data.Audiogram.Aud200_9.TinnitusMeasCond To(TinnitusMeasCond data)
        {
            var ext = new BriteMex.Data.Audiogram.Aud200_9.TinnitusMeasCond();

            if (data == null)
                return ext;


            ext.Frequency = data.Frequency;
            ext.Level_dB = data.Level_dB;

            return ext;
        }

        /// <summary>
        /// Always returns an instance, left empty for null or empty input. Maskability, InhibChar
        /// and ResidualInhibition stay null.
        /// </summary>
        internal static TinnitusEvalSingle From(BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalSingle ext)
        {
            var data = new TinnitusEvalSingle();
            if (ext == null || ext.IsEmpty())
                return data;

            data.PitchMatching = From(ext.PitchMatching);
            data.LoudnessMatching = From(ext.LoudnessMatching);
            data.HearingThreshold = From(ext.HearingThreshold);
            data.MaskingNoiseThreshold = From(ext.MaskingNoiseThreshold);
            data.MinimumMaskingLevel = From(ext.MinimumMaskingLevel);
            data.ResidualInhibitionMeasCond = From(ext.ResidualInhibitionMeasCond);
            
            return data;
        }

        /// <summary>
        /// Mirrors From: only the six measurement conditions are written, and null input yields an
        /// empty object.
        /// </summary>
        internal static BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalSingle To(TinnitusEvalSingle data)
        {
            var ext = new BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalSingle();
            if (data == null)
                return ext;

            ext.PitchMatching = To(data.PitchMatching);
            ext.LoudnessMatching = To(data.LoudnessMatching);
            ext.HearingThreshold = To(data.HearingThreshold);
            ext.MaskingNoiseThreshold = To(data.MaskingNoiseThreshold);
            ext.MinimumMaskingLevel = To(data.MinimumMaskingLevel);
            ext.ResidualInhibitionMeasCond = To(data.ResidualInhibitionMeasCond);

            return ext;
        }

        /// <summary>
        /// The indexer initializers replace the per-ear entries made by the constructor; Binaural
        /// maps to TinnitusEar.Both.
        /// </summary>
        internal static TinnitusEvalData From(BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData ext)
        {
            if (ext == null)
                return null;
            var data = new TinnitusEvalData
            {
                DateTime = ext.DateTime,
                Note = ext.Note,
                [TinnitusEar.Left] = From(ext.Left),
                [TinnitusEar.Right] = From(ext.Right),
                [TinnitusEar.Both] = From(ext.Binaural)
            };

            return data;
        }

        internal static BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData To(TinnitusEvalData data)
        {
            var ext = new BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData();
            if (data == null)
                return ext;

            ext.DateTime = data.DateTime;
            ext.Note = data.Note;
            ext.Left = To(data[TinnitusEar.Left]);
            ext.Right = To(data[TinnitusEar.Right]);
            ext.Binaural = To(data[TinnitusEar.Both]);

            return ext;
        }

        /// <summary>
        /// Evaluations are added in list order. A later entry with the same DateTime replaces an
        /// earlier one and is stored as a clone.
        /// </summary>
        public static TinnitusData From(BriteMex.Data.Audiogram.Aud200_9.Tinnitus ext)
        {
            var data = new TinnitusData();
            if (ext == null)
                return data;

            if (ext.EvaluationList != null)
            {
                for(int i = 0; i < ext.EvaluationList.Count; i++)
                {
                    var eval = ext.EvaluationList[i];
                    data.AddOrChangeTinnitusEvaluation(From(eval));
                }
            }

            return data;
        }

        /// <summary>
        /// EvaluationList is created only when at least one evaluation exists. Entries follow the
        /// order GetEvaluationDates returns.
        /// </summary>
        public static BriteMex.Data.Audiogram.Aud200_9.Tinnitus To(TinnitusData data)
        {
            var ext = new BriteMex.Data.Audiogram.Aud200_9.Tinnitus();
            if (data == null)
                return ext;

            var evaluationDates = data.GetEvaluationDates();
            if (evaluationDates.Count > 0)
            {
                ext.EvaluationList = new NorsaVel.BinarySerializer.VarList<BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData>();
                foreach (var evaltime in evaluationDates)
                {
                    var eval = To(data.GetEvaluation(evaltime));
                    ext.EvaluationList.Add(eval);
                }
            }

            return ext;
        }
    }
}
