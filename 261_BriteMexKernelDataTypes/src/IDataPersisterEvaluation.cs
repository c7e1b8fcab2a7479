/*
 * Extends IDataPersister with one evaluation method.
 */
using System.Collections.Generic;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.Types
{
    public interface IDataPersisterEvaluation : IDataPersister
    {
        /// <summary>
        /// Results are keyed by Plugin, so each plugin maps to at most one EvaluationResult.
        /// </summary>
        Dictionary<Plugin, EvaluationResult> EvaluateAndSave(
            string fileName,
            string actionDescriptionPrefix,
            MeasurementEvaluationInfo evaluationInfo);
    }
}
