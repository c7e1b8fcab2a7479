/*
 * Builds the summary text for a CTE data model: either a comma-separated list of the valid
 * evaluations' descriptions, or an "incomplete" sentence naming each missing answer. The
 * constructor finds the current evaluation slot as one past the highest old evaluation and treats
 * the model as read-only once that slot reaches MaxEvaluations. GetDescription asks IsComplete,
 * and IsComplete and GetIncompleteDescription run the same four checks, so the incomplete text
 * lists exactly the reasons that made the model incomplete.
 */
using System.Windows;
using BriteMex.Questionnaires.CTEQuestionnaire.View;
using BriteMex.Questionnaires.CTEQuestionnaire.ViewModel;
using BriteMex.Plugin;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Utility;
using System.Linq;
using System.Text;

namespace BriteMex.Questionnaires.CTEQuestionnaire
{
    internal sealed class DescriptionBuilder
    {
        private readonly CTEDataModel _data;
        private readonly string _tinnitusQuestion;
        private readonly int _indexOfCurrentEvaluation;
        private readonly bool _isReadOnly;

        internal DescriptionBuilder(CTEDataModel data, string tinnitusQuestion)
        {
            _data = data;
            _tinnitusQuestion = tinnitusQuestion;
            // The slot under test is one past the highest old evaluation; for example, if the
            // highest is 2, slot 3 is the one IsOldEvaluationResultMissing reads.
            _indexOfCurrentEvaluation = _data.GetOldEvaluationWithHighestIndex() + 1;
            // With MaxEvaluations at 5, a current slot of 5 or more means no further evaluation
            // fits, and IsComplete then returns true before any other check, including the index
            // lookup.
            _isReadOnly = _indexOfCurrentEvaluation >= QuestionnaireInterface.MaxEvaluations;
        }

        internal string GetDescription()
        {
            if (!IsComplete(_data))
            {
                return GetIncompleteDescription();
            }

            StringBuilder description = new StringBuilder();
            // Null slots and evaluations that fail IsValid are skipped, so gaps in the array add
            // nothing.
            foreach (var evaluation in _data.Evaluations.Where(eval => eval != null && eval.IsValid()))
            {
                description.Append(evaluation.GetDescription());
                description.Append(", ");
            }
            string fullDescription = description.ToString();
            // Each kept evaluation is followed by ", ", so the last two characters are cut off,
            // e.g. "A, B, " becomes "A, B"; with no kept evaluation the result is an empty string.
            return string.IsNullOrEmpty(fullDescription) ? "" : fullDescription.Substring(0, fullDescription.Length - 2);
        }


        private string GetIncompleteDescription()
        {
            //Incomplete: No tinnitus ear. No evaluation executed.
            StringBuilder sb = new StringBuilder();
            // Only reached when IsComplete failed on a non-read-only model, so at least one of the
            // checks below appends a phrase followed by ". ".
            sb.Append(StringResource.Incomplete);
            sb.Append(": ");
            // The ear counts as missing only when neither a single tinnitus ear nor a binaural
            // status has been set.
            if (IsEarMissingAndBothEarsWhereNotSelected(_data))
            {
                sb.Append(StringResource.NoEarChosen);
                sb.Append(". ");
            }
            if (IsHandMissing(_data))
            {
                sb.Append(StringResource.NoHandChosen);
                sb.Append(". ");
            }
            if (IsHasTinnitusInFaceMissing(_data))
            {
                // The question text itself goes into the QuestionNotAnswered format, so the
                // message quotes the unanswered question.
                sb.Append(string.Format(StringResource.QuestionNotAnswered, _tinnitusQuestion));
                sb.Append(". ");
            }
            if (IsOldEvaluationResultMissing())
            {
                sb.Append(StringResource.NoEvaluation);
                sb.Append(". ");
            }
            string incompleteDescription = sb.ToString();
            //strip off the last space character
            return incompleteDescription.Substring(0, incompleteDescription.Length - 1);
        }

        private bool IsComplete(CTEDataModel data)
        {
            // A read-only model is reported as complete whatever answers are missing.
            if (_isReadOnly) { return true; }
            if (IsEarMissingAndBothEarsWhereNotSelected(data)) { return false; }
            if (IsHandMissing(_data)) { return false; }
            if (IsHasTinnitusInFaceMissing(_data)){return false;}
            if (IsOldEvaluationResultMissing()) { return false; }
            return true;
        }

        private bool IsEarMissingAndBothEarsWhereNotSelected(CTEDataModel data)
        {
            return data.TinnitusEar == Ear.Undefined && data.TheBinauralStatus == BinauralStatus.Undefined;
        }

        private bool IsHandMissing(CTEDataModel data)
        {
            return data.PatientHand == Hand.Undefined;
        }

        private bool IsHasTinnitusInFaceMissing(CTEDataModel data)
        {
            return data.DoesThePatientHaveTinnitus == DoesThePatientHaveTinnitus.NoAnswer;
        }

        private bool IsOldEvaluationResultMissing()
        {
            var currentEvaluation = _data.Evaluations[_indexOfCurrentEvaluation];
            // Missing only when the slot holds an evaluation whose result is NoEvaluation; an
            // empty (null) slot does not make the model incomplete.
            return currentEvaluation != null && currentEvaluation.EvaluationResult == ViewModel.EvaluationResult.NoEvaluation;
        }
    }
}
