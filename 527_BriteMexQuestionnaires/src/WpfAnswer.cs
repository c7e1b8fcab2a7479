/*
 * Links one answer slot of a MultipleChoices object to a group of toggle buttons, where the index
 * of the checked button is the stored answer and -1 means none. SetWpfToggleButtons must run
 * first, since the other members use the array it stores.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

//Interface to communicate between data and UI

namespace BriteMex.Questionnaires
{
  public class WpfAnswer
  {
    readonly MultipleChoices answers;
    readonly int index;
    ToggleButton[] wpfToggleButtons;

    public WpfAnswer(MultipleChoices answers, int index)
    {
      this.answers = answers;
      this.index = index;
    }

    /// <summary>
    /// Clears the answer, then stores each checked button's index, so the highest checked index
    /// wins and none leaves -1.
    /// </summary>
    public void UpdateData()
    {
      answers[index] = -1;
      for (int i = 0; i < wpfToggleButtons.Length; i++)
        if (wpfToggleButtons[i] != null)
          if (wpfToggleButtons[i].IsChecked == true)
            answers[index] = i;
    }

    public void UpdateUI()
    {
      for (int i = 0; i < wpfToggleButtons.Length; i++)
        wpfToggleButtons[i].IsChecked = answers[index] == i;
    }

    public bool ReadOnly
    {
      set
      {
        foreach (ToggleButton tb in wpfToggleButtons)
          tb.IsEnabled = !value;
      }
    }

    public void SetWpfToggleButtons(ToggleButton[] toggleButtons)
    {
      wpfToggleButtons = toggleButtons;

      for (int i = 0; i < toggleButtons.Length; i++)
        toggleButtons[i].IsChecked = answers[index] == i;

      foreach (ToggleButton tb in toggleButtons)
        tb.Click += toggleButton_Click;
    }

    private void toggleButton_Click(object sender, RoutedEventArgs e)
    {
      UpdateData();
    }
  }
}
