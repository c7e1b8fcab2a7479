using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Questionnaires.THSQuestionnaire
{
    /// <summary>
    /// One section of the survey (A tinnitus, B hearing, C sound tolerance) with its questions.
    /// </summary>
    public class ThsSection
    {
        public ThsSection()
        {
            Questions = new List<string>();
        }

        [XmlAttribute]
        public string Title { get; set; }

        [XmlArray]
        public List<string> Questions { get; set; }
    }

    /// <summary>
    /// The texts of the Tinnitus and Hearing Survey, read from its questionnaire text file (root
    /// element QuestionnaireText).
    /// </summary>
    public class TinnitusThsText : QuestionnaireText
    {
        public TinnitusThsText()
        {
            Answers = new List<string>();
            Sections = new List<ThsSection>();
        }

        public string Introduction { get; set; }
        public string Copyright { get; set; }

        /// <summary>
        /// The five answers from "No, not a problem" (0 points) to "Yes, a very big problem" (4).
        /// </summary>
        [XmlArray]
        public List<string> Answers { get; set; }

        [XmlArray]
        public List<ThsSection> Sections { get; set; }

        public string Incomplete { get; set; }
    }
}
