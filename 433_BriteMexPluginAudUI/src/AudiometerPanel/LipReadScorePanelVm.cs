using System.Globalization;
using System.Windows;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    /// <summary>
    /// View model of the lip-reading word counter of the audiometer panel: words scored so far of
    /// the words that can be scored, and whether the counter is shown.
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

        /// <summary>For example 3 of 10 words gives "3/10".</summary>
        public void SetWordCounterText(int scored, int total)
        {
            WordCounterText = scored.ToString(CultureInfo.CurrentCulture) + "/" + total.ToString(CultureInfo.CurrentCulture);
        }
    }
}
