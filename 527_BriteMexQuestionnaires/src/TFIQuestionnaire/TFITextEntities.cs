/*
 * XML-serializable text model for the TFI questionnaire: answer scales, questions, subscale names
 * and score labels. Questions point to their answer type by Index, which AddAnswerType sets to the
 * list position, and a question with HeaderAnswerIndex (-1) is shown as a section header instead
 * of an answerable item. TfiAnswer splits its Scale string on first use and keeps the parts until
 * Scale is set again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Questionnaires.TFIQuestionnaire
{
    public class TfiAnswer
    {
        [System.Xml.Serialization.XmlAttribute]
        public int Index { get; set; }


        /// <summary>
        /// Raw scale labels as one delimited string; the split copy is cached in scalesplit.
        /// </summary>
        string scale;
        public string Scale
        {
            get { return scale; }
            set
            {
                scale = value;
                // Clears the cache so the next GetScaleAtIndex splits the new value.
                scalesplit = null;
            }
        }

        public string ScaleBegin { get; set; }
        public string ScaleEnd { get; set; }



        string[] scalesplit;

        public string GetScaleAtIndex(int i)
        {
            if (scalesplit == null)
                scalesplit = scale.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);

            return scalesplit[i];
        }
    }

    public class TfiQuestion
    { 
        [XmlAttribute] public int AnswerIndex { get; set; }

        [XmlText] public string Question { get; set; }


        /// <summary>
        /// Both parts are derived from Question through QuestionnaireUtils and are not written to
        /// XML.
        /// </summary>
        [XmlIgnore] public string TextPre { get { return QuestionnaireUtils.TextPre(Question); } }
        [XmlIgnore] public string TextMain { get { return QuestionnaireUtils.TextMain(Question); } }

        public const int HeaderAnswerIndex = -1;
    }
    public class TinnitusTfiText : QuestionnaireText
    {
        public string Introduction { get; set; }
        public string Copyright { get; set; }

        public TinnitusTfiText() 
        { 
            AnswerTypes = new List<TfiAnswer>();
            Questions = new List<TfiQuestion>();
            SubScales = new List<string>();
        }
        [XmlArray]
        public List<TfiAnswer> AnswerTypes { get; set; }

        [XmlArray]
        public List<TfiQuestion> Questions { get; set; }

        [XmlArray]
        public List<string> SubScales { get; set; }
        public string OverallScore {get;set;}
        public string SubScaleScore { get; set; }
        public string Incomplete { get; set; }

        public void AddAnswerType(TfiAnswer answerType)
        {
            // The index is the list size before adding, so answer types get 0, 1, 2 in order.
            answerType.Index = AnswerTypes.Count;
            AnswerTypes.Add(answerType);
        }

        public TfiAnswer GetAnswer(int index)
        {
            // Linear search by the stored Index rather than by position, so answer types loaded
            // from XML are found by their attribute; returns null when none matches.
            foreach (var answer in AnswerTypes)
            {
                if (answer.Index == index) return answer;
            }
            return null;
        }

        public void AddQuestion(string question, TfiAnswer answerType = null)
        {
            TfiQuestion questionObject = new TfiQuestion();
            // A question without an answer type is stored as a header.
            questionObject.AnswerIndex = answerType == null ? TfiQuestion.HeaderAnswerIndex : answerType.Index;
            questionObject.Question = question;


            Questions.Add(questionObject);
        }
    }
}
