using System;

namespace BriteMex.Questionnaires.CTEQuestionnaire.ViewModel
{
    /// <summary>
    /// One evaluation column of the questionnaire: the six question scores, the overall result
    /// and the day it was made. A column without a date (a future one) is not stored.
    /// </summary>
    public sealed class EvaluationVm
    {
        private readonly double?[] _scores = new double?[6];

        private EvaluationResult _evaluationResult;

        public EvaluationVm(CTETextModel texts, bool isFuture)
        {
            IsFuture = isFuture;
            // The first column of a new questionnaire is today's evaluation.
            Date = isFuture ? DateTime.MinValue : DateTime.Today;
            SetEvaluationStringValues(texts);
        }

        public EvaluationVm(Evaluation evaluation, CTETextModel texts)
            : this(texts, false)
        {
            Date = evaluation.Date;
            Rating = evaluation.Rating;
            _evaluationResult = evaluation.EvaluationResult;
            if (evaluation.Scores != null)
            {
                Array.Copy(evaluation.Scores, _scores, Math.Min(evaluation.Scores.Length, _scores.Length));
            }
            SetEvaluationStringValues(texts);
        }

        public DateTime Date { get; set; }

        public bool IsFuture { get; set; }

        public double? Rating { get; set; }

        public double? Score1 { get { return _scores[0]; } }

        public double? Score2 { get { return _scores[1]; } }

        public double? Score3 { get { return _scores[2]; } }

        public double? Score4 { get { return _scores[3]; } }

        public double? Score5 { get { return _scores[4]; } }

        public double? Score6 { get { return _scores[5]; } }

        /// <summary>
        /// The short and long text of the chosen result, from the questionnaire's text file.
        /// </summary>
        public EvaluationText ResultText { get; private set; }

        private CTETextModel _texts;

        public EvaluationResult GetEvaluationResult()
        {
            return _evaluationResult;
        }

        /// <summary>
        /// questionId is the question number, 1 to 6.
        /// </summary>
        public void SetScore(int questionId, int score)
        {
            _scores[questionId - 1] = score;
        }

        public void SetEvaluationResult(EvaluationResultValueRow resultRow)
        {
            _evaluationResult = resultRow.GetEvaluationResult();
            SetEvaluationStringValues(_texts);
        }

        public void SetEvaluationStringValues(CTETextModel texts)
        {
            _texts = texts;
            ResultText = texts == null ? null : texts.GetEvaluationText(_evaluationResult);
        }

        public bool HasValidDate()
        {
            return Date != DateTime.MinValue;
        }

        /// <summary>
        /// Made before today; a column without a date is never old.
        /// </summary>
        public bool IsOld()
        {
            return HasValidDate() && Date.Date < DateTime.Today;
        }
    }
}
