using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Questionnaires.CTEQuestionnaire.ViewModel
{
    /// <summary>
    /// The texts of the CTE questionnaire, read from its questionnaire text file (root element
    /// QuestionnaireText).
    /// </summary>
    public class CTETextModel : QuestionnaireText
    {
        public CTETextModel()
        {
            EvaluationTexts = new List<EvaluationText>();
        }

        /// <summary>
        /// The question whether the patient has tinnitus.
        /// </summary>
        public string DoYouHaveTinnitus { get; set; }

        /// <summary>
        /// One entry per EvaluationResult, in the enum's order.
        /// </summary>
        [XmlArray]
        public List<EvaluationText> EvaluationTexts { get; set; }

        public EvaluationText GetEvaluationText(EvaluationResult result)
        {
            var index = (int)result;
            return index < EvaluationTexts.Count ? EvaluationTexts[index] : null;
        }
    }
}
