/*
 * Labels each speech measurement with a bool in two passes, keeping input order, and returns the
 * pairs. Pass one gives false to the first MaxCount measurements of each Side, Aiding and Type
 * combination and true to the rest. Pass two revisits only the true ones and turns them false
 * until twelve false labels exist per type, with CI22 and CNC sharing one pool of twelve. The
 * pass-one list of false marks is never cleared, so a second Decide call on the same instance
 * starts counting from the first call's marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Aud.Logic
{
    internal sealed class SpeechGenericListDecider
    {
        /// <summary>
        /// The order of this list decides which measurements receive the false labels first.
        /// </summary>
        readonly IList<SpeechMeasurement> _measurements;
        readonly List<SpeechMeasurement> _markedAsFalseInIteration1;
        /// <summary>
        /// Rebuilt on each DoIteration2 call from the pass-one marks, then extended with pass-two
        /// marks.
        /// </summary>
        List<SpeechMeasurement> _markedAsFalseInIteration2;

        internal SpeechGenericListDecider(IList<SpeechMeasurement> measurements)
        {
            _measurements = measurements;
            _markedAsFalseInIteration1 = new List<SpeechMeasurement>();
        }

        internal List<Tuple<SpeechMeasurement, bool>> Decide()
        {
            var result1 = DoIteration1();
            return DoIteration2(result1);
        }

        private List<Tuple<SpeechMeasurement, bool>> DoIteration1()
        {
            var result1 = new List<Tuple<SpeechMeasurement, bool>>();
            foreach (var meas in _measurements)
            {
                var addToGenericList = ShouldWeAddToGenericListInIteration1(meas);
                result1.Add(new Tuple<SpeechMeasurement, bool>(meas, addToGenericList));
                if (!addToGenericList)
                {
                    _markedAsFalseInIteration1.Add(meas);
                }
            }
            return result1;
        }

        /// <summary>
        /// True once the false-marked measurements sharing this one's Side, Aiding and Type reach
        /// MaxCount; for LDL, the first four in a group get false and the fifth gets true.
        /// </summary>
        private bool ShouldWeAddToGenericListInIteration1(SpeechMeasurement meas)
        {
            return _markedAsFalseInIteration1.Count(m => m.Side == meas.Side && m.Aiding == meas.Aiding && m.Type == meas.Type) >= MaxCount(meas.Type);
        }


        /// <summary>
        /// Types not listed return 0, and a count is always at least 0, so such measurements are
        /// never marked false in pass one.
        /// </summary>
        private static int MaxCount(BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType type)
        {

            switch (type)
            {
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.CI22:
                    return 1;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.CNC:
                    return 1;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Quiet:
                    return 1;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Noisy:
                    return 1;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.LDL:
                    return 4;
            }
            return 0;
        }

        private List<Tuple<SpeechMeasurement, bool>> DoIteration2(List<Tuple<SpeechMeasurement, bool>> result1)
        {
            // Starting from the pass-one marks means those false labels count toward the limit of
            // twelve.
            _markedAsFalseInIteration2 = new List<SpeechMeasurement>(_markedAsFalseInIteration1);
            var result2 = new List<Tuple<SpeechMeasurement, bool>>();
            foreach (var tuple in result1)
            {
                // False labels from pass one are kept unchanged.
                if (!tuple.Item2)
                {
                    result2.Add(tuple);
                    continue;
                }
                var addToGenericList = ShouldWeAddToGenericListInIteration2(tuple.Item1);
                result2.Add(new Tuple<SpeechMeasurement, bool>(tuple.Item1, addToGenericList));
                if (!addToGenericList)
                {
                    _markedAsFalseInIteration2.Add(tuple.Item1);
                }
            }
            return result2;
        }

        /// <summary>
        /// Returns false while fewer than twelve false labels exist in the pool, so each
        /// re-examined measurement fills the pool until it is full; with eight CI22 and three CNC
        /// already false, the next CNC gets false and any later CI22 or CNC gets true.
        /// </summary>
        private bool ShouldWeAddToGenericListInIteration2(SpeechMeasurement meas)
        {
            switch (meas.Type)
            {
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.CI22:
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.CNC:
                    return _markedAsFalseInIteration2.Count(m => m.Type == BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.CI22 || m.Type == BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.CNC) >= 12;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Quiet:
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Noisy:
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.LDL:
                    return _markedAsFalseInIteration2.Count(m => m.Type == meas.Type) >= 12;
                // Other types are left true.
                default:
                    return true;
            }
        }
    }
}
