using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.UI.ConfigurationSoundcards
{
    /// <summary>
    /// The wizard page where the sound cards are chosen: speakers (and secondary speakers unless
    /// only one speaker is used), headphone and microphone. The lists and the first choice come
    /// from ConfigurationSoundcards; a changed choice is kept there, and leaving the page forward
    /// hands it to the player, so the pages after it play through the chosen cards.
    /// </summary>
    public class SoundSelection : WizardBase
    {
        private readonly ConfigurationSoundcards soundcards;
        private readonly Label headline = new Label();
        private readonly Label speakersLabel = new Label();
        private readonly ComboBox speakers = new ComboBox();
        private readonly Label secondarySpeakersLabel = new Label();
        private readonly ComboBox secondarySpeakers = new ComboBox();
        private readonly Label headphoneLabel = new Label();
        private readonly ComboBox headphone = new ComboBox();
        private readonly Label microphoneLabel = new Label();
        private readonly ComboBox microphone = new ComboBox();
        private readonly Label defaultSoundcardWarning = new Label();
        private bool filling;

        public SoundSelection(ConfigurationSoundcards soundcards, string helpNameSpace, string helpKeyword)
        {
            this.soundcards = soundcards;

            headline.Text = StringResource.strSoundSelectionHeadline;
            headline.SetBounds(12, 12, 480, 40);
            speakersLabel.Text = StringResource.strSpeakers;
            secondarySpeakersLabel.Text = StringResource.strSecondarySpeakers;
            headphoneLabel.Text = StringResource.strHeadphone;
            microphoneLabel.Text = StringResource.strMicrophone;
            defaultSoundcardWarning.Text = StringResource.strSystemDefaultSoundcard;
            defaultSoundcardWarning.ForeColor = Color.Red;
            defaultSoundcardWarning.Visible = false;

            Controls.Add(headline);
            int top = 60;
            foreach (var row in new[] { Tuple.Create(speakersLabel, speakers), Tuple.Create(secondarySpeakersLabel, secondarySpeakers),
                                        Tuple.Create(headphoneLabel, headphone), Tuple.Create(microphoneLabel, microphone) })
            {
                row.Item1.SetBounds(12, top + 3, 150, 20);
                row.Item2.SetBounds(170, top, 320, 21);
                row.Item2.DropDownStyle = ComboBoxStyle.DropDownList;
                row.Item2.SelectedIndexChanged += SelectionChanged;
                Controls.Add(row.Item1);
                Controls.Add(row.Item2);
                top += 36;
            }
            defaultSoundcardWarning.SetBounds(12, top, 480, 40);
            Controls.Add(defaultSoundcardWarning);

            // A single speaker setup has no secondary speakers to choose.
            secondarySpeakersLabel.Visible = !soundcards.SingleSpeakerOnly;
            secondarySpeakers.Visible = !soundcards.SingleSpeakerOnly;

            SetHelp(Controls, helpNameSpace, helpKeyword);
        }

        /// <summary>
        /// Lists the cards again each time the page is shown and selects the configured ones (or
        /// the preferred ones when none is configured yet).
        /// </summary>
        public override void Activate()
        {
            filling = true;
            try
            {
                soundcards.SetSpeakers(speakers);
                if (!soundcards.SingleSpeakerOnly)
                {
                    soundcards.SetSecondarySpeakers(secondarySpeakers);
                }
                soundcards.SetHeadphone(headphone);
                soundcards.SetMicrophone(microphone);
            }
            finally
            {
                filling = false;
            }
            defaultSoundcardWarning.Visible = soundcards.IsSystemDefaultSoundcardSelected(speakers);
            OnBtnEnableChanged();
        }

        public override bool NextEnabled
        {
            get { return speakers.SelectedIndex >= 0 && headphone.SelectedIndex >= 0; }
        }

        public override bool Next()
        {
            soundcards.SaveSelectedSoundSetup();
            return true;
        }

        public override bool Finish()
        {
            soundcards.SaveSelectedSoundSetup();
            return true;
        }

        /// <summary>Going back undoes the last change of the choice on this page.</summary>
        public override bool Back()
        {
            soundcards.RestoreDeviceConfiguration();
            return true;
        }

        public override void Cancel()
        {
            soundcards.RestoreDeviceConfiguration();
        }

        private void SelectionChanged(object sender, EventArgs e)
        {
            if (filling)
            {
                return;
            }
            // Only the box that changed hands on its device; the others stay as they are.
            soundcards.UpdateDeviceConfiguration(
                sender == speakers ? Selected(speakers) : null,
                sender == headphone ? Selected(headphone) : null,
                sender == microphone ? Selected(microphone) : null,
                sender == secondarySpeakers ? Selected(secondarySpeakers) : null);
            if (sender == speakers)
            {
                defaultSoundcardWarning.Visible = soundcards.IsSystemDefaultSoundcardSelected(speakers);
            }
            OnBtnEnableChanged();
        }

        private static DSDevice Selected(ComboBox comboBox)
        {
            DSDeviceInfo info = comboBox.SelectedItem as DSDeviceInfo;
            return info == null ? null : info.Device;
        }
    }
}
