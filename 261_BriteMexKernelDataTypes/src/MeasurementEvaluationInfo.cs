namespace BriteMex.Kernel.Data.Types
{
    /// <summary>
    /// Used when switching between Evaluation, Preview and Analyze modes. Toggles what tooltips are shown.
    /// </summary>
    public struct MeasurementEvaluationInfo
    {
        /// <summary>
        /// Read-only and set only by the constructor, so default(MeasurementEvaluationInfo) gives
        /// false.
        /// </summary>
        private readonly bool _allowMeasurementEvaluation;

        #region Public Methods and Operators
        public bool AllowMeasurementEvaluation
        {
            get
            {
                return _allowMeasurementEvaluation;
            }
        }
        #endregion

        #region Constructors and Destructors
        public MeasurementEvaluationInfo(bool allowMeasurementEvaluation)
        {
            _allowMeasurementEvaluation = allowMeasurementEvaluation;
        }
        #endregion
    }
}
