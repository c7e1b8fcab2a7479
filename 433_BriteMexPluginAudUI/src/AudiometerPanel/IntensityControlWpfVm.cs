using System.Windows;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// View model of the intensity display of one channel of the audiometer panel: the level text,
    /// whether the channel masks, and the stimulus it is presenting. A locked display (the masking
    /// side in tinnitus) stays hidden whatever texts it is given.
    /// </summary>
    public sealed class IntensityControlWpfVm : ViewModelBase
    {
        private bool _locked;

        /// <param name="name">The side the display stands on ("leftSide", "rightSide").</param>
        public IntensityControlWpfVm(string name)
        {
            Name = name;
            TheVisibility = Visibility.Hidden;
        }

        public string Name { get; private set; }

        public string IntensityText
        {
            get { return GetValue<string>("IntensityText"); }
            private set { SetValue<string>("IntensityText", value); }
        }

        public bool IsMasking
        {
            get { return GetValue<bool>("IsMasking"); }
            private set { SetValue<bool>("IsMasking", value); }
        }

        public bool HasIntensityText
        {
            get { return !string.IsNullOrEmpty(IntensityText); }
        }

        public bool ShowStimulus
        {
            get { return GetValue<bool>("ShowStimulus"); }
            set { SetValue<bool>("ShowStimulus", value); }
        }

        public SoundStatus TheSoundStatus
        {
            get { return GetValue<SoundStatus>("TheSoundStatus"); }
            set { SetValue<SoundStatus>("TheSoundStatus", value); }
        }

        /// <summary>Visible while unlocked and holding a level text.</summary>
        public Visibility TheVisibility
        {
            get { return GetValue<Visibility>("TheVisibility"); }
            private set { SetValue<Visibility>("TheVisibility", value); }
        }

        public void SetTexts(string intensity, bool masking)
        {
            IntensityText = intensity;
            IsMasking = masking;
            UpdateVisibility();
        }

        public void Lock()
        {
            _locked = true;
            UpdateVisibility();
        }

        public void Unlock()
        {
            _locked = false;
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            TheVisibility = !_locked && HasIntensityText ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
