/*
 * Wraps the sequence of tinnitus evaluations and supports cloning.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.TinnitusModel.Interface
{
    [DataContract]
    public class TinnitusTest : ICloneable
    {
        [DataMember]
        public IEnumerable<TinnitusEvalData> EvaluationList { get; private set; }

        public TinnitusTest(IEnumerable<TinnitusEvalData> evaluationList)
        {
            EvaluationList = evaluationList;
        }

        /// <summary>
        /// Returns a new TinnitusTest holding the same EvaluationList reference, so the evaluations
        /// are shared rather than copied.
        /// </summary>
        public object Clone()
        {
            return new TinnitusTest(EvaluationList);
        }
    }
}
