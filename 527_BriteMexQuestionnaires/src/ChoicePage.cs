using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BriteMex.Questionnaires
{
  /// <summary>
  /// A questionnaire page of questions answered by one choice from a fixed row of answers (THI,
  /// THS): title, introduction, one row per question, copyright.
  /// </summary>
  public class ChoicePage : MeasureControl.MeasureControl
  {
    private readonly Label titleLabel = new Label { FontWeight = FontWeights.Bold, FontSize = 16 };
    private readonly Grid grid = new Grid();
    private readonly TextBlock copyrightTextBlock = new TextBlock { FontSize = 9, TextWrapping = TextWrapping.Wrap };
    private readonly List<WpfAnswer> wpfAnswers = new List<WpfAnswer>();

    public ChoicePage()
    {
      // Column 0 sizes itself to the question's leading text; column 1 takes the remaining width
      // for the question body and its answers.
      grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      grid.ColumnDefinitions.Add(new ColumnDefinition());

      var stackPanel = new StackPanel();
      stackPanel.Children.Add(titleLabel);
      stackPanel.Children.Add(grid);
      stackPanel.Children.Add(copyrightTextBlock);
      Content = stackPanel;
    }

    public void SetTexts(string title, string introduction, string copyright)
    {
      titleLabel.Content = title;
      copyrightTextBlock.Text = copyright;
      if (!string.IsNullOrEmpty(introduction))
      {
        grid.RowDefinitions.Add(new RowDefinition());
        QuestionnaireUtils.CreateTextBlock(introduction, grid, grid.RowDefinitions.Count - 1, 0, 2, FontWeights.Bold, margin: new Thickness(0, 4, 0, 8));
      }
    }

    /// <summary>
    /// A shaded row without answers.
    /// </summary>
    public void AddHeader(string text)
    {
      // The row is fixed at 25 pixels, and the gray border fills it behind the text, which spans
      // both columns.
      grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
      var row = grid.RowDefinitions.Count - 1;
      QuestionnaireUtils.CreateBorder(grid, row, Brushes.LightGray);
      QuestionnaireUtils.CreateTextBlock(text, grid, row, 0, 2, FontWeights.Bold, margin: new Thickness(5, 0, 0, 0), alignment: VerticalAlignment.Center, fontSize: 13);
    }

    /// <summary>
    /// A question row and, below it, one button per answer; the chosen button's index is stored in
    /// answers[answerIndex].
    /// </summary>
    public void AddQuestion(string question, IList<string> answerTexts, MultipleChoices answers, int answerIndex)
    {
      grid.RowDefinitions.Add(new RowDefinition());
      var row = grid.RowDefinitions.Count - 1;
      QuestionnaireUtils.CreateTextBlock(QuestionnaireUtils.TextPre(question), grid, row, 0, 1, margin: new Thickness(0, 4, 8, 4), fontSize: 13);
      QuestionnaireUtils.CreateTextBlock(QuestionnaireUtils.TextMain(question), grid, row, 1, 1, margin: new Thickness(0, 4, 0, 4), fontSize: 13);

      // One button per answer text, so an empty list gives a question with no buttons.
      var buttons = new ToggleButton[answerTexts.Count];
      var buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 8) };
      for (int i = 0; i < buttons.Length; i++)
      {
        // The group name comes from answerIndex, which makes each question's buttons mutually
        // exclusive. Two questions added with the same answerIndex would form one group.
        buttons[i] = new RadioButton
        {
          GroupName = "Question" + answerIndex,
          Content = QuestionnaireUtils.CreateTextBlock(answerTexts[i], margin: new Thickness(0, 0, 12, 0)),
          VerticalContentAlignment = VerticalAlignment.Center
        };
        buttonPanel.Children.Add(buttons[i]);
      }

      // The buttons get their own row under the question, in column 1, so they line up with the
      // question body.
      grid.RowDefinitions.Add(new RowDefinition());
      Grid.SetRow(buttonPanel, grid.RowDefinitions.Count - 1);
      Grid.SetColumn(buttonPanel, 1);
      grid.Children.Add(buttonPanel);

      // Kept in wpfAnswers so that ReadOnlyData and UpdateUI reach every question added so far.
      var wpfAnswer = new WpfAnswer(answers, answerIndex);
      wpfAnswer.SetWpfToggleButtons(buttons);
      wpfAnswers.Add(wpfAnswer);
    }

    public bool ReadOnlyData
    {
      // Affects only the questions already added when the value is set.
      set { foreach (var answer in wpfAnswers) answer.ReadOnly = value; }
    }

    public void UpdateUI()
    {
      foreach (var answer in wpfAnswers)
        answer.UpdateUI();
    }
  }
}
