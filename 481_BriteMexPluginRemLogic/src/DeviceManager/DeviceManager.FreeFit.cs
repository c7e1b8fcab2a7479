/*
 * Manages a FreeFit device through two device controls: the probe device `dc` and the
 * reference-mic hit box `dcHitBox`. `selectedDc` decides which one a measurement uses. Warnings
 * from the hit box and the chirp calibration manager are forwarded to this object's `Warning`
 * event. Sub-interfaces such as probe tube monitoring, occlusion effect and the speech link logger
 * are built on first access. A UCL curve plus a per-mode offset sets a per-ear maximum eardrum
 * level, and probe FFT curves are checked against it to raise `StopMeasurementBecauseUclReached`.
 * RECD stimuli are presented through `ISoundPresenter`, and FFT frames can be smoothed against the
 * previous frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Diagnostics;
using BriteMex.License;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using static BriteMex.Plugin.Rem.Logic.ProtocolHandler;
using static BriteMex.Plugin.Rem.Types;
using WarningEventHandler = BriteMex.Plugin.Rem.Types.WarningEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.SoundUtility;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
  /// <summary>
  /// Manage FreeFit device
  /// </summary>
	public partial class DeviceManager : DeviceManagerBase, Rem.Logic.DeviceManager.IDeviceManager, ISoundPresenter
	{
    /// <summary>
    /// Event which could be used to receive warnings from chirp calibration or max SPL
    /// </summary>
    /// 
    public event WarningEventHandler Warning;

    /// <summary>
    /// Per-ear limit curves, created for both ears up front so that `SetMaximumLevelAtTheEardrum`
    /// and `CheckMaxSpl` can index either side without a missing-key error.
    /// </summary>
    private Dictionary<Ear, Curve> _maxLevelAtTheEardrum = new Dictionary<Ear, Curve>{ { Ear.Left, new Curve(CurveType.CurveTypes.Resolution.Graph21Hz) },  { Ear.Right, new Curve(CurveType.CurveTypes.Resolution.Graph21Hz) } };

    private BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution measurementResolution = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Graph21Hz;

    private Dictionary<Ear, SideMeasurement> _data = new Dictionary<Ear, SideMeasurement>();
    private int presentedLevel = 650;
    /// <summary>
    /// Smooths a frame by averaging each point with the previous frame, in the level domain used by
    /// `Average`. Nothing happens when `thisCurve` is invalid, so `previousCurve` keeps its older
    /// contents. When `previousCurve` is invalid, `thisCurve` stays unchanged but still becomes the
    /// next reference.
    /// </summary>
    private void EnhanceFftWindow(BriteMex.Modules.FftCurve.Interface.FftCurve thisCurve, BriteMex.Modules.FftCurve.Interface.FftCurve previousCurve)
    {
      if (thisCurve.Valid)
      {
        // The raw values are saved first because the averaging loop overwrites `thisCurve` in
        // place.
        for (int i = 0; i < TempCurve.Length; i++)
        {
          TempCurve[i] = thisCurve[i];
        }
        if (previousCurve.Valid)
        {
          for (int i = 0; i < previousCurve.Length; i++)
          {
            thisCurve[i] = Average(thisCurve[i], previousCurve[i]);
          }
        }
        // `previousCurve` receives the unsmoothed copy, so each result averages just two raw
        // frames and is not a running average.
        for (int i = 0; i < previousCurve.Length; i++)
        {
          previousCurve[i] = TempCurve[i];
        }
      }
    }

    /// <summary>
    /// Converts each value with 2^(v/30), so every 30 units doubles the linear quantity. It
    /// averages the two linear values and converts back, adding 0.5 before the int cast to round
    /// positive results. Example: Average(600, 630) gives 2^20 and 2^21, mean 1.5·2^20, log2 ≈
    /// 20.585, times 30 ≈ 617.55, plus 0.5, cast to 618. Equal inputs return themselves.
    /// </summary>
    internal static int Average(int val1, int val2)
    {
      return ((int)((30.0 / Math.Log(2.0)) * Math.Log((Math.Exp(val1 * (Math.Log(2.0) / 30.0)) + Math.Exp(val2 * (Math.Log(2.0) / 30.0))) * 0.5) + 0.5));
    }

    /// <summary>
    /// Builds the per-ear limit from a UCL curve shifted by an offset that depends on the mode. The
    /// mode is stored in `_maxSplAtTM`, shared by both ears, so the last call decides whether
    /// `CheckMaxSpl` runs at all. With `NoNormalizing`, the ear's existing limit curve is left as
    /// it was.
    /// </summary>
    public void SetMaximumLevelAtTheEardrum(Ear ear, Curve ucl, MaxSplAtTm maxSplAtTM)
    {
      _maxSplAtTM = maxSplAtTM;
      if (_maxSplAtTM == MaxSplAtTm.NoNormalizing)
        return;

      // A UCL curve with any resolution other than `Graph21Hz` switches the check off completely,
      // since its points would not line up with the limit curve.
      if (ucl.Resolution != BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Graph21Hz)
      {
        _maxSplAtTM = MaxSplAtTm.NoNormalizing;
        return;
      }

      int distanceOffset;

      // `NoNormalizing` cannot reach this switch because of the early return. `Foreign2` and
      // unlisted modes add nothing.
      switch (maxSplAtTM)
      {
        case MaxSplAtTm.NoNormalizing:
          distanceOffset = 0;
          break;
        case MaxSplAtTm.Foreign3:
          distanceOffset = 50;
          break;
        case MaxSplAtTm.Foreign2:
          distanceOffset = 0;
          break;
        case MaxSplAtTm.Foreign1:
          distanceOffset = -50;
          break;
        case MaxSplAtTm.Tip3:
          distanceOffset = -100;
          break;
        case MaxSplAtTm.Tip2:
          distanceOffset = -150;
          break;
        default:
          distanceOffset = 0;
          break;
      }

      // Example: a UCL point of 1000 in `Tip2` mode becomes 850. Points equal to -32767 become
      // `int.MaxValue`, a limit that no probe value can exceed.
      for (int i = 0; i < _maxLevelAtTheEardrum[ear].cB.Length; i++)
      {
        if (ucl.cB.FftPoints[i] != -32767)
          _maxLevelAtTheEardrum[ear].cB.FftPoints[i] = ucl.cB.FftPoints[i] + distanceOffset;
        else
          _maxLevelAtTheEardrum[ear].cB.FftPoints[i] = int.MaxValue;
      }
    }

    /// <summary>
    /// Compares a probe curve with the ear's limit and raises `StopMeasurementBecauseUclReached` at
    /// most once per call. Limit points below zero are skipped. Example: with a limit of 850, a
    /// probe value of 851 triggers the stop and 850 does not. The first exceeding point ends the
    /// scan.
    /// </summary>
    private void CheckMaxSpl(Ear ear, FftCurve21 probeFft21)
    {
      bool reached = false;
      if (_maxSplAtTM == MaxSplAtTm.NoNormalizing)
        return;


      for (int i = 0; i < probeFft21.FftPoints.Length; i++)
      {
        if (_maxLevelAtTheEardrum[ear].cB.FftPoints[i] >= 0)
        {
          if (probeFft21.FftPoints[i] > _maxLevelAtTheEardrum[ear].cB.FftPoints[i])
          {
            reached = true;
            break;
          }
        }
      }

      if (reached)
      {
        if (StopMeasurementBecauseUclReached != null)
          StopMeasurementBecauseUclReached();
      }
    }

    /// <summary>
    /// Passes straight through to the probe device control; this object keeps no state of its own
    /// for it.
    /// </summary>
    public bool HandleCouplerInfoLocally
    {
      get
      {
        return this.dc.HandleCouplerInfoLocally;
      }
      set
      {
        this.dc.HandleCouplerInfoLocally = value;
      }
    }

    /// <summary>
    /// These coupler-info calls all go to `dc`, never to the hit box, whatever `selectedDc` is.
    /// </summary>
    public void ClearProbeInfo(EarStates earStates)
    {
      this.dc.ClearProbeInfo(earStates);
    }

    public bool WriteCouplerInfoToProbe(EarStates earStates)
    {
      return this.dc.WriteCouplerInfoToProbe(earStates);
    }

    public bool ReadCouplerInfoFromProbe(EarStates earStates)
    {
      return this.dc.ReadCouplerInfoFromProbe(earStates);
    }

    /// <summary>
    /// Left and Right map to their firmware probe states and every other value maps to `Unknown`;
    /// this never yields `BothProbesConnected`.
    /// </summary>
    FWEarStates MapEar2FWEarStates(Ear ear)
    {
      switch (ear)
      {
        case Ear.Left:
          return FWEarStates.LeftProbeConnected;
        case Ear.Right:
          return FWEarStates.RightProbeConnected;
        default:
          return FWEarStates.Unknown;
      }
    }

    /// <summary>
    /// The firmware's `Unknown` means no probe (`NoProbe`), while values not listed here map to
    /// `EarStates.Unknown`.
    /// </summary>
    EarStates MapFWEarStates2EarStates(FWEarStates fwEarStates)
    {
      switch (fwEarStates)
      {
        case FWEarStates.Unknown:
          return EarStates.NoProbe;
        case FWEarStates.LeftProbeConnected:
          return EarStates.LeftProbe;
        case FWEarStates.RightProbeConnected:
          return EarStates.RightProbe;
        case FWEarStates.BothProbesConnected:
          return EarStates.BothProbes;
        default:
          return EarStates.Unknown;
      }
    }

    EarStates MapEar2EarStates(Ear ear)
    {
      switch (ear)
      {
        case Ear.Left:
          return EarStates.LeftProbe;
        case Ear.Right:
          return EarStates.RightProbe;
        default:
          return EarStates.Unknown;
      }
    }

    /// <summary>
    /// Lightweight constructor: it creates no hit box or chirp calibration manager, does not
    /// initialize measurement parameters, and keeps RMS logging off.
    /// </summary>
    public DeviceManager()
      : base(DeviceType.FreeFit)
    {
      _magicFileExists = false;
      requireConnectLicense = true;
      licenseProvider = new HWLicenseProvider(@"freefitlicense.config");

    }

    /// <summary>
    /// Constructor for FreeFit. Device manager infrastructures are set up together with
    /// interface stubs for sub interfaces implemented inside the device manager object
    /// </summary>
    /// <param name="measurementParameters">Measurement parameters for FreeFit</param>
    /// <param name="deviceDisplayInfo">Information about FreeFit which is used in device list</param>
    /// <param name="probeTubeCalibrationNormativeArea">Normative area used for the probe tube calibration</param>
    public DeviceManager(MeasurementParameters measurementParameters, IDeviceDisplayInfo deviceDisplayInfo,
      ProbeTubeCalibrationNormativeArea probeTubeCalibrationNormativeArea)
      : base(DeviceType.FreeFit, deviceDisplayInfo)
    {
      // RMS calculation logging is switched on or off by what `MagicFileManager` reports at
      // construction.
      _magicFileExists = new MagicFileManager().ShouldWeLogRmsCalculation();
      requireConnectLicense = true;
      licenseProvider = new HWLicenseProvider(@"freefitlicense.config");

      OdsTrace.Instance.WriteInfo("DeviceManager()");
      InitializeMeasurement(measurementParameters);
      this.probeTubeCalibrationNormativeArea = probeTubeCalibrationNormativeArea;

      // The hit box must exist before the chirp calibration manager, which receives both device
      // controls and this object.
      dcHitBox = new DeviceControlHitBox();
      dcHitBox.OnFWEvent += new EventHandler<Plugin.EventArgs<Tuple<int[], int[]>>>(deviceControlHitBox_OnFWEvent);
      dcHitBox.Warning += RelayWarning;
      //AttachChirpCalibrationManager
      chirpCalibrationManager = new ChirpCalibrationManager(this.dc, this.dcHitBox, this);
      chirpCalibrationManager.Warning += RelayWarning;
      // The probe device is the default measurement device until the `MeasurementDevice` setter
      // changes it.
      chirpCalibrationManager.SetMeasurementDevice(MeasurementDevice.FreeFit);
    }

    /// <summary>
    /// Forwards the original sender, so subscribers can tell whether a warning came from the hit
    /// box or from the chirp calibration manager.
    /// </summary>
    private void RelayWarning(object sender, BriteMex.Plugin.Rem.Types.WarningEventArgs e)
    {
      if (Warning != null)
      {
        Warning(sender, e);
      }
    }

    /// <summary>
    /// destructor
    /// </summary>
    ~DeviceManager()
    {
      Dispose();
    }

    /// <summary>
    /// do a proper disposing
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      // The `disposed` flag makes repeated calls harmless. The chirp manager is disposed only on
      // an explicit dispose. The hit box is unsubscribed and disposed on both paths; removing a
      // new delegate instance works because delegate removal matches by target and method.
      if (!disposed)
      {
        if (disposing && chirpCalibrationManager != null)
        {
          // cleanup when consumer disposes
          chirpCalibrationManager.Dispose();
        }
        if (dcHitBox != null)
        {
          dcHitBox.OnFWEvent -= new EventHandler<BriteMex.Plugin.EventArgs<Tuple<int[], int[]>>>(deviceControlHitBox_OnFWEvent);
          dcHitBox.Dispose();
        }

        base.Dispose(disposing);

        disposed = true;
      }
    }

    /// <summary>
    /// Two device names separated by semicolons.
    /// </summary>
    protected override string FriendlyNameUsedForScanning
    {
      get { return "Eagle;FreeFit;"; }
    }

    /// <summary>The devices found, kept in the REM configuration (its device page lists them there).</summary>
    protected override DeviceList KnownDevices
    {
      get
      {
        // Uses the persisted configuration's list when the display info is a
        // `PersistedConfiguration`, and the base list otherwise.
        var configuration = deviceDisplayInfo as BriteMex.Plugin.Rem.Data.Configuration.PersistedConfiguration;
        return configuration != null ? configuration.KnownDevices : base.KnownDevices;
      }
    }

    protected override string FirmwareFilename
    {
      get { return @"Firmware\k_core2F.bin"; }
    }

    /// <summary>
    /// Minimum and maximum firmware versions are given as strings, bounding the accepted range from
    /// 2.0 to 2.99.
    /// </summary>
    protected override string MinRequiredFirmwareVersion
    {
      get { return "2.0"; }
    }

    protected override string MaxRequiredFirmwareVersion
    {
      get { return "2.99"; }
    }

    /// <summary>
    /// getter function for ProbeTubeMonitoring interface
    /// note: the device is alwyas in one monitoring, the user can switch between left and right this has
    /// to account always into signal disconnect and playing procedure start
    /// </summary>
    public BriteMex.Plugin.Rem.Logic.IProbeTubeMonitoring ProbeTubeMonitoring
    {
      // Created on first access, and only when `dc` exists. The object is kept only if its
      // `objectState` is `Closed` right after construction. Otherwise it is disposed and null is
      // returned, so the next access tries again.
      get
      {
        if ((iPtm == null)&&(dc!=null))
        {
          BriteMex.Plugin.Rem.Logic.ProbeTubeMonitoring ptm = new BriteMex.Plugin.Rem.Logic.ProbeTubeMonitoring(dc, dcHitBox);
          iPtm = ptm;
          if (ptm.objectState != BriteMex.Plugin.Rem.Logic.ProtocolHandler.ObjectState.Closed)
          {
            ptm.Dispose();
            iPtm = null;
          }
        }
        return iPtm;
      }
    }

    public IChirpCalibration ChirpCalibrationManager
    {
      get { return chirpCalibrationManager; }
    }

    /// <summary>
    /// getter function for RoomCalibration Interfaces and TemporaryRoomCalibration
    /// note: the device is alwyas in one monitoring, the user can switch between left and right this has
    /// to account always into signal disconnect and playing procedure start
    /// </summary>
    public ISpeakerRoomCalibration SpeakerRoomCalibration
    {
      // Builds a new object on every access, with no caching; returns null without a probe device
      // control.
      get
      {
        if (dc != null)
          return new SpeakerRoomCalibration(dc, this);
        else
          return null;
      }
    }

    /// <summary>
    /// inform temporary RoomCalibration updates
    /// friend type to be called out by device manager chirp calibration fastsync object
    /// 
    /// note: because constness could not be expressed this way, the thievery principle is applied here
    /// the chirp calibration removes the object from the data flow
    /// 
    /// </summary>
public void SendRoomCalibrationChanged(RoomCalibration temporaryRC, bool chirpValid, bool secondarySpeaker)
{
    // Raised only when there are subscribers; the `secondarySpeaker` flag passes through unchanged
    // so listeners can tell the speakers apart.
    if (OnRoomCalibrationChanged != null)
        OnRoomCalibrationChanged(temporaryRC, chirpValid, secondarySpeaker);
}


    /// <summary>
    /// getter function for RoomCalibration Interfaces and TemporaryRoomCalibration
    /// note: the device is alwyas in one monitoring, the user can switch between left and right this has
    /// to account always into signal disconnect and playing procedure start
    /// </summary>
    public ISpeakerRoomCalibration SecondarySpeakerRoomCalibration
    {
      // Built exactly like `SpeakerRoomCalibration`, with the same arguments and a new instance on
      // every access.
      get
      {
        if (dc != null)
          return new SpeakerRoomCalibration(dc, this);
        else
          return null;
      }
    }

    /// <summary>
    /// getter function for OcclusionEffectMeasurement interface
    /// note: the device is alwyas in one monitoring, the user can switch between left and right this has
    /// to account always into signal disconnect and playing procedure start
    /// </summary>
    public BriteMex.Plugin.Rem.Logic.IOcclusionEffectMeasurement OcclusionEffectMeasurement
    {
      // Same lazy pattern as probe tube monitoring: the object is kept only if it reports `Closed`
      // after construction, and is otherwise disposed and retried on the next access.
      get
      {
        if ((iOem == null) && (dc != null))
        {
          BriteMex.Plugin.Rem.Logic.OcclusionEffectMeasurement oem = new BriteMex.Plugin.Rem.Logic.OcclusionEffectMeasurement(dc);
          iOem = oem;
          if (oem.objectState != BriteMex.Plugin.Rem.Logic.ProtocolHandler.ObjectState.Closed)
          {
            oem.Dispose();
            iOem = null;
          }
        }
        return iOem;
      }
    }

    /// <summary>
    /// getter function for SpeechLinkLogger interface
    /// note: the device is alwyas in one monitoring, the user can switch between left and right this has
    /// to account always into signal disconnect and playing procedure start
    /// </summary>
    public BriteMex.Plugin.Rem.Logic.ISpeechLinkLogger SpeechLinkLogger
    {
      get
      {
        // The field itself holds the candidate, so it is reset to null when the `Closed` check
        // fails.
        if ((slLogger == null) && (dc != null))
        {
          slLogger = new BriteMex.Plugin.Rem.Logic.SpeechLinkLogger(dc);
          if (slLogger.objectState != BriteMex.Plugin.Rem.Logic.ProtocolHandler.ObjectState.Closed)
          {
            slLogger.Dispose();
            slLogger = null;
          }
        }
        return slLogger;
      }
    }


    /// <summary>
    /// set the measurement device fo FreeFit, alternative is reference mic (RECD) or probe tube
    /// </summary>
    public MeasurementDevice MeasurementDevice
    {
      // Derived from the runtime type of `selectedDc`, with the hit box tested first; if neither
      // type matches, the result is `NoDevice`.
      get
      {
        if (selectedDc is DeviceControlHitBox)
          return MeasurementDevice.FreeFitRECD;

        if (selectedDc is DeviceControl)
          return MeasurementDevice.FreeFit;

        return MeasurementDevice.NoDevice;
      }

      // Any value other than `FreeFitRECD`, including `NoDevice`, selects the probe device. The
      // chirp calibration manager is told the requested value either way.
      set
      {
        if (value == MeasurementDevice.FreeFitRECD)
          selectedDc = dcHitBox;
        else
          selectedDc = dc;
        chirpCalibrationManager.SetMeasurementDevice(value);

      }
    }

    /// <summary>
    /// With the hit box selected, this returns its reference-mic date. With the probe device, it
    /// returns the per-ear probe calibration date, using the right ear for any value other than
    /// Left. With neither, it returns `DateTime.MinValue`.
    /// </summary>
    public DateTime GetRefMicCalibrationDate(BriteMex.Plugin.Rem.DataTypes.Ear ear)
    {
      if (selectedDc is DeviceControlHitBox)
      {
        return dcHitBox.DateOfRefMicCalibration;
      }
      if (selectedDc is DeviceControl)
      {
        if (ear == BriteMex.Plugin.Rem.DataTypes.Ear.Left)
        {
          return _probecalibrationDataLeft.CalibrationDate;
        }
        else
        {
          return _probecalibrationDataRight.CalibrationDate;
        }
      }
      return DateTime.MinValue;
    }

    public bool IsFreeFitConnected(bool pollDevice)
    {
      return dc.IsConnected(pollDevice);
    }

    /// <summary>
    /// Besides disconnecting, clears both ears' probe calibration data. If coupler info exists, it
    /// is emptied and a change is sent for each side so listeners refresh.
    /// </summary>
    public void DisconnectFreeFit()
    {
      dc.Disconnect();
      _probecalibrationDataLeft = null;
      _probecalibrationDataRight = null;
      if (CouplerInfo != null)
      {
        CouplerInfo.Clear();
        SendCouplerInfoChanged(EarStates.LeftProbe);
        SendCouplerInfoChanged(EarStates.RightProbe);
      }
    }

    public BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DeviceInfo GetDeviceInfoFreeFit()
    {
      return dc.GetDeviceInfo();
    }

    public DeviceControlHitBox DcHitBox
    {
      get { return dcHitBox; }
    }

    /// <summary>
    /// Passes false, the same flag `IsFreeFitConnected` forwards as `pollDevice`.
    /// </summary>
    public bool IsHitBoxConnected()
    {
      return dcHitBox.IsConnected(false);
    }

    public void ConnectHitBox()
    {
      dcHitBox.Connect();
    }

    public void DisconnectHitBox()
    {
      dcHitBox.Disconnect();
    }

    public ConfigurationStatus CheckHitBox(bool silent)
    {
      return dcHitBox.CheckDevice(silent);
    }

    private object semaphore = new object();

    private MeasurementPerformanceStatistics measurePerformanceStatistics = new MeasurementPerformanceStatistics();

    public bool RECDCurveMeasuredSuccessfully { get; private set; }

    private ProcessInformation processInformation = new ProcessInformation();

    #region Enable recd


    /// <summary>
    /// Presenting is possible only when the probe device control exists and reports connected
    /// without polling.
    /// </summary>
    bool ISoundPresenter.PreparePresenting()
    {
      return (dc != null) && dc.IsConnected(false);
    }

    /// <summary>
    /// Resets the RECD success flag before starting. Levels above 80 are capped at 80, and the
    /// capped value is both stored and sent, so a request of 95 plays and records 80. A configured
    /// mono probe overrides the requested side.
    /// </summary>
    void ISoundPresenter.Present(EarStates side, int level_dB)
    {
      RECDCurveMeasuredSuccessfully = false;

      ChangeProbePresentationState(true);
      int lValue = level_dB;
      if (lValue > 80)
      {
        lValue = 80;
        level_dB = lValue;
      }
      probePresentLevel_dB = level_dB;
      dc.StartRECDStimulus(
        runtimeState.MonoProbe != EarStates.Unknown ? runtimeState.MonoProbe : side,
        lValue);

    }
    /// <summary>
    /// The presentation state is switched off before the stimulus is stopped.
    /// </summary>
    void ISoundPresenter.StopPresenting()
    {
      ChangeProbePresentationState(false);
      dc.StopRECDStimulus();
    }

    private Dictionary<Ear, RootMeanStatistics> liveStassStatisticsOutput = new Dictionary<Ear, RootMeanStatistics>();
    private Dictionary<Ear, RootMeanStatistics> liveStassStatisticsGain = new Dictionary<Ear, RootMeanStatistics>();

    private Dictionary<Ear, IFftCurve> fftCurvePeakSpl = new Dictionary<Rem.DataTypes.Ear, IFftCurve>();
    private Dictionary<Ear, IFftCurve> fftCurveFallingPeakSpl = new Dictionary<Rem.DataTypes.Ear, IFftCurve>();
    private Dictionary<Ear, IFftCurve> FftCurvePeakSpl21 = new Dictionary<Ear, IFftCurve>();
    private Dictionary<Ear, IFftCurve> FftCurveFallingPeakSpl21 = new Dictionary<Ear, IFftCurve>();

    /// <summary>
    /// Both ears start as not written.
    /// </summary>
    private Dictionary<Ear, bool> tubewritten = new Dictionary<Rem.DataTypes.Ear, bool> { { Ear.Left, false }, { Ear.Right, false } };

    /// <summary>
    /// 20, the number of entries in the static `lastVuData` array, which is initialized before any
    /// instance field.
    /// </summary>
    private int TestSampleCount = lastVuData.GetLength(0);

    /// <summary>
    /// Each index in the R161 tables that mention R21 is eight times its R21 counterpart, for
    /// example 1, 4 and 7 becoming 8, 32 and 56.
    /// </summary>
    private static int[] R21AudiometricFrequencies = new int[] { 1, 4, 7 };
    private static int[] R161FromR21AudiometricFrequencies = new int[] { 8, 32, 56 };
    private static int[] R161AudiometricFrequencies = new int[] { 70, 80, 94, 104, 118, 128, 142, 152 };
    private static int[] R21ThirdOctaveFrequencies = new int[] { 1, 2, 3, 4, 5, 6, 7, 8 };
    private static int[] R161FromR21ThirdOctaveFrequencies = new int[] { 8, 16, 24, 32, 40, 48, 56, 64 };
    private static int[] R161ThirdOctaveFrequencies = new int[] { 72, 80, 88, 96, 104, 112, 120, 128, 136, 144, 152, 160 };
    /// <summary>
    /// Twenty `VuData` entries, static and therefore shared by every `DeviceManager` instance.
    /// </summary>
    private static VuData[] lastVuData = new VuData[] { new VuData(), new VuData(), new VuData(),
                                          new VuData(), new VuData(), new VuData(),
                                          new VuData(), new VuData(), new VuData(),
                                          new VuData(), new VuData(), new VuData(),
                                          new VuData(), new VuData(), new VuData(),
                                          new VuData(), new VuData(), new VuData(),
                                          new VuData(), new VuData() };

    private SpeechIntelligibilityIndex _sii = new SpeechIntelligibilityIndex();
    private Sii_Ltass sii_Ltass = new Sii_Ltass();
    private RMS _rms = new RMS();

    private int[] lvu = new int[1];
    private int[] rvu = new int[1];
    private VuData vuData = new VuData();
    /// <summary>
    /// Scratch buffer for `EnhanceFftWindow`, holding the raw frame while the curve is averaged in
    /// place.
    /// </summary>
    private FftCurve TempCurve = new FftCurve();

    private Dictionary<Ear, string> recdSoundPresenterId = new Dictionary<Ear, string>();
    /// <summary>
    /// Returns the live dictionary, not a copy, so changes made by callers affect this object.
    /// </summary>
    public Dictionary<Ear, string> Identifier
    {
      get
      {
        return recdSoundPresenterId;
      }
    }


    #endregion
	}
}
