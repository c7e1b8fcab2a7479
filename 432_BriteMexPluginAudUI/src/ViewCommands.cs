/*
 * Small command classes bound to UI actions. View commands set or flip flags on the tone-view,
 * Bekesy-view, measurement-settings or configuration object held in cmdObject. Several service
 * commands read a stored audiogram result, move it one step through a fixed cycle, and submit the
 * new value as a change object through service.ModifyData rather than writing the audiogram
 * directly. The masking-threshold commands act only when the audiometer is connected and
 * controllable and the current tone frequency is in the masking table. Commands derived from
 * ServiceCommandEx or CommandEx take their parameter from Tag and cast or convert it themselves.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;
using System.IO;

using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;
using BriteMex.Plugin.Aud.UI.Forms;
using Aud200_2 = BriteMex.Data.Audiogram.Aud200_2;

/* ============================================================================ */
namespace BriteMex.Plugin.Aud.UI
{
  internal class SplitViewCommand : Command<IToneViewOptions>
  {
    public SplitViewCommand(IToneViewOptions options)
      : base(options)
    { }

    override public void Execute()
    {
      // Sets stacked panels whatever the current mode is.
      cmdObject.SplitView = GraphViewMode.StackedPanels;
    }
  }

  internal class CombinedViewCommand : Command<IToneViewOptions>
  {
    public CombinedViewCommand(IToneViewOptions options)
      : base(options)
    { }

    override public void Execute()
    {
      cmdObject.SplitView = GraphViewMode.CombinedGraph;
    }
  }

  internal class ToggleViewCommand : Command<IToneViewOptions>
  {
    public ToggleViewCommand(IToneViewOptions options)
      : base(options)
    { }

    override public void Execute()
    {
      // Only CombinedGraph becomes StackedPanels; every other value, stacked included, becomes
      // CombinedGraph.
      cmdObject.SplitView = cmdObject.SplitView == GraphViewMode.CombinedGraph ? GraphViewMode.StackedPanels : GraphViewMode.CombinedGraph;
    }
  }

  internal class TinnitusInterviewOnlyModeCommand : Command<IPluginConfiguration>
  {
    public TinnitusInterviewOnlyModeCommand(IPluginConfiguration config)
      : base(config)
    { }

    override public void Execute()
    {
    }
  }

  internal class PersistFlippingOfControlsCommand : CommandEx<IPluginConfiguration>
  {
    public PersistFlippingOfControlsCommand(IPluginConfiguration config)
      : base(config)
    { }

    override public void Execute()
    {
      // Tag must hold a Tuple<bool, StimulusPosition>. Any other type makes the cast throw, and a
      // null Tag fails on the next line. Item1 sets LookPatientInTheEye and Item2 sets
      // StimulusPosition.
      Tuple<bool, StimulusPosition> tag = (Tuple<bool, StimulusPosition>)Tag;
      CmdObject.LookPatientInTheEye= tag.Item1;
      CmdObject.StimulusPosition = tag.Item2;
     }
  }

  internal class ShowHideAmbientNoiseAssessorDialogCommand : Command<IGeneralMeasurementSettings>
  {
    public ShowHideAmbientNoiseAssessorDialogCommand(IGeneralMeasurementSettings options)
      : base(options)
    { }

    override public void Execute()
    {
      // The toggle happens only while the handler's DialogShown flag is false. This command sets
      // the flag, so further executions change nothing while it stays true.
      if (!SoundLevelMeterHandler.Instance.DialogShown)
      {
        SoundLevelMeterHandler.Instance.DialogShown = true;
        // Flips the stored setting rather than forcing it on.
        cmdObject.ShowAmbientNoiseDialog = !cmdObject.ShowAmbientNoiseDialog;
      }
    }
  }

  internal class ToggleLegendCommand : Command<IToneViewOptions>
  {
    public ToggleLegendCommand(IToneViewOptions options)
      : base(options)
    { }

    override public void Execute()
    {
      // Each execution inverts the legend flag, so two calls restore the original state.
      cmdObject.Legend = !cmdObject.Legend;
    }
  }

  internal class MaskingAssistantToggleCommand : Command<IToneViewOptions>
  {
    public MaskingAssistantToggleCommand(IToneViewOptions options)
      : base(options)
    { }

    override public void Execute()
    {
      // Inverts the masking-assistant flag on the same tone-view options.
      cmdObject.MaskingAssistant = !cmdObject.MaskingAssistant;
    }
  }


  internal class BekesyViewToggleCommand : Command<IBekesyViewOptions>
  {
    public BekesyViewToggleCommand(IBekesyViewOptions options)
      : base(options)
    { }

    override public void Execute()
    {
      // Inverts whether the fixed test is shown in the Bekesy view.
      cmdObject.ShowFixedTest = !cmdObject.ShowFixedTest;
    }
  }

  /// <summary>
  /// The overlay commands share a base built over the tone-view options; each one flips a single
  /// overlay flag.
  /// </summary>
  internal class PicturesToggleCommand : OverlaysSelectionToggleCommandBase
  {
      public PicturesToggleCommand(IToneViewOptions options) : base(options)
    {
    }

    override public void Execute()
    {
      cmdObject.Pictures = !cmdObject.Pictures;
    }
  }

  internal class SeverityToggleCommand : OverlaysSelectionToggleCommandBase
  {
      public SeverityToggleCommand(IToneViewOptions options) : base(options)
    {
    }

    override public void Execute()
    {
      cmdObject.Severity = !cmdObject.Severity;
    }
  }

  internal class SpeechBananaToggleCommand : OverlaysSelectionToggleCommandBase
  {
      public SpeechBananaToggleCommand(IToneViewOptions options) : base(options)
    {
    }

    override public void Execute()
    {
      cmdObject.SpeechBanana = !cmdObject.SpeechBanana;
    }
  }

  internal class SpeechLettersToggleCommand : OverlaysSelectionToggleCommandBase
  {
      public SpeechLettersToggleCommand(IToneViewOptions options) : base(options)
    {
    }

    override public void Execute()
    {
      cmdObject.SpeechLetters = !cmdObject.SpeechLetters;
    }
  }

  internal class UnusableAreaToggleCommand : OverlaysSelectionToggleCommandBase
  {
      public UnusableAreaToggleCommand(IToneViewOptions options) : base(options)
    { }

    override public void Execute()
    {
      // This command flips the UnheardArea flag.
      cmdObject.UnheardArea = !cmdObject.UnheardArea;
    }
  }

  /* ========== Class: ImportAudiogramDataCommand ========== */
  internal class ImportAudiogramDataCommand : ServiceCommand
  {
    /// <summary>
    /// An empty string means no link is installed. Both values are read from the service once in
    /// the constructor, so Execute does not see later changes to them.
    /// </summary>
    private readonly string _linkFileNameAndPath = string.Empty;
    private readonly string _linkVersion = string.Empty;

    public ImportAudiogramDataCommand(AudService service) : base(service)
    {
      _linkFileNameAndPath = service.GetImportAudiometryDataFileName();
      _linkVersion = service.GetImportAudiometryDataLinkVersion();
    }

    public override void Execute()
    {
      // An empty file name skips loading and shows the no-link warning instead.
      if (_linkFileNameAndPath != string.Empty)
      {
        // With a non-empty version, loading is tried without checking that the file exists. The
        // file must exist only when the version is empty.
        if (_linkVersion != string.Empty || File.Exists(_linkFileNameAndPath))
        {
          ((ILink)service).LoadFromXml(_linkFileNameAndPath, _linkVersion);
        }
        else
        {
          // The warning shows the missing path on its own line below the message.
          ExceptionHandler.ShowWarningDialog(StringResource.LinkFileNotFound + "\r\n" + _linkFileNameAndPath,
                          MessageBoxButtons.OK);
        }
      }
      else
      {
        ExceptionHandler.ShowWarningDialog(StringResource.NoLinkInstalled,
                MessageBoxButtons.OK);
      }
    }
  }

    /* ============================================================================ */
}

/* ============================================================================ */
namespace BriteMex.Plugin.Aud.UI
/* ============================================================================ */
{
    /* ========== Class: OpenGraphContextMenuCommand ========== */
    internal class OpenGraphContextMenuCommand : ServiceCommand
    {
        /// <summary>
        /// Protected so the derived commands can open the same view's menu in other modes.
        /// </summary>
        protected IView view;

        public OpenGraphContextMenuCommand(AudService service, IView view) : base(service)
        {
            this.view  = view;
        }

        override public void Execute()
        {
            view.OpenGraphContextMenu(GraphContextMenuMode.Default);
        }
    }

    /* ========== Class: OpenGraphContextMenuNoDeleteCommand ========== */
    internal class OpenGraphContextMenuNoDeleteCommand : OpenGraphContextMenuCommand
    {
        public OpenGraphContextMenuNoDeleteCommand(AudService service, IView view) : base(service, view)
        {
        }

        override public void Execute()
        {
            // Opens the menu in the masking mode that offers no delete entry.
            view.OpenGraphContextMenu(GraphContextMenuMode.MaskingNoDelete);
        }
    }

    /* ========== Class: OpenGraphContextMenuMaskingThresholdCommand ========== */
    internal class OpenGraphContextMenuMaskingThresholdCommand : OpenGraphContextMenuCommand
    {
        public OpenGraphContextMenuMaskingThresholdCommand(AudService service, IView view) : base(service, view)
        {
        }

        override public void Execute()
        {
            // Both the connection and controllability are needed; otherwise the command does
            // nothing.
            if (service.Audiometer.Connected && service.Audiometer.DeviceCapabilities.CanBeControlled)
            {
                IMeasurementSettings setting;
                // Reads the current settings from the device; TonePoint.Freq1 is the frequency
                // checked next.
                service.Audiometer.GetMeasurementSettings(out setting);

                // Array.IndexOf returns -1 when Freq1 is not among the masking-table frequencies,
                // and then no menu opens.
                if (Array.IndexOf(MaskingTableFrequencies.FullValues, setting.TonePoint.Freq1) >= 0)
                {
                    view.OpenGraphContextMenu(GraphContextMenuMode.Masking);
                }
            }
        }
    }

    /* ========== Class: WeberCommand ========== */
    internal class WeberCommand : ServiceCommandEx
    {

        public WeberCommand(AudService service) : base(service)
        {
        }

        override public void Execute()
        {
            // Stays NotTested when there is no audiogram or no curve entry for this index.
            Aud200_2.WeberResult result = Aud200_2.WeberResult.NotTested;
            // Tag is converted to a short frequency index. A null Tag gives 0, and a value outside
            // the short range throws.
            short freqIndex = Convert.ToInt16(Tag);

            if (service.Audiogram != null &&
                service.Audiogram.WeberAudiogram.Curve.ContainsKey(freqIndex))
            {
                result = service.Audiogram.WeberAudiogram.Curve[freqIndex].Result.Value;
            }

            // Cycles NotTested, LeftDown, Left, Right, RightDown and back to NotTested; any other
            // value resets to NotTested. For example, an entry stored as Left at index 3 is
            // submitted as Right.
            switch (result)
            {
                case Aud200_2.WeberResult.NotTested:
                    result = Aud200_2.WeberResult.LeftDown;
                    break;
                case Aud200_2.WeberResult.LeftDown:
                    result = Aud200_2.WeberResult.Left;
                    break;
                case Aud200_2.WeberResult.Left:
                    result = Aud200_2.WeberResult.Right;
                    break;
                case Aud200_2.WeberResult.Right:
                    result = Aud200_2.WeberResult.RightDown;
                    break;
                case Aud200_2.WeberResult.RightDown:
                    result = Aud200_2.WeberResult.NotTested;
                    break;
                default:
                    result = Aud200_2.WeberResult.NotTested;
                    break;
            }

            // The change carries both the index and the new result.
            service.ModifyData(new WeberChange(freqIndex, result));
        }
    }

    /* ========== Class: StengerCommand ========== */
    internal class StengerCommand : ServiceCommand
    {
        public StengerCommand(AudService service) : base(service)
        {
        }

        override public void Execute()
        {
            // The value is chosen by the active modality. For other modalities, or with no
            // audiogram, it starts as NotTested.
            Aud200_2.StengerResult result = Aud200_2.StengerResult.NotTested;

            if (service.Audiogram != null)
            {
                if (service.ActiveTestModality.TestModality == TM.Aud200Tone)
                {
                    result = service.Audiogram.StengerTone;
                }
                else if (service.ActiveTestModality.TestModality == TM.Aud200Speech)
                {
                    result = service.Audiogram.StengerSpeech;
                }
            }

            // Cycles NotTested, NotPassed, Passed and back to NotTested; any other value resets to
            // NotTested.
            switch (result)
            {
                case Aud200_2.StengerResult.NotTested:
                    result = Aud200_2.StengerResult.NotPassed;
                    break;
                case Aud200_2.StengerResult.NotPassed:
                    result = Aud200_2.StengerResult.Passed;
                    break;
                case Aud200_2.StengerResult.Passed:
                    result = Aud200_2.StengerResult.NotTested;
                    break;
                default:
                    result = Aud200_2.StengerResult.NotTested;
                    break;
            }

            // A change is submitted only for the tone or speech modality. For any other modality,
            // the computed result is discarded and nothing changes.
            if (service.ActiveTestModality.TestModality == TM.Aud200Tone)
            {
                service.ModifyData(new StengerChangeTone(result));
            }
            else if (service.ActiveTestModality.TestModality == TM.Aud200Speech)
            {
                service.ModifyData(new StengerChangeSpeech(result));
            }
        }
    }

    /* ========== Class: AudMethodCommand ========== */
    internal class AudMethodCommand : ServiceCommandEx
    {
        public AudMethodCommand(AudService service) : base(service)
        {
        }

        override public void Execute()
        {
            // Tag must be a boxed ToneAudiogramType; unboxing fails for any other type.
            AudMethodChange change = new AudMethodChange((BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType)this.Tag);

            service.ModifyData(change);
        }
    }

    /* ========== Class: ReliabilityCommand ========== */
    internal class ReliabilityCommand : ServiceCommand
    {
        public ReliabilityCommand(AudService service)
            : base(service)
        {
        }

        override public void Execute()
        {
            Aud200_2.ReliabilityResult result = Aud200_2.ReliabilityResult.NotTested;

            if (service.Audiogram != null)
            {
                result = service.Audiogram.Reliability;
            }

            // Cycles NotTested, True, NotReliable, OverReliable and back to NotTested; without an
            // audiogram, the first step gives True.
            switch (result)
            {
                case Aud200_2.ReliabilityResult.NotTested:
                    result = Aud200_2.ReliabilityResult.True;
                    break;
                case Aud200_2.ReliabilityResult.True:
                    result = Aud200_2.ReliabilityResult.NotReliable;
                    break;
                case Aud200_2.ReliabilityResult.NotReliable:
                    result = Aud200_2.ReliabilityResult.OverReliable;
                    break;
                case Aud200_2.ReliabilityResult.OverReliable:
                    result = Aud200_2.ReliabilityResult.NotTested;
                    break;
                default:
                    result = Aud200_2.ReliabilityResult.NotTested;
                    break;
            }

            service.ModifyData(new ReliabilityChange(result));
        }
    }

    /* ========== Class: StoreMaskingThresholdCommand ========== */
    internal class StoreMaskingThresholdCommand : ServiceCommand
    {
        protected IView view;

        public StoreMaskingThresholdCommand(AudService service, IView view) : base(service)
        {
            this.view = view;
        }

        override public void Execute()
        {
            if (service.Audiometer.Connected && service.Audiometer.DeviceCapabilities.CanBeControlled)
            {
                IMeasurementSettings setting;
                service.Audiometer.GetMeasurementSettings(out setting);

                // Uses the same frequency gate as the masking context-menu command.
                if (Array.IndexOf<short>(MaskingTableFrequencies.FullValues, setting.TonePoint.Freq1) >= 0)
                {
                    // With manual entry on, the masking menu opens for the user instead of storing
                    // a value from the device.
                    if (service.Configuration.GeneralMeasurementSettings.ManualEntry)
                    {
                        view.OpenGraphContextMenu(GraphContextMenuMode.Masking);
                    }
                    else
                    {
                        // Stores the intensity of the stimulus channel: Intensity1 when that
                        // channel is Left, otherwise Intensity2. For example, with the stimulus on
                        // the right, Intensity2 is stored.
                        service.Audiometer.StoreMaskingThreshold(MeasCondHelper.GetStimulusChannel(setting.MeasCond) == Channel.Left ?
                                                                     setting.TonePoint.Intensity1 :
                                                                     setting.TonePoint.Intensity2);
                    }
                }
            }
        }
    }

    /* ========== Class: DeleteMaskingThresholdCommand ========== */
    internal class DeleteMaskingThresholdCommand : ServiceCommand
    {

        public DeleteMaskingThresholdCommand(AudService service) : base(service)
        {
        }

        override public void Execute()
        {
            // Deletion is sent only to a connected, controllable audiometer; otherwise the command
            // does nothing.
            if (service.Audiometer.Connected && service.Audiometer.DeviceCapabilities.CanBeControlled)
            {
                service.Audiometer.DeleteMaskingThreshold();
            }
        }
    }

    /* ========== Class: RinneCommand ========== */
    internal class RinneCommand : ServiceCommandEx
    {
        public RinneCommand(AudService service) : base(service)
        {
        }

        override public void Execute()
        {
            // Without an audiogram, both ears keep the values a new Rinne starts with.
            Aud200_2.Rinne rinneResult = new Aud200_2.Rinne();

            if (service.Audiogram != null)
            {
                rinneResult.Left = service.Audiogram.Rinne.Left;
                rinneResult.Right = service.Audiogram.Rinne.Right;
            }

            // Only the exact text "RinneCommandR" selects the right ear; any other Tag value
            // cycles the left ear, and a null Tag throws here.
            if (Tag.ToString() == "RinneCommandR")
            {
                // Cycles NotTested, Positiv, Negativ and back to NotTested; the left value copied
                // above passes through unchanged.
                switch (rinneResult.Right)
                {
                    case Aud200_2.RinneResult.NotTested:
                        rinneResult.Right = Aud200_2.RinneResult.Positiv;
                        break;
                    case Aud200_2.RinneResult.Positiv:
                        rinneResult.Right = Aud200_2.RinneResult.Negativ;
                        break;
                    case Aud200_2.RinneResult.Negativ:
                        rinneResult.Right = Aud200_2.RinneResult.NotTested;
                        break;
                    default:
                        rinneResult.Right = Aud200_2.RinneResult.NotTested;
                        break;
                }
            }
            else
            {
                switch (rinneResult.Left)
                {
                    case Aud200_2.RinneResult.NotTested:
                        rinneResult.Left = Aud200_2.RinneResult.Positiv;
                        break;
                    case Aud200_2.RinneResult.Positiv:
                        rinneResult.Left = Aud200_2.RinneResult.Negativ;
                        break;
                    case Aud200_2.RinneResult.Negativ:
                        rinneResult.Left = Aud200_2.RinneResult.NotTested;
                        break;
                    default:
                        rinneResult.Left = Aud200_2.RinneResult.NotTested;
                        break;
                }
            }

            // The change carries both ears, so the ear not being cycled is resubmitted with its
            // current value.
            service.ModifyData(new RinneChange(rinneResult));
        }
    }
}
