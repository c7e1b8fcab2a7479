/*
 * Turns an audiometer's measurement settings and configuration into what an audiometer panel
 * shows: channel texts, intensities, ear markers, signal symbols and banner text. CurrentSettings
 * is the entry point, and a derived class supplies the special text through GetSpecialText.
 * CurrentSettings first refreshes labels. It then stops at a special text, a manual entry mode or
 * an unsupported routing. Otherwise it updates outputs, signal descriptions and symbols, and
 * finally pushes the live sound status through Stimulus. Every screen side is chosen from
 * config.PlaceStimulusToLeft: channel 1 goes to the stimulus side and channel 2 to the opposite
 * one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.RequiredMeasurements;

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// Base for panel processes; derived classes provide GetSpecialText, and CurrentSettings can be
  /// overridden.
  /// </summary>
  public abstract class AudiometerPanelProcessBase
  {
    /// <summary>
    /// Panel that receives every text, symbol and channel update; it is set once in the
    /// constructor.
    /// </summary>
    private readonly IAudiometerPanel _audiometerPanel;
    /// <summary>
    /// Static, so each construction of any derived instance replaces the provider used by all
    /// instances.
    /// </summary>
    private static IToneSymbolProvider _toneSymbolProvider;

    /// <summary>
    /// License control handed in at construction and exposed to derived classes.
    /// </summary>
    protected iFeatureLicenseControl FeatureLicenseControl;
    /// <summary>
    /// A result whose Reason is not None makes CurrentSettings show that text and skip the normal
    /// signal updates.
    /// </summary>
    protected abstract SpecialText GetSpecialText(AudiometerTestMode testMode, IDeviceCapabilities deviceCapabilities, bool manualEntry);
    

    /// <summary>
    /// Get test mode string for testMode.
    /// </summary>
    /// <param name="testMode">testmode.</param>
    /// <returns>test mode string.</returns>
    public static string TestString(AudiometerTestMode testMode)
    {
      // Maps a test mode to its localized display name; any mode not listed here yields an empty
      // string.
      switch (testMode)
      {
        case AudiometerTestMode.ManualThreshold:
          return StringResource.ManualThreshold;
        case AudiometerTestMode.Speech:
          return StringResource.Speech;
        case AudiometerTestMode.SiSi:
          return StringResource.Sisi;
        case AudiometerTestMode.Mha_His:
          return StringResource.MhaHis;
        case AudiometerTestMode.Ablb:
          return StringResource.Ablb;
        case AudiometerTestMode.Mld:
          return StringResource.Mld;
        case AudiometerTestMode.Stenger:
          return StringResource.Stenger;
        case AudiometerTestMode.AutoThreshold:
          return StringResource.AutoThreshold;
        case AudiometerTestMode.AutoScreening:
          return StringResource.AutoScreening;
        case AudiometerTestMode.Ucl:
          return StringResource.UCL;
        case AudiometerTestMode.Mcl:
          return StringResource.MCL;
        case AudiometerTestMode.DLI:
          return StringResource.Dli;
        default:
          return string.Empty;
      }
    }

    protected AudiometerPanelProcessBase(
      IAudiometerPanel audiometerPanel, 
      IToneSymbolProvider toneSymbolProvider,
      iFeatureLicenseControl licCntrl)
      {
      _toneSymbolProvider = toneSymbolProvider;
      _audiometerPanel = audiometerPanel;
      FeatureLicenseControl = licCntrl;
    }

    /// <summary>
    /// Passes the two sound statuses to the panel in channel order when the stimulus is placed
    /// left, or when config is null. Otherwise it swaps them so that they line up with the mirrored
    /// channel sides.
    /// </summary>
    public void Stimulus(
      IConfiguration config, 
      SoundStatus soundStatus1, 
      SoundStatus soundStatus2)
    {
      if (config == null || config.PlaceStimulusToLeft)
      {
        _audiometerPanel.Stimulus(soundStatus1, soundStatus2);
        return;
      }

      _audiometerPanel.Stimulus(soundStatus2, soundStatus1);
    }

    [SuppressMessage("StyleCop.CSharp.LayoutRules", 
      "SA1504:SingleLineIfStatementsMustNotBeFollowedByBlock", 
      Justification = "Reviewed.")]
    internal void UpdateSignalSymbol(
      IMeasurementSettings measurementSettings, 
      IConfiguration config)
    {
      // If (it is a mask) and mask is not ON, then set mask intensity to disabled
      var measCond = new MeasCond(measurementSettings.MeasCond);
      // Only this local copy's intensities are changed below; measurementSettings.TonePoint is
      // passed as is to the single-channel symbol calls.
      var tonePoint = new TonePoint(measurementSettings.TonePoint);
      var stimChannel = MeasCondHelper.GetStimulusChannel(measCond);
      var maskingEnabled = MeasCondHelper.IsMasking(measurementSettings.MeasCond, measurementSettings.TonePoint);
      var maskingEnabledChecked = MeasCondHelper.IsMaskingOn(measurementSettings);
      // When the routing uses masking but masking is not switched on, the non-stimulus channel's
      // intensity is set to the -32767 no-sound value. The symbol then shows no masking level. For
      // example, if the stimulus is on channel 2, Intensity1 is blanked.
      if (maskingEnabled && !maskingEnabledChecked)
      {
        if (stimChannel == Channel.Two)
          tonePoint.Intensity1 = -32767;
        else
          tonePoint.Intensity2 = -32767;
      }

      var stimOutput = MeasCondHelper.GetStimulusOutput(measCond);

      // Looks at the non-stimulus channel's signal type. If that channel carries no signal and the
      // stimulus output is free field, a single symbol is drawn from outputs forced to Phone1,
      // without a screen side.
      if ((stimChannel == Channel.Two ? measCond.SignalType1.Value : measCond.SignalType2.Value) == TSignalType.NoSignal && MeasCondHelper.IsFreeField(stimOutput))
      {
        // These assignments change only the local MeasCond copy, not the settings.
        measCond.SignalOutput1 = TSignalOutput.Phone1;
        measCond.SignalOutput2 = TSignalOutput.Phone1;
        var imageSignal = _toneSymbolProvider.GetImage(measCond, tonePoint);
        var symbolVm = _toneSymbolProvider.GetEmfSymbolVm(measCond, tonePoint);
        _audiometerPanel.SetSymbols(imageSignal, null, symbolVm, null);
        return;
      }

      // Swapped copies let the provider draw the second channel's symbol as if it were channel 1.
      var measCondSwapped = new MeasCond(measCond);
      measCondSwapped.Swap();
      var tonePointSwapped = new TonePoint(tonePoint);
      tonePointSwapped.Swap();
      var channel1Stimulus = MeasCondHelper.IsChannel1StimulusSignal(measCond, tonePoint.Intensity1.Value);
      var channel2Stimulus = MeasCondHelper.IsChannel2StimulusSignal(measCond, tonePoint.Intensity2.Value);
      var contraRouting = MeasCondHelper.IsContralateralRouting(measCond);
      // The side chosen here is the stimulus side handed to the panel for placing the symbols.
      var rightLeft = config.PlaceStimulusToLeft ? RightLeft.Left : RightLeft.Right;

      // Two symbols appear only when both channels carry a stimulus and the routing is
      // contralateral. Otherwise a single symbol goes into the channel 1 or channel 2 slot, and
      // with no stimulus the symbols are hidden.
      if (channel1Stimulus && channel2Stimulus && contraRouting)
      {
        var image1 = _toneSymbolProvider.GetImage(measCond, tonePoint);
        var image2 = _toneSymbolProvider.GetImage(measCondSwapped, tonePointSwapped);
        var symbolVm1 = _toneSymbolProvider.GetEmfSymbolVm(measCond, tonePoint);
        var symbolVm2 = _toneSymbolProvider.GetEmfSymbolVm(measCondSwapped, tonePointSwapped);
        _audiometerPanel.SetSymbols(
          rightLeft,
          image1,
          image2,
          symbolVm1,
          symbolVm2);
      }
      else if (channel1Stimulus)
      {
        var imageSignal = _toneSymbolProvider.GetImage(measurementSettings, tonePoint);
        var symbolVm = _toneSymbolProvider.GetEmfSymbolVm(measurementSettings, tonePoint);
        _audiometerPanel.SetSymbols(rightLeft, imageSignal, null, symbolVm, null);
      }
      else if (channel2Stimulus)
      {
        var imageSignal = _toneSymbolProvider.GetImage(measurementSettings, tonePoint);
        var symbolVm = _toneSymbolProvider.GetEmfSymbolVm(measurementSettings, tonePoint);
        _audiometerPanel.SetSymbols(rightLeft, null, imageSignal, null, symbolVm);
      }
      else
      {
        _audiometerPanel.HideSymbols();
      }
    }

    /// <summary>
    /// Refreshes the whole panel from the settings. The branches below decide how far the update
    /// goes, and each early return leaves the later steps undone.
    /// </summary>
    public virtual void CurrentSettings(IMeasurementSettings measurementSettings, IConfiguration config)
    {
      // Get settings
      var measCond = measurementSettings.MeasCond;
      var tonePoint = new TonePoint(measurementSettings.TonePoint);
      var testMode = measurementSettings.MeasCond.TestMode;
      var manualEntry = config.GeneralMeasurementSettings.ManualEntry;
      var manualEntryType = config.GeneralMeasurementSettings.ManualEntryType;
      var deviceCapabilities = config.RuntimeState.DeviceCapabilities;

      if (testMode == AudiometerTestMode.Speech)
      {
        // In speech mode the displayed levels come from the speech point, so they replace the tone
        // intensities in the local copy.
        tonePoint.Intensity1 = measurementSettings.SpeechPoint.Intensity1;
        tonePoint.Intensity2 = measurementSettings.SpeechPoint.Intensity2;
      }

      if (measCond == null)
      {
        throw new ArgumentNullException("measCond");
      }

      if (tonePoint == null)
      {
        throw new ArgumentNullException("tonePoint");
      }

      // The panel refreshes from configuration before the labels so that the label texts are
      // applied last.
      _audiometerPanel?.PossiblyUpdateFromConfiguration();
      SetSomeLabelTexts(measurementSettings, tonePoint, config);

      var specialText = GetSpecialText(testMode, deviceCapabilities, manualEntry);

      // A special text from the derived class wins over everything else. Symbols are hidden unless
      // manual entry is on, and the channel controls are reset to placeholders.
      if (specialText.Reason != ReasonForSpecialText.None)
      {
        _audiometerPanel.SetSpecialText(specialText);
        if (!manualEntry)
        {
          _audiometerPanel.HideSymbols();
        }

        UpdateAudiometerPanelControls(measCond, config);
        return;
      }

      // In manual entry, live signal output and type texts are not shown. Only the placeholder
      // controls and, for tones, the symbol are updated.
      if (manualEntry)
      {
        string text;
        // The EP variant of the text is used only when the entry type is not Standard and the test
        // mode is ManualThreshold; every other case gets the plain manual entry text.
        if (manualEntryType == ManualEntryType.Standard || measurementSettings.MeasCond.TestMode != AudiometerTestMode.ManualThreshold)
        {
          text = StringResource.ManualEntryMode;
        }
        else
        {
          text = StringResource.ManualEntryEpMode;
        }

        _audiometerPanel.SetSpecialText(new SpecialText(text, ReasonForSpecialText.ManualEntry));
        UpdateAudiometerPanelControls(measCond, config);
        if (measCond.IsTone)
        {
          UpdateSignalSymbol(measurementSettings, config);
        }

        return;
      }

      // For an unsupported signal type, only the routing warning is shown, and the outputs, texts,
      // symbols and stimulus are left as they were.
      if (!MeasCondHelper.IsValidSignalType(measCond))
      {
        _audiometerPanel.SetSpecialText(new SpecialText(StringResource.UnsupportedRouting, ReasonForSpecialText.Other));
        return;
      }

      // Clears any banner left over from an earlier call.
      _audiometerPanel.SetSpecialText(new SpecialText(string.Empty, ReasonForSpecialText.None));

      UpdateSignalOutput(measurementSettings, config);
      UpdateSignalType(measurementSettings, config, tonePoint);
      if (measCond.IsTone)
      {
        UpdateSignalSymbol(measurementSettings, config);
      }

      // This runs after the symbol update, so in Stenger mode any symbol just drawn is hidden
      // again.
      if (measCond.IsStenger)
      {
        _audiometerPanel.HideSymbols();
      }

      // Reads the current sound state of both channels from the shared service and places it on
      // the matching screen sides.
      AudService.Instance.Audiometer.GetSoundStatus(out var soundStatus1, out var soundStatus2);
      Stimulus(config, soundStatus1, soundStatus2);
    }

    /// <summary>
    /// Resets both condition texts and fills the channel columns with placeholder intensity text.
    /// Ears come from each output, or, with multiple speakers, the save-as ear on the stimulus
    /// channel and None on the other.
    /// </summary>
    private void UpdateAudiometerPanelControls(IMeasCond measCond, IConfiguration config)
    {
      _audiometerPanel.MeasCond(string.Empty, RightLeft.Left);
      _audiometerPanel.MeasCond(string.Empty, RightLeft.Right);

      var ears1 = MeasCondHelper.SignalOutputToEar(measCond.SignalOutput1);
      EarStates ears2 = MeasCondHelper.SignalOutputToEar(measCond.SignalOutput2);

      if (measCond.UseMultiSpeaker)
      {
        ears1 = MeasCondHelper.GetStimulusChannel(measCond) == Channel.One ? measCond.MultiSpeakerSaveAs : EarStates.None;
        ears2 = MeasCondHelper.GetStimulusChannel(measCond) == Channel.Two ? measCond.MultiSpeakerSaveAs : EarStates.None;
      }

      var rightLeft1 = config.PlaceStimulusToLeft ? RightLeft.Left : RightLeft.Right;
      var rightLeft2 = config.PlaceStimulusToLeft ? RightLeft.Right : RightLeft.Left;

      // GetIntensityString divides by 10 with integer division, so this constant 1 is shown as "0"
      // in the current culture.
      const int IntensityVal = 1;
      _audiometerPanel.SetChannelInfo(rightLeft1, GetIntensityString(IntensityVal), ears1, true);
      _audiometerPanel.SetChannelInfo(rightLeft2, GetIntensityString(IntensityVal), ears2, true);
    }

    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Reviewed. Suppression is OK here.")]
    private void UpdateSignalOutput(IMeasurementSettings measurementSettings, IConfiguration config)
    {
      var measCond = measurementSettings.MeasCond;
      // A local copy so that speech levels can replace tone levels without changing the settings.
      var levelPoint = new TonePoint(measurementSettings.TonePoint);

      // In speech mode the levels come from the speech point, not the tone point.
      if (measCond.TestMode == AudiometerTestMode.Speech)
      {
        levelPoint.Intensity1 = measurementSettings.SpeechPoint.Intensity1;
        levelPoint.Intensity2 = measurementSettings.SpeechPoint.Intensity2;
      }

      ITonePoint tonePoint = levelPoint;

      var intensity1String = GetIntensityString(tonePoint.Intensity1);
      var intensity2String = GetIntensityString(tonePoint.Intensity2);
      var isChannel1Noise = MeasCondHelper.IsChannel1Noise(measCond, tonePoint.Intensity1);
      var isChannel2Noise = MeasCondHelper.IsChannel2Noise(measCond, tonePoint.Intensity2);
      var rightLeft1 = config.PlaceStimulusToLeft ? RightLeft.Left : RightLeft.Right;
      var rightLeft2 = config.PlaceStimulusToLeft ? RightLeft.Right : RightLeft.Left;
      
      // With multiple speakers, the stimulus channel shows the save-as ear and the other channel
      // shows the side returned by GetOtherSide.
      if (measCond.UseMultiSpeaker)
      {
        var otherSide = MeasCondHelper.GetOtherSide(measCond);
        _audiometerPanel.SetChannelInfo(
          rightLeft1,
          intensity1String,
          MeasCondHelper.GetStimulusChannel(measCond) == Channel.One ? measCond.MultiSpeakerSaveAs : otherSide,
          isChannel1Noise
        );
        _audiometerPanel.SetChannelInfo(
          rightLeft2,
          intensity2String,
          MeasCondHelper.GetStimulusChannel(measCond) == Channel.Two ? measCond.MultiSpeakerSaveAs : otherSide,
          isChannel2Noise
        );
      }
      else
      {
        // While a DLI test runs, the channel 1 column shows the modulation size in place of its
        // intensity. For example, ModSize 15 gives "1.5": one decimal, invariant culture.
        if (measurementSettings.IsDliRunningATest)
        {
          var dLiText = (measurementSettings.DLIPoint.ModSize / 10.0).ToString("F1", CultureInfo.InvariantCulture);
          var dliRightLeft = config.PlaceStimulusToLeft ? RightLeft.Left : RightLeft.Right; 
          _audiometerPanel.SetChannelInfo(
            dliRightLeft,
            dLiText,
            EarStates.Unknown,
            false); // Even though there is 'ear price'. We don't want to display E symbol for DLi modulation columns.
        }
        else
        {
          var ears1 = MeasCondHelper.SignalOutputToEar(measCond.SignalOutput1);
          _audiometerPanel.SetChannelInfo(
            rightLeft1,
            intensity1String,
            ears1,
            isChannel1Noise);
        }

        // Channel 2 is updated in both the DLI and the normal case.
        var ears2 = MeasCondHelper.SignalOutputToEar(measCond.SignalOutput2);
        _audiometerPanel.SetChannelInfo(
          rightLeft2,
          intensity2String,
          ears2,
          isChannel2Noise);
      }
    }

    [SuppressMessage(
      "StyleCop.CSharp.FormattingRules",
      "SA1502:ElementMustNotBeOnSingleLine",
      Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1116:SplitParametersMustStartOnLineAfterDeclaration",
      Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1117:ParametersMustBeOnSameLineOrSeparateLines",
      Justification = "Reviewed. Suppression is OK here.")]
    private void UpdateSignalType(IMeasurementSettings measurementSettings, IConfiguration config, ITonePoint tonePoint)
    {
      // Fills each channel's condition text. A channel gets a description only when it carries
      // noise or a stimulus; otherwise its text is cleared.
      var measCond = measurementSettings.MeasCond;

      if (measurementSettings.IsDliRunningATest)
      {
          // During a DLI test, channel 1 shows the delta-L label and is not described.
          SetChannel1MeasCondText(StringResource.deltaL, config); 
      }
      else if (
        MeasCondHelper.IsChannel1Noise(measCond, tonePoint.Intensity1) ||
        MeasCondHelper.IsChannel1StimulusSignal(measCond, tonePoint.Intensity1))
      {
        updateSignalType_ch1(measurementSettings, config);
      }
      else
      {
        SetChannel1MeasCondText(string.Empty, config);
      }

      if (MeasCondHelper.IsChannel2Noise(measCond, tonePoint.Intensity2) ||
          MeasCondHelper.IsChannel2StimulusSignal(measCond, tonePoint.Intensity2))
      {
        // The return only skips the clearing of channel 2 below.
        updateSignalType_ch2(measurementSettings, config);
        return;
      }

      SetChannel2MeasCondText(string.Empty, config);
    }

    /// <summary>
    /// Builds the condition text for one channel from its signal type, presentation, transducer and
    /// routing, joined by GetSignalDescriptionString.
    /// </summary>
    public static string GetChannelDescription(IMeasurementSettings measurementSettings, Channel channel)
    {
      var measCond = measurementSettings.MeasCond;

      var signalOutput = channel == Channel.One ? measCond.SignalOutput1 : measCond.SignalOutput2;
      var transducerType = channel == Channel.One ? measCond.TransType1 : measCond.TransType2;
      var otherChannel = MeasCondHelper.GetOtherChannel(channel);

      var routingString = GetRoutingString(signalOutput);

      // Multi-speaker routing overrides the output except in SiSi, DLI and ABLB modes. The
      // transducer text then comes from the multi-speaker insert output with the transducer off.
      // Routing is blank on the non-stimulus channel, or else set from the save-as ear.
      if (measCond.UseMultiSpeaker &&
          measCond.TestMode != AudiometerTestMode.SiSi &&
          measCond.TestMode != AudiometerTestMode.DLI &&
          measCond.TestMode != AudiometerTestMode.Ablb)
      {
        signalOutput = TSignalOutput.InsertMultiSpkr;
        if (MeasCondHelper.GetStimulusChannel(measCond) == otherChannel)
        {
          routingString = string.Empty;
        }
        else
        {
          switch (measCond.MultiSpeakerSaveAs)
          {
            case EarStates.Left:
              routingString = StringResource.Left;
              break;
            case EarStates.Right:
              routingString = StringResource.Right;
              break;
            case EarStates.Both:
              routingString = StringResource.Binaural;
              break;
            default:
              routingString = string.Empty;
              break;
          }
        }

        transducerType = TTransType.TransOff;
      }

      var signalTypeString = GetSignalTypeString(measurementSettings, channel);
      // The signal type passed in is the same channel's type, so Pulsed text appears only for
      // stimulus signals.
      var presentType = channel == Channel.One ? measCond.PresentType1 : measCond.PresentType2;
      var presentTypeString = GetPresentTypeString(
        channel == Channel.One ? measCond.SignalType1 : measCond.SignalType2, presentType, measCond.TestMode);
      var transduceString = GetTransducerTypeString(signalOutput, transducerType);

      return GetSignalDescriptionString(signalTypeString, presentTypeString, transduceString, routingString);
    }

    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1116:SplitParametersMustStartOnLineAfterDeclaration",
      Justification = "Reviewed. This style works better here.")]
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1117:ParametersMustBeOnSameLineOrSeparateLines",
      Justification = "Reviewed. This style works better here.")]
    private void updateSignalType_ch1(IMeasurementSettings measurementSettings, IConfiguration config)
    {
      var measCondString = GetChannelDescription(measurementSettings, Channel.One);
      SetChannel1MeasCondText(measCondString, config);
    }

    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1116:SplitParametersMustStartOnLineAfterDeclaration",
      Justification = "Reviewed. This style works better here.")]
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1117:ParametersMustBeOnSameLineOrSeparateLines",
      Justification = "Reviewed. This style works better here.")]
    private void updateSignalType_ch2(IMeasurementSettings measurementSettings, IConfiguration config)
    {
      var measCondString = GetChannelDescription(measurementSettings, Channel.Two);
      SetChannel2MeasCondText(measCondString, config);
    }

    /// <summary>
    /// Sets the masked and unmasked label texts. The texts depend on manual entry, on the
    /// audiometer model and on whether channel 2 is silent.
    /// </summary>
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1117:ParametersMustBeOnSameLineOrSeparateLines",
      Justification = "Reviewed. This style works better here.")]
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1116:SplitParametersMustStartOnLineAfterDeclaration",
      Justification = "Reviewed. This style works better here.")]
    private void SetSomeLabelTexts(IMeasurementSettings measurementSettings, IDeltaTonePoint tonePoint, IConfiguration config)
    {
      var manualEntry = config.GeneralMeasurementSettings.ManualEntry;
      var deviceCapabilities = config.RuntimeState.DeviceCapabilities;

      // Manual entry blanks both labels.
      if (manualEntry)
      {
        _audiometerPanel.SetLabelText(StimulusMasking.Masked, string.Empty);
        _audiometerPanel.SetLabelText(StimulusMasking.Unmasked, string.Empty);
      }
      else if (deviceCapabilities.Audiometer == Audiometers.A1 ||
               deviceCapabilities.Audiometer == Audiometers.Diva ||
               deviceCapabilities.Audiometer == Audiometers.DivaX ||
               deviceCapabilities.Audiometer == Audiometers.Fox)
      {
        if (measurementSettings.IsDliRunningATest)
        {
          // Three spaces rather than empty text are shown while a DLI test runs.
          _audiometerPanel.SetLabelText(StimulusMasking.Unmasked, "   ");
        }
        else
        {
          _audiometerPanel.SetLabelText(StimulusMasking.Unmasked, StringResource.Stimulus);
        }

        // A null Intensity2 stays null, which does not equal NoSound, so the masking label is
        // still shown in that case.
        int? intensity = tonePoint.Intensity2 == null ? (int?)null : tonePoint.Intensity2.GetValueOrDefault();
        const int NoSound = -32767;
        // Channel 2 at the -32767 no-sound value hides the masking label. Any other level shows
        // masking or second-stimulus text, chosen by GetTextForMasking from the condition.
        if (intensity == NoSound)
        {
          _audiometerPanel.SetLabelText(StimulusMasking.Masked, string.Empty);
        }
        else
        {
          _audiometerPanel.SetLabelText(
            StimulusMasking.Masked,
            MeasCondHelper.GetTextForMasking(
              measurementSettings.MeasCond,
              StringResource.Masking,
              StringResource.Stimulus2));
        }
      }
      else
      {
        // Other audiometers use generic channel labels, and the channel 2 label is blanked the
        // same way when channel 2 is silent.
        if (measurementSettings.IsDliRunningATest)
        {
          _audiometerPanel.SetLabelText(StimulusMasking.Unmasked, "   ");
        }
        else
        {
          _audiometerPanel.SetLabelText(StimulusMasking.Unmasked, StringResource.Ch1);
        }

        int? intensity = tonePoint.Intensity2 == null ? (int?)null : tonePoint.Intensity2.GetValueOrDefault();
        const int NoSound = -32767;
        var stringCh2 = intensity == NoSound ? string.Empty : StringResource.Ch2;
        _audiometerPanel.SetLabelText(StimulusMasking.Masked, stringCh2);
      }
    }

    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1116:SplitParametersMustStartOnLineAfterDeclaration",
      Justification = "Reviewed. This style works better here.")]
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1117:ParametersMustBeOnSameLineOrSeparateLines",
      Justification = "Reviewed. This style works better here.")]
    private void SetChannel1MeasCondText(string measCond, IConfiguration config)
    {
      // Channel 1 text goes on the stimulus side.
      var rightLeft = config.PlaceStimulusToLeft ? RightLeft.Left : RightLeft.Right;
      _audiometerPanel.MeasCond(measCond, rightLeft);
    }

    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1116:SplitParametersMustStartOnLineAfterDeclaration",
      Justification = "Reviewed. This style works better here.")]
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1117:ParametersMustBeOnSameLineOrSeparateLines",
      Justification = "Reviewed. This style works better here.")]
    private void SetChannel2MeasCondText(string measCond, IConfiguration config)
    {
      // Channel 2 text goes on the side opposite the stimulus, the mirror of
      // SetChannel1MeasCondText.
      var rightLeft = config.PlaceStimulusToLeft ? RightLeft.Right : RightLeft.Left;
      _audiometerPanel.MeasCond(measCond, rightLeft);
    }

    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1117:ParametersMustBeOnSameLineOrSeparateLines",
      Justification = "Reviewed. This style works better here.")]
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1115:ParameterMustFollowComma",
      Justification = "Reviewed. This style works better here.")]
    private static string GetSignalDescriptionString(string signalType, string presentType, string transducer, string routing)
    {
      // Joins the non-empty parts, skipping any that are null or empty. Signal and presentation
      // are separated by ", ", and the parts after them by " - ". For example, "A", "B", "C", "D"
      // give "A, B - C - D". With an empty signal type, "B", "C" and an empty routing give "B -
      // C". All four empty give an empty string.
      var sb = string.Empty;
      if (string.IsNullOrEmpty(signalType) == false)
      {
        sb = signalType;
      }

      if (string.IsNullOrEmpty(presentType) == false)
      {
        if (string.IsNullOrEmpty(sb) == false)
        {
          sb += ", " + presentType;
        }
        else
        {
          sb = presentType;
        }
      }

      if (string.IsNullOrEmpty(transducer) == false)
      {
        if (string.IsNullOrEmpty(sb) == false)
        {
          sb = sb + " - " + transducer;
        }
        else
        {
          sb = transducer;
        }
      }

      if (string.IsNullOrEmpty(routing) == false)
      {
        if (string.IsNullOrEmpty(sb) == false)
        {
          sb = sb + " - " + routing;
        }
        else
        {
          sb = routing;
        }
      }

      return sb;
    }

    private static string GetTransducerTypeString(TSignalOutput signalOutput, TTransType transducerType)
    {
      // Checks run in this order: phone, whose high-frequency variant is checked first, then bone,
      // free field and insert. The first match wins, and no match gives an empty string.
      if (MeasCondHelper.IsPhone(signalOutput))
      {
        if (MeasCondHelper.IsHfPone(signalOutput, transducerType))
        {
          return StringResource.HighFreq;
        }

        return StringResource.Phone;
      }

      if (MeasCondHelper.IsBone(signalOutput))
      {
        return StringResource.Bone;
      }

      if (MeasCondHelper.IsFreeField(signalOutput))
      {
        return StringResource.FreeField;
      }

      if (MeasCondHelper.IsInsert(signalOutput))
      {
        return StringResource.Insert;
      }

      return string.Empty;
    }

    private static string GetRoutingString(TSignalOutput signalOutput)
    {
      // Left is checked before right, and right before binaural; an output matching none of them
      // gives no routing text.
      if (MeasCondHelper.IsLeft(signalOutput))
      {
        return StringResource.Left;
      }

      if (MeasCondHelper.IsRight(signalOutput))
      {
        return StringResource.Right;
      }

      if (MeasCondHelper.IsBinaural(signalOutput))
      {
        return StringResource.Binaural;
      }

      return string.Empty;
    }

    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1116:SplitParametersMustStartOnLineAfterDeclaration",
      Justification = "Reviewed. This style works better here.")]
    [SuppressMessage(
      "StyleCop.CSharp.ReadabilityRules",
      "SA1117:ParametersMustBeOnSameLineOrSeparateLines",
      Justification = "Reviewed. This style works better here.")]
    private static string GetSignalTypeString(IMeasurementSettings measurementSettings, Channel channel)
    {
      // The correlated prefix, the resource text plus a space, is added only when
      // UncorrelatedNoise is false.
      var correlated = string.Empty;
      if (measurementSettings.MeasCond.UncorrelatedNoise == false)
      {
        correlated = StringResource.Correlated + " ";
      }

      var type = channel == Channel.One
        ? measurementSettings.MeasCond.SignalType1
        : measurementSettings.MeasCond.SignalType2;
      // Only the NBN, PN, SPN and WN noise types keep the prefix through "+=". For example,
      // correlated noise of type Pn gives the correlated text, a space, then the PN text. Every
      // other type replaces the whole string.
      switch (type)
      {
        case TSignalType.InputCalibration:
          correlated = StringResource.MIC;
          break;
        case TSignalType.Nbn:
          correlated += StringResource.NBN;
          break;
        case TSignalType.NoSignal:
          correlated = StringResource.NoSignal;
          break;
        case TSignalType.Pn:
          correlated += StringResource.PN;
          break;
        case TSignalType.Spn:
          correlated += StringResource.SPN;
          break;
        case TSignalType.Tone:
          correlated = StringResource.Tone;
          break;
        case TSignalType.Unknown:
          correlated = StringResource.Unknown;
          break;
        case TSignalType.User1:
          correlated = StringResource.User1;
          break;
        case TSignalType.User2:
          correlated = StringResource.User2;
          break;
        case TSignalType.User3:
          correlated = StringResource.User3;
          break;
        case TSignalType.Wn:
          correlated += StringResource.WN;
          break;
        case TSignalType.Warble:
          correlated = StringResource.Warble;
          break;
        case TSignalType.NbStim:
          correlated = StringResource.NBStim;
          break;
        case TSignalType.IsTs:
          correlated = StringResource.ISTS;
          break;
        case TSignalType.Ten:
          correlated = StringResource.TEN;
          break;
        // These four types share one display text.
        case TSignalType.FreqModPea:
        case TSignalType.AmRemote:
        case TSignalType.AmFile:
        case TSignalType.FreqModFile:
          correlated = StringResource.PreRecorded;
          break;

        default:
          correlated = string.Empty;
          break;
      }

      return correlated;
    }

    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1116:SplitParametersMustStartOnLineAfterDeclaration", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1117:ParametersMustBeOnSameLineOrSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
    private static string GetPresentTypeString(TSignalType signalType, TPresentType presentType, AudiometerTestMode testMode)
    {
      var presentString = string.Empty;

      // Only Pulsed presentation of a stimulus signal produces text; every other presentation, and
      // Pulsed on a non-stimulus signal, gives an empty string.
      switch (presentType)
      {
        case TPresentType.Pulsed:
          if (MeasCondHelper.IsStimulusSignal(signalType))
          {
            presentString = StringResource.Pulsed;
          }

          break;
        case TPresentType.ContinousWidebandMasking:
        case TPresentType.Pst70:
        case TPresentType.Speech:
        case TPresentType.Continous:
        case TPresentType.Alternating:
        case TPresentType.Weber:
        case TPresentType.Interrupted:
        case TPresentType.PedestalCheck:
        case TPresentType.Sweep:
        case TPresentType.Modulated:
        default:
          break;
      }

      return presentString;
    }

    private static string GetIntensityString(short intensity)
    {
      // -32767 is the no-sound value and gives empty text. Other values are integer-divided by 10,
      // which truncates toward zero: 655 shows "65" and -55 shows "-5", formatted in the current
      // culture.
      return intensity != -32767 ? (intensity / 10).ToString(CultureInfo.CurrentCulture) : string.Empty;
    }
  }
}
