/*
 * Shows exactly one transducer toggle button in the panel, chosen from a transducer selection and,
 * for the speaker only, a test condition. UpdateTransducer first maps the selection to one of
 * seven buttons, then collapses all of them and makes only the chosen one visible and unchecked. A
 * transducer value outside the five handled cases throws before any visibility changes, so the
 * panel keeps its previous state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for StimulusTransducerPanel.xaml
    /// </summary>
    public partial class StimulusTransducerPanel : BriteMex.MeasureControl.MeasureControl
    {
        public StimulusTransducerPanel()
        {
            InitializeComponent();
        }

        public void UpdateTransducer(TransducerSelection stimulusTransducer, THICondition condition)
        {
            ToggleButton button;

            switch (stimulusTransducer)
            {
                case TransducerSelection.Insert:
                    button = buttonInsert;
                    break;
                case TransducerSelection.Phone:
                    button = buttonPhone;
                    break;
                case TransducerSelection.HFPhone:
                    button = buttonHfPhone;
                    break;
                case TransducerSelection.Bone:
                    button = buttonBone;
                    break;
                case TransducerSelection.Speaker:
                    // The speaker has three buttons: B_Aid_1 and C_Aid_2 each pick their own aided
                    // speaker button, and every other condition falls back to the plain speaker
                    // button.
                    switch (condition)
                    {
                        case THICondition.B_Aid_1:
                            button = buttonSpeakerAided1;
                            break;
                        case THICondition.C_Aid_2:
                            button = buttonSpeakerAided2;
                            break;
                        default:
                            button = buttonSpeaker;
                            break;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Collapsing all seven buttons before showing one guarantees that exactly one is
            // visible after each call, whatever was shown before.
            buttonHfPhone.Visibility = buttonPhone.Visibility = buttonInsert.Visibility = buttonBone.Visibility = buttonSpeaker.Visibility = buttonSpeakerAided1.Visibility = buttonSpeakerAided2.Visibility = Visibility.Collapsed;
            button.Visibility = Visibility.Visible;
            // The shown button is reset to unchecked on every call, even when the same transducer
            // is selected again.
            button.IsChecked = false;
        }
    }
}
