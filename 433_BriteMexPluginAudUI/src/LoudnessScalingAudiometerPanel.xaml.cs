using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

   /// <summary>
   /// This panel is used in the Loudness scaling user controls.
   /// </summary>
   public partial class LoudnessScalingAudiometerPanel : BriteMex.MeasureControl.MeasureControl
   {
      #region Dependency Property for Databinding

      /// <summary>
      /// Hide or display the stripes on the left/bottom of the panel.
      /// Start with false to avoid animation on start-up
      /// </summary>
      private static readonly DependencyProperty ShowStripesProperty = DependencyProperty.Register(
         "ShowStripes", typeof(bool), typeof(LoudnessScalingAudiometerPanel));
      
      /// <summary>
      /// Hide or display the stripes on the left/bottom of the panel.
      /// </summary>
      internal bool ShowStripes
      {
         get { return (bool)this.GetValue(ShowStripesProperty); }
         set { this.SetValue(ShowStripesProperty, value); }
      }

      /// <summary>
      /// Keep track of selected routing selection
      /// </summary>
      private static readonly DependencyProperty RoutingProperty = DependencyProperty.Register(
         "LsRouting", typeof(RoutingSelection), typeof(LoudnessScalingAudiometerPanel));

      /// <summary>
      /// Keep track of selected routing selection
      /// </summary>
      internal RoutingSelection Routing
      {
         get { return (RoutingSelection)this.GetValue(RoutingProperty); }
         set { this.SetValue(RoutingProperty, value); }
      }

      /// <summary>
      /// Hide or display the warning for larger stimulus intensity
      /// Start with false to avoid animation on start-up
      /// </summary>
      private static readonly DependencyProperty ShowWarningProperty = DependencyProperty.Register(
         "ShowWarning", typeof(bool), typeof(LoudnessScalingAudiometerPanel));
      
      /// <summary>
      /// Hide or display the warning for larger stimulus intensity
      /// </summary>
      internal bool ShowWarning
      {
         get { return (bool)this.GetValue(ShowWarningProperty); }
         set { this.SetValue(ShowWarningProperty, value); }
      }
      
      /// <summary>
      /// Keep track of the stimulus intensity is currently higher than the intensity
      /// we get from changing the scaling value for the stimulus (i.e. currently being shown)
      /// </summary>
      private static readonly DependencyProperty IsIntensityHighNowProperty = DependencyProperty.Register(
         "IsIntensityHighNow", typeof (bool), typeof (LoudnessScalingAudiometerPanel));
      
      /// <summary>
      /// Keep track of the stimulus intensity is currently higher than the intensity
      /// we get from changing the scaling value for the stimulus (i.e. currently being shown)
      /// </summary>
      internal bool IsIntensityHighNow 
      {
         get { return (bool)GetValue(IsIntensityHighNowProperty); }
         set { SetValue(IsIntensityHighNowProperty, value); }
      }
      #endregion Register used for Data Binding

      #region Constructors

      /// <summary>
      /// Creates the panel.
      /// </summary>
      public LoudnessScalingAudiometerPanel()
      {
         // DataContext is set to the panel itself before InitializeComponent so the XAML bindings
         // resolve against these dependency properties.
         DataContext = this;
         InitializeComponent();
      }
      #endregion

      #region User events
      /// <summary>
      /// Handles the click on the left-side arrow button for the next presented frequency.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void arrowL_Click(object sender, RoutedEventArgs e)
      {
         // The left arrow lowers the frequency on the device but steps up in the disconnected
         // list, and the right arrow does the reverse, so both paths pair opposite directions.
         ChangeFrequency(MeasurementSettingsChange.FrequencyDown, UpDown.up);
      }

      /// <summary>
      /// Handles the click of the right-side arrow button for the prior presented frequency.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void arrowR_Click(object sender, RoutedEventArgs e)
      {
         ChangeFrequency(MeasurementSettingsChange.FrequencyUp, UpDown.down);
      }

      /// <summary>
      /// Handles a frequency change request
      /// </summary>
      /// <param name="measChange"></param>
      /// <param name="change"></param>
      private void ChangeFrequency(MeasurementSettingsChange measChange, UpDown change)
      {
         // The preview notification is fired before either path, so listeners hear of the change
         // whether or not the audiometer is connected.
         LoudnessScalingEventHandler.Instance.FirePreviewFrequencyChanged();
         // Connected devices change frequency through a command request; when disconnected the
         // stored measurement settings are stepped directly instead.
         if (AudService.Instance.Audiometer.Connected)
         {
            ChangeFrequencyOnDevice(measChange);
         }
         else
         {
            AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.ChangeDisconnectedFrequency(change);
         }
      }

      /// <summary>
      /// Wraps the frequency change in a generic measurement settings command and fires it through
      /// the loudness scaling event handler. Any exception is shown in a dialog rather than
      /// propagated into the click handler.
      /// </summary>
      private void ChangeFrequencyOnDevice(MeasurementSettingsChange change)
      {
         try
         {
            EventArgs<CPCommandDescriptor> args = new EventArgs<CPCommandDescriptor>(
               new CPCommandDescriptor(CPCommandID.GenericMeasurementSettingsChange, change, null));
            
            LoudnessScalingEventHandler.Instance.FireCommandRequest(this, args);
         }
         catch (Exception ex)
         {
            ExceptionHandler.ShowExceptionDialog(ex, false);
         }
      }

      /// <summary>
      /// Handles a present tone event.
      /// </summary>
      private void PresentButton_MouseDown(object sender, MouseButtonEventArgs e)
      {
         // Presentation lasts from mouse down to mouse up, so the press and the release are sent
         // as separate settings changes.
         ChangeMeasurementSettings(MeasurementSettingsChange.PresentDown);
      }

      /// <summary>
      /// Handles a release of the present tone.
      /// </summary>
      private void PresentButton_MouseUp(object sender, MouseButtonEventArgs e)
      {
         ChangeMeasurementSettings(MeasurementSettingsChange.PresentUp);
      }

      /// <summary>
      /// Handles up event for sound level changes.
      /// </summary>
      private void LevelUpButton_MouseDown(object sender, MouseButtonEventArgs e)
      {
         MeasurementSettingsChange change;
         // The configured arrow key direction decides what the up button means: with UP_INCREASES
         // it raises the level, otherwise it lowers it. The down button uses the inverse mapping
         // below.
         if (AudService.Instance.Configuration.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.UP_INCREASES)
         {
            change = MeasurementSettingsChange.StimLevelUp;
         }
         else
         {
            change = MeasurementSettingsChange.StimLevelDown;
         }
         ChangeMeasurementSettings(change);
      }

      /// <summary>
      /// Handles down event for sound level changes.
      /// </summary>
      private void LevelDownButton_MouseDown(object sender, MouseButtonEventArgs e)
      {
         MeasurementSettingsChange change;
         if (AudService.Instance.Configuration.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.UP_INCREASES)
         {
            change = MeasurementSettingsChange.StimLevelDown;
         }
         else
         {
            change = MeasurementSettingsChange.StimLevelUp;
         }

         ChangeMeasurementSettings(change);
      }

      /// <summary>
      /// Handles a change in the measurement settings.
      /// </summary>
      private void ChangeMeasurementSettings(MeasurementSettingsChange change)
      {
         AudService.Instance.Audiometer.ChangeMeasurementSetting(change);
      }
      #endregion


      /// <summary>
      /// Hides all but the frequency control.
      /// </summary>
      internal void HideEverythingButFrequencySelector()
      {
         LabelNotSupported.Visibility = System.Windows.Visibility.Collapsed;
         LabelNoManualEntry.Visibility = System.Windows.Visibility.Collapsed;
         LabelNotLicensed.Visibility = System.Windows.Visibility.Collapsed;
         PresentButton.Visibility = System.Windows.Visibility.Collapsed;
         StimLabel.Visibility = System.Windows.Visibility.Collapsed;
         LevelUpDownPanel.Visibility = System.Windows.Visibility.Collapsed;
         EarGradientLeft.Visibility = System.Windows.Visibility.Collapsed;
         ChannelLabelLeft.Visibility = System.Windows.Visibility.Collapsed;
         StimulusLabelLeft.Visibility = System.Windows.Visibility.Collapsed;
         StimulusInfoLabelLeft.Visibility = System.Windows.Visibility.Collapsed;
         EarGradientRight.Visibility = System.Windows.Visibility.Collapsed;
         ChannelLabelRight.Visibility = System.Windows.Visibility.Collapsed;
         StimulusLabelRight.Visibility = System.Windows.Visibility.Collapsed;
         StimulusInfoLabelRight.Visibility = System.Windows.Visibility.Collapsed;
         // Hidden, not Collapsed, so the score count column keeps its width and the frequency
         // selector does not shift.
         LabelScoreCount.Visibility = System.Windows.Visibility.Hidden;

         this.LabelFrequency.Visibility = System.Windows.Visibility.Visible;
         this.ArrowL.Visibility = System.Windows.Visibility.Visible;
         this.ArrowR.Visibility = System.Windows.Visibility.Visible;
      }

      /// <summary>
      /// Resets the panel using specific settings.
      /// </summary>
      /// <param name="onScreenControlsOn"></param>
      internal void ShowConnected(bool onScreenControlsOn)
      {
         // With on-screen controls off, the present and level buttons are hidden but still take
         // space, which keeps the frequency selector in the same place.
         this.PresentButton.Visibility = this.LevelUpDownPanel.Visibility = onScreenControlsOn ? Visibility.Visible : Visibility.Hidden;
         this.StimLabel.Visibility = this.ArrowL.Visibility = this.ArrowR.Visibility = Visibility.Visible;
         this.LabelNotSupported.Visibility = this.LabelNoManualEntry.Visibility = this.LabelNotLicensed.Visibility = Visibility.Collapsed;
         this.LabelFrequency.Visibility = Visibility.Visible;
         // Reapplies the chosen side so the lower labels and column positions match the current
         // side after being reset.
         this.ShowStimulusToRightOrLeft();
      }

      /// <summary>
      /// Hides the controls and reveals the label covering the indicated functionality
      /// </summary>
      internal void ShowDisabled(AudiometerPanelEnabled enableState)
      {
         // Values not listed here leave the panel unchanged.
         switch(enableState) {
            case AudiometerPanelEnabled.LICENSE: HideEverythingBut(LabelNotLicensed); break;
            case AudiometerPanelEnabled.MANUAL_ENTRY: HideEverythingBut(LabelNoManualEntry); break;
            case AudiometerPanelEnabled.MODE: HideEverythingBut(LabelNotSupported); break;
         }
      }
      
      /// <summary>
      /// Hides all elements except for element given as argument
      /// </summary>
      /// <param name="elementToShow"></param>
      private void HideEverythingBut(UIElement elementToShow)
      {
         // Collapses the frequency selector too, so only the chosen notice spans the upper grid.
         HideEverythingButFrequencySelector();
         LabelFrequency.Visibility = 
         ArrowL.Visibility = 
         ArrowR.Visibility = System.Windows.Visibility.Collapsed;
         elementToShow.Visibility = System.Windows.Visibility.Visible;
      }


      /// <summary>
      /// Boolean used to control showing stimulus to right or left
      /// </summary>
      private bool showStimToTheLeft = true;

      /// <summary>
      /// Chooses which side of the panel holds the stimulus controls and relays out only when the
      /// side actually changes.
      /// </summary>
      internal void Flip(bool placeStimulusToLeft)
      {
         // Skipping an unchanged side avoids redoing visibility and column assignments; the first
         // call with true does nothing because the field starts as true.
         if (placeStimulusToLeft == showStimToTheLeft) {
               return;
         }

         showStimToTheLeft = placeStimulusToLeft;

         ShowStimulusToRightOrLeft();
      }

      /// <summary>
      /// The Stimulus button should be shown either to the right or left side depending on configuration option
      /// </summary>
      internal void ShowStimulusToRightOrLeft()
      {
         if (showStimToTheLeft) {
            ShowStimulusToTheLeft();
         } else {
            ShowStimulusToTheRight();
         }
      }

      private Visibility ShowIfT2(bool isT2Device)
      {
         // A device counts as T2 only by EnumUtil.IsT2 on the connected audiometer; when that
         // differs from the requested kind the label is collapsed, so of the channel and stimulus
         // labels exactly one is visible on the active side.
         if (EnumUtil.IsT2(AudService.Instance.Audiometer.DeviceCapabilities.Audiometer) != isT2Device) {
            return System.Windows.Visibility.Collapsed;
         }
         return System.Windows.Visibility.Visible;
      } 

      /// <summary>
      /// Stimulus is shown on the left hand side
      /// </summary>
      private void ShowStimulusToTheLeft()
      {
         ChannelLabelLeft.Visibility = ShowIfT2(false);
         StimulusLabelLeft.Visibility = ShowIfT2(true);
         StimulusInfoLabelLeft.Visibility = System.Windows.Visibility.Visible;
         EarGradientLeft.Visibility = System.Windows.Visibility.Visible;

         ChannelLabelRight.Visibility = System.Windows.Visibility.Collapsed;
         StimulusLabelRight.Visibility = System.Windows.Visibility.Collapsed;
         StimulusInfoLabelRight.Visibility = System.Windows.Visibility.Collapsed;
         EarGradientRight.Visibility = System.Windows.Visibility.Collapsed;

         // Left-hand layout restores the column positions declared in the XAML (0, 0, 1, 2, 4).
         // These must be set again here because a previous switch to the right side moved them.
         StimLabel.SetValue(Grid.ColumnProperty, 0);
         StimStripes.SetValue(Grid.ColumnProperty, 0);
         LevelUpDownPanel.SetValue(Grid.ColumnProperty, 1);
         PresentButton.SetValue(Grid.ColumnProperty, 2);
         LabelScoreCount.SetValue(Grid.ColumnProperty, 4);
      }

      /// <summary>
      /// Stimulus is shown on the right hand side
      /// </summary>
      private void ShowStimulusToTheRight()
      {
         ChannelLabelLeft.Visibility = System.Windows.Visibility.Collapsed;
         StimulusLabelLeft.Visibility = System.Windows.Visibility.Collapsed;
         // Hidden rather than Collapsed, unlike the other left-side labels, so this label keeps
         // its space in the lower grid while the stimulus is shown on the right.
         StimulusInfoLabelLeft.Visibility = System.Windows.Visibility.Hidden;
         EarGradientLeft.Visibility = System.Windows.Visibility.Collapsed;

         ChannelLabelRight.Visibility = ShowIfT2(false);
         StimulusLabelRight.Visibility = ShowIfT2(true);
         StimulusInfoLabelRight.Visibility = System.Windows.Visibility.Visible;
         EarGradientRight.Visibility = System.Windows.Visibility.Visible;

         // Right-hand layout mirrors the left one: score count moves to column 1, present button
         // to 4, level buttons to 5 and the stimulus label with its stripes to 6. Columns 2 and 3
         // are left as they are, so the frequency selector stays in column 3 in both layouts.
         LabelScoreCount.SetValue(Grid.ColumnProperty, 1);
         PresentButton.SetValue(Grid.ColumnProperty, 4);
         LevelUpDownPanel.SetValue(Grid.ColumnProperty, 5);
         StimLabel.SetValue(Grid.ColumnProperty, 6);
         StimStripes.SetValue(Grid.ColumnProperty, 6);
      }
   }
}
