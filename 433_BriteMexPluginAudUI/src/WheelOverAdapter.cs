namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The Tag of one of the audiometer panel's spinners (level left/right, frequency): a mouse-wheel
    /// turn over the spinner is passed to the panel's view model with the spinner it came from.
    /// </summary>
    public class WheelOverAdapter
    {
        private readonly IAudiometerPanelWheelOver panel;
        private readonly SpinUpDownId spinUpDown;

        public WheelOverAdapter(IAudiometerPanelWheelOver panel, SpinUpDownId spinUpDown)
        {
            this.panel = panel;
            this.spinUpDown = spinUpDown;
        }

        /// <summary>Passes a wheel turn (the MouseWheel delta) on.</summary>
        public void WheelChanged(int delta)
        {
            panel.WheelChanged(delta, spinUpDown);
        }
    }
}
