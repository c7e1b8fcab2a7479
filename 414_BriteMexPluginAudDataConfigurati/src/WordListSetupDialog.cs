/*
 * Shows a modal window with a property grid over a WordListConfig built from the nine given
 * values, and returns a config object in either case. The grid edits that object in place, so on
 * Cancel the values passed in are rebuilt by the same factory.
 */
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Edits the word list scoring setup in a property grid; OK gives the edited setup, Cancel the
	/// setup as it was.
	/// </summary>
	public class WordListSetupDialog
	{
		public WordListConfig ShowWordListSetupDialog(ScoreCounterMode scoreCounterMode, WordCounterMode wordCounterMode, WordListMode wordListMode, int pause,
			AutoScoreMode autoScoreMode, int fixedNumberOfPhonemes, int totalWordCount, bool alwaysScorePhonemesNumerically, bool calculateWordScore)
		{
			// A factory rather than one object: the first call gives the object the grid edits in
			// place, and the second builds a fresh, unedited one for Cancel.
			System.Func<WordListConfig> given = () => new WordListConfig
			{
				ScoreCounterMode = scoreCounterMode, WordCounterMode = wordCounterMode, WordListMode = wordListMode, Pause = pause,
				AutoScoreMode = autoScoreMode, FixedNumberOfPhonemes = fixedNumberOfPhonemes, TotalWordCount = totalWordCount,
				AlwaysScorePhonemesNumerically = alwaysScorePhonemesNumerically, CalculateWordScore = calculateWordScore
			};
			var edited = given();
			using (var form = new Form { Text = "Word list", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, Width = 400, Height = 400 })
			using (var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = edited, ToolbarVisible = false })
			using (var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom })
			using (var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom })
			{
				form.Controls.Add(grid);
				form.Controls.Add(ok);
				form.Controls.Add(cancel);
				// AcceptButton and CancelButton let Enter and Escape act like the OK and Cancel
				// buttons, and each button's DialogResult closes the form with that result.
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				return form.ShowDialog() == DialogResult.OK ? edited : given();
			}
		}
	}
}
