/*
 * Shows exactly one masking toggle button, chosen by the transducer, and optionally the masking-on
 * button, setting their checked states from a single nullable flag.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

  public partial class MaskingSelectionPanel : BriteMex.MeasureControl.MeasureControl
  {
    /// <summary>
    /// Initializes a new instance of the MaskingSelectionPanel class.
    /// Initializes a new instance of the <see cref="MaskingSelectionPanel"/> class.
    /// </summary>
    public MaskingSelectionPanel()
    {
      InitializeComponent();
    }

    #region Public Methods

    /// <summary>
    /// UpdateButtons.
    /// </summary>
    /// <param name="maskingTransducer">maskingTransducer parameter.</param>
    /// <param name="maskingOn">maskingOn parameter.</param>
    public void UpdateButtons(TransducerSelection maskingTransducer, bool? maskingOn = null)
    {
      ToggleButton activeButton;

      // Each supported transducer maps to its own button; any other value throws
      // ArgumentOutOfRangeException before any visibility changes, so the panel stays as it was.
      switch (maskingTransducer)
      {
        case TransducerSelection.InsertPhones:
          activeButton = buttonInsertMasking;
          break;
        case TransducerSelection.Telephone:
          activeButton = buttonPhoneMasking;
          break;
        case TransducerSelection.HighFrequencyPhone:
          activeButton = buttonHfPhoneMasking;
          break;
        case TransducerSelection.BoneConductor:
          activeButton = buttonBoneMasking;
          break;
        case TransducerSelection.Speaker:
          activeButton = buttonSpeakerMasking;
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      // All five transducer buttons are hidden first, so the button shown for an earlier
      // transducer disappears when the transducer changes.
      buttonPhoneMasking.Visibility = buttonBoneMasking.Visibility = buttonSpeakerMasking.Visibility = buttonHfPhoneMasking.Visibility = buttonInsertMasking.Visibility = Visibility.Collapsed;

      activeButton.Visibility = Visibility.Visible;

      activeButton.IsChecked = false;

      if (maskingOn.HasValue)
      {
        buttonMaskingOn.IsChecked = maskingOn;
      }
      // When maskingOn is null, buttonMaskingOn is hidden but keeps whatever checked state an
      // earlier call gave it.
      buttonMaskingOn.Visibility = maskingOn.HasValue ? Visibility.Visible : Visibility.Collapsed;
      // The active button mirrors maskingOn: true checks it, false unchecks it, and null leaves
      // the toggle button indeterminate.
      activeButton.IsChecked = maskingOn;
    }

    #endregion
  }
}
