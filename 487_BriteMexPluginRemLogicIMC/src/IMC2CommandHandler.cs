/*
 * Translates commands from an IMC2 client into actions on the REM plugin. Execute casts each
 * command's payload and writes a result code into the event arguments: 0 on success, 1 while a
 * measurement runs, 4 for a payload of the wrong type or a failed start or readiness check, and 2
 * when a request cannot be met as asked. ValidateMeasurementConditions stores accepted settings in
 * imcMeasurementSettings and returns the request rewritten to what will be used.
 * CompareMeasurementConditions then turns the difference into 0 or 2. ConvertDataCurve turns
 * tenth-unit short arrays into per-frequency points, either for GetMeasurementCurve or pushed
 * through HandleSpecialPoint, with SendDataSet choosing the sides.
 */
namespace BriteMex.Plugin.Rem.Logic.IMC
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Threading;
  using System.Windows.Forms;
  using BriteMex.Modules.FftCurve.Interface;
  using IxbeVel.MediaConfiguration;
  using BriteMex.Data.RemHit.Rem200_4;
  using BriteMex.Diagnostics;
  using BriteMex.Plugin.Rem.Logic.Interfaces;
  using static BriteMex.Plugin.Rem.Types;
  using BriteMex.Plugin.Shared.Vsm.Logic;
  using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
  using BriteMex.Plugin.Shared.Vsm.Types;
  using BriteMex.SoundUtility;
  using Himsa.IMC2.DataDefinitions;
  using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

  /// <summary>
  /// Derives from IMCCommandHandler and fixes the protocol number to 2. Shared state such as
  /// imcMeasurementSettings, storage, ModuleVisible and imcMeasurementMode is inherited from the
  /// base class, and the command cases here both read and write it.
  /// </summary>
  public class IMC2CommandHandler : IMCCommandHandler
  {
    /// <summary>
    /// Signal cache built from mediaConfigurationsCache on first use. Code here reads it only
    /// through the IMCSignals property.
    /// </summary>
    private SignalCacheImc2 imcSignals;
    /// <summary>
    /// Ear chosen by the last SetProbeTubeCalibration command. SendDataSet uses it to decide which
    /// sides of probe-mode data are forwarded. It starts as Both, so before any calibration request
    /// both sides pass.
    /// </summary>
    private EarStates _probeTubeCalibrationEar = EarStates.Both;

    /// <summary>
    /// Only sets the protocol number. Unlike the other constructor, it leaves ExtendedMode
    /// untouched and hands no services to the base class.
    /// </summary>
    public IMC2CommandHandler()
    {
      this._protocolNo = 2;
    }

    /// <summary>
    /// Hands every service to the base class, then marks the handler as protocol 2 in extended
    /// mode.
    /// </summary>
    public IMC2CommandHandler(IIMCHandlerPlugin imcHandler, Data.Storage storage, Data.Configuration.Configuration configuration, Data.Configuration.RuntimeState runtimeState, IPlayerControl playerControl, IRemDataHandler dataHandler, IDeviceHandling deviceHandling, ITargetRules targetRules, MediaConfigurationCache mediaConfigurationsCache, ITubeCalibration tubeCalibration, IConfigurationHandler configurationHandler)
      : base(imcHandler, storage, configuration, runtimeState, playerControl, dataHandler, deviceHandling, targetRules, mediaConfigurationsCache, tubeCalibration, configurationHandler)
    {
      this._protocolNo = 2;
      this.ExtendedMode = true;
    }

    /// <summary>
    /// Creates the cache with a null-coalescing assignment on first access and returns that same
    /// instance on later calls.
    /// </summary>
    private SignalCacheImc2 IMCSignals => this.imcSignals ?? (this.imcSignals = new SignalCacheImc2(this.mediaConfigurationsCache));

    /// <summary>
    /// Entry point for client commands; any exception from Execute is caught here. With the module
    /// visible, the user sees an error dialog. When the module is hidden, the error is recorded
    /// through SetLastReturnInfo and its code becomes the command result.
    /// </summary>
    protected override void imcHandler_IMCClientCmd(object sender, IMCClientCmdEventArgs e)
    {
      try
      {
        this.Execute(e);
      }
      catch (Exception ex)
      {
        // ModuleVisible is set by the SetShowModule case, so which branch runs depends on the last
        // show request.
        if (this.ModuleVisible)
          ExceptionHandler.ShowExceptionDialog(ex);
        else
          e.lResult = (int) this.SetLastReturnInfo(ReturnCode.ErrInvalidParam);
      }
    }

    /// <summary>
    /// Dispatches on the command id. Each case validates or casts e.pvData, may replace e.pvData
    /// with a reply object, and sets e.lResult. Command ids without a case fall through the switch
    /// and leave e.lResult untouched.
    /// </summary>
    protected override void Execute(IMCClientCmdEventArgs e)
    {
      IMCCommandEnum commandId = (IMCCommandEnum)e.commandID;
      // The trace line is written before dispatch, so commands that throw or have no case still
      // appear in the trace.
      string text = string.Format("IMC2: Client command received: Id={0}, lParam={1}", (object) commandId.ToString(), (object) e.lParam.ToString());
      OdsTrace.Instance.WriteVerbose(text);
      switch (commandId)
      {
        case IMCCommandEnum.SetShowModule:
          // The payload is cast directly, so a wrong type throws here and is reported by
          // imcHandler_IMCClientCmd instead of producing result 4.
          ShowModuleEX showModuleEx = (ShowModuleEX) e.pvData;
          TOCShowModuleEx tocEvent = new TOCShowModuleEx();
          // A handle that cannot be converted to an int is only logged. In that case
          // ownerWindowHandle keeps its previous value.
          try
          {
            if (showModuleEx.ClientWindowHandle != null)
              this.ownerWindowHandle = (int) (IntPtr) showModuleEx.ClientWindowHandle;
          }
          catch (Exception ex)
          {
            OdsTrace.Instance.WriteError(string.Format("ClientWindowHandle not valid. Exception: {0} Message: {1}", (object) ex.ToString(), (object) ex.Message));
          }
          OdsTrace.Instance.WriteVerbose(string.Format("ShowMode={0} Handle={1}", (object) showModuleEx.ShowMode.ToString(), (object) this.ownerWindowHandle));
          // Normal, Minimized and Maximized all lead to the same no-activate show. The module is
          // shown only when an owner handle is known; a show request without a handle hides the
          // module and clears the stored handle.
          if ((showModuleEx.ShowMode == Himsa.IMC2.DataDefinitions.ShowMode.Normal || showModuleEx.ShowMode == Himsa.IMC2.DataDefinitions.ShowMode.Minimized || showModuleEx.ShowMode == Himsa.IMC2.DataDefinitions.ShowMode.Maximized) && this.ownerWindowHandle != 0)
          {
            OdsTrace.Instance.WriteVerbose(string.Format("UI and Handle provided -> Show ZalriVio"));
            tocEvent.ShowCommmand = BriteMex.Plugin.Rem.ShowMode.ShowNoActivate;
            this.ModuleVisible = true;
            tocEvent.OwnerWindowHandle = this.ownerWindowHandle;
          }
          else
          {
            OdsTrace.Instance.WriteVerbose(string.Format("Hidden requested or no Handle provided -> Hide ZalriVio"));
            tocEvent.ShowCommmand = BriteMex.Plugin.Rem.ShowMode.Hide;
            this.ModuleVisible = false;
            this.ownerWindowHandle = 0;
          }
          // Width and height of the virtual screen, which spans all monitors. Its origin is not
          // used, so positions below are computed as if it started at 0,0.
          Rectangle virtualScreen = SystemInformation.VirtualScreen;
          int width = virtualScreen.Width;
          virtualScreen = SystemInformation.VirtualScreen;
          int height = virtualScreen.Height;
          // The module rectangle is a fixed 800 by 400. Any position other than Top, Bottom, Left
          // and Right keeps all four edges at 0.
          int moduleWidth = 800;
          int moduleHeight = 400;
          int left = 0;
          int right = 0;
          int top = 0;
          int bottom = 0;
          // Example on a 1920 by 1080 virtual screen: Bottom gives top 1080 - 400 = 680, bottom
          // 1080, left 960 - 400 = 560 and right 1360. That is a centred 800-wide strip along the
          // lower edge.
          switch (showModuleEx.ModulePosition)
          {
            case Himsa.IMC2.DataDefinitions.ModulePosition.Top:
              top = 0;
              bottom = moduleHeight;
              left = width / 2 - moduleWidth / 2;
              right = left + moduleWidth;
              break;
            case Himsa.IMC2.DataDefinitions.ModulePosition.Bottom:
              top = height - moduleHeight;
              bottom = height;
              left = width / 2 - moduleWidth / 2;
              right = left + moduleWidth;
              break;
            case Himsa.IMC2.DataDefinitions.ModulePosition.Left:
              top = height / 2 - moduleHeight / 2;
              bottom = top + moduleHeight;
              left = 0;
              right = moduleWidth;
              break;
            case Himsa.IMC2.DataDefinitions.ModulePosition.Right:
              top = height / 2 - moduleHeight / 2;
              bottom = top + moduleHeight;
              left = width - moduleWidth;
              right = width;
              break;
          }
          // MyRectangle takes short edges, so the int coordinates computed above are narrowed
          // here.
          tocEvent.Rect = new MyRectangle()
          {
            Left = (short) left,
            Right = (short) right,
            Top = (short) top,
            Bottom = (short) bottom
          };
          // The server window handle is copied from tocEvent only after FireShowModule has run.
          // The client therefore receives the value tocEvent holds once the event has been
          // handled.
          this.FireShowModule(tocEvent, false);
          this.SetTestModalityAndMeasurementEar();
          showModuleEx.ServerWindowHandle = (object) tocEvent.ServerWindowHandle;
          e.lResult = 0;
          break;
        case IMCCommandEnum.GetSignalMeasurementList:
          // The signal list is rebuilt by the cache on each request and returned as the reply
          // payload.
          e.pvData = (object) this.IMCSignals.CreateSignalListImc2();
          e.lResult = 0;
          break;
        case IMCCommandEnum.GetMeasurementConditions:
          // Reading back measurement conditions is not served. The client always gets 2, and
          // pvData is left unchanged.
          e.lResult = 2;
          break;
        case IMCCommandEnum.SetMaxLevel:
          // As with the other setters, a running measurement rejects the request with 1 before the
          // payload is examined.
          if (this.IsMeasurementRunning())
          {
            e.lResult = 1;
            break;
          }
          if (this.IsDataObjectValid(e.pvData, typeof (Himsa.IMC2.DataDefinitions.SoundLevel)))
          {
            Himsa.IMC2.DataDefinitions.SoundLevel maxLevel = (Himsa.IMC2.DataDefinitions.SoundLevel) e.pvData;
            // A fresh dictionary replaces any earlier limits, so a request for one side also drops
            // the limit previously stored for the other side.
            this._maxLevelAtTheEardrum = new Dictionary<BriteMex.Plugin.Rem.DataTypes.Ear, Curve>();
            if (maxLevel.Side == Himsa.IMC2.DataDefinitions.TSide.Both || maxLevel.Side == Himsa.IMC2.DataDefinitions.TSide.Left)
            {
              // Builds 21 levels, one per entry of the r21Values frequency table, by looking up
              // the matching MeasurePoints output and multiplying it by 10. An output of 95
              // becomes 950. A table frequency with no point yields -32767, which is multiplied
              // the same way.
              int[] levels = Enumerable.Range(0, 21).Select(x => 10 * this.ValueOfFrequencyOutput(x, maxLevel.MeasurePoints)).ToArray();
              this._maxLevelAtTheEardrum.Add(BriteMex.Plugin.Rem.DataTypes.Ear.Left, new Curve(new CBCurve(levels)));
            }
            if (maxLevel.Side == Himsa.IMC2.DataDefinitions.TSide.Both || maxLevel.Side == Himsa.IMC2.DataDefinitions.TSide.Right)
            {
              // The right ear reads the same MeasurePoints as the left; Side only decides which
              // ears get an entry.
              int[] levels = Enumerable.Range(0, 21).Select(x => 10 * this.ValueOfFrequencyOutput(x, maxLevel.MeasurePoints)).ToArray();
              this._maxLevelAtTheEardrum.Add(BriteMex.Plugin.Rem.DataTypes.Ear.Right, new Curve(new CBCurve(levels)));
            }
            e.lResult = 0;
            break;
          }
          // A null payload, or one of another type, leaves the existing limits as they are and
          // answers 4.
          e.lResult = 4;
          break;
        case IMCCommandEnum.SetMeasurementConditions:
          BriteMex.Diagnostics.TrackingAnalyst.Instance.TrackFeature("PmmImc2Commands.SetMeasurementConditions");
          if (this.IsMeasurementRunning())
          {
            e.lResult = 1;
            break;
          }
          // A direct cast, so a payload of the wrong type throws to imcHandler_IMCClientCmd rather
          // than answering 4.
          Himsa.IMC2.DataDefinitions.MeasurementConditions requestedMeasurementConditions = (Himsa.IMC2.DataDefinitions.MeasurementConditions) e.pvData;
          // ValidateMeasurementConditions both updates imcMeasurementSettings and returns an
          // adjusted copy. The coupler and modality calls that follow therefore already see the
          // new settings.
          Himsa.IMC2.DataDefinitions.MeasurementConditions measurementConditions = this.ValidateMeasurementConditions(requestedMeasurementConditions);
          this.SetCouplerCode(this.imcMeasurementSettings.CouplerCode);
          this.SetTestModalityAndMeasurementEar();
          // The client always receives the adjusted conditions. The result code only says whether
          // they equal the request: 2 means the returned values differ from what was asked.
          e.pvData = (object) measurementConditions;
          if (this.CompareMeasurementConditions(requestedMeasurementConditions, measurementConditions))
          {
            e.lResult = 0;
            break;
          }
          e.lResult = 2;
          break;
        case IMCCommandEnum.GetAllSupportedMeasurementTypes:
          // Advertises a fixed list of nine measurement types; the list's capacity matches that
          // count.
          Himsa.IMC2.DataDefinitions.MeasurementTypes measurementTypes = new Himsa.IMC2.DataDefinitions.MeasurementTypes();
          List<TMeasurementType> tMeasurementTypeList = new List<TMeasurementType>(9);
          tMeasurementTypeList.Add(TMeasurementType.Reur);
          tMeasurementTypeList.Add(TMeasurementType.Reor);
          tMeasurementTypeList.Add(TMeasurementType.Reir);
          tMeasurementTypeList.Add(TMeasurementType.Uir);
          tMeasurementTypeList.Add(TMeasurementType.Rear);
          tMeasurementTypeList.Add(TMeasurementType.ReirUncompensated);
          tMeasurementTypeList.Add(TMeasurementType.Mpo);
          tMeasurementTypeList.Add(TMeasurementType.Recd);
          tMeasurementTypeList.Add(TMeasurementType.SoftPress);
          measurementTypes.MeasTypes = tMeasurementTypeList;
          e.pvData = (object) measurementTypes;
          e.lResult = 0;
          break;
        case IMCCommandEnum.GetMeasurementCurve:
          // Live data comes from the base class. Without it there is nothing to convert, and the
          // command answers 2.
          ImcCurve liveData = this.GetLiveData();
          if (liveData != null)
          {
            List<IEnumerable<MeasurementPoint>> measurementPointListList = new List<IEnumerable<MeasurementPoint>>();
            // The current curve type decides the sides. A left or right code adds one point list
            // and a binaural code adds both, left first and then right.
            if (this.IsLeft(this.imcMeasurementSettings.TIGCurveTypeCode) || this.IsBinaural(this.imcMeasurementSettings.TIGCurveTypeCode))
            {
              IEnumerable<MeasurementPoint> collection = this.ConvertDataCurve(ActionSide.Left, liveData);
              measurementPointListList.Add(collection);
            }
            if (this.IsRight(this.imcMeasurementSettings.TIGCurveTypeCode) || this.IsBinaural(this.imcMeasurementSettings.TIGCurveTypeCode))
            {
              IEnumerable<MeasurementPoint> measurementPoints = this.ConvertDataCurve(ActionSide.Right, liveData);
              measurementPointListList.Add(measurementPoints);
            }
            e.pvData = (object) measurementPointListList;
            e.lResult = 0;
            break;
          }
          e.lResult = 2;
          break;
        case IMCCommandEnum.GetTargetCurve:
          TrackingAnalyst.Instance.TrackFeature("PmmImc2Commands.GetTargetCurve");
          // The request is only counted by the tracker; target curves are never returned, and the
          // answer is always 2.
          e.lResult = 2;
          break;
        case IMCCommandEnum.SetTargetCurve:
          if (this.IsMeasurementRunning())
          {
            e.lResult = 1;
            break;
          }
          if (this.IsDataObjectValid(e.pvData, typeof (Himsa.IMC2.DataDefinitions.TargetCurve)))
          {
            Himsa.IMC2.DataDefinitions.TargetCurve targetCurve = (Himsa.IMC2.DataDefinitions.TargetCurve) e.pvData;
            // Each requested side gets three target entries. Each ImcTargetCurve wraps the same
            // client curve under a different curve type code.
            if (targetCurve.TargetConditions.Side == Himsa.IMC2.DataDefinitions.TSide.Left || targetCurve.TargetConditions.Side == Himsa.IMC2.DataDefinitions.TSide.Both)
            {
              this.SetTargetCurve(new ImcTargetCurve(targetCurve, TIGCurveTypeCode.ReirLeft));
              this.SetTargetCurve(new ImcTargetCurve(targetCurve, TIGCurveTypeCode.RearLeft));
              this.SetTargetCurve(new ImcTargetCurve(targetCurve, TIGCurveTypeCode.ReurUncompensated));
            }
            if (targetCurve.TargetConditions.Side == Himsa.IMC2.DataDefinitions.TSide.Right || targetCurve.TargetConditions.Side == Himsa.IMC2.DataDefinitions.TSide.Both)
            {
              this.SetTargetCurve(new ImcTargetCurve(targetCurve, TIGCurveTypeCode.ReirRight));
              this.SetTargetCurve(new ImcTargetCurve(targetCurve, TIGCurveTypeCode.RearRight));
              this.SetTargetCurve(new ImcTargetCurve(targetCurve, TIGCurveTypeCode.ReurUncompensatedRight));
            }
          }
          break;
        case IMCCommandEnum.ClearCurves:
          if (this.IsMeasurementRunning())
          {
            e.lResult = 1;
            break;
          }
          // A null payload means clear everything: the stored records of the left ear and then the
          // right ear are removed.
          if (e.pvData == null)
          {
            this.storage.ClearAllMeasurementRecords(EarStates.Left, false);
            this.storage.ClearAllMeasurementRecords(EarStates.Right, false);
            e.lResult = 0;
            break;
          }
          if (this.IsDataObjectValid(e.pvData, typeof (Himsa.IMC2.DataDefinitions.ClearCurves)))
          {
            Himsa.IMC2.DataDefinitions.ClearCurves clearCurves = (Himsa.IMC2.DataDefinitions.ClearCurves) e.pvData;
            // Curve type codes are grouped by modality. REUG or REUR removes unaided data, REOR
            // removes occluded data, and either RECD code removes RECD data; each deletion covers
            // both ears at index 0.
            if (clearCurves.Curves.Any(x => x.Item2 == TCurveTypeCode.Reug) || clearCurves.Curves.Any(x => x.Item2 == TCurveTypeCode.Reur))
              this.DeleteDataEntries(0, EarStates.Both, TestModality.Unaided);
            if (clearCurves.Curves.Any(x => x.Item2 == TCurveTypeCode.Reor))
              this.DeleteDataEntries(0, EarStates.Both, TestModality.Occluded);
            if (clearCurves.Curves.Any(x => x.Item2 == TCurveTypeCode.RecdCoupler) || clearCurves.Curves.Any(x => x.Item2 == TCurveTypeCode.RecdRealEar))
              this.DeleteDataEntries(0, EarStates.Both, TestModality.Recd);
            // Only the first aided-type entry (REAR, REAG, REIG or MPO) is used. Its index is
            // clamped to 0..4, so -3 becomes 0, 2 stays 2 and 9 becomes 4.
            Tuple<int, TCurveTypeCode> aidedCurve = clearCurves.Curves.FirstOrDefault(x => x.Item2 == TCurveTypeCode.Rear || x.Item2 == TCurveTypeCode.Reag || x.Item2 == TCurveTypeCode.Reig || x.Item2 == TCurveTypeCode.Mpo);
            if (aidedCurve != null)
            {
              int curveIndex = aidedCurve.Item1 < 0 ? 0 : (aidedCurve.Item1 < 4 ? aidedCurve.Item1 : 4);
              this.DeleteDataEntries(curveIndex, EarStates.Both, TestModality.Aided);
            }
            e.lResult = 0;
            break;
          }
          e.lResult = 4;
          break;
        case IMCCommandEnum.SetDisplaySide:
          // An unboxing cast. Any value other than Left or Right, including Both, shows both
          // sides.
          Himsa.IMC2.DataDefinitions.TSide displaySide = (Himsa.IMC2.DataDefinitions.TSide) e.pvData;
          if (displaySide == Himsa.IMC2.DataDefinitions.TSide.Left)
            this.RaiseRemMnuViewLeftEvent();
          else if (displaySide == Himsa.IMC2.DataDefinitions.TSide.Right)
            this.RaiseRemMnuViewRightEvent();
          else
            this.RaiseRemMnuViewLeftRightEvent();
          e.lResult = 0;
          break;
        case IMCCommandEnum.SetProbeTubeCalibration:
          TrackingAnalyst.Instance.TrackFeature("PmmImc2Commands.ProbeTubeCalibration");
          // A running measurement answers 1 before the payload is checked. After that, a payload
          // of the wrong type answers 4.
          if (!this.IsMeasurementRunning())
          {
            if (this.IsDataObjectValid(e.pvData, typeof (Himsa.IMC2.DataDefinitions.ProbeCalibration)))
            {
              bool calibrateMicrophonePairs = false;
              Himsa.IMC2.DataDefinitions.ProbeCalibration pvData = (Himsa.IMC2.DataDefinitions.ProbeCalibration) e.pvData;
              // Any UI status other than SilentMode also requests microphone-pair calibration. The
              // side is stored before calibration starts, so SendDataSet can filter the probe-mode
              // data that follows.
              if (pvData.UIStatus != Himsa.IMC2.DataDefinitions.ShowMode.SilentMode)
                calibrateMicrophonePairs = true;
              this._probeTubeCalibrationEar = this.ConvertTSide2EarStates(pvData.Side);
              this.InitiateTubeCalibration(calibrateMicrophonePairs, true);
              e.lResult = 0;
              break;
            }
            e.lResult = 4;
            break;
          }
          e.lResult = 1;
          break;
        case IMCCommandEnum.StartMeasurement:
          TrackingAnalyst.Instance.TrackFeature("PmmImc2Commands.StartMeasurement");
          // Passes on the suppressChirp flag last set by SetChirpResponse, together with the
          // client's lParam. Any result other than Ok or MeasurementInProgress is reported as 4.
          TOCResult tocResult = this.CheckReadyAndStartMeasurement(IMCCommandHandler.ImcMeasurementMode.Imc2, this.suppressChirp, e.lParam);
          switch (tocResult)
          {
            case TOCResult.Ok:
              e.lResult = 0;
              break;
            case TOCResult.MeasurementInProgress:
              e.lResult = 1;
              break;
            default:
              e.lResult = 4;
              break;
          }
          break;
        case IMCCommandEnum.StopMeasurement:
          // Always answers 0, whether or not StopMeasurement does anything for the given lParam.
          this.StopMeasurement(e.lParam);
          e.lResult = 0;
          break;
        case IMCCommandEnum.RetrieveMeasurement:
          if (!this.IsMeasurementRunning())
          {
            // Data is stored only when no measurement is running. Otherwise the command answers 1
            // and stores nothing.
            this.StoreData();
            e.lResult = 0;
            break;
          }
          e.lResult = 1;
          break;
        case IMCCommandEnum.SetDescription:
          // The description must be exactly a string; null or any other type is rejected with 4.
          if (this.IsDataObjectValid(e.pvData, typeof (string)))
          {
            this.MeasurementDescription = (string) e.pvData;
            e.lResult = 0;
            break;
          }
          e.lResult = 4;
          break;
        case IMCCommandEnum.SetOpenRemMeasurementMode:
          if (!this.IsMeasurementRunning())
          {
            if (this.IsDataObjectValid(e.pvData, typeof (TMeasurementCalibrationMode)))
            {
              bool enable;
              TMeasurementCalibrationMode pvData = (TMeasurementCalibrationMode) e.pvData;
              OdsTrace.Instance.WriteVerbose(string.Format("IMC2: MeasurementMode pvData={0}", (object) pvData.ToString()));
              // Only Open enables open REM; every other calibration mode value disables it.
              if (pvData == TMeasurementCalibrationMode.Open)
                enable = true;
              else
                enable = false;
              this.EnableOpenRem(enable, false, false);
              e.lResult = 0;
              break;
            }
            e.lResult = 4;
            break;
          }
          e.lResult = 1;
          break;
        case IMCCommandEnum.InitiateOpenRemCalibration:
          if (!this.IsMeasurementRunning())
          {
            // The current module visibility is passed on to the open REM calibration.
            this.InitiateOpenRemCalibration(this.ModuleVisible);
            e.lResult = 0;
            break;
          }
          e.lResult = 1;
          break;
        case IMCCommandEnum.SetChirpResponse:
          if (this.IsMeasurementRunning())
          {
            e.lResult = 1;
            break;
          }
          // The flag is cleared on every accepted call. It is set again only when lParam is 0 and
          // the calibration status check reports speaker chirp warnings, so any nonzero lParam
          // leaves it cleared.
          this.suppressChirp = false;
          e.lResult = 0;
          if (e.lParam == 0 && CalibrationStatusSpecifierHelper.Is(this.CheckCalibrationStatus(CalibrationStatusSpecifier.SpeakerChirpWarnings), CalibrationStatusSpecifier.SpeakerChirpWarnings))
          {
            this.suppressChirp = true;
            break;
          }
          break;
        case IMCCommandEnum.PrepareSystem:
          // Warnings are switched to ignored before the payload is cast. A payload of the wrong
          // type therefore throws to the outer handler with the flag already set.
          this.IgnoreWarnings = true;
          TrackingAnalyst.Instance.TrackFeature("PmmImc2Commands.PrepareSystem");
          Himsa.IMC2.DataDefinitions.PrepareSystem prepareSystem = (Himsa.IMC2.DataDefinitions.PrepareSystem) e.pvData;
          OdsTrace.Instance.WriteVerbose(string.Format("IMC2: PrepareSystem called SubSystem={0} UIStatus={1}", (object) prepareSystem.SubSystem.ToString(), (object) prepareSystem.UIStatus.ToString()));
          if (prepareSystem.UIStatus == ShowModePrepareSystem.FullMode)
          {
            // The ready-request flag is raised only for the duration of the readiness check. The
            // finally block lowers it again even if the check throws.
            this.deviceHandling.IsReadyRequestActive = true;
            ConfigurationStatus configurationStatus;
            // Any subsystem other than RemCoupler is treated as real-ear fitting.
            FittingMode fittingMode = prepareSystem.SubSystem != SubSystemPrepareSystem.RemCoupler ? FittingMode.SpeakerToRealEar : FittingMode.SpeakerToCoupler;
            try
            {
              configurationStatus = fittingMode != FittingMode.SpeakerToRealEar ? this.IsSystemReadyForCoupler() : this.IsSystemReadyForRealEar();
            }
            finally
            {
              this.deviceHandling.IsReadyRequestActive = false;
            }
            // OK answers 0 at once. A FreeFitNotConnected status is handled by starting
            // PrepareSystem and still answering 0. Any other status is sent as a configuration
            // event and answers 4.
            if (configurationStatus == ConfigurationStatus.OK)
              e.lResult = 0;
            else if (configurationStatus == ConfigurationStatus.FreeFitNotConnected)
            {
              OdsTrace.Instance.WriteVerbose(string.Format("IMC2: PrepareSystem called initiate connection to REM device"));
              this.PrepareSystem(fittingMode);
              e.lResult = 0;
            }
            else
            {
              this.SendConfigurationEvent(configurationStatus);
              e.lResult = 4;
            }
          }
          else
          {
            // Outside FullMode no readiness check is made: preparation starts directly and the
            // command answers 0.
            FittingMode fittingMode = prepareSystem.SubSystem != SubSystemPrepareSystem.RemCoupler ? FittingMode.SpeakerToRealEar : FittingMode.SpeakerToCoupler;
            this.PrepareSystem(fittingMode);
            e.lResult = 0;
          }
          break;
      }
    }

    /// <summary>
    /// Left and Right map one to one; every other side value, including Both, becomes
    /// EarStates.Both.
    /// </summary>
    private EarStates ConvertTSide2EarStates(TSide side)
    {
      switch (side)
      {
        case Himsa.IMC2.DataDefinitions.TSide.Left:
          return EarStates.Left;
        case Himsa.IMC2.DataDefinitions.TSide.Right:
          return EarStates.Right;
        default:
          return EarStates.Both;
      }
    }

    /// <summary>
    /// Finds the output for the x-th frequency of the 21-point table by exact frequency match and
    /// truncates it to int, so 94.7 becomes 94. When no point has that frequency, -32767 is
    /// returned. x must lie in 0..20, as it does for the caller's Enumerable.Range(0, 21).
    /// </summary>
    internal int ValueOfFrequencyOutput(int x, IEnumerable<MeasurementPoint> curve)
    {
      MeasurementPoint point = curve.FirstOrDefault(y => y.Frequency == CurveType.CurveTypes.r21Values.Values.ElementAt(x));
      if (point == null)
        return -32767;
      return (int) point.Output;
    }

    /// <summary>
    /// Requires the exact runtime type, so a derived type is rejected as well as null. Each
    /// rejection is traced with the expected and received types.
    /// </summary>
    private bool IsDataObjectValid(object obj, Type expectedType)
    {
      if (obj == null || obj.GetType() != expectedType)
      {
        OdsTrace.Instance.WriteVerbose(string.Format("IMC2: Wrong type passed through protocol. Expected: {0} Received: {1}", (object) expectedType.ToString(), (object) obj?.GetType()));
        return false;
      }
      return true;
    }

    /// <summary>
    /// In probe mode, stopping tube calibration is posted to the current synchronization context,
    /// so it happens after this method returns. In other modes, playback is stopped only for
    /// stopParam 0 or 1; other values do nothing.
    /// </summary>
    protected override void StopMeasurement(int stopParam)
    {
      if (this.imcMeasurementMode == IMCCommandHandler.ImcMeasurementMode.Probe)
        SynchronizationContext.Current.Post((SendOrPostCallback) (x => this.tubeCalibration.StopCalibration()), (object) null);
      else if (stopParam == 0 || stopParam == 1)
        this.playerControl.Play(PlayState.Stop);
    }

    /// <summary>
    /// Works on a clone, so the request stays intact for CompareMeasurementConditions. Fills
    /// imcMeasurementSettings from the request step by step, runs ValidateMeasurementParameters,
    /// then reads the settings back into the clone. The returned fields therefore show what the
    /// settings hold after validation, not what was asked.
    /// </summary>
    public Himsa.IMC2.DataDefinitions.MeasurementConditions ValidateMeasurementConditions(Himsa.IMC2.DataDefinitions.MeasurementConditions requestedMeasurementConditions)
    {
      Himsa.IMC2.DataDefinitions.MeasurementConditions measurementConditions = this.CloneMeasurementConditions(requestedMeasurementConditions);
      // The curve type comes from the requested measurement type, coupler type and side, using the
      // mapping in ConvertMeasurementType.
      this.imcMeasurementSettings.TIGCurveTypeCode = IMC2CommandHandler.ConvertMeasurementType(requestedMeasurementConditions.MeasurementIdentification, requestedMeasurementConditions.CouplerType, measurementConditions.Side);
      // Coupler711 or NoCoupler selects the 711 coupler code; every other coupler type selects
      // Ear4.
      if (requestedMeasurementConditions.CouplerType == TCouplerType.Coupler711 || requestedMeasurementConditions.CouplerType == TCouplerType.NoCoupler)
        this.imcMeasurementSettings.CouplerCode = TIGCouplerCode.IEC318_711dss;
      else
        this.imcMeasurementSettings.CouplerCode = TIGCouplerCode.Ear4;
      // Unaided and occluded curve types use the 711 code, overriding an Ear4 choice made just
      // above.
      if (this.IsReur(this.imcMeasurementSettings.TIGCurveTypeCode) || this.IsReor(this.imcMeasurementSettings.TIGCurveTypeCode))
        this.imcMeasurementSettings.CouplerCode = TIGCouplerCode.IEC318_711dss;
      // The RECD checks read the curve type set above. For this transducer type, RECD measurements
      // use the transducer id as the sound provider for both ears and the RECD signal type. All
      // other cases map the client's signal type through the signal cache.
      if (measurementConditions.TransducerType == Himsa.IMC2.DataDefinitions.TTransducerType.IMC2Mhx171)
      {
        if (this.IsRecdRealEarMeasurement() || this.IsRecdCouplerMeasurement())
        {
          this.imcMeasurementSettings.RecdSoundProviderId[BriteMex.Plugin.Rem.DataTypes.Ear.Left] = measurementConditions.TransducerId;
          this.imcMeasurementSettings.RecdSoundProviderId[BriteMex.Plugin.Rem.DataTypes.Ear.Right] = measurementConditions.TransducerId;
          this.imcMeasurementSettings.SignalType = TIGSignalType.Recd;
        }
        else
          this.imcMeasurementSettings.SignalType = this.IMCSignals.GetSignalTypeFromImc2Enum(measurementConditions.SignalType);
      }
      else
        this.imcMeasurementSettings.SignalType = this.IMCSignals.GetSignalTypeFromImc2Enum(measurementConditions.SignalType);
      // After the steps above the code is either 711 or Ear4, so this block runs for Ear4. There,
      // a Binaural2cc curve type is replaced by ReurUncompensated, and the reply's side becomes
      // Left.
      if (this.imcMeasurementSettings.CouplerCode != TIGCouplerCode.IEC318_711dss)
      {
        this.imcMeasurementSettings.CouplerCode = TIGCouplerCode.Ear4;
        if (this.IsBinaural(this.imcMeasurementSettings.TIGCurveTypeCode) && this.imcMeasurementSettings.TIGCurveTypeCode == TIGCurveTypeCode.Binaural2cc)
        {
          this.imcMeasurementSettings.TIGCurveTypeCode = TIGCurveTypeCode.ReurUncompensated;
          measurementConditions.Side = Himsa.IMC2.DataDefinitions.TSide.Left;
        }
      }
      // Client levels are stored at ten times their value, so 65 becomes 650.0. A level of 0 keeps
      // whatever level the settings already held.
      if (measurementConditions.SignalLevel != 0)
        this.imcMeasurementSettings.SignalLevel = (double) (measurementConditions.SignalLevel * 10);
      // Resolution is fixed to r4e2 whatever MeasurementResolution the request asked for.
      this.CurveResolution = CurveType.CurveTypes.Resolution.r4e2;
      this.imcMeasurementSettings.DurationTime = measurementConditions.SignalDuration;
      // Any vocal effort other than Off asks for vocal effort to be applied. The value returned to
      // the client is recalculated further down.
      this.imcMeasurementSettings.ApplyVocalEffort = measurementConditions.VocalEffort != TVocalEffort.Off;
      // For RECD, the earpiece and adapter choice is written into the shared configuration. A
      // sound hose maps to SoundHose and anything else to EarMold; no adapter maps to NoAdapter
      // and anything else to the MLE coupler adapter.
      if (this.IsRecdRealEarMeasurement() || this.IsRecdCouplerMeasurement())
      {
        this.configuration.RemMeasurementSettings.Earpiece = measurementConditions.EarPiece == TEarPiece.SoundHose ? TEarpiece.SoundHose : TEarpiece.EarMold;
        this.configuration.RemMeasurementSettings.CouplerAdapter = measurementConditions.CouplerAdapter == Himsa.IMC2.DataDefinitions.TCouplerAdapter.NoAdapter ? BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.NoAdapter : BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.MLECoupler;
      }
      // Runs after all settings are written, so the values read back below reflect any changes it
      // makes.
      this.ValidateMeasurementParameters();
      // Maps the final curve type back to a measurement identification. If none of the checks
      // match, the identification copied from the request is kept.
      if (this.IsReur(this.imcMeasurementSettings.TIGCurveTypeCode))
        measurementConditions.MeasurementIdentification = TMeasurementIdentification.Reur;
      else if (this.IsRearSpl(this.imcMeasurementSettings.TIGCurveTypeCode))
        measurementConditions.MeasurementIdentification = TMeasurementIdentification.Rear;
      else if (this.IsReirCompensated(this.imcMeasurementSettings.TIGCurveTypeCode))
        measurementConditions.MeasurementIdentification = TMeasurementIdentification.Reir;
      else if (this.IsReirUncompensated(this.imcMeasurementSettings.TIGCurveTypeCode))
        measurementConditions.MeasurementIdentification = TMeasurementIdentification.Uir;
      else if (IMCCommandHandler.IsMpo(this.imcMeasurementSettings.TIGCurveTypeCode))
        measurementConditions.MeasurementIdentification = TMeasurementIdentification.Mpo;
      else if (this.IsRecdRealEar(this.imcMeasurementSettings.TIGCurveTypeCode) || this.IsRecdCoupler(this.imcMeasurementSettings.TIGCurveTypeCode))
        measurementConditions.MeasurementIdentification = TMeasurementIdentification.Recd;
      // Only Ear4 and 711 are possible here, so the reply's coupler type is Ear or Coupler711.
      if (this.imcMeasurementSettings.CouplerCode == TIGCouplerCode.Ear4)
        measurementConditions.CouplerType = TCouplerType.Ear;
      else
        measurementConditions.CouplerType = TCouplerType.Coupler711;
      // The cast applies to SignalLevel before the division. So 655.0 gives 655 / 10 = 65, and the
      // tenth is dropped.
      measurementConditions.SignalLevel = (int) this.imcMeasurementSettings.SignalLevel / 10;
      measurementConditions.SignalDuration = this.imcMeasurementSettings.DurationTime;
      measurementConditions.SignalType = this.IMCSignals.GetSignalTypeFromImc1Enum(this.imcMeasurementSettings.SignalType);
      measurementConditions.MeasurementMode = Himsa.IMC2.DataDefinitions.TMeasurementMode.Normal;
      // A request carrying percentiles gets the fixed pair 1 and 70 back. Null or empty
      // percentiles are left as they were.
      if (measurementConditions.Percentiles != null && measurementConditions.Percentiles.Length != 0)
      {
        measurementConditions.Percentiles = new int[2]
        {
          1,
          70
        };
      }
      // With CurveResolution just set to r4e2, this reports Lo unless the property reads back
      // r4e1.
      if (this.CurveResolution == CurveType.CurveTypes.Resolution.r4e1)
        measurementConditions.MeasurementResolution = TMeasurementResolution.Hi;
      else
        measurementConditions.MeasurementResolution = TMeasurementResolution.Lo;
      // A request for Yell is kept as a computed band only when the button configuration allows
      // vocal effort. Otherwise vocal effort is switched off in both the settings and the reply.
      // Any other requested effort is replaced by the band computed from the signal level.
      if (this.imcMeasurementSettings.ApplyVocalEffort)
      {
        if (measurementConditions.VocalEffort == TVocalEffort.Yell85dbAt1m)
        {
          if (this.imcMeasurementSettings.ButtonConfig.ApplyVocalEffort)
          {
            measurementConditions.VocalEffort = this.CalculateVocalEffortValue(this.imcMeasurementSettings.SignalLevel);
          }
          else
          {
            this.imcMeasurementSettings.ApplyVocalEffort = false;
            measurementConditions.VocalEffort = TVocalEffort.Off;
          }
        }
        else
          measurementConditions.VocalEffort = this.CalculateVocalEffortValue(this.imcMeasurementSettings.SignalLevel);
      }
      else
        measurementConditions.VocalEffort = TVocalEffort.Off;
      if (this.IsRecdRealEarMeasurement() || this.IsRecdCouplerMeasurement())
      {
        measurementConditions.EarPiece = this.configuration.RemMeasurementSettings.Earpiece == TEarpiece.EarMold ? TEarPiece.Molded : TEarPiece.SoundHose;
        measurementConditions.CouplerAdapter = this.configuration.RemMeasurementSettings.CouplerAdapter == BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.NoAdapter ? Himsa.IMC2.DataDefinitions.TCouplerAdapter.NoAdapter : Himsa.IMC2.DataDefinitions.TCouplerAdapter.MLECoupler;
      }
      return measurementConditions;
    }

    /// <summary>
    /// The level is ten times the client's value. Up to 575 gives ChildMinimum, up to 725
    /// ChildWeak, below 850 Normal, and 850 or more Yell. For example, a requested 70 becomes 700
    /// and yields ChildWeak; 85 becomes 850 and yields Yell.
    /// </summary>
    private TVocalEffort CalculateVocalEffortValue(double signalLevel)
    {
      if (signalLevel <= 575.0)
        return TVocalEffort.ChildMinimum;
      if (signalLevel <= 725.0)
        return TVocalEffort.ChildWeak;
      return signalLevel < 850.0 ? TVocalEffort.Normal : TVocalEffort.Yell85dbAt1m;
    }

    /// <summary>
    /// Returns true only when the validated conditions match the request field by field. Some
    /// fields also count as matching when the request holds a wildcard value such as Unclassified,
    /// NoCoupler, NoSoundHose, Subject or NotApplicable. Others, such as side, level, duration,
    /// date and transducer id, must be equal.
    /// </summary>
    private bool CompareMeasurementConditions(
      Himsa.IMC2.DataDefinitions.MeasurementConditions requested,
      Himsa.IMC2.DataDefinitions.MeasurementConditions possible)
    {
      if (requested.AveragingTime != possible.AveragingTime)
        return false;
      if (requested.AveragingType != possible.AveragingType && requested.AveragingType != TAveragingType.Subject)
        return false;
      if (requested.CouplerAdapter != possible.CouplerAdapter && requested.CouplerAdapter != Himsa.IMC2.DataDefinitions.TCouplerAdapter.NoCoupler && requested.CouplerAdapter != Himsa.IMC2.DataDefinitions.TCouplerAdapter.Unclassified)
        return false;
      if (requested.CouplerType != possible.CouplerType && requested.CouplerType != TCouplerType.NoCoupler)
        return false;
      if (requested.Date != possible.Date)
        return false;
      if (requested.DevTypeCode != possible.DevTypeCode)
        return false;
      if (requested.EarPiece != possible.EarPiece && requested.EarPiece != TEarPiece.NoSoundHose)
        return false;
      if (requested.FreeFieldAngle != possible.FreeFieldAngle)
        return false;
      if (requested.ManufactureCode != possible.ManufactureCode)
        return false;
      if (requested.MeasurementIdentification != possible.MeasurementIdentification && requested.MeasurementIdentification != TMeasurementIdentification.Unclassified)
        return false;
      if (requested.MeasurementMode != possible.MeasurementMode && requested.MeasurementMode != Himsa.IMC2.DataDefinitions.TMeasurementMode.NotApplicable)
        return false;
      if (requested.MeasurementResolution != possible.MeasurementResolution && requested.MeasurementResolution != TMeasurementResolution.Unclassified)
        return false;
      if (requested.MLECorrection != possible.MLECorrection && requested.MLECorrection != TMLECorrection.None)
        return false;
      if (requested.ModuleID != possible.ModuleID)
        return false;
      // Percentiles are compared only when the request has any. Since validation returns 1 and 70
      // for any non-empty request, a request of 1 and 90 fails on the second value and a request
      // of three values fails on length.
      if (requested.Percentiles != null && requested.Percentiles.Length != 0)
      {
        if (requested.Percentiles.Length != possible.Percentiles.Length)
          return false;
        if (requested.Percentiles[0] != possible.Percentiles[0])
          return false;
        if (requested.Percentiles.Length > 1 && requested.Percentiles[1] != possible.Percentiles[1])
          return false;
      }
      if (requested.ReferenceMicrophonePostion != possible.ReferenceMicrophonePostion && requested.ReferenceMicrophonePostion != Himsa.IMC2.DataDefinitions.TReferenceMicrophonePosition.Unclassified)
        return false;
      if (requested.Side != possible.Side)
        return false;
      if (requested.SignalDuration != possible.SignalDuration)
        return false;
      if (requested.SignalFrequencyRange != possible.SignalFrequencyRange)
        return false;
      if (requested.SignalLevel != possible.SignalLevel)
        return false;
      if (requested.SignalOutput != possible.SignalOutput && requested.SignalOutput != TSignalOutput.Unclassified)
        return false;
      if (requested.SignalType != possible.SignalType && requested.SignalType != TSignalType.Unclassified)
        return false;
      if (requested.TransducerId != possible.TransducerId)
        return false;
      if (requested.TransducerType != possible.TransducerType && requested.TransducerType != Himsa.IMC2.DataDefinitions.TTransducerType.Unclassified)
        return false;
      // A request for Yell accepts whatever effort validation returned, since validation may
      // replace it.
      return requested.VocalEffort == possible.VocalEffort || requested.VocalEffort == TVocalEffort.Yell85dbAt1m;
    }

    /// <summary>
    /// The side picks the binaural, left or right code of each measurement type; a side outside
    /// Both, Left and Right leaves None. RECD is split by coupler type: only Coupler711 gives
    /// coupler codes, and any other type gives real-ear codes. Unknown measurement types fall back
    /// to the REUR codes, with Binaural for both sides.
    /// </summary>
    private static TIGCurveTypeCode ConvertMeasurementType(
      TMeasurementIdentification measurementIdentification,
      TCouplerType couplerType,
      Himsa.IMC2.DataDefinitions.TSide side)
    {
      TIGCurveTypeCode tigCurveTypeCode = TIGCurveTypeCode.None;
      switch (measurementIdentification)
      {
        case TMeasurementIdentification.Reur:
          if (side == Himsa.IMC2.DataDefinitions.TSide.Both)
            tigCurveTypeCode = TIGCurveTypeCode.Binaural;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Left)
            tigCurveTypeCode = TIGCurveTypeCode.ReurLeft;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Right)
            tigCurveTypeCode = TIGCurveTypeCode.ReurRight;
          break;
        case TMeasurementIdentification.Reor:
          if (side == Himsa.IMC2.DataDefinitions.TSide.Both)
            tigCurveTypeCode = TIGCurveTypeCode.ReorBinaural;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Left)
            tigCurveTypeCode = TIGCurveTypeCode.ReorLeft;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Right)
            tigCurveTypeCode = TIGCurveTypeCode.ReorRight;
          break;
        case TMeasurementIdentification.Rear:
          if (side == Himsa.IMC2.DataDefinitions.TSide.Both)
            tigCurveTypeCode = TIGCurveTypeCode.RearBinaural;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Left)
            tigCurveTypeCode = TIGCurveTypeCode.RearLeft;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Right)
            tigCurveTypeCode = TIGCurveTypeCode.RearRight;
          break;
        case TMeasurementIdentification.Reir:
          if (side == Himsa.IMC2.DataDefinitions.TSide.Both)
            tigCurveTypeCode = TIGCurveTypeCode.ReirBinaural;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Left)
            tigCurveTypeCode = TIGCurveTypeCode.ReirLeft;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Right)
            tigCurveTypeCode = TIGCurveTypeCode.ReirRight;
          break;
        case TMeasurementIdentification.Uir:
          if (side == Himsa.IMC2.DataDefinitions.TSide.Both)
            tigCurveTypeCode = TIGCurveTypeCode.ReirUncompensatedBinaural;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Left)
            tigCurveTypeCode = TIGCurveTypeCode.ReirUncompensatedLeft;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Right)
            tigCurveTypeCode = TIGCurveTypeCode.ReirUncompensatedRight;
          break;
        case TMeasurementIdentification.Mpo:
          if (side == Himsa.IMC2.DataDefinitions.TSide.Both)
            tigCurveTypeCode = TIGCurveTypeCode.MpoBinaural;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Left)
            tigCurveTypeCode = TIGCurveTypeCode.MpoLeft;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Right)
            tigCurveTypeCode = TIGCurveTypeCode.MpoRight;
          break;
        case TMeasurementIdentification.Recd:
          if (couplerType == TCouplerType.Coupler711)
          {
            if (side == Himsa.IMC2.DataDefinitions.TSide.Both)
              tigCurveTypeCode = TIGCurveTypeCode.RecdCouplerBinaural;
            if (side == Himsa.IMC2.DataDefinitions.TSide.Left)
              tigCurveTypeCode = TIGCurveTypeCode.RecdCouplerLeft;
            if (side == Himsa.IMC2.DataDefinitions.TSide.Right)
              tigCurveTypeCode = TIGCurveTypeCode.RecdCouplerRight;
          }
          else
          {
            if (side == Himsa.IMC2.DataDefinitions.TSide.Both)
              tigCurveTypeCode = TIGCurveTypeCode.RecdRealEarBinaural;
            if (side == Himsa.IMC2.DataDefinitions.TSide.Left)
              tigCurveTypeCode = TIGCurveTypeCode.RecdRealEarLeft;
            if (side == Himsa.IMC2.DataDefinitions.TSide.Right)
              tigCurveTypeCode = TIGCurveTypeCode.RecdRealEarRight;
          }
          break;
        default:
          if (side == Himsa.IMC2.DataDefinitions.TSide.Both)
            tigCurveTypeCode = TIGCurveTypeCode.Binaural;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Left)
            tigCurveTypeCode = TIGCurveTypeCode.ReurLeft;
          if (side == Himsa.IMC2.DataDefinitions.TSide.Right)
            tigCurveTypeCode = TIGCurveTypeCode.ReurRight;
          break;
      }
      return tigCurveTypeCode;
    }

    /// <summary>
    /// Copies the condition fields one by one. The percentile array is copied into a new array, so
    /// changing the clone's array leaves the request untouched; a null array stays null.
    /// </summary>
    private Himsa.IMC2.DataDefinitions.MeasurementConditions CloneMeasurementConditions(Himsa.IMC2.DataDefinitions.MeasurementConditions measurementConditions)
    {
      Himsa.IMC2.DataDefinitions.MeasurementConditions clone = new Himsa.IMC2.DataDefinitions.MeasurementConditions();
      clone.AveragingTime = measurementConditions.AveragingTime;
      clone.AveragingType = measurementConditions.AveragingType;
      clone.CouplerAdapter = measurementConditions.CouplerAdapter;
      clone.CouplerType = measurementConditions.CouplerType;
      clone.Date = measurementConditions.Date;
      clone.DevTypeCode = measurementConditions.DevTypeCode;
      clone.EarPiece = measurementConditions.EarPiece;
      clone.FreeFieldAngle = measurementConditions.FreeFieldAngle;
      clone.ManufactureCode = measurementConditions.ManufactureCode;
      clone.MeasurementIdentification = measurementConditions.MeasurementIdentification;
      clone.MeasurementMode = measurementConditions.MeasurementMode;
      clone.MeasurementResolution = measurementConditions.MeasurementResolution;
      clone.MLECorrection = measurementConditions.MLECorrection;
      clone.ModuleID = measurementConditions.ModuleID;
      if (measurementConditions.Percentiles != null)
      {
        clone.Percentiles = new int[measurementConditions.Percentiles.Length];
        for (int index = 0; index < measurementConditions.Percentiles.Length; ++index)
          clone.Percentiles[index] = measurementConditions.Percentiles[index];
      }
      clone.ReferenceMicrophonePostion = measurementConditions.ReferenceMicrophonePostion;
      clone.Side = measurementConditions.Side;
      clone.SignalDuration = measurementConditions.SignalDuration;
      clone.SignalFrequencyRange = measurementConditions.SignalFrequencyRange;
      clone.SignalLevel = measurementConditions.SignalLevel;
      clone.SignalOutput = measurementConditions.SignalOutput;
      clone.SignalType = measurementConditions.SignalType;
      clone.TransducerId = measurementConditions.TransducerId;
      clone.TransducerType = measurementConditions.TransducerType;
      clone.VocalEffort = measurementConditions.VocalEffort;
      return clone;
    }

    /// <summary>
    /// Turns a point from the measurement pipeline into a DataReady message for the client. The
    /// point's Input holds the kind of event and its Output holds the value. A kind with no case
    /// still sends the message, with its fields left at their defaults.
    /// </summary>
    private void HandleSpecialPoint(object data)
    {
      Himsa.IMC2.DataDefinitions.DataReady dataReady = new Himsa.IMC2.DataDefinitions.DataReady();
      TIGPoint tigPoint = (TIGPoint) data;
      SpecialPoint input = (SpecialPoint) tigPoint.Input;
      switch (input)
      {
        case SpecialPoint.ChirpCalibrate:
          dataReady.Status = DataReadyType.ChirpCalibration;
          ImcCalibrationResult output1 = (ImcCalibrationResult) tigPoint.Output;
          dataReady.StatusText = this.GetChirpCalibrationStatusText(output1);
          break;
        case SpecialPoint.ConfigurationStatus:
          dataReady.Status = DataReadyType.ConfigurationStatus;
          ConfigurationStatus output2 = (ConfigurationStatus) tigPoint.Output;
          dataReady.StatusText = this.GetConfigurationStatusText(output2);
          break;
        case SpecialPoint.MeasurementStart:
          dataReady.Status = DataReadyType.MeasurementStarted;
          break;
        // The end of a measurement produces no Himsa.IMC2.DataDefinitions.DataReady message at all.
        case SpecialPoint.MeasurementEnd:
          return;
        case SpecialPoint.Ping:
          dataReady.Status = DataReadyType.KeepAlive;
          dataReady.StatusText = "Heart Beat";
          break;
        // Measurement data is sent once per matching side, reusing the same Himsa.IMC2.DataDefinitions.DataReady object. The
        // method returns here, so the common send at the end is skipped.
        case SpecialPoint.Data:
          // The same object is cast a second time, to TIGPointEx, to reach the curve. SendDataSet
          // decides separately for each side whether it is sent.
          ImcCurve imcCurve = ((TIGPointEx<ImcCurve>) data).Data;
          if (this.SendDataSet(ActionSide.Left, imcCurve.ActionSide))
          {
            dataReady.Side = Himsa.IMC2.DataDefinitions.TSide.Left;
            dataReady.Data = this.ConvertDataCurve(ActionSide.Left, imcCurve);
            dataReady.Status = DataReadyType.MeasurementData;
            dataReady.StatusText = "";
            this.imcHandler.IMCDataReady((object) dataReady);
          }
          if (this.SendDataSet(ActionSide.Right, imcCurve.ActionSide))
          {
            dataReady.Side = Himsa.IMC2.DataDefinitions.TSide.Right;
            dataReady.Data = this.ConvertDataCurve(ActionSide.Right, imcCurve);
            dataReady.Status = DataReadyType.MeasurementData;
            dataReady.StatusText = "";
            this.imcHandler.IMCDataReady((object) dataReady);
          }
          return;
        case SpecialPoint.DeviceStatus:
          dataReady.Status = DataReadyType.DeviceStatus;
          // Device status and sound-level calibration send the enum name as text, not a localized
          // string.
          dataReady.StatusText = ((ConfigurationStatus) ((TIGPoint) data).Output).ToString();
          break;
        case SpecialPoint.SoundLevelCalibrate:
          dataReady.Status = DataReadyType.SoundLevelCalibration;
          dataReady.StatusText = ((ImcCalibrationResult) ((TIGPoint) data).Output).ToString();
          break;
      }
      this.imcHandler.IMCDataReady((object) dataReady);
    }

    /// <summary>
    /// Get ChirpCalibrationStatusText for failure status.
    /// </summary>
    /// <param name="result">The status.</param>
    /// <returns>Status text.</returns>
    private string GetChirpCalibrationStatusText(ImcCalibrationResult result)
    {
      // Known results, including OK, map to localized strings. Any value without a case falls back
      // to the enum name.
      switch (result)
      {
        case ImcCalibrationResult.CalibrationAborted:
          return StringResource.strChirpCalibrationCancelled;
        case ImcCalibrationResult.VolumeTooHigh:
          return StringResource.strSignalTooLoud;
        case ImcCalibrationResult.VolumeTooLow:
          return StringResource.strSignalTooLow;
        case ImcCalibrationResult.OK:
          return StringResource.strSuccess;
        case ImcCalibrationResult.SignalUnstable:
          return StringResource.strSignalUnstable;
        case ImcCalibrationResult.CalibrationFailure:
          return StringResource.strChirpCalibrationUnsuccessful;
        default:
          return result.ToString();
      }
    }

    /// <summary>
    /// Get ConfigurationStatusText for failure status.
    /// </summary>
    /// <param name="status">The status.</param>
    /// <returns>Status text.</returns>
    private string GetConfigurationStatusText(ConfigurationStatus status)
    {
      // FailureWhileGainSetupProcess, and any status without a case, are returned as their enum
      // name.
      switch (status)
      {
        case ConfigurationStatus.OK:
          return StringResource.strReady;
        case ConfigurationStatus.NotConfigured:
          return StringResource.strNoSoundDeviceDefined;
        case ConfigurationStatus.PortConnectionNeeded:
          return StringResource.strPowerOnRequired;
        case ConfigurationStatus.NoWindowCalibration:
          return StringResource.NoRoomCalibration;
        case ConfigurationStatus.SpeakerCalibrationOverdue:
          return StringResource.SpeakerCalibrationOverdue;
        case ConfigurationStatus.NoDeviceSelected:
          return StringResource.strNoRemdeviceSelected;
        case ConfigurationStatus.FirmwareUpgradable:
          return StringResource.strFreeFitFirmwareUpgradeAvailable;
        case ConfigurationStatus.RefMicCalibrationExpired:
          return StringResource.strRefMicCalibrationExpired;
        case ConfigurationStatus.FreeFitNotConnected:
          return StringResource.strDeviceFreeFitNotConnected;
        case ConfigurationStatus.NoFunction:
          return StringResource.strTestChamberNotConnected;
        case ConfigurationStatus.AccessDenied:
          return StringResource.strTestChamberAccessDenied;
        case ConfigurationStatus.FirmwareUpgradeRequired:
          return StringResource.strTestChamberFirmwareUpgradeAvailable;
        case ConfigurationStatus.HitBoxRefMicCalibrationExpired:
          return StringResource.strHitBoxRefMicCalibrationExpired;
        case ConfigurationStatus.HitBoxCouplerMicCalibrationExpired:
          return StringResource.strHitBoxCouplerMicCalibrationExpired;
        case ConfigurationStatus.NoOtoAirAvailable:
          return StringResource.strNoOtoAirAvailable;
        case ConfigurationStatus.FailureWhileGainSetupProcess:
          return status.ToString();
        default:
          return status.ToString();
      }
    }

    /// <summary>
    /// Decides whether data is forwarded for one side. In probe mode only data measured on both
    /// sides passes, and only for the ear stored by SetProbeTubeCalibration, or for either side
    /// when that ear is Both. In other modes, data passes when it covers both sides or matches the
    /// side asked about.
    /// </summary>
    private bool SendDataSet(ActionSide actionSide, ActionSide dataActionSide)
    {
      if (this.imcMeasurementMode == IMCCommandHandler.ImcMeasurementMode.Probe)
      {
        if (dataActionSide == ActionSide.Both)
        {
          if (this._probeTubeCalibrationEar == EarStates.Left && actionSide == ActionSide.Left || this._probeTubeCalibrationEar == EarStates.Right && actionSide == ActionSide.Right || this._probeTubeCalibrationEar == EarStates.Both)
            return true;
        }
      }
      else if (dataActionSide == ActionSide.Both || dataActionSide == actionSide)
        return true;
      return false;
    }

    /// <summary>
    /// Groups error codes into IMC error categories. A code without a case keeps the ErrorType a
    /// new ErrorInfo starts with. The message is passed through unchanged.
    /// </summary>
    private static Himsa.IMC2.DataDefinitions.ErrorInfo ConvertToImc2ErrorInfo(ErrorCode errorCode, string errorMessage)
    {
      Himsa.IMC2.DataDefinitions.ErrorInfo errorInfo = new Himsa.IMC2.DataDefinitions.ErrorInfo();
      switch (errorCode)
      {
        case ErrorCode.ErrorDeviceNotSelected:
        case ErrorCode.ErrorRealEarMeasurementNotAvailable:
        case ErrorCode.ErrorIntensityOfAmbientSoundLoud:
        case ErrorCode.ErrorSoundDeviceNotConfigured:
          errorInfo.ErrorType = IMCErrorType.DeviceHardwareProblem;
          break;
        case ErrorCode.ErrorNoResponseFromRemapStarter:
        case ErrorCode.ErrorRequestToDeviceInProgress:
        case ErrorCode.ErrorMessageFromDevice:
        case ErrorCode.ErrorMessageFromDeviceAspects:
        case ErrorCode.ErrorRemDeviceError:
        case ErrorCode.ErrorNoDeviceError:
        case ErrorCode.ErrorMeasurementRequestError:
        case ErrorCode.ErrorTooManyRequestsWhileDeviceBusy:
        case ErrorCode.ErrorDeviceConnectionPortNotSelected:
        case ErrorCode.ErrorDeviceConnectionProtocolNotSupported:
        case ErrorCode.ErrorDeviceConnectionWrongPort:
        case ErrorCode.ErrorDeviceConnectionNoPortIdentifierPossible:
        case ErrorCode.InvalidParameterMicrophonePosition:
        case ErrorCode.ErrorClientRequiresSoftwareUpdate:
        case ErrorCode.ErrorRemDeviceFirmwareDowngradeAttempt:
        case ErrorCode.ErrorRemDeviceFirmwareDowngradeRollback:
        case ErrorCode.ErrorNoRemapAvailable:
        case ErrorCode.ErrorTooManyChirpsInCache:
        case ErrorCode.ErrorAccessDenied:
        case ErrorCode.ErrorImcProtocol:
        case ErrorCode.InvalidParameterSignalOutput:
          errorInfo.ErrorType = IMCErrorType.CommunicationProblem;
          break;
        case ErrorCode.ErrorNoResponseFromPlugin:
        case ErrorCode.ErrorPluginTimeout:
        case ErrorCode.ErrorPluginTargetNotLoaded:
          errorInfo.ErrorType = IMCErrorType.PMError_General_NoResponseReceived;
          break;
        case ErrorCode.ErrorMissingChirpCalibrationToRetrieveMeasurement:
        case ErrorCode.ErrorMissingGainCalibrationToRetrieveMeasurement:
        case ErrorCode.ErrorRemSystemNotCalibrated:
        case ErrorCode.ErrorMicrophonePairCalibrationRequired:
        case ErrorCode.ErrorMicrophonePairCalibrationExpired:
        case ErrorCode.ErrorMissingOpenRemCalibration:
        case ErrorCode.ErrorOpenRemCalibrationLimitViolation:
        case ErrorCode.ErrorMissingRefMicCalibration:
        case ErrorCode.ErrorMissingCouplerMicCalibration:
          errorInfo.ErrorType = IMCErrorType.CalibrationNeeded;
          break;
        case ErrorCode.ErrorDuringTubeCalibration:
          errorInfo.ErrorType = IMCErrorType.ProbeTubeCalibration;
          break;
        case ErrorCode.ErrorParameterNotFromImcType:
        case ErrorCode.ErrorRequestedCurveNotFromImcType:
        case ErrorCode.InvalidParameterEarPieceEarrow:
        case ErrorCode.InvalidParameterEarMicDistance:
        case ErrorCode.InvalidParameterMeasurementType:
        case ErrorCode.InvalidParameterSignalType:
        case ErrorCode.InvalidParameterCouplerType:
        case ErrorCode.InvalidParameterSignalLevel:
        case ErrorCode.InvalidParameterVocalEffort:
        case ErrorCode.InvalidParameterDuration:
        case ErrorCode.InvalidParameterSignalFrequencyRange:
        case ErrorCode.InvalidParameterStimulusByEar:
        case ErrorCode.InvalidParameterGender:
        case ErrorCode.InvalidParameterContactType:
        case ErrorCode.InvalidParameterTonotopicConstant:
        case ErrorCode.InvalidParameterShowMode:
        case ErrorCode.InvalidParameterMeasurementRooms:
          errorInfo.ErrorType = IMCErrorType.ParamaterError;
          break;
      }
      errorInfo.StatusText = errorMessage;
      return errorInfo;
    }

    /// <summary>
    /// Reads curve arrays from the ImcCurve by index. For I/O curves the left side uses array 0 as
    /// input and 1 as output. For gain curves the left side is array 0 and the right side array 1.
    /// Any side other than Left or Right returns null.
    /// </summary>
    private IEnumerable<MeasurementPoint> ConvertDataCurve(ActionSide side, ImcCurve imcCurve)
    {
      List<MeasurementPoint> measurementPointList = new List<MeasurementPoint>();
      int index;
      if (side == ActionSide.Left)
      {
        if (imcCurve.DataContent == DataContent.IoCurve)
        {
          index = 0;
          // The point count follows the length of the first array used. The paired array,
          // insertion gain and percentile arrays are indexed with the same x.
          for (int x = 0; x < imcCurve[index].Length; ++x)
            measurementPointList.Add(this.GetPointIo(imcCurve.CurveResolution, imcCurve[index], imcCurve[index + 1], imcCurve.InsertionGainLeft, imcCurve.PercentileLeft, x));
        }
        else
        {
          index = 0;
          for (int x = 0; x < imcCurve[index].Length; ++x)
            measurementPointList.Add(this.GetPointGain(imcCurve.CurveResolution, imcCurve[index], x));
        }
        return (IEnumerable<MeasurementPoint>) measurementPointList;
      }
      if (side == ActionSide.Right)
      {
        if (imcCurve.DataContent == DataContent.IoCurve)
        {
          // When the curve holds both sides, the right ear's input and output sit in arrays 2 and
          // 3. When it holds one side, that side's data is in arrays 0 and 1 even for the right
          // ear.
          index = imcCurve.ActionSide == ActionSide.Both ? 2 : 0;
          for (int x = 0; x < imcCurve[index].Length; ++x)
            measurementPointList.Add(this.GetPointIo(imcCurve.CurveResolution, imcCurve[index], imcCurve[index + 1], imcCurve.InsertionGainRight, imcCurve.PercentileRight, x));
        }
        else
        {
          // Gain curves keep the right side at array 1 whatever the curve's own side is.
          index = 1;
          for (int x = 0; x < imcCurve[index].Length; ++x)
            measurementPointList.Add(this.GetPointGain(imcCurve.CurveResolution, imcCurve[index], x));
        }
        return (IEnumerable<MeasurementPoint>) measurementPointList;
      }
      return (IEnumerable<MeasurementPoint>) null;
    }

    /// <summary>
    /// Stored values are tenths held as short, with -32767 marking a missing value. Each value is
    /// divided by 10 with integer division, so 655 becomes 65. The frequency is taken at position
    /// index from the 21-point table for R4E1 and from the 161-point table otherwise.
    /// </summary>
    private MeasurementPoint GetPointIo(
      ImcCurveResolution resolution,
      short[] curveInput,
      short[] curveOutput,
      short[] insertionGain,
      Dictionary<BriteMex.Plugin.Rem.Percentile, short[]> percentiles,
      int index)
    {
      MeasurementPoint measurementPoint = new MeasurementPoint();
      if (resolution == ImcCurveResolution.R4E1)
        measurementPoint.Frequency = CurveType.CurveTypes.r21Values[(CurveType.CurveTypes.R21) index];
      else
        measurementPoint.Frequency = CurveType.CurveTypes.r161Values[(CurveType.CurveTypes.R161) index];
      measurementPoint.Status = TPointStatus.Normal;
      if ((int) curveInput[index] != -32767)
        measurementPoint.Input = (Decimal) ((int) curveInput[index] / 10);
      else
        measurementPoint.Input = new Decimal(-32767);
      if ((int) curveOutput[index] != -32767)
        measurementPoint.Output = (Decimal) ((int) curveOutput[index] / 10);
      else
        measurementPoint.Output = new Decimal(-32767);
      // Insertion gain is output minus input minus the stored correction, each already scaled
      // down. Input 650, output 900 and correction 200 give 90 - 65 - 20 = 5. Any missing part
      // makes the result -32767.
      if (measurementPoint.Input != new Decimal(-32767) && measurementPoint.Output != new Decimal(-32767) && (int) insertionGain[index] != -32767)
        measurementPoint.InsertionGain = measurementPoint.Output - measurementPoint.Input - (Decimal) ((int) insertionGain[index] / 10);
      else
        measurementPoint.InsertionGain = new Decimal(-32767);
      // The P70 percentile goes to Percentile2 and P1 to Percentile1; both dictionary entries are
      // read directly.
      if ((int) percentiles[Percentile.P70][index] != -32767)
        measurementPoint.Percentile2 = (Decimal) ((int) percentiles[Percentile.P70][index] / 10);
      else
        measurementPoint.Percentile2 = new Decimal(-32767);
      if ((int) percentiles[Percentile.P1][index] != -32767)
        measurementPoint.Percentile1 = (Decimal) ((int) percentiles[Percentile.P1][index] / 10);
      else
        measurementPoint.Percentile1 = new Decimal(-32767);
      return measurementPoint;
    }

    /// <summary>
    /// Fills only frequency, status and output from a single gain curve; insertion gain and both
    /// percentiles are always -32767.
    /// </summary>
    private MeasurementPoint GetPointGain(
      ImcCurveResolution resolution,
      short[] curve,
      int index)
    {
      MeasurementPoint measurementPoint = new MeasurementPoint();
      if (resolution == ImcCurveResolution.R4E1)
        measurementPoint.Frequency = CurveType.CurveTypes.r21Values[(CurveType.CurveTypes.R21) index];
      else
        measurementPoint.Frequency = CurveType.CurveTypes.r161Values[(CurveType.CurveTypes.R161) index];
      measurementPoint.Status = TPointStatus.Normal;
      // Input is assigned only for a missing sample. Otherwise it keeps the value a new
      // MeasurementPoint starts with.
      if ((int) curve[index] == -32767)
        measurementPoint.Input = new Decimal(-32767);
      if ((int) curve[index] != -32767)
        measurementPoint.Output = (Decimal) ((int) curve[index] / 10);
      else
        measurementPoint.Output = new Decimal(-32767);
      measurementPoint.InsertionGain = new Decimal(-32767);
      measurementPoint.Percentile2 = new Decimal(-32767);
      measurementPoint.Percentile1 = new Decimal(-32767);
      return measurementPoint;
    }
  }
}
