/*
 * Builds one page of the TFI questionnaire in code, filling a grid row by row from the shared text
 * model. InitializeTextAndAnswers chooses the page's slice of the question list by page number,
 * adds a gray band for each header item, and for each answerable item adds its text row and a row
 * of eleven radio buttons. Each answerable item gets a WpfAnswer bound to the shared
 * MultipleChoices at a running answer index, and those WpfAnswer objects are what ReadOnlyData and
 * UpdateUI pass their calls on to. Only the title and the first question range differ between
 * pages 1 and 2.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using BriteMex.MeasureControl;

namespace BriteMex.Questionnaires.TFIQuestionnaire
{
    /// <summary>
    /// Interaction logic for TfiQuestionnaire.xaml
    /// </summary>
    public partial class TfiQuestionnaire : MeasureControl.MeasureControl
    {
        /// <summary>
        /// Glyph placed after the scale's start label, pointing toward the buttons.
        /// </summary>
        const string leftPointer = "◀";
        /// <summary>
        /// Glyph placed before the scale's end label, also pointing toward the buttons.
        /// </summary>
        const string rightPointer = "▶";

        MultipleChoices answers;
        TinnitusTfiText textObject;

        /// <summary>
        /// One entry per answerable question on this page; replaced on each
        /// InitializeTextAndAnswers.
        /// </summary>
        List<WpfAnswer> wpfAnswers = new List<WpfAnswer>();
        public TfiQuestionnaire()
        {
            InitializeComponent();
        }

        //// #1 Create helper functions
        private void AddRowToGrid(int? height = null)
        {
            var row = new RowDefinition();
            // Without a height the row keeps the WPF default of one star, sharing the leftover
            // space.
            if (height != null)
                row.Height = new GridLength((double)height);

            grid.RowDefinitions.Add(row);          
        }

        public bool ReadOnlyData
        {
            // Passes the flag to every answer button set on this page.
            set { foreach (WpfAnswer answer in wpfAnswers) { answer.ReadOnly = value; } }
        }

        public void UpdateUI()
        {
            foreach (WpfAnswer answer in wpfAnswers)
            {
                // Each WpfAnswer refreshes its own buttons from the shared answers, e.g. after a
                // new payload is loaded.
                answer.UpdateUI();
            }

        }
        public void InitializeTextAndAnswers( TinnitusTfiText tfiText, MultipleChoices answers,int npage)
        {
            // The answers object is shared with the other pages, not copied, so choices made here
            // reach the results page.
            this.answers = answers;
            textObject = tfiText;
            wpfAnswers = new List<WpfAnswer>();
            var tfiQuestions = tfiText.Questions;
            int currentRow = 0;


            // Only the first page shows the title; on the second page it is collapsed and takes no
            // space.
            if (npage == 1)
            {
                titleLabel.Content = tfiText.Title;
            }
            else
            {
                titleLabel.Visibility = Visibility.Collapsed;
            }
            

            copyrightTextBlock.Text = tfiText.Copyright;

            // Row 0 holds the introduction, 50 units high, spanning both columns.
            AddRowToGrid(50);
            QuestionnaireUtils.CreateTextBlock(tfiText.Introduction, grid, currentRow++, 0, 2, FontWeights.Bold, fontSize: 12);

            // Page 1 shows list items 0 to 15; page 2 shows item 16 to the end of the list.
            var q_min = npage == 1 ? 0 : 16;
            var q_max = npage == 1 ? 16 : tfiQuestions.Count;
            // Answer slot numbering starts at 0 on page 1 and at 12 on page 2, so the second
            // page's first answerable item writes slot 12.
            var q = npage == 1 ? 0 : 12;

            for (int i = q_min; i < q_max; i++)
            {
                var tfiQuestion = tfiQuestions[i];
                // Header items take no answer slot and get no buttons.
                if (tfiQuestion.AnswerIndex == TfiQuestion.HeaderAnswerIndex)
                { // This is a header question
                    AddRowToGrid(25);
                    // The light gray band is placed in the header's row behind the header text.
                    QuestionnaireUtils.CreateBorder(grid, currentRow, Brushes.LightGray);

                    // The prefix part goes in column 0 and the main text in column 1, the same
                    // layout used for normal questions below.
                    QuestionnaireUtils.CreateTextBlock(tfiQuestion.TextPre, grid, currentRow, 0, 1, FontWeights.Bold, margin: new Thickness(5, 0, 0, 0), alignment: VerticalAlignment.Center, fontSize: 13);
                    QuestionnaireUtils.CreateTextBlock(tfiQuestion.TextMain, grid, currentRow, 1, 1, FontWeights.Bold, margin: new Thickness(10, 0, 0, 0), alignment: VerticalAlignment.Center, fontSize: 13);
                    currentRow++;

                }
                else
                {
                    // This is a normal question
                    AddRowToGrid();
                    QuestionnaireUtils.CreateTextBlock(tfiQuestion.TextPre, grid, currentRow, 0, 1, margin: new Thickness(0, 4, 0, 4), fontSize: 13);
                    QuestionnaireUtils.CreateTextBlock(tfiQuestion.TextMain, grid, currentRow, 1, 1, margin: new Thickness(0, 4, 0, 4), fontSize: 13);
                    currentRow++;


                    // Add the table of buttons

                    WpfAnswer wpfAnswer = new WpfAnswer(answers, q++);
                    // The slot index was taken before q advanced, so the next answerable question
                    // gets the following slot.
                    wpfAnswers.Add(wpfAnswer);

                    // The scale labels for this question come from the answer type its AnswerIndex
                    // refers to.
                    TfiAnswer answerObject = tfiText.GetAnswer(tfiQuestion.AnswerIndex);

                    // Eleven buttons stand for scale positions 0 to 10, so the answer type's Scale
                    // must hold at least eleven labels or GetScaleAtIndex throws.
                    RadioButton[] radioButtons = new RadioButton[11];

                    var dockArrows = new DockPanel();
                    dockArrows.Margin = new Thickness(0, 4, 0, 8);

                    // The button strip goes in its own row under the question text, in column 1.
                    AddRowToGrid();
                    Grid.SetColumn(dockArrows, 1);
                    Grid.SetRow(dockArrows, currentRow++);
                    grid.Children.Add(dockArrows);




                    // A start label is added only when the answer type has one; it is
                    // right-aligned at a fixed 140 width with the arrow after it.
                    if (!string.IsNullOrEmpty(answerObject.ScaleBegin))
                    {
                        var dockBegin = new DockPanel();

                        var scaleBegin = QuestionnaireUtils.CreateTextBlock(answerObject.ScaleBegin, fontStyle: FontStyles.Italic, fontSize: 12);
                        scaleBegin.TextAlignment = TextAlignment.Right;
                        scaleBegin.Width = 140;

                        dockBegin.Children.Add(scaleBegin);
                        dockBegin.Children.Add(QuestionnaireUtils.CreateTextBlock(rightPointer, margin: new Thickness(4, 0, 0, 0), alignment: VerticalAlignment.Center, fontSize: 14));

                        dockArrows.Children.Add(dockBegin);
                    }


                    // jj is both the button position and the index of its scale label.
                    for (int jj = 0; jj < radioButtons.Length; jj++)
                    {
                        // Each button shows its scale label and uses the QuestionnaireChoice style
                        // from this control's resources.
                        var rb = new RadioButton()
                        {
                            Content = QuestionnaireUtils.CreateTextBlock(answerObject.GetScaleAtIndex(jj), margin: new Thickness(0, 4, 0, 4), fontSize: 12),
                            Style = Resources["QuestionnaireChoice"] as Style,
                            Width = 32,
                            VerticalAlignment = VerticalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center
                        };

                        dockArrows.Children.Add(rb);
                        radioButtons[jj] = rb;
                    }
                    // Mirror of the start label: arrow first, then the end text left-aligned at
                    // the same 140 width.
                    if (!string.IsNullOrEmpty(answerObject.ScaleEnd))
                    {
                        var dockEnd = new DockPanel();

                        dockEnd.Children.Add(QuestionnaireUtils.CreateTextBlock(leftPointer, fontSize: 14));
                        var scaleEnd = QuestionnaireUtils.CreateTextBlock(answerObject.ScaleEnd, fontStyle: FontStyles.Italic, fontSize: 12);
                        scaleEnd.TextAlignment = TextAlignment.Left;
                        scaleEnd.Width = 140;
                        dockEnd.Children.Add(scaleEnd);

                        dockArrows.Children.Add(dockEnd);
                    }


                    // Given only after all eleven buttons exist, so the WpfAnswer receives the
                    // full row.
                    wpfAnswer.SetWpfToggleButtons(radioButtons);
                }


            }
        }
    }
}
