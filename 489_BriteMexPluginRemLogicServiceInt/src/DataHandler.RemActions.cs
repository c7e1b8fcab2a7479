/*
 * Decides which stored actions belong to this REM module and builds the per-ear REM storage on
 * demand. The Storage getter creates the storage the first time it is read and then fills it
 * through FetchRemData, which copies the left and right REM records and their action data into it
 * and updates the view and measurement settings from them. CreateNewRemAction replaces each
 * requested ear's action data with a new action and clears old data as the handling mode says. It
 * may also link a reference audiogram.
 */
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using TargetRuleType = BriteMex.Plugin.Rem.DataTypes.TargetRuleType;
using FittingMode = BriteMex.Plugin.Rem.Types.FittingMode;
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Types;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface {
    // the rule enum, not the rule class of the enclosing BriteMex.Plugin.Rem.Logic (491)
    using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;
	public partial class DataHandler : IRemDataHandler, IDataHandler, IDisposable {
		#region calculations


		//Convert R11 do R21 (get values from calculated array) and convert HTL to array *REMS does it this way, so it is consistent to REMS

		#endregion calculations

		#region internal methods

		private bool ActionIsOurOwn(ActionData actionData) {
			// Only analysis and module data types can match; every other data type returns false.
			if(actionData.ActionId.DataType == DataType.Analysys || actionData.ActionId.DataType == DataType.Modul) {
				// Format 200 with an extension up to 8 matches, so FormatExt 9 returns false. The
				// module id and the REM device type must match too.
				return (actionData.Format == 200) && (actionData.FormatExt <= 8) && (actionData.ModuleId == ModuleId) && (actionData.DeviceType == (int)PluginId.REM);
				}
				return false;
		}

		#endregion internal methods

		#region public methods

		/// <summary>
		/// The first read creates the storage and sets forceLoadRemActions, so that read also
		/// fetches. Setting forceLoadRemActions elsewhere makes the next read fetch again.
		/// </summary>
		public Storage Storage {
			get {
				if(this.storage == null) {
					this.storage = new Storage();
					this.forceLoadRemActions = true;
				}
				if(forceLoadRemActions) {
					// The flag is cleared before fetching, so a read of Storage during
					// FetchRemData does not fetch a second time.
					forceLoadRemActions = false;
					this.FetchRemData();
				}
				return storage;
			}
		}

		private void FetchRemData() {
			this.GetActions();

			// A null REM action leaves that ear's storage and view settings as they were.
			bool remLeftIsAvail = (this.remLeft != null);
			bool remRightIsAvail = (this.remRight != null);


			if(remLeftIsAvail) {
				storage[Ear.Left].Record.InitializeFrom(remLeft.MeasurementData as Record, true);
				storage[Ear.Left].REMAction.ActionData = remLeft.ActionData;
				configuration.RemViewSettings.UsedReugCurveLeft = storage[Ear.Left].Record.AppliedReugCurve;
				// Without an audiogram action for the ear, the reference is default(DateTime).
				storage[Ear.Left].Record.ReferencedAudiogramId = audiogramLeft?.ActionData?.ActionId.DateTime ?? new DateTime();
			}
			if(remRightIsAvail) {
				storage[Ear.Right].Record.InitializeFrom(remRight.MeasurementData as Record, true);
				storage[Ear.Right].REMAction.ActionData = remRight.ActionData;
				configuration.RemViewSettings.UsedReugCurveRight = storage[Ear.Right].Record.AppliedReugCurve;
				storage[Ear.Right].Record.ReferencedAudiogramId = audiogramRight?.ActionData?.ActionId.DateTime ?? new DateTime();
			}

			// The fitting details are set up again from the record even when neither ear had a REM
			// action.
			configuration.RemMeasurementSettings.FittingDetails.Initialize(FittingDetailsFromRecord, true);

			TCouplerAdapter couplerAdapter = FittingDetailsFromRecord.CommonCouplerAdapter;
			// A record value of CA_None does not overwrite the configured coupler adapter. The
			// earpiece below follows the same rule with Et_None.
			if(couplerAdapter != TCouplerAdapter.CA_None) {
				configuration.RemMeasurementSettings.CouplerAdapter = couplerAdapter;
			}

			TEarpiece earpiece = FittingDetailsFromRecord.CommonEarPiece;
			if(earpiece != TEarpiece.Et_None) {
				configuration.RemMeasurementSettings.Earpiece = earpiece;
			}
		}
		#endregion public methods

		/// <summary>
		/// Returns true when there is no storage yet, and creates nothing. Otherwise it returns
		/// whether the fitting mode must be asked, which is false only when CheckEditFft reports
		/// Both.
		/// </summary>
		private bool CreateNewRemAction(EarStates ear, NewActionDataHandling dataHandling) {
			if(storage == null) {
				return true;
			}
			bool leftIsWriteProtected = false;
			bool rightIsWriteProtected = false;

			if(ear == EarStates.Left || ear == EarStates.Binaural) {
				Ear leftEar = EarFlags2Ear(EarStates.Left);
				// Write protection is read before CreateNewActionStorageUpdate replaces the action
				// data, because afterwards only the new action could be checked.
				leftIsWriteProtected = IsWriteProtected(storage[leftEar].REMAction.ActionData);
				CreateNewActionStorageUpdate(EarStates.Left, dataHandling);
			}
			if(ear == EarStates.Right || ear == EarStates.Binaural) {
				Ear rightEar = EarFlags2Ear(EarStates.Right);
				rightIsWriteProtected = IsWriteProtected(storage[rightEar].REMAction.ActionData);
				CreateNewActionStorageUpdate(EarStates.Right, dataHandling);
			}

			bool askForFittingMode = (CheckEditFft(ear) != EarStates.Both);

			IAction[] audiogramActions_ = AudiogramActions;
			if(audiogramActions_ != null && audiogramActions_.Length > 0) {
				// Only ears whose previous action was write-protected get the first audiogram
				// action. For example, Binaural with only the left protected calls
				// SetReferenceAudiogram(first, null).
				IAction left = ((ear == EarStates.Left || ear == EarStates.Binaural) && leftIsWriteProtected) ? audiogramActions_[0] : null;
				IAction right = ((ear == EarStates.Right || ear == EarStates.Binaural) && rightIsWriteProtected) ? audiogramActions_[0] : null;
				SetReferenceAudiogram(left, right);
			}
			return askForFittingMode;
		}

		private void CreateNewActionStorageUpdate(EarStates ear, NewActionDataHandling dataHandling) {
			Ear ear_ = EarFlags2Ear(ear);
			// create new actiondata
			storage[ear_].REMAction.ActionData = CreateNewRemActionData(ear, DateTime.Now);

			// clear old data
			if(dataHandling == NewActionDataHandling.KeepAll) {
				// KeepAll keeps all measurements and manual targets. It only drops target curves
				// whose rule is not available.
				ClearTargetCurvesWhereTargetRuleIsNotAvailable(ear);
				return;
			}
			// The flag keeps the REUG and RECD records when the mode is KeepREUGandRECD. Manual
			// targets for the ear are then cleared in both cases.
			storage.ClearAllMeasurementRecords(ear, dataHandling == NewActionDataHandling.KeepREUGandRECD);

			configuration.RemMeasurementSettings.FittingDetails.ClearManualTargets(EarFlags2Ear(ear));
		}

		/// <summary>
		/// This returns the rule class from Logic, not the TargetRule enum aliased in this
		/// namespace.
		/// </summary>
		public Dictionary<TargetRuleType, Logic.TargetRule> GetAvailableCustomTargetRule() {
			return TargetRules.GetCustomTargetRules();
		}
	}
}
