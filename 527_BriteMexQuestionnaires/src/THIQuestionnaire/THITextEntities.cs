using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Questionnaires.THIQuestionnaire
{
    /// <summary>
    /// The texts of the Tinnitus Handicap Inventory, read from its questionnaire text file (root
    /// element QuestionnaireText).
    /// </summary>
    public class TinnitusThiText : QuestionnaireText
    {
        public TinnitusThiText()
        {
            Answers = new List<string>();
            Questions = new List<string>();
            Grades = new List<string>();
        }

        public string Introduction { get; set; }
        public string Copyright { get; set; }

        /// <summary>
        /// The three answers in the order Yes, Sometimes, No (4, 2 and 0 points).
        /// </summary>
        [XmlArray]
        public List<string> Answers { get; set; }

        /// <summary>
        /// The 25 questions, e.g. "1. Because of your tinnitus is it difficult for you to concentrate?".
        /// </summary>
        [XmlArray]
        public List<string> Questions { get; set; }

        /// <summary>
        /// The five grades, from slight (total 0-16) to catastrophic (78-100).
        /// </summary>
        [XmlArray]
        public List<string> Grades { get; set; }

        public string TotalScore { get; set; }
        public string Incomplete { get; set; }
    }
}
