namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
  using System;
  using BriteMex.Plugin.Rem.Logic.DeviceManager;
  using System.Diagnostics;
  using System.Collections.Generic;
  using DataStateStore = Plugin.Rem.Data.StateStore;
  using Plugin.Rem.Data.StateStore;
  using StateStoreDataTypes = Plugin.Rem.Data.StateStore;
  using Data.Configuration;

  using Interfaces;
  using DspLibrary;

  using DataTypes;

  using Plugin.Shared.Vsm.Logic.ServiceInterface;
  using Plugin.Shared.Vsm.Types;

  using StorageStateStore = Plugin.Shared.Vsm.Data.StateStore;

  /// <summary>
  /// The data handler for the Rem Plugin.
  /// </summary>
  public partial class DataHandler : IRemDataHandler
  {
    private const int ModuleId = 9651;
    private const short ourPluginId = 4;

    private bool imcMode = false;
    /// <summary>
    /// Contains all data used by the current Rem test.
    /// </summary>
    private Data.Storage storage;

    private Data.Configuration.Configuration configuration;
    private IStimulusCorrection stimulusCorrection;
    private DataStateStore.AudiogramData audiogramData;

    private LoudnessScalingDataSetPair loudnessScaling;
    private IAction remLeft, remRight, audiogramLeft, audiogramRight;
    private IAction[] loudnessScalingLeft, loudnessScalingRight;
    private List<StorageStateStore.TinnitusPoint> tinnitusPointsLeft, tinnitusPointsRight;
    private bool inNotification = false;
    private bool forceLoadRemActions = true;
    private bool forceLoadAudActions = true;
    private bool forceLoadLoudnessActions = true;
    private TargetRules targetRules;

    /// <summary>
    /// RemDataChanged delegate. Will trigger the plugin to read new Rem data.
    /// </summary>
    public event RemDataChanged remDataChanged;

    public event EventHandler<EventArgs<EarStates, bool>> targetRuleNotAvailable;

    /// <summary>
    /// EventHandler for handling scenario where one or more of the target curves associated with 
    /// 1.Target rule provided by an external file
    /// or 
    /// 2.In the current protocol, chosen target rule provided by Rem Plugin
    /// or 
    /// 3.Loudness curves (Comfortable, Normal, ZeroLoudness)
    /// don’t have identical resolution as the measured curves.
    /// The measured curves will be converted to the resolution of the associated target curve in order to perform copy operation.
    /// 
    /// Eventhough external fitting rules contains ToneAudiogram but it will not be part of the above 3 points. This is because
    /// ToneAudiogram associated with an external fitting rule doesn’t have any resolution.
    /// </summary>
    public event EventHandler<EventArgs<EarStates, TargetRule, Tuple<List<int>, string, Version, string, Version>>> TargetCurvesCanNotBeCopied;

    #region Constructor/Destructor

    public DataHandler(
      Data.Configuration.Configuration configuration,
      NotificationEventHandler sendNotification,
      IStimulusCorrection stimulusCorrection)
    {
      Trace.WriteLine("> Plugin.Rem.Logic.ServiceInterface.DataHandler construction");

      this.configuration = configuration;
      this.SendNotification += sendNotification;
      this.stimulusCorrection = stimulusCorrection;

      Trace.WriteLine("< Plugin.Rem.Logic.ServiceInterface.DataHandler constructed");
    }

    public void Dispose()
    {
      // Disposal runs only while storage is set, so a second call does nothing.
      if (this.storage != null)
      {
        Trace.WriteLine("> Plugin.Rem.Logic.ServiceInterface.DataHandler disposal");

        // Called inside the storage check, so a finalizer is suppressed only when storage was
        // still held.
        GC.SuppressFinalize(this);

        this.storage.Dispose();
        this.storage = null;

        this.SendNotification = null;

        this.configuration = null;

        Trace.WriteLine("< Plugin.Rem.Logic.ServiceInterface.DataHandler disposed");
      }
    }

    #endregion Constructor/Destructor

    #region Properties

    /// <summary>
    /// Sets/Gets IMC mode for Rem
    /// </summary>
    public bool ImcMode
    {
      set
      {
        this.imcMode = value;
      }
      get
      {
        return this.imcMode;
      }
    }
    #endregion Properties

    #region SII
    SpeechIntelligibilityIndex siiOld = new SpeechIntelligibilityIndex();
    Sii_Ltass siiLtass = new Sii_Ltass();

    Modules.FftCurve.Interface.Curve emptyRECDCurve = new Modules.FftCurve.Interface.Curve(Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Sixth);
    Modules.FftCurve.Interface.Curve emptyOEGCurve = new Modules.FftCurve.Interface.Curve(Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Third);
    Modules.FftCurve.Interface.Curve emptyRecdCurve = new Modules.FftCurve.Interface.Curve(Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Sixth);
    #endregion
  }
}
