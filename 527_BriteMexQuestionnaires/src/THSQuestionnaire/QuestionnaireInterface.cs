/*
 * The Tinnitus and Hearing Survey keeps one answer slot per question across all sections and shows
 * every section on a single page. InitializeTexts must run first, because it sizes the answer
 * storage from the text file and builds the page. DataPayload carries the answers as XML, and each
 * load resets the baseline that AnyChangedAnswers compares against. Description walks the sections
 * in the same order as InitializeTexts, using a running offset so each section scores only its own
 * slice of the answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NorsaVel.GenericXmlSerializer;

namespace BriteMex.Questionnaires.THSQuestionnaire
{
    /// <summary>
    /// The Tinnitus and Hearing Survey: questions in sections, each answered 0 to 4; every section
    /// is scored as the sum of its answers.
    /// </summary>
    public class QuestionnaireInterface : IQuestionnaire
    {
        private readonly ChoicePage ui;
        private TinnitusThsText textObject;
        private MultipleChoices answers;
        private MultipleChoices answersInitial;

        public QuestionnaireInterface()
        {
            ui = new ChoicePage();
            // Holds zero answers until InitializeTexts learns the question count.
            answers = new MultipleChoices(0);
            answersInitial = answers.CloneTyped();
        }

        /// <summary>
        /// The answers are numbered through all sections, in the order of the text file.
        /// </summary>
        public void InitializeTexts(string xmlText)
        {
            textObject = xmlText.XmlStringToObject<TinnitusThsText>("QuestionnaireText");

            // For example, sections of 10, 10 and 8 questions give 28 answers, indexed 0 to 27.
            answers = new MultipleChoices(textObject.Sections.Sum(section => section.Questions.Count));
            // The baseline is retaken because answers was just replaced; otherwise
            // AnyChangedAnswers would compare against the old zero-length copy.
            answersInitial = answers.CloneTyped();

            ui.SetTexts(textObject.Title, textObject.Introduction, textObject.Copyright);
            int index = 0;
            foreach (var section in textObject.Sections)
            {
                ui.AddHeader(section.Title);
                foreach (var question in section.Questions)
                {
                    // The index keeps counting across sections, so the second section's first
                    // question takes the index equal to the first section's question count.
                    ui.AddQuestion(question, textObject.Answers, answers, index++);
                }
            }
        }

        public string Title
        {
            get { return textObject.Title; }
        }

        public string DataPayload
        {
            get { return answers.ObjectToXmlString<MultipleChoices>(); }
            set
            {
                answers.FromXmlString(value);
                ui.UpdateUI();
                // The baseline is taken after loading, so stored answers just loaded do not count
                // as changes.
                answersInitial = answers.CloneTyped();
            }
        }

        /// <summary>
        /// E.g. "A. Tinnitus: 9, B. Hearing: 5, C. Sound tolerance: Incomplete".
        /// </summary>
        public string Description
        {
            get
            {
                var scores = new List<string>();
                int first = 0;
                foreach (var section in textObject.Sections)
                {
                    var score = GetSectionScore(answers, first, section.Questions.Count);
                    scores.Add(section.Title + ": " + (score.HasValue ? score.Value.ToString() : textObject.Incomplete));
                    // With 10 then 10 questions, the second section reads indices 10 to 19.
                    first += section.Questions.Count;
                }
                return string.Join(", ", scores);
            }
        }

        public bool AnyChangedAnswers
        {
            get { return !answers.Equals(answersInitial); }
        }

        public bool ReadOnlyData
        {
            set { ui.ReadOnlyData = value; }
        }

        public bool IsDataReadOnly(DateTime dataDate)
        {
            return dataDate.Date < DateTime.Today;
        }

        public List<FrameworkElement> Pages
        {
            get { return new List<FrameworkElement> { ui }; }
        }

        /// <summary>
        /// The sum of answers first to first + count - 1, or null while one of them is unanswered.
        /// </summary>
        internal static int? GetSectionScore(MultipleChoices choices, int first, int count)
        {
            int sum = 0;
            for (int i = first; i < first + count; i++)
            {
                // A negative value is an unanswered question; one gap makes the whole section
                // null, which Description shows as the Incomplete text.
                if (choices[i] < 0)
                {
                    return null;
                }
                sum += choices[i];
            }
            return sum;
        }
    }
}
