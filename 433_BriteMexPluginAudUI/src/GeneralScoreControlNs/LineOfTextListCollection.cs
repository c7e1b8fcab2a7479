/*
 * Groups several LineOfTextList instances. Word counts are summed across all lists on each read,
 * and hiding or showing score states is forwarded to every list, which in turn forwards it to each
 * of its lines.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace BriteMex.Plugin.Aud.UI.GeneralScoreControlNs
{
    public class LineOfTextListCollection : ObservableCollection<LineOfTextList>
    {
        public int NumberOfScorableWords
        {
            get { return this.Items.Sum(x => x.NumberOfScorableWords); }
        }


        public int NumberOfCorrectWords
        {
            get { return this.Items.Sum(x => x.NumberOfCorrectWords); }
        }

        public int NumberOfIncorrectWords
        {
            get { return this.Items.Sum(x => x.NumberOfIncorrectWords); }
        }

        internal void HideScoreStates()
        {
            foreach (LineOfTextList lineOfTextList in this.Items)
            {
                lineOfTextList.HideScoreStates();
            }
        }

        internal void ShowScoreStates()
        {
            foreach (var lineOfTextList in this.Items)
            {
                lineOfTextList.ShowScoreStates();
            }
        }
    }
}
