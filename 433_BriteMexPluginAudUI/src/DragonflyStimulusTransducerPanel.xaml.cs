/*
 * Panel of stimulus transducer buttons whose checked states are all set from one selection value.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class DragonflyStimulusTransducerPanel : MeasureControl.MeasureControl
    {
        public DragonflyStimulusTransducerPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each button is compared with the value, so at most one is checked; a value matching none
        /// of the six leaves every button unchecked.
        /// </summary>
        internal void UpdateIsChecked(TransducerSelectionWithAided transducer)
        {
            ButtonInsert.TheChecked = transducer == TransducerSelectionWithAided.Insert;
            ButtonPhone.TheChecked = transducer == TransducerSelectionWithAided.Phone;
            ButtonBone.TheChecked = transducer == TransducerSelectionWithAided.Bone;
            ButtonSpeaker.TheChecked = transducer == TransducerSelectionWithAided.Speaker;
            ButtonSpeakerAided1.TheChecked = transducer == TransducerSelectionWithAided.SpeakerAided1;
            ButtonSpeakerAided2.TheChecked = transducer == TransducerSelectionWithAided.SpeakerAided2;
        }
    }
}
