using System;

namespace BriteMex.Plugin.Aud.Logic.RequiredMeasurements
{
    /// <summary>A new required-measurement evaluation, and whether the user toggled the configuration to get it.</summary>
    public class EvaluationResultEventArgs : EventArgs
    {
        public EvaluationResultEventArgs(EvaluationResult result, bool toggleConfig)
        {
            Result = result;
            ToggleConfig = toggleConfig;
        }

        public EvaluationResult Result { get; private set; }
        public bool ToggleConfig { get; private set; }
    }
}
