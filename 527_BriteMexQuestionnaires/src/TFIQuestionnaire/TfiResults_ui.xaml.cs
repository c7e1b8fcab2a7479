/*
 * Results page that works out TFI scores from the shared answers and redraws them each time the
 * answers raise DataChanged. A score is the mean of the answered items in a group times 10, shown
 * with no decimals, which puts it on the 0-100 scale printed with the labels. Subscales use fixed
 * groups of answer slots 0 to 24; a subscale is incomplete when more than one of its items is
 * unanswered, and the overall score when fewer than 19 answers are valid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace BriteMex.Questionnaires.TFIQuestionnaire
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TFIResults_ui.xaml
    /// </summary>
    public partial class TfiResultsUi : MeasureControl.MeasureControl
    {
        MultipleChoices answers;
        TinnitusTfiText tfiText;


        public TfiResultsUi()
        {
            InitializeComponent();
        }
        public void InitializeTextAndAnswers(TinnitusTfiText tfiText, MultipleChoices answers)
        {
            this.answers = answers;
            this.tfiText = tfiText;

            titleLabel.Content = tfiText.Title;

            copyrightTextBlock.Text = tfiText.Copyright;

            // Scores are drawn once right away, since DataChanged only fires on later changes.
            updateScores();

            // From here on, every change to the shared answers redraws the scores.
            answers.DataChanged += updateScores;
        }

        public void updateScores()
        {
            // calculateOverAllScore is a property, so the score is computed here as the text is
            // built.
            overallScore.Text = $"{tfiText.OverallScore} (0-100): {calculateOverAllScore}";

            
            subscaleScores.Text = $"{tfiText.SubScaleScore} (0-100):";

            // Children and rows are cleared first so a redraw replaces the subscale table instead
            // of adding to it.
            subscaleGrid.Children.Clear();
            subscaleGrid.RowDefinitions.Clear();

            // One row per subscale name; names past the eighth would throw in getSubScalesIndexes.
            for (int ii = 0; ii < tfiText.SubScales.Count; ii++)
            {
                subscaleGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
                QuestionnaireUtils.CreateTextBlock(tfiText.SubScales[ii] + ":", subscaleGrid, ii, 0, 1, alignment: VerticalAlignment.Center, fontSize: 12);
                QuestionnaireUtils.CreateTextBlock(calculateSubScore(ii), subscaleGrid, ii, 1, 1, margin: new Thickness(5, 0, 0, 0), alignment: VerticalAlignment.Center, fontSize: 12);
            }
                
        }

        /// <summary>
        /// Eight fixed groups cover slots 0 to 24: three slots each, except subscale 6 with four.
        /// </summary>
        private List<int> getSubScalesIndexes(int subscale)
        {
            switch(subscale)
            {
                case 0: return new List<int>() { 0, 1, 2 };
                case 1: return new List<int>() { 3, 4, 5 };
                case 2: return new List<int>() { 6, 7, 8 };
                case 3: return new List<int>() { 9, 10, 11 };
                case 4: return new List<int>() { 12, 13, 14 };
                case 5: return new List<int>() { 15, 16, 17 };
                case 6: return new List<int>() { 18, 19, 20, 21 };
                case 7: return new List<int>() { 22, 23, 24 };
                default: throw new ArgumentException($"No such subscale: {subscale}");
            }
        }


        private string calculateSubScore(int subscale)
        {
            var index = getSubScalesIndexes(subscale);

            double sum = 0;
            int numberWithValues = 0;
            int numberWithoutValues = 0;
            foreach (var ii in index)
            {
                // A negative value means the item has not been answered.
                if (answers[ii] >= 0)
                {
                    numberWithValues++;
                    sum += answers[ii];
                }
                else 
                {
                    numberWithoutValues++;
                }
            }

            // One missing item is tolerated, e.g. answers 4, unanswered, 6 give (4 + 6) / 2 * 10 =
            // 50; two missing give the incomplete label with "(1 / 3)".
            if (numberWithoutValues > 1)
            {
                return $"{tfiText.Incomplete} ({numberWithValues} / {index.Count})";
            }

            // F0 rounds to a whole number.
            return (sum / numberWithValues * 10).ToString("F0");
        }

        private string calculateOverAllScore
        {

            get
            { 
                // At least 19 valid answers are needed; e.g. 20 valid answers summing to 100 give
                // 100 / 20 * 10 = 50.
                if (answers.NumberOfValidAnswers < 19)
                {
                    return $"{tfiText.Incomplete} ({answers.NumberOfValidAnswers} / {answers.NumberOfAnswers})";
                }

                double sum = 0;
                for (int ii = 0; ii < answers.NumberOfAnswers; ii++)
                {
                    if (answers[ii] >= 0)
                    {
                        sum += answers[ii];
                    }
                }
                return (sum / answers.NumberOfValidAnswers * 10).ToString("F0");
            }
        }

        public void UpdateUI()
        {
            updateScores();
        }

        public string GetDescription()
        {
            // The description shows only the overall score line, with the same incomplete handling
            // as the page.
            return $"{tfiText.OverallScore}: {calculateOverAllScore}";
        }
    }
}
