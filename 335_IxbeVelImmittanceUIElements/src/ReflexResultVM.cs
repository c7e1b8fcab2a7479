/*
 * Holds one frequency's reflex results for display: ipsi and contra result text, stimulus levels,
 * selection flags and per-ear update flags. Setting IpsiText or ContraText also sets the matching
 * measured flag. Most properties go through ViewModelBase's GetValue/SetValue, but FrequencyObject
 * and the two update flags are plain fields that bypass SetValue.
 */
namespace IxbeVel.Immittance.UIElements
{
    using NorsaVel.WpfMvvm;

    public class ReflexResultVM : ViewModelBase
    {
        public string Frequency { get { return GetValue<string>("Frequency"); } set { SetValue(value, "Frequency"); } }

        private object _frequencyObject;
        public object FrequencyObject { get { return _frequencyObject; } set { _frequencyObject = value; } }

        /// <summary>
        /// Sets the display string and its backing object together so they stay paired; only
        /// Frequency goes through SetValue.
        /// </summary>
        public void SetFrequency(string freqString, object freqObject)
        {
            Frequency = freqString;
            FrequencyObject = freqObject;
        }

        /// <summary>
        /// Example: null, "" or "   " leave IsIpsiMeasured false, while "85" sets it true.
        /// </summary>
        public string IpsiText
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);

                // Update the background color based on whether a threshold has been
                // established or not
                IsIpsiMeasured = !string.IsNullOrWhiteSpace(value);
            }
        }

        public bool IsIpsiMeasured { get { return GetValue<bool>(); } set { SetValue(value); } }

        /// <summary>
        /// Same rule as IpsiText: whitespace-only or null text sets IsContraMeasured false.
        /// </summary>
        public string ContraText
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);

                // Update the background color based on whether a threshold has been
                // established or not
                IsContraMeasured = !string.IsNullOrWhiteSpace(value);
            }
        }

        public bool IsContraMeasured { get { return GetValue<bool>(); } set { SetValue(value); } }

        public bool IsIpsiSelected { get { return GetValue<bool>(); } set { SetValue(value); } }
        public bool IsContraSelected { get { return GetValue<bool>(); } set { SetValue(value); } }

        public string IpsiStimulusLevel { get { return GetValue<string>("IpsiStimulusLevel"); } set { SetValue(value, "IpsiStimulusLevel"); } }
        public string ContraStimulusLevel { get { return GetValue<string>("ContraStimulusLevel"); } set { SetValue(value, "ContraStimulusLevel"); } }

        /// <summary>
        /// Both flags start true, so a new row counts as updated for both ears until
        /// SetHasBeenUpdated clears one.
        /// </summary>
        private bool _hasIpsiBeenUpdated = true;
        private bool _hasContraBeenUpdated = true;

        /// <summary>
        /// true selects the ipsi flag and false the contra flag; there is no third ear.
        /// </summary>
        public bool GetHasBeenUpdated(bool ipsi)
        {
            if (ipsi)
                return _hasIpsiBeenUpdated;
            else
                return _hasContraBeenUpdated;
        }

        public void SetHasBeenUpdated(bool ipsi, bool hasBeenUpdated)
        {
            if (ipsi)
                _hasIpsiBeenUpdated = hasBeenUpdated;
            else
                _hasContraBeenUpdated = hasBeenUpdated;
        }
    }
};
