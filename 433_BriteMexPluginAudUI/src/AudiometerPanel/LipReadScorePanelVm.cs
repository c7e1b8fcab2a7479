using System.Globalization;
using System.Windows;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// View model of the lip-reading counter of the audiometer panel: the list being played, the
    /// words scored so far of the words that can be scored, the score in percent, and whether the
    /// counter is shown.
    /// </summary>
    public sealed class LipReadScorePanelVm : ViewModelBase
    {
        public Visibility TheVisibility
        {
            get { return GetValue<Visibility>("TheVisibility"); }
            set { SetValue<Visibility>("TheVisibility", value); }
        }

        public string WordCounterText
        {
            get { return GetValue<string>("WordCounterText"); }
            private set { SetValue<string>("WordCounterText", value); }
        }

        public string ListText
        {
            get { return GetValue<string>("ListText"); }
            set { SetValue<string>("ListText", value); }
        }

        public string ScorePercentageText
        {
            get { return GetValue<string>("ScorePercentageText"); }
            private set { SetValue<string>("ScorePercentageText", value); }
        }

        /// <summary>For example 80 gives "80 %".</summary>
        public void SetScorePercentageText(int percentage)
        {
            ScorePercentageText = percentage.ToString(CultureInfo.CurrentCulture) + " %";
        }

        /// <summary>For example 3 of 10 words gives "3/10".</summary>
        public void SetWordCounterText(int scored, int total)
        {
            WordCounterText = scored.ToString(CultureInfo.CurrentCulture) + "/" + total.ToString(CultureInfo.CurrentCulture);
        }
    }
}
