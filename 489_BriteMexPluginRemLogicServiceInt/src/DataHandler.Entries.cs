/*
 * Builds fitting-details settings from the most recent aided record entry. It also turns UI edit
 * requests (save, delete, comment, copy or swap RECD) into ChangeRemNotification messages for the
 * kernel, and lazily loads audiogram and loudness-scaling data. Before any REM edit is sent,
 * CheckEditFft narrows the requested ears. It first drops ears whose target rule is unavailable or
 * does not match its version. It then asks the kernel, through GetEditPermission, for each
 * remaining ear not yet allowed, and caches the answer in storage[ear].REMAction.EditAllowed. The
 * methods share the storage, configuration and SendNotification state. When no listener is
 * attached, each caller chooses its own fallback: throw, warn, act directly, or do nothing.
 */
using System;
using System.Collections.Generic;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.SoundUtility;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    // the rule enum, not the rule class of the enclosing BriteMex.Plugin.Rem.Logic (491)
    using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;
  #region Service interface (interacts with the kernel)
  public partial class DataHandler : IRemDataHandler, IDataHandler, IDisposable
  {
    #region Public - Static Methods

    /// <summary>
    /// Returns null when neither ear has a usable aided entry, or when that entry's fitting-details
    /// type is not one of the recognised rules; otherwise returns the mapped settings plus the
    /// applied RECD/REUR of one ear.
    /// </summary>
    public static FittingDetailsSettings GetFittingDetailsSettingsForMostRecentCurve(Storage storage)
    {
      FittingDetailsSettings fittingDetails = new FittingDetailsSettings();
      Storage.RecordEntry recordEntry = BriteMex.Plugin.Rem.Utility.CurveHelpers.GetMostRecentRecordEntry(storage[Ear.Left].Record, storage[Ear.Right].Record, TestType.Aided);

      // A timestamp of DateTime.MinValue is treated the same as having no entry at all.
      if (recordEntry != null && recordEntry.Timestamp != DateTime.MinValue)
      {
        fittingDetails = GetFittingDetailsFromRecordEntry(recordEntry);
      }
      else
      {
        return null;
      }

      if (fittingDetails != null)
      {
        // The left ear's RECD/REUR is used whenever the left ear has at least one aided entry,
        // even if the most recent entry came from the right ear. For example, left with 2 older
        // entries and right with a newer one still copies left's applied values.
        if (storage[Ear.Left].Record[TestType.Aided].Count > 0)
        {
          SetGeneralFittingDetails(storage, Ear.Left, fittingDetails);
        }
        else
        {
          SetGeneralFittingDetails(storage, Ear.Right, fittingDetails);
        }

        return fittingDetails;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Dispatches on the runtime type of recordEntry.FittingDetails and fills only the matching
    /// InputParams property, the fitting mode and the target rule. The DSL4 and Manual branches set
    /// no client gender, and Manual also sets no birth date. Both a null entry and an unrecognised
    /// details type give null.
    /// </summary>
    public static FittingDetailsSettings GetFittingDetailsFromRecordEntry(Storage.RecordEntry recordEntry)
    {
      FittingDetailsSettings fittingDetails = new FittingDetailsSettings();

      if (recordEntry != null)
      {
        if (recordEntry.FittingDetails is BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsDsl)
        {
          fittingDetails.DslInputParams = (FittingDetailsDsl)recordEntry.FittingDetails;
          fittingDetails.FittingMode = recordEntry.FittingMode;
          fittingDetails.BirthDate = ((FittingDetailsDsl)recordEntry.FittingDetails).DslBirthDateTime;
          // FittingDetailsDsl is reported as the DSL5 rule, while the separate FittingDetailsDsl4
          // type below maps to DSL4.
          fittingDetails.TargetRule = new TargetRuleType(TargetRule.DSL5);
          fittingDetails.ClientGender = FittingDetailsTypeConverter.ToPluginGender(((FittingDetailsDsl)recordEntry.FittingDetails).DslGender);
        }
        else if (recordEntry.FittingDetails is BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsDsl4)
        {
          fittingDetails.Dsl4InputParams = (FittingDetailsDsl4)recordEntry.FittingDetails;
          fittingDetails.FittingMode = recordEntry.FittingMode;
          fittingDetails.BirthDate = ((FittingDetailsDsl4)recordEntry.FittingDetails).Dsl4BirthDateTime;
          fittingDetails.TargetRule = new TargetRuleType(TargetRule.DSL4);
        }
        else if (recordEntry.FittingDetails is BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl1)
        {
          fittingDetails.NalNl1InputParams = (FittingDetailsNalNl1)recordEntry.FittingDetails;
          fittingDetails.FittingMode = recordEntry.FittingMode;
          fittingDetails.BirthDate = ((FittingDetailsNalNl1)recordEntry.FittingDetails).NalNl1BirthDateTime;
          fittingDetails.TargetRule = new TargetRuleType(TargetRule.NAL1);
          fittingDetails.ClientGender = FittingDetailsTypeConverter.ToPluginGender(((FittingDetailsNalNl1)recordEntry.FittingDetails).NalNl1Gender);
        }
        else if (recordEntry.FittingDetails is BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2)
        {
          fittingDetails.NalNl2InputParams = (FittingDetailsNalNl2)recordEntry.FittingDetails;
          fittingDetails.FittingMode = recordEntry.FittingMode;
          fittingDetails.BirthDate = ((FittingDetailsNalNl2)recordEntry.FittingDetails).NalNl2BirthDateTime;
          fittingDetails.TargetRule = new TargetRuleType(TargetRule.NAL2);
          fittingDetails.ClientGender = FittingDetailsTypeConverter.ToPluginGender(((FittingDetailsNalNl2)recordEntry.FittingDetails).NalNl2Gender);
        }
        else if (recordEntry.FittingDetails is BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsManual)
        {
          fittingDetails.ManualInputParams = (FittingDetailsManual)recordEntry.FittingDetails;
          fittingDetails.FittingMode = recordEntry.FittingMode;
          fittingDetails.TargetRule = new TargetRuleType(TargetRule.Manual);
        }
        else if (recordEntry.FittingDetails is BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsCustom)
        {
          fittingDetails.CustomInputParams = (FittingDetailsCustom)recordEntry.FittingDetails;
          fittingDetails.FittingMode = recordEntry.FittingMode;
          fittingDetails.BirthDate = ((FittingDetailsCustom)recordEntry.FittingDetails).CustomBirthDateTime;
          // Custom rules carry their rule id inside TargetRuleType, so the specific custom rule
          // can be identified again later.
          fittingDetails.TargetRule = new TargetRuleType(TargetRule.Custom, ((FittingDetailsCustom)recordEntry.FittingDetails).CustomRuleId);
          fittingDetails.ClientGender = FittingDetailsTypeConverter.ToPluginGender(((FittingDetailsCustom)recordEntry.FittingDetails).CustomGender);
        }
        else
        {
          return null;
        }

        return fittingDetails;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Overwrites whatever AppliedRecd/AppliedReur the settings held with the values stored on the
    /// chosen ear's record.
    /// </summary>
    private static void SetGeneralFittingDetails(Storage storage, Ear ear, FittingDetailsSettings fittingDetails)
    {
      fittingDetails.AppliedRecd = storage[ear].Record.AppliedRecd;
      fittingDetails.AppliedReur = storage[ear].Record.AppliedReur;
    }



    #endregion - Public Instance Methods

    #region Internal Methods

    /// <summary>
    /// Permission and target-rule checks may silently reduce the ears or cancel the save. With no
    /// kernel listener this throws rather than saving, unlike SaveComment, which only traces a
    /// warning.
    /// </summary>
    internal void SaveMeasurement(EarStates ear, TestType testType, PlayStateInfo playStateInfo)
    {
      // CheckEditFft can send a BeginEditRemData request to the kernel as a side effect for ears
      // not yet permitted.
      EarStates editEars = CheckEditFft(ear);

      if (editEars == EarStates.None)
      {
        return;
      }

      if (SendNotification != null)
      {
        ChangeRemNotification info = new ChangeRemNotification(storage, testType, editEars, RemCurveOperation.SaveData, playStateInfo, this);
        this.Notify(info);
      }
      else
      {
        OdsTrace.Instance.WriteError("Kernel is not listening. SendNotification = null!!");
        throw new System.InvalidOperationException("Kernel is not listening. SendNotification = null!!");
      }
    }

    /// <summary>
    /// Both writes the name to both ears; None, or any other value, writes nothing.
    /// </summary>
    internal void SaveMachineName(EarStates ear)
    {
      if (ear == EarStates.Left || ear == EarStates.Both)
        SaveMachineName(Ear.Left);

      if (ear == EarStates.Right || ear == EarStates.Both)
        SaveMachineName(Ear.Right);
    }

    void SaveMachineName(Ear ear)
    {
      // Written straight onto the record with no notification, so this change does not go through
      // the kernel message.
      storage[ear].Record.MachineName = System.Environment.MachineName;
    }

    /// <summary>
    /// Same gate-then-notify flow as SaveMeasurement, but the notification always carries
    /// TestType.Recd and the per-ear coupler info for the measured RECD.
    /// </summary>
    internal void SaveMeasuredRecd(EarStates ear, TestType testType, PlayStateInfo playStateInfo, Dictionary<EarStates, CouplerInfo> couplerInfo)
    {
      EarStates editEars = CheckEditFft(ear);
      if (editEars == EarStates.None)
      {
        return;
      }

      if (SendNotification != null)
      {
        ChangeRemNotification info = new ChangeRemNotification(storage, TestType.Recd, editEars, RemCurveOperation.SaveMeasuredRecd, playStateInfo, this, couplerInfo);
        this.Notify(info);
      }
      else
      {
        OdsTrace.Instance.WriteError("Kernel is not listening. SendNotification = null!!");
        throw new System.InvalidOperationException("Kernel is not listening. SendNotification = null!!");
      }
    }

    /// <summary>
    /// Same flow again; the tuple carrying the entered RECD curve is passed through unchanged to
    /// the notification.
    /// </summary>
    internal void SaveEnteredRecd(EarStates ear, TestType testType, PlayStateInfo playStateInfo, Tuple<bool, CBCurve> enteredRecd)
    {
      EarStates editEars = CheckEditFft(ear);
      if (editEars == EarStates.None)
      {
        return;
      }

      if (SendNotification != null)
      {
        ChangeRemNotification info = new ChangeRemNotification(storage, TestType.Recd, editEars, RemCurveOperation.SaveEnteredRecd, playStateInfo, this, enteredRecd);
        this.Notify(info);
      }
      else
      {
        OdsTrace.Instance.WriteError("Kernel is not listening. SendNotification = null!!");
        throw new System.InvalidOperationException("Kernel is not listening. SendNotification = null!!");
      }
    }

    /// <summary>
    /// Returns false when the entry does not exist or no ear is editable. It returns true even
    /// without a listener, in which case only a warning is traced.
    /// </summary>
    public bool SaveComment(TestType testType, int entryID, Ear ear, string comment)
    {
      Storage.RecordEntry recordEntry = storage.GetRecordEntry(testType, ear, entryID);

      if (recordEntry == null)
      {
        return false;
      }

      // Maps the single Ear to its EarStates flag; values other than Left or Right keep the Left
      // default.
      EarStates editEars = EarStates.Left;
      switch (ear)
      {
        case Ear.Left:
          editEars = EarStates.Left;
          break;
        case Ear.Right:
          editEars = EarStates.Right;
          break;
      }
      // The ear is narrowed first by GetEditableEars and then by the target-rule and
      // kernel-permission checks in CheckEditFft.
      editEars = GetEditableEars(editEars);
      editEars = CheckEditFft(editEars);

      if (editEars == EarStates.None)
      {
        return false;
      }

      if (SendNotification != null)
      {
        ChangeRemNotification info = new ChangeRemNotification(storage, testType, editEars, RemCurveOperation.SetLegendText, new UserCommentInfo(entryID, ear, comment));
        Notify(info);
      }
      else
      {
        OdsTrace.Instance.WriteWarning("No Undo Stack available, when saving legend comment");
      }
      return true;
    }

    /// <summary>
    /// Reads the stored comment without any permission check. On false, comment stays null.
    /// </summary>
    public bool GetComment(TestType testType, int entryID, Ear ear, out string comment)
    {
      comment = null;

      Storage.RecordEntry recordEntry = storage.GetRecordEntry(testType, ear, entryID);

      if (recordEntry == null)
      {
        return false;
      }

      comment = Storage[ear].Record[testType][entryID].UserComment;

      return true;
    }

    /// <summary>
    /// The entry id travels as the notification payload. With no listener this throws, because no
    /// other path deletes a single entry.
    /// </summary>
    public void DeleteEntry(EarStates ear, TestType testType, int id)
    {
      EarStates editEars = ear;
      editEars = GetEditableEars(editEars);
      editEars = CheckEditFft(editEars);
      if (editEars == EarStates.None)
      {
        return;
      }
      if (SendNotification != null)
      {
        ChangeRemNotification info = new ChangeRemNotification(storage, testType, editEars, RemCurveOperation.DeleteCurve, id);
        Notify(info);
      }
      else
      {
        throw new InvalidOperationException("The Application is corrup!. DataHandler.DeleteEntry(..). No SendNotification listener");
      }
    }

    /// <summary>
    /// Unlike DeleteEntry, a missing listener does not throw: the entries are removed from storage
    /// directly and no undo record exists for them.
    /// </summary>
    public void DeleteAllEntries(EarStates ear, TestType testType)
    {
      EarStates editEars = ear;
      editEars = GetEditableEars(editEars);
      editEars = CheckEditFft(editEars);
      if (editEars == EarStates.None)
      {
        return;
      }
      if (SendNotification != null)
      {
        ChangeRemNotification info = new ChangeRemNotification(storage, testType, editEars, RemCurveOperation.DeleteAllCurves);
        Notify(info);
      }
      else
      {
        OdsTrace.Instance.WriteWarning("No Undo Stack available, when deleting all measurements");
        storage.DeleteAllItems(editEars, testType);
      }
    }

    /// <summary>
    /// Permission is checked for, and the notification addressed to, the ear opposite the one
    /// passed in; for example, Left checks Right. If no ear is editable, or there is no listener,
    /// nothing happens.
    /// </summary>
    public void CopyRecd(EarStates ear)
    {
      EarStates deviceEar = Rem.Types.OppositeEar(ear);
      deviceEar = GetEditableEars(deviceEar);
      deviceEar = CheckEditFft(deviceEar);

      if (deviceEar == EarStates.None)
      {
        return;
      }

      // The play state is built in the stopped state, using the applied REUR and RECD taken from
      // the configured fitting details.
      PlayStateInfo playStateInfo = new PlayStateInfo(PlayState.StopOff, true, true, null, deviceEar,
        configuration.RemMeasurementSettings.FittingDetails.AppliedReur, configuration.RemMeasurementSettings.FittingDetails.AppliedRecd, null);

      if (SendNotification != null)
      {
        ChangeRemNotification info = new ChangeRemNotification(storage, TestType.Recd, deviceEar, RemCurveOperation.CopyRecd, playStateInfo, this);
        this.Notify(info);
      }
    }

    /// <summary>
    /// Swapping needs both ears editable, so any narrowing by GetEditableEars or CheckEditFft
    /// cancels it. The ear argument only reaches the PlayStateInfo.
    /// </summary>
    public void SwapRecd(EarStates ear)
    {
      EarStates deviceEar = EarStates.Both;
      deviceEar = GetEditableEars(deviceEar);
      deviceEar = CheckEditFft(deviceEar);

      if (deviceEar != EarStates.Both)
      {
        return;
      }

      PlayStateInfo playStateInfo = new PlayStateInfo(PlayState.StopOff, true, true, null, ear,
        configuration.RemMeasurementSettings.FittingDetails.AppliedReur, configuration.RemMeasurementSettings.FittingDetails.AppliedRecd, null);

      if (SendNotification != null)
      {
        ChangeRemNotification info = new ChangeRemNotification(storage, TestType.Recd, deviceEar, RemCurveOperation.SwapRecd, playStateInfo, this);
        this.Notify(info);
      }
    }
    /// <summary>
    /// Both yields two data types, left first. None, or any unlisted value, yields null, so callers
    /// must handle a null array.
    /// </summary>
    internal static DataType[] FftDataTypes(EarStates earFlags)
    {
      switch (earFlags)
      {
        case EarStates.Left: return new DataType[] { DataType.DataType_RemLeft_AllMeasureRecords };
        case EarStates.Right: return new DataType[] { DataType.DataType_RemRight_AllMeasureRecords };
        case EarStates.Both: return new DataType[] { DataType.DataType_RemLeft_AllMeasureRecords, DataType.DataType_RemRight_AllMeasureRecords };
      }

      return null;
    }

    /// <summary>
    /// Any value outside the four named states falls back to the unknown label.
    /// </summary>
    internal static string EarStatesToString(EarStates ear)
    {
      string retVal;
      switch (ear)
      {
        case EarStates.Left:
          retVal = StringResource.strLeft;
          break;
        case EarStates.Right:
          retVal = StringResource.strRight;
          break;
        case EarStates.Both:
          retVal = StringResource.strBoth;
          break;
        case EarStates.None:
          retVal = StringResource.strNone;
          break;
        default:
          retVal = StringResource.strUnknown;
          break;
      }
      return retVal;
    }

    /// <summary>
    /// Builds the text describing an operation. Most operations give "operation testType ear"; for
    /// example, SaveData, Aided, Left gives the save label, the aided name and the left label
    /// joined by spaces. The recalculate, copy, swap and old-RECD cases return fixed text early.
    /// </summary>
    internal static string RemCurveOperationToString(RemCurveOperation operation, TestType testType, EarStates ear)
    {
      TestTypeConverter testTypeConverter = new TestTypeConverter();
      string testTypeName = testTypeConverter.ConvertToString(typeof(TestType), testType);
      string strOperation = "";
      switch (operation)
      {
        case RemCurveOperation.DeleteAllCurves:
          strOperation = StringResource.strDeleteAllRemCurves;
          break;
        case RemCurveOperation.DeleteCurve:
          strOperation = StringResource.strDeleteRemCurve;
          break;
        case RemCurveOperation.SaveData:
          strOperation = StringResource.strSaveRemCurve;
          break;
        case RemCurveOperation.RecalculateReigAndTargets:
          return StringResource.strRecalculateTarget;
        case RemCurveOperation.RecalculateTarget:
          return StringResource.strRecalculateTarget;
        case RemCurveOperation.CopyRecd:
          // Passing Left selects the right-to-left copy text; any other ear selects left-to-right.
          if (ear == EarStates.Left)
          {
            return StringResource.strCopyRecdRightToLeft;
          }
          else
          {
            return StringResource.strCopyRecdLeftToRight;
          }
        case RemCurveOperation.SwapRecd:
          return StringResource.strSwapRecdData;

        case RemCurveOperation.SaveOldRecd:
          return StringResource.strGetOldRecdData + EarStatesToString(ear);

        // strOperation stays empty here, so the result starts with a space followed by the test
        // type and ear.
        case RemCurveOperation.DeleteCurves:
          break;

        default:
          strOperation = StringResource.strLastAction;
          break;
      }
      return strOperation + " " + testTypeName + " " + EarStatesToString(ear);
    }

    #region Edit Permission

    /// <summary>
    /// This function requests with the kernel to edit the rem data - it has to be called
    /// from the UI before saving the REM data. If the edit is only permitted
    /// for a single ear then the testModality paramater is used to restrict the type of measurements
    /// that can be saved
    /// </summary>
    /// <param name="testModality">This parameterw restricts a savedbata measurement to one type</param>
    /// <param name="ear">The ears to be used</param>
    internal void RequestEditingPermission(TestModality testModality, EarStates ear)
    {
      // Only the listed TrueCurve and probe-gain modalities are accepted, and each asks only for
      // ears whose EditAllowed is still false. Any other modality throws
      // UnsupportedTestModalityException.
      switch (testModality)
      {
        case TestModality.TrueCurveSpeech:
        case TestModality.TrueCurveWarble:
        case TestModality.TrueCurveNoise:
        case TestModality.TrueCurveQuickSIN:
        case TestModality.TrueCurveWordRecognition:
        case TestModality.ProbeGain:
          if (ear == EarStates.Left || ear == EarStates.Both)
          {
            if (storage[Ear.Left].REMAction.EditAllowed == false)
            {
              InquireEditPermission(storage[Ear.Left].REMAction.ActionData, Ear.Left);
            }
          }
          if ((ear == EarStates.Right || ear == EarStates.Both) && storage[Ear.Right].REMAction.EditAllowed == false)
          {
            InquireEditPermission(storage[Ear.Right].REMAction.ActionData, Ear.Right);
          }
          return;

        default:
          throw new UnsupportedTestModalityException();
      }
    }

    /// <summary>
    /// Get the edit permission from kernel
    /// </summary>
    /// <param name="dataType">Data type to check</param>
    /// <param name="ear">The ear parameter is still needed for kernel but should  eventally be removed</param>
    private void GetEditPermission(DataType dataType, EarStates ear)
    {
      // Only the two REM record types are handled; any other type is traced and ignored, leaving
      // EditAllowed as it was.
      if (dataType != DataType.DataType_RemLeft_AllMeasureRecords
        && dataType != DataType.DataType_RemRight_AllMeasureRecords)
      {
        OdsTrace.Instance.WriteError("unsupported data type: " + dataType.ToString());
        return;
      }

      Ear measEar = EarFlags2Ear(ear);
      // An action id still at DateTime.MinValue means no action exists yet, so a new one stamped
      // with the current time is created before the kernel is asked.
      if (storage[measEar].REMAction.ActionData.ActionId.DateTime == DateTime.MinValue)
      {
        storage[measEar].REMAction.ActionData = CreateNewRemActionData(ear, DateTime.Now);
      }


      if (SendNotification != null)
      {
        BeginEditRemData info = new BeginEditRemData(storage[measEar].REMAction.MeasurementData,
          storage[measEar].REMAction.ActionData);
        // After Notify, whatever EditAllowed value the kernel left in the message is stored, so
        // later checks skip the kernel for that ear.
        Notify(info);
        storage[measEar].REMAction.EditAllowed = info.EditAllowed;
      }
      else
      {
        OdsTrace.Instance.WriteWarning("No Undo Stack available, when checking for permission to edit");
        // Without a listener, editing is granted locally so that work can still go ahead without
        // undo.
        storage[measEar].REMAction.EditAllowed = true;
      }
    }

    /// <summary>
    /// This function checks that a edit permission has been requested with the kernel for
    /// the requested EarState, and update the edit permission if needed. In case when the edit
    /// permission is least for one ear, that ear is returned
    /// </summary>
    /// <param name="requestedEars">The EarStates to test for</param>
    /// <returns>the ear(s) that is edit permitted or None</returns>
    private EarStates CheckEditFft(EarStates requestedEars)
    {
      // Stage one filters by target rule; for example, Both with the left rule failing becomes
      // Right, and Left with it failing becomes None. Stage two asks the kernel for each remaining
      // ear not yet allowed, then returns only the ears that are now allowed.
      if (requestedEars == EarStates.None)
        return requestedEars;

      if (requestedEars == EarStates.Both || requestedEars == EarStates.Left)
      {
        if (IsTargetRuleAvailableAndDoesVersionMatch(Ear.Left) == false)
        {
          if (requestedEars == EarStates.Both)
            requestedEars = EarStates.Right;
          else
            requestedEars = EarStates.None;
        }
      }

      if (requestedEars == EarStates.Both || requestedEars == EarStates.Right)
      {
        if (IsTargetRuleAvailableAndDoesVersionMatch(Ear.Right) == false)
        {
          if (requestedEars == EarStates.Both)
            requestedEars = EarStates.Left;
          else
            requestedEars = EarStates.None;
        }
      }

      if (requestedEars == EarStates.None)
        return requestedEars;


      // These values, read before any request, decide which ears still need a kernel request.
      bool leftEditAllowed = storage[Ear.Left].REMAction.EditAllowed;
      bool rightEditAllowed = storage[Ear.Right].REMAction.EditAllowed;
      if (leftEditAllowed == false)
      {
        if (requestedEars == EarStates.Both || requestedEars == EarStates.Left)
        {
          GetEditPermission(DataType.DataType_RemLeft_AllMeasureRecords, EarStates.Left);
        }
      }
      if (rightEditAllowed == false)
      {
        if (requestedEars == EarStates.Both || requestedEars == EarStates.Right)
        { 
          GetEditPermission(DataType.DataType_RemRight_AllMeasureRecords, EarStates.Right);
        }
      }
      // Read again because GetEditPermission may have just changed them. For example, Both with
      // left allowed and right refused returns Left.
      leftEditAllowed = storage[Ear.Left].REMAction.EditAllowed;
      rightEditAllowed = storage[Ear.Right].REMAction.EditAllowed;

      // return Ear      
      if (requestedEars == EarStates.Both && leftEditAllowed && rightEditAllowed)
        return EarStates.Both;
      else if (requestedEars == EarStates.Both && leftEditAllowed && !rightEditAllowed)
        return EarStates.Left;
      else if (requestedEars == EarStates.Both && !leftEditAllowed && rightEditAllowed)
        return EarStates.Right;
      else if (requestedEars == EarStates.Left && leftEditAllowed)
        return EarStates.Left;
      else if (requestedEars == EarStates.Right && rightEditAllowed)
        return EarStates.Right;
      else
        return EarStates.None;
    }
    #endregion

    #endregion

    #region Private - Instance Methods

    /// <summary>
    /// Combines the product name, a data-type label and the caller's text through the resource
    /// format string; data types it does not know get the generic unknown label.
    /// </summary>
    private static string FormatNoahDescription(DataType dataType, EarStates ear, string customstring)
    {
      string kernelName = StringResource.strProductName;
      string sDataType;
      switch (dataType)
      {
        case DataType.DataType_RemRight_AllMeasureRecords:
          sDataType = StringResource.strRemRight;
          break;
        case DataType.DataType_RemLeft_AllMeasureRecords:
          sDataType = StringResource.strRemLeft;
          break;
        case DataType.DataType_AudiogramRecords:
          sDataType = StringResource.strAudiogramDataType;
          break;
        default:
          sDataType = StringResource.strUnknownDataType;
          break;
      }

      return String.Format(
        StringResource.strNOAHDescriptionFormatString, kernelName, sDataType,
        customstring);
    }

    #endregion

    #region Data

    /// <summary>reports true if Edit is allowed for the left ear</summary>
    public bool RemEditAllowedLeft
    {
      get
      {
        // Short-circuits to false when storage or the left REMAction is null, so this can be read
        // before the data is loaded.
        return (storage != null) && (storage[Ear.Left].REMAction != null) && storage[Ear.Left].REMAction.EditAllowed;
      }
    }

    /// <summary>reports true if Edit is allowed for the right ear</summary>
    public bool RemEditAllowedRight
    {
      get
      {
        // Same null-guarded check as the left-ear property, using the right ear's action.
        return (storage != null) && (storage[Ear.Right].REMAction != null) && storage[Ear.Right].REMAction.EditAllowed;
      }
    }

    /// <summary>
    /// On first access this creates the object and forces a load; later reads reload only when
    /// forceLoadAudActions has been set again. The flag is cleared before FetchAudiogramData runs,
    /// so a fetch that reads this property again does not trigger a second fetch.
    /// </summary>
    public IAudiogramData AudiogramData
    {
      get
      {
        if (audiogramData == null)
        {
          audiogramData = new AudiogramData();
          forceLoadAudActions = true;
        }

        if (forceLoadAudActions)
        {
          forceLoadAudActions = false;
          FetchAudiogramData();
        }

        return audiogramData;
      }
    }

    /// <summary>
    /// Follows the same lazy create-then-fetch pattern as AudiogramData, using the
    /// forceLoadLoudnessActions flag.
    /// </summary>
    public LoudnessScalingDataSetPair LoudnessScaling
    {
      get
      {
        if (loudnessScaling == null)
        {
          loudnessScaling = new LoudnessScalingDataSetPair();
          forceLoadLoudnessActions = true;
        }

        if (forceLoadLoudnessActions)
        {
          forceLoadLoudnessActions = false;
          FetchLoudnessScalingData();
        }

        return loudnessScaling;
      }
    }

    #endregion
  }

  #endregion

}
