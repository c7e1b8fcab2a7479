/*
 * Shows five overlay checkboxes in a config box and keeps them in step with the overlay selection
 * of the tone view options it is given. The constructor copies the stored selection into the
 * boxes. After that, each CheckedChanged handler writes its box's state back, so both user clicks
 * and the public property setters change the options object directly.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Represents the Overlays config section.
    /// </summary>
    public partial class OverlaysBox : UserViewBox
    {
        private readonly IToneViewOptions viewOptions;

        public OverlaysBox( IToneViewOptions options )
        {
            InitializeComponent();
            type_ = BoxType.Control;
            priority_ = 2;
            // Must be assigned before the property sets below, because setting Checked can raise
            // CheckedChanged, and those handlers dereference viewOptions.
            viewOptions = options;

            Pictures = viewOptions.OverlaySelection.Pictures;
            Severity = viewOptions.OverlaySelection.Severity;
            // The UnusableArea box is paired with the UnheardArea option, both here and in its
            // handler.
            UnusableArea = viewOptions.OverlaySelection.UnheardArea;
            SpeechBanana = viewOptions.OverlaySelection.SpeechBanana;
            SpeechLetters = viewOptions.OverlaySelection.SpeechLetters;
        }

        /// <summary>
        /// The setters write only the checkbox; the option is updated through the CheckedChanged
        /// handler.
        /// </summary>
        public bool Pictures
        {
            get { return checkBoxPictures.Checked; }
            set { checkBoxPictures.Checked = value; }
        }

        public bool Severity
        {
            get { return checkBoxSeverity.Checked; }
            set { checkBoxSeverity.Checked = value; }
        }

        public bool UnusableArea
        {
            get { return checkBoxUnusableArea.Checked; }
            set { checkBoxUnusableArea.Checked = value; }
        }

        public bool SpeechBanana
        {
            get { return checkBoxSpeechBanana.Checked; }
            set { checkBoxSpeechBanana.Checked = value; }
        }

        public bool SpeechLetters
        {
            get { return checkBoxSpeechLetters.Checked; }
            set { checkBoxSpeechLetters.Checked = value; }
        }

        /// <summary>
        /// Copies the box's current state rather than toggling it, so repeated events still leave
        /// the option matching the box.
        /// </summary>
        private void checkBoxPictures_CheckedChanged( object sender, System.EventArgs e )
        {
            viewOptions.OverlaySelection.Pictures = checkBoxPictures.Checked;
        }

        private void checkBoxSeverity_CheckedChanged( object sender, System.EventArgs e )
        {
            viewOptions.OverlaySelection.Severity = checkBoxSeverity.Checked;
        }

        private void checkBoxUnusableArea_CheckedChanged( object sender, System.EventArgs e )
        {
            viewOptions.OverlaySelection.UnheardArea = checkBoxUnusableArea.Checked;
        }

        private void checkBoxSpeechBanana_CheckedChanged( object sender, System.EventArgs e )
        {
            viewOptions.OverlaySelection.SpeechBanana = checkBoxSpeechBanana.Checked;
        }

        private void checkBoxSpeechLetters_CheckedChanged( object sender, System.EventArgs e )
        {
            viewOptions.OverlaySelection.SpeechLetters = checkBoxSpeechLetters.Checked;
        }
    }
}
