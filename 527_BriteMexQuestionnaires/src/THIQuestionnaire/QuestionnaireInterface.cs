using System;
using System.Collections.Generic;
using System.Windows;
using NorsaVel.GenericXmlSerializer;

namespace BriteMex.Questionnaires.THIQuestionnaire
{
    /// <summary>
    /// The Tinnitus Handicap Inventory: 25 questions answered Yes (4 points), Sometimes (2) or No
    /// (0); the total of 0 to 100 falls into one of five grades.
    /// </summary>
    public class QuestionnaireInterface : IQuestionnaire
    {
        private const int NumberOfQuestions = 25;

        // The upper limit of the total for grades 1 to 4; higher totals are grade 5.
        private static readonly int[] GradeLimits = { 16, 36, 56, 76 };

        private readonly ChoicePage ui1;
        private readonly ChoicePage ui2;
        private TinnitusThiText textObject;
        private readonly MultipleChoices answers;
        private MultipleChoices answersInitial;

        public QuestionnaireInterface()
        {
            ui1 = new ChoicePage();
            ui2 = new ChoicePage();
            answers = new MultipleChoices(NumberOfQuestions);
            answersInitial = answers.CloneTyped();
        }

        /// <summary>
        /// The questions are split over two pages, 13 on the first.
        /// </summary>
        public void InitializeTexts(string xmlText)
        {
            textObject = xmlText.XmlStringToObject<TinnitusThiText>("QuestionnaireText");

            ui1.SetTexts(textObject.Title, textObject.Introduction, textObject.Copyright);
            ui2.SetTexts(null, null, textObject.Copyright);
            for (int i = 0; i < NumberOfQuestions; i++)
            {
                (i < 13 ? ui1 : ui2).AddQuestion(textObject.Questions[i], textObject.Answers, answers, i);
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
                ui1.UpdateUI();
                ui2.UpdateUI();
                answersInitial = answers.CloneTyped();
            }
        }

        /// <summary>
        /// E.g. "Total score: 42 (Moderate)", or "Incomplete (20 / 25)" while a question is
        /// unanswered.
        /// </summary>
        public string Description
        {
            get
            {
                if (answers.NumberOfValidAnswers < NumberOfQuestions)
                {
                    return $"{textObject.Incomplete} ({answers.NumberOfValidAnswers} / {NumberOfQuestions})";
                }

                var score = GetTotalScore(answers);
                var grade = GetGrade(score);
                return grade < textObject.Grades.Count
                    ? $"{textObject.TotalScore}: {score} ({textObject.Grades[grade]})"
                    : $"{textObject.TotalScore}: {score}";
            }
        }

        public bool AnyChangedAnswers
        {
            get { return !answers.Equals(answersInitial); }
        }

        public bool ReadOnlyData
        {
            set { ui1.ReadOnlyData = value; ui2.ReadOnlyData = value; }
        }

        public bool IsDataReadOnly(DateTime dataDate)
        {
            return dataDate.Date < DateTime.Today;
        }

        public List<FrameworkElement> Pages
        {
            get { return new List<FrameworkElement> { ui1, ui2 }; }
        }

        /// <summary>
        /// Answer 0 (Yes) gives 4 points, 1 (Sometimes) 2 and 2 (No) 0; unanswered questions give
        /// none.
        /// </summary>
        internal static int GetTotalScore(MultipleChoices choices)
        {
            int sum = 0;
            for (int i = 0; i < choices.NumberOfAnswers; i++)
            {
                if (choices[i] >= 0)
                {
                    sum += 4 - 2 * choices[i];
                }
            }
            return sum;
        }

        /// <summary>
        /// 0-based: 0 (slight, 0-16) to 4 (catastrophic, 78-100).
        /// </summary>
        internal static int GetGrade(int score)
        {
            int grade = 0;
            while (grade < GradeLimits.Length && score > GradeLimits[grade])
            {
                grade++;
            }
            return grade;
        }
    }
}
