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
    /// <summary>
    /// Computes the speech intelligibility index for the requested ears from the headroom
    /// measurement and stores it on that ear's first headroom record. Requires storage to be set.
    /// </summary>
    public void CalculateSiiSTASS(EarStates earState, StorageStateStore.IAudiogramCurveSetPair audiogramData)
    {
      Dictionary<Ear, StorageStateStore.FftCurve21> REIL = new Dictionary<Ear, StorageStateStore.FftCurve21>();
      Dictionary<Ear, StorageStateStore.FftCurve21> OEG = new Dictionary<Ear, StorageStateStore.FftCurve21>();
      Dictionary<Ear, double> SII = new Dictionary<Ear, double>();
      StorageStateStore.IToneAudiogramCurve toneAudiogram;

      // Maps the requested ear state to the ears to compute; Both yields left then right, and any
      // other state yields no ears.
      List<Ear> earsToProcess = new List<Ear>();
      if (earState == EarStates.Left || earState == EarStates.Both)
      {
        earsToProcess.Add(Ear.Left);
      }

      if (earState == EarStates.Right || earState == EarStates.Both)
      {
        earsToProcess.Add(Ear.Right);
      }

      // Both ears start as NaN, so an ear that is not processed keeps NaN and the write-back below
      // can tell it apart from a computed value.
      SII.Add(Ear.Left, double.NaN);
      SII.Add(Ear.Right, double.NaN);

      foreach (Ear ear in earsToProcess)
      {
        REIL.Add(ear, new StorageStateStore.FftCurve21());
        OEG.Add(ear, new StorageStateStore.FftCurve21());

        // The measured tone audiogram of the current ear is passed to the SII calculation together
        // with the in-ear and open-ear curves.
        toneAudiogram = audiogramData[Rem.Types.ToEarStates(ear)][AudiogramCurveType.Measured];

        // Only the first headroom record of the ear is used. Both Rec and cIeg must share a
        // resolution, either 1/6 or 1/3, to pick a conversion path.
        if (this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.Rec].Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Sixth &&
            this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cIeg].Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Sixth)
        {
          // ***** Resolutions 1/6 1/6 *********
          ProtocolHandler.Convert161To21ResolutionOriginal(this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cIeg].cB.FftPoints, REIL[ear].FftPoints);
          // The open-ear curve comes from cOeg here, while the 1/3 branch takes it from Rec; the
          // two branches do not read the same source curve.
          ProtocolHandler.Convert161To21ResolutionOriginal(this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cOeg].cB.FftPoints, OEG[ear].FftPoints);
        }
        else if (this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.Rec].Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Third &&
                 this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cIeg].Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Third)
        {
          // ***** Resolutions 1/3 1/3 *********
          REIL[ear].InitializeCurve(this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cIeg].cB);
          // At 1/3 resolution the curves are copied without conversion, and the open-ear input is
          // the Rec curve rather than cOeg.
          OEG[ear].InitializeCurve(this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.Rec].cB);
        }
        else
        {
          // A mismatch on any processed ear aborts the whole call, so nothing is stored for either
          // ear, even one already computed earlier in the loop.
          Diagnostics.OdsTrace.Instance.WriteError("Calculation of SII failed. Curve resolution don't match");
          return;
        }

        // Ears are computed in list order, left before right, so a later resolution failure
        // discards an earlier ear's result.
        SII[ear] = siiOld.GetSii(REIL[ear], OEG[ear], toneAudiogram);
      }

      // Only ears with a non-NaN result are written, so an existing stored SII is left unchanged
      // for an ear that was not requested.
      if (!double.IsNaN(SII[Ear.Left]) && !double.IsNaN(SII[Ear.Right]))
      {
        this.storage[Ear.Left].Record[TestType.Headroom][0].SII = SII[Ear.Left];
        this.storage[Ear.Right].Record[TestType.Headroom][0].SII = SII[Ear.Right];
      }
      else if (!double.IsNaN(SII[Ear.Left]))
      {
        this.storage[Ear.Left].Record[TestType.Headroom][0].SII = SII[Ear.Left];
      }
      else
      {
        // Reached when the right ear is the only valid result, and also when neither ear produced
        // one; in that case NaN is written to the right headroom record.
        this.storage[Ear.Right].Record[TestType.Headroom][0].SII = SII[Ear.Right];
      }
    }
    #endregion
  }
}
