using System.Windows;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// View model of the frequency display between the two intensity displays: the frequency
    /// text and the patient-response gradient behind it (set by PatientResponseGradientUpdater).
    /// </summary>
    public sealed class FrequencyControlWpfVm : ViewModelBase
    {
        public string FrequencyText
        {
            get { return GetValue<string>("FrequencyText"); }
            set { SetValue<string>("FrequencyText", value); }
        }

        public PatientResponseGradient ThePrGradient
        {
            get { return GetValue<PatientResponseGradient>("ThePrGradient"); }
            set { SetValue<PatientResponseGradient>("ThePrGradient", value); }
        }

        public Visibility TheVisibility
        {
            get { return GetValue<Visibility>("TheVisibility"); }
            set { SetValue<Visibility>("TheVisibility", value); }
        }
    }
}
