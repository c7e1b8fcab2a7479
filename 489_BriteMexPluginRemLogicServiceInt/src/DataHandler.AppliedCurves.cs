/*
 * Decides which stored aided curves must be dropped because their manual target rule is
 * unavailable or outdated, maps ear flags to ear values, ends FFT editing sessions and works out
 * which ears may be edited. It also resolves the applied REUG, MLE and RECD curves from the
 * fitting details. Predicted kinds are computed once and shared by both ears, while measured kinds
 * are read from per-ear storage records and fall back to the target rules' prediction when no
 * usable measurement exists. Predicted RECD curves can arrive in several FFT resolutions, and
 * InsertAppliedRecdToR161Curve brings them to Resolution_DB. Editing state lives in each ear's
 * REMAction.EditAllowed flag, which EndEditingFft clears directly when no notification handler is
 * attached.
 */
namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    #region Using...

    using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;

    using Constants = BriteMex.Plugin.Rem.Data.Constants;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using NorsaVel.NoahDataTypeCodes;
    using NorsaVel.WpfMvvm;
    using BriteMex.Data.RemHit;
    using BriteMex.Data.RemHit.RemHit200;
    using BriteMex.Data.RemHit.Rem200_1;
    using BriteMex.Data.RemHit.Rem200_3;
    using BriteMex.Diagnostics;
    using BriteMex.LowLevelUtility;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Plugin.Rem.Data;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Rem.Logic.DspLibrary;
    using BriteMex.Plugin.Rem.Logic.Interfaces;
    using BriteMex.Plugin.Rem.Utility;
    using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Utility;
    #endregion
    public partial class DataHandler : IRemDataHandler
    {
        /// <summary>
        /// Scans the aided records of the left and right ear in turn. Only a record whose fitting
        /// rule converts to Manual can be flagged: either its custom rule is not available, or its
        /// version is older than the TargetVersion of a matching available custom rule. The flagged
        /// IDs are reported through TargetCurvesCanNotBeCopied first, and only if a handler is
        /// attached. They are then deleted from storage, so the handler receives IDs that are about
        /// to be removed.
        /// </summary>
        public void ClearTargetCurvesWhereTargetRuleIsNotAvailable(EarStates ear)
        {
            var earsToCheck = new List<Ear>();
            earsToCheck.Add(EarFlags2Ear(EarStates.Left));
            earsToCheck.Add(EarFlags2Ear(EarStates.Right));
            foreach (var earToCheck in earsToCheck)
            {
                var newTargetRuleName = string.Empty;
                var curTargetRuleName = string.Empty;
                Version newTargetRuleVersionNumber = null;
                Version curTargetRuleVersionNumber = null;
                // Created anew for each ear, so the event and the deletions for one ear never
                // carry IDs from the other ear.
                var incompatibleRecordings = new List<int>();
                // Deletion is left until after this enumeration ends, so the collection is not
                // changed while it is being iterated.
                foreach (var storageCurveRecordTmp in this.storage[earToCheck].Record[TestType.Aided].Values)
                {
                    var loopTargetRule = TargetRuleConverter.NoahFittingRuleToTargetRule(storageCurveRecordTmp.FittingDetailsPublic.FittingRule);
                    if (loopTargetRule.Rule.Equals(TargetRule.Manual))
                    {
                        // The cast assumes that the FittingDetails of a Manual record is the 200_5
                        // FittingDetailsCustom type. Any other type throws InvalidCastException
                        // and stops the whole scan.
                        var loopTargetRuleType = new TargetRuleType(TargetRuleConverter.NoahFittingRuleToTargetRule(storageCurveRecordTmp.FittingDetailsPublic.FittingRule).Rule,
                            ((BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsCustom)storageCurveRecordTmp.FittingDetails).CustomRuleId);
                        if (!GetTargetRuleCapabilities(loopTargetRuleType).IsAvailable)
                        {
                            incompatibleRecordings.Add(storageCurveRecordTmp.ID);
                            // A record with an unavailable rule is already flagged, so the version
                            // check is skipped for it.
                            continue;
                        }

                        // These two values are overwritten by each available manual record. The
                        // event therefore reports the name and version of the last such record
                        // processed for this ear.
                        curTargetRuleVersionNumber = (Version)GetTargetRulesVersionNo(loopTargetRuleType);
                        curTargetRuleName = GetTargetRulesName(loopTargetRuleType).Trim();

                        //loop through all available custom rule targets
                        foreach (var entry in GetAvailableCustomTargetRule())
                        {
                            if (entry.Key.Equals(loopTargetRuleType))
                            {
                                // Example: a stored version of 1.2 against a TargetVersion of 1.3
                                // gives a negative CompareTo, so the record is flagged. An equal
                                // or newer stored version keeps the record.
                                if (curTargetRuleVersionNumber.CompareTo(entry.Value.GetCapabilities().TargetVersion) < 0)
                                {
                                    incompatibleRecordings.Add(storageCurveRecordTmp.ID);
                                }
                            }
                        }
                    }
                }

                if (incompatibleRecordings.Count > 0 && TargetCurvesCanNotBeCopied != null)
                {
                    // The sender is null. The tuple carries the flagged IDs, then the new-rule
                    // name and version as they were set at the top of the ear loop, then the
                    // current rule name and version.
                    TargetCurvesCanNotBeCopied(null, new BriteMex.Plugin.EventArgs<EarStates, TargetRule, Tuple<List<int>, string, Version, string, Version>>(Types.ToEarStates(earToCheck), TargetRule.Manual,
                        Tuple.Create(incompatibleRecordings, newTargetRuleName, newTargetRuleVersionNumber, curTargetRuleName, curTargetRuleVersionNumber)));
                }

                foreach (int incompatibleRecordingId in incompatibleRecordings)
                {
                    // DeleteItem expects EarStates, so the Ear value is converted back with
                    // Types.ToEarStates.
                    this.storage.DeleteItem(Types.ToEarStates(earToCheck), TestType.Aided, incompatibleRecordingId);
                }
            }
        }

        /// <summary>
        /// Only Left and Right map to a value, here the integer of the matching Ear member.
        /// Binaural, None or any other flag throws UnsupportedEarStateException, so callers must
        /// split a binaural request before calling.
        /// </summary>
        internal static int EarFlags2EarIdx(EarStates ear)
        {
            switch (ear)
            {
                case EarStates.Left:
                    return (int)Ear.Left;

                case EarStates.Right:
                    return (int)Ear.Right;

                default:
                    throw new Types.UnsupportedEarStateException();
            }
        }

        /// <summary>
        /// Same mapping as EarFlags2EarIdx but returns the Ear itself. Any flag other than Left or
        /// Right throws UnsupportedEarStateException.
        /// </summary>
        internal static Ear EarFlags2Ear(EarStates ear)
        {
            switch (ear)
            {
                case EarStates.Left:
                    return Ear.Left;

                case EarStates.Right:
                    return Ear.Right;

                default:
                    throw new Types.UnsupportedEarStateException();
            }
        }

        /// <summary>
        /// Asks to end editing of both FFT180 and FFT270 with forceSave set and passes the
        /// description on. The boolean result of EndEditingFft is discarded.
        /// </summary>
        public void ForceSaveFft(string measurmentDescription = "")
        {
            this.EndEditingFft(new DataType[] { DataType.FFT180, DataType.FFT270 }, true, measurmentDescription);
        }

        /// <summary>
        /// Non-forcing form with an empty measurement description.
        /// </summary>
        private bool EndEditingFft(DataType[] dataTypes)
        {
            return this.EndEditingFft(dataTypes, false, "");
        }

        /// <summary>
        /// Returns true when there is nothing to end: the storage is null, or no requested type
        /// belongs to an ear whose EditAllowed is set. FFT180 is tied to the left ear and FFT270 to
        /// the right ear, and all other types are ignored. Example: [FFT180, FFT270] with only the
        /// right ear editable leaves just FFT270 to end.
        /// </summary>
        private bool EndEditingFft(DataType[] dataTypes, bool forceSave, string measurementDescription)
        {
            if (this.storage == null) return true;

            var dataTypesToEndEditing = new List<DataType>();
            foreach (DataType dataTypeSelected in dataTypes)
            {
                switch (dataTypeSelected)
                {
                    case DataType.FFT180:
                        if (this.storage[Ear.Left].REMAction.EditAllowed)
                        {
                            dataTypesToEndEditing.Add(dataTypeSelected);
                        }
                        break;
                    case DataType.FFT270:
                        if (this.storage[Ear.Right].REMAction.EditAllowed)
                        {
                            dataTypesToEndEditing.Add(dataTypeSelected);
                        }
                        break;
                    default:
                        // do nothing
                        break;
                }
            }

            if (dataTypesToEndEditing.Count == 0)
                return true;

            // When a handler is attached, the outcome rests on whoever handles the notification
            // and sets EditEnded. A false result means editing was not ended, and callers must
            // treat that ear as still being edited.
            if (this.SendNotification != null)
            {
                var localEndEditingNotification = new LocalEndEditingNotification(dataTypesToEndEditing.ToArray(), forceSave, measurementDescription);

                this.Notify(localEndEditingNotification);

                if (localEndEditingNotification.EditEnded)
                    return true;
                else
                    return false;
            }

            // in this case the module runs headless, without UI
            this.storage[Ear.Left].REMAction.EditAllowed = false;
            // Both flags are cleared on this path, whichever of the two types was requested.
            this.storage[Ear.Right].REMAction.EditAllowed = false;
            return true;
        }

        /// <summary>
        /// Starts from the requested ears and removes each ear whose edit permission cannot be
        /// obtained. An ear whose EditAllowed is already set is kept without asking.
        /// InquireEditPermission signals refusal by throwing MissingTargetRuleException or
        /// ActionWriteProtedtedException, and either one removes that ear; any other exception
        /// propagates. Example: Binaural with the left ear refused gives Right, and if the right
        /// ear is refused as well, Right becomes None. None is returned unchanged.
        /// </summary>
        public EarStates GetEditableEars(EarStates ear)
        {
            var filteredEar = ear;

            if (ear == EarStates.Left || ear == EarStates.Binaural)
            {
                try
                {
                    if (!this.storage[Ear.Left].REMAction.EditAllowed)
                    {
                        InquireEditPermission(this.storage[Ear.Left].REMAction.ActionData, Ear.Left);
                    }
                }

                catch (MissingTargetRuleException)
                {
                    // identify, if someone forget to set the edit allowed property

                    if (filteredEar == EarStates.Binaural)
                        filteredEar = EarStates.Right;

                    // The two checks run in sequence. The first turns Binaural into Right, and the
                    // second matches only Left, so a single refusal never removes both ears.
                    if (filteredEar == EarStates.Left)
                        filteredEar = EarStates.None;
                }
                catch (ActionWriteProtedtedException)
                {
                    // filter out left ear
                    if (filteredEar == EarStates.Binaural)
                        filteredEar = EarStates.Right;

                    if (filteredEar == EarStates.Left)
                        filteredEar = EarStates.None;
                }
            }

            // Tests the original request and not filteredEar, so the right ear is still checked
            // after the left ear has been filtered out.
            if (ear == EarStates.Right || ear == EarStates.Binaural)
            {
                try
                {
                    if (!this.storage[Ear.Right].REMAction.EditAllowed)
                    {
                        InquireEditPermission(this.storage[Ear.Right].REMAction.ActionData, Ear.Right);
                    }
                }

                catch (MissingTargetRuleException)
                {
                    // identify, if someone forget to set the edit allowed property

                    if (filteredEar == EarStates.Binaural)
                        filteredEar = EarStates.Left;

                    if (filteredEar == EarStates.Right)
                        filteredEar = EarStates.None;
                }
                catch (ActionWriteProtedtedException)
                {
                    // filter out right ear
                    if (filteredEar == EarStates.Binaural)
                        filteredEar = EarStates.Left;

                    if (filteredEar == EarStates.Right)
                        filteredEar = EarStates.None;
                }
            }

            return filteredEar;
        }

        /// <summary>
        /// True when the most recent curve in Storage carries fitting details, which is the same
        /// lookup FittingDetailsFromRecord uses.
        /// </summary>
        public bool AnyFittingDetailsFromRecordAvailable
        {
            get
            {
                if (GetFittingDetailsSettingsForMostRecentCurve(this.Storage) != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The lookup runs again on every read. Callers that need a stable value should read it
        /// once.
        /// </summary>
        public FittingDetailsSettings FittingDetailsFromRecord
        {
            get
            {
                var fdRec = GetFittingDetailsSettingsForMostRecentCurve(this.Storage);

                // because of migration there are idRem with no Fitting details, measured in M&M, use the settings from configuration
                if (fdRec != null)
                    return fdRec;
                else
                {
                    OdsTrace.Instance.WriteVerbose($"FittingDetailsFromRecord() returns FittingDetailsFromConfig because there is no recorded curve!");
                    return this.FittingDetailsFromConfig;
                }
            }
        }

        /// <summary>
        /// Read from the live configuration on each access, so changes to the options show up on
        /// the next call.
        /// </summary>
        public FittingDetailsSettings FittingDetailsFromConfig
        {
            get
            {
                return this.configuration.RemMeasurementSettings.FittingDetails;
            }
        }

        /// <summary>
        /// For predicted kinds, the curve is resolved once for Left and the same Curve instance is
        /// stored for Right, so changing the data of one entry also changes the other. Every other
        /// kind is resolved separately for each ear in EarValues.
        /// </summary>
        public Dictionary<Ear, Curve> GetCurrentSelectedAppliedReugCurves()
        {
            var appliedReug = new Dictionary<Ear, Curve>();
            if (ReugIsPredicted())
            {
                appliedReug.Add(Ear.Left, this.GetCurrentSelectedAppliedReugCurve(Ear.Left));
                appliedReug.Add(Ear.Right, appliedReug[Ear.Left]);
            }
            else
            {
                foreach (Ear ear in BriteMex.Plugin.Rem.Types.EarValues)
                    appliedReug.Add(ear, this.GetCurrentSelectedAppliedReugCurve(ear));
            }
            return appliedReug;
        }

        /// <summary>
        /// Only the calculated and predicted REUG kinds count as predicted and shared between the ears. Measured,
        /// custom and Kemar21 kinds are resolved per ear.
        /// </summary>
        private bool ReugIsPredicted()
        {
            // REUG are only associated with target rule, so there are no different REUG for left and right ear.
            var appliedReurType = this.FittingDetailsFromConfig.AppliedReur;
            var tAppliedReur = appliedReurType.AppliedReur;
            // This list must match the cases that GetCurrentSelectedAppliedReugCurve sends to
            // GetPredictedReug. A kind present there but missing here would be resolved once per
            // ear and yield the same curve twice as two separate objects.
            if (tAppliedReur == TAppliedReur.Calculated || //ear, headphone
                tAppliedReur == TAppliedReur.Calculated_Ear ||
                tAppliedReur == TAppliedReur.Calculated_HP ||
                tAppliedReur == TAppliedReur.Calculated_HP_HPK ||
                tAppliedReur == TAppliedReur.Calculated_Insert ||
                tAppliedReur == TAppliedReur.PredictedDsl || // the target rules' predictions (493 offers these)
                tAppliedReur == TAppliedReur.PredictedDsl4 ||
                tAppliedReur == TAppliedReur.PredictedNalNl1 ||
                tAppliedReur == TAppliedReur.PredictedNalNl2 ||
                tAppliedReur == TAppliedReur.PredictedCustom)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The choice follows the AppliedReur kind in the configuration. NotDefined and unknown
        /// kinds give emptyOEGCurve, CustomAverage gives the options curve, Kemar21 gives a
        /// constant, and the calculated and predicted kinds give GetPredictedReug. MeasuredR11 is
        /// the only kind that depends on the ear argument.
        /// </summary>
        public Curve GetCurrentSelectedAppliedReugCurve(Ear ear)
        {
            Curve appliedReugCurve;


            var appliedReurType = this.FittingDetailsFromConfig.AppliedReur;
            var tAppliedReur = appliedReurType.AppliedReur;
            switch (tAppliedReur)
            {
                case TAppliedReur.NotDefined:
                    appliedReugCurve = this.emptyOEGCurve;
                    OdsTrace.Instance.WriteVerbose($"REUG: GetCurrentSelectedAppliedReugCurve() returns emptyOEGCurve.");
                    break;

                case TAppliedReur.CustomAverage: //Custom Average
                    OdsTrace.Instance.WriteVerbose($"REUG: GetCurrentSelectedAppliedReugCurve() returns Custom Average REUG from Options.");
                    appliedReugCurve = this.configuration.RemMeasurementSettings.CustomOeg.Curve;
                    break;

                case TAppliedReur.MeasuredR11: //Manual

                    // measured, the value is cached in the storage object
                    if (this.storage[ear].Record[TestType.Unaided].Count > 0 &&
                        !CurveHelpers.IsCurveEmpty(this.storage[ear].Record[TestType.Unaided][0].Measurement[StorageCurveType.ASS_GAIN], -32767))
                    {
                        OdsTrace.Instance.WriteVerbose($"REUG: GetCurrentSelectedAppliedReugCurve() returns measured REUG from Storage[ear].Record[TestType.Unaided][0].Measurement[StorageCurveType.ASS_GAIN].");
                        appliedReugCurve = this.storage[ear].Record[TestType.Unaided][0].Measurement[StorageCurveType.ASS_GAIN];
                    }
                    else
                    {
                        if (this.storage[ear].Record[TestType.Unaided].Count > 0)
                            OdsTrace.Instance.WriteError($"REUG: GetCurrentSelectedAppliedReugCurve() There is an empty measured REUG curve.");

                        OdsTrace.Instance.WriteVerbose($"REUG: GetCurrentSelectedAppliedReugCurve() returns PredictedReug from Configuration because there is no measured REUG.");
                        // The fallback prediction uses the configuration fitting details, not
                        // those of the recorded curve.
                        appliedReugCurve = this.TargetRules.GetPredictedReug(this.FittingDetailsFromConfig);
                    }
                    break;

                case TAppliedReur.Kemar21:
                    OdsTrace.Instance.WriteVerbose($"REUG: GetCurrentSelectedAppliedReugCurve() returns Kemar21.");
                    appliedReugCurve = Constants.Kemar21;
                    break;

                case TAppliedReur.Calculated: // calculated
                case TAppliedReur.Calculated_Ear:
                case TAppliedReur.Calculated_HP:
                case TAppliedReur.Calculated_HP_HPK:
                case TAppliedReur.Calculated_Insert:
                case TAppliedReur.PredictedDsl:
                case TAppliedReur.PredictedDsl4:
                case TAppliedReur.PredictedNalNl1:
                case TAppliedReur.PredictedNalNl2:
                case TAppliedReur.PredictedCustom:
                    appliedReugCurve = this.TargetRules.GetPredictedReug(this.FittingDetailsFromConfig);
                    break;

                default:
                    OdsTrace.Instance.WriteVerbose($"REUG: GetCurrentSelectedAppliedReugCurve() returns emptyOEGCurve.");
                    appliedReugCurve = this.emptyOEGCurve;
                    break;
            }

            return appliedReugCurve;
        }

        /// <summary>
        /// Calls the single-ear overload once for each ear in EarValues, and each entry gets its
        /// own Curve object.
        /// </summary>
        public Dictionary<Ear, Curve> GetCurrentAppliedMleCurve()
        {
            var measuredMle = new Dictionary<Ear, Curve>();
            foreach (Ear ear in BriteMex.Plugin.Rem.Types.EarValues)
                measuredMle.Add(ear, this.GetCurrentAppliedMleCurve(ear));

            return measuredMle;
        }

        /// <summary>
        /// The curve comes from TargetRules.GetMle using FittingDetailsFromRecord, which means the
        /// most recent record's details, or the configuration when no record has any.
        /// </summary>
        public Curve GetCurrentAppliedMleCurve(Ear ear)
        {
            return this.TargetRules.GetMle(this.FittingDetailsFromRecord);
        }

        /// <summary>
        /// Whether the curve is shared is decided by RecdIsPredicted, which reads the
        /// configuration. The curve itself is chosen from actualSettings.AppliedRecd, so the two
        /// decisions can rest on different settings when actualSettings is not the configuration.
        /// When shared, Left and Right hold the same Curve instance.
        /// </summary>
        public Dictionary<Ear, Curve> GetCurrentSelectedAppliedRecdCurves(RecdPurpose recdPurpose, FittingDetailsSettings actualSettings)
        {
            var appliedRecd = new Dictionary<Ear, Curve>();
            if (RecdIsPredicted())
            {
                appliedRecd.Add(Ear.Left, this.GetCurrentSelectedAppliedRecdCurve(Ear.Left, recdPurpose, actualSettings));
                appliedRecd.Add(Ear.Right, appliedRecd[Ear.Left]);
            }
            else
            {
                foreach (Ear ear in BriteMex.Plugin.Rem.Types.EarValues)
                    appliedRecd.Add(ear, this.GetCurrentSelectedAppliedRecdCurve(ear, recdPurpose, actualSettings));
            }
            return appliedRecd;
        }

        private bool RecdIsPredicted()
        {
            // predicted RECD are the same for left and right ear.
            var appliedRecdType = this.FittingDetailsFromConfig.AppliedRecd;
            var tAppliedRecd = appliedRecdType.AppliedRecd;
            // Must match the cases from Calculated to PredictedCustom in
            // GetCurrentSelectedAppliedRecdCurve, for the same reason as the list in
            // ReugIsPredicted.
            if (tAppliedRecd == TAppliedRecd.Calculated || //ear, headphone
                tAppliedRecd == TAppliedRecd.Calculated_Insert ||
                tAppliedRecd == TAppliedRecd.Calculated_Child ||
                tAppliedRecd == TAppliedRecd.Calculated_Adult ||
                tAppliedRecd == TAppliedRecd.Calculated_EarPhone ||
                tAppliedRecd == TAppliedRecd.PredictedDsl || // the target rules' predictions (493 offers these)
                tAppliedRecd == TAppliedRecd.PredictedDsl4 ||
                tAppliedRecd == TAppliedRecd.PredictedNalNl1 ||
                tAppliedRecd == TAppliedRecd.PredictedNalNl2 ||
                tAppliedRecd == TAppliedRecd.PredictedCustom)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// writes the predicted RECD of the target rule for verification to the record of the ear,
        /// it is needed to compare with measured RECD (important in case of calculated or predicted RECD)
        /// </summary>
        public void SetFittingRulePredictedRECD(Ear ear)
        {
            // Always asks for the Verification purpose using the configuration's fitting details,
            // whatever RECD kind is applied, and stores the result in Resolution_DB form. If
            // GetPredictedRecd returns null, null is stored, because InsertAppliedRecdToR161Curve
            // passes null through.
            this.Storage[ear].Record.FittingRulePredictedRecd =
                InsertAppliedRecdToR161Curve(this.TargetRules.GetPredictedRecd(this.FittingDetailsFromConfig, RecdPurpose.Verification));
        }

        /// <summary>
        /// Switches on the AppliedRecd kind of actualSettings. The Resolution_DB curve created
        /// first is kept only on the IEC712HA2 coupler path, where its cB is filled; every other
        /// path replaces it.
        /// </summary>
        public Curve GetCurrentSelectedAppliedRecdCurve(Ear ear, RecdPurpose recdPurpose, FittingDetailsSettings actualSettings)
        {
            Curve appliedRecdCurve = new Curve(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Resolution_DB);

            var appliedRecdType = actualSettings.AppliedRecd;
            var tAppliedRecd = appliedRecdType.AppliedRecd;
            switch (tAppliedRecd)
            {
                case TAppliedRecd.NotDefined:
                    appliedRecdCurve = this.emptyRECDCurve;
                    OdsTrace.Instance.WriteVerbose($"RECD: GetCurrentSelectedAppliedRecdCurve() returns emptyRECDCurve.");
                    break;

                case TAppliedRecd.CustomAverage:

                    // For Verification, CustomAverage returns the options curve as stored. For any
                    // other purpose it returns the target rule's prediction converted to
                    // Resolution_DB.
                    if (recdPurpose != RecdPurpose.Verification)
                        appliedRecdCurve = InsertAppliedRecdToR161Curve(this.TargetRules.GetPredictedRecd(actualSettings, recdPurpose));
                    else
                    {
                        OdsTrace.Instance.WriteVerbose($"RECD: GetCurrentSelectedAppliedRecdCurve() returns Custom Average RECD from Options.");
                        appliedRecdCurve = this.configuration.RemMeasurementSettings.CustomAverageRecd.Curve;

                    }
                    break;

                // The measured RECD is used only when three things hold: the purpose is
                // Verification, there is more than one RECD record, and the combined curve from
                // GetRecdCurve is not empty. A single record counts as incomplete. Example: one
                // RECD record with Verification logs the incomplete message and returns the
                // prediction.
                case TAppliedRecd.MeasuredR9:
                    // "recdPurpose" must be RecdPurpose.Verification to use the measured RECD
                    // measured, the value is chached in the storage object

                    if (this.storage[ear].Record[TestType.RECD].Count > 1 &&
                        !CurveHelpers.IsCurveEmpty(CurveHelpers.GetRecdCurve(this.storage[ear].Record[TestType.RECD]), -32767) &&
                        recdPurpose == RecdPurpose.Verification)
                    {
                        OdsTrace.Instance.WriteVerbose($"RECD: GetCurrentSelectedAppliedRecdCurve() returns measured RECD from CurveHelpers.GetRecdCurve(Storage[ear].Record[TestType.RECD]).");
                        // The coupler type is read from the ear's record as a whole. Only the
                        // converted cB data goes into the curve created at the top of the method,
                        // and nothing else from the stored curve is copied.
                        if (this.Storage[ear].Record.CouplerCurveCouplerType == TCouplerType.IEC712HA2) // IEC712HA2 Coupler von Trumpet nach IEEC Ear konvertieren
                        {
                            var ieceTccEarSimulatorConvertedRecd = TccEarSimulatorConversion.ConvertBetweenCouplerTypes(CurveHelpers.GetRecdCurve(this.storage[ear].Record[TestType.RECD]).cB, TCouplerType.IEC712HA2, TCouplerType.IECEar);
                            appliedRecdCurve.cB = ieceTccEarSimulatorConvertedRecd;
                        }
                        else
                        {
                            appliedRecdCurve = CurveHelpers.GetRecdCurve(this.storage[ear].Record[TestType.RECD]);
                        }
                    }
                    else
                    {
                        // The two branches differ only in what they log; both end with the same
                        // prediction for actualSettings and the purpose.
                        if (recdPurpose == RecdPurpose.Verification)
                        {
                            if (this.storage[ear].Record[TestType.RECD].Count > 0)
                                OdsTrace.Instance.WriteVerbose($"RECD: GetCurrentSelectedAppliedRecdCurve() There is an incomplete measured RECD curve.");
                            OdsTrace.Instance.WriteVerbose($"RECD: GetCurrentSelectedAppliedRecdCurve() returns PredictedRecd from Configuration because there is no measured RECD.");
                        }
                        else
                        {
                            OdsTrace.Instance.WriteVerbose($"RECD: GetCurrentSelectedAppliedRecdCurve() returns PredictedRecd from Configuration because you asked for RECD for Assessment.");
                        }


                        appliedRecdCurve = InsertAppliedRecdToR161Curve(this.TargetRules.GetPredictedRecd(actualSettings, recdPurpose));
                    }
                    break;

                case TAppliedRecd.Calculated: // calculated
                case TAppliedRecd.Calculated_Insert:
                case TAppliedRecd.Calculated_Child:
                case TAppliedRecd.Calculated_Adult:
                case TAppliedRecd.Calculated_EarPhone:
                case TAppliedRecd.PredictedDsl:
                case TAppliedRecd.PredictedDsl4:
                case TAppliedRecd.PredictedNalNl1:
                case TAppliedRecd.PredictedNalNl2:
                case TAppliedRecd.PredictedCustom:
                    // a rule that predicts no RECD (Manual, whose default is PredictedDsl) keeps the empty curve
                    appliedRecdCurve = InsertAppliedRecdToR161Curve(this.TargetRules.GetPredictedRecd(actualSettings, recdPurpose)) ?? this.emptyRECDCurve;
                    break;

                default:
                    OdsTrace.Instance.WriteVerbose($"RECD: GetCurrentSelectedAppliedRecdCurve() returns emptyRECDCurve.");
                    appliedRecdCurve = this.emptyRECDCurve;
                    break;
            }

            return appliedRecdCurve;
        }

        /// <summary>
        /// Brings a curve to Resolution_DB. The 1025, 2050 and 4097 four-point resolutions are cast
        /// with the R9, R11 and R21 helpers into a new curve's cB points, and a null input gives
        /// null. A resolution not listed here returns the new Resolution_DB curve with nothing cast
        /// into it.
        /// </summary>
        internal static Curve InsertAppliedRecdToR161Curve(Curve appliedRecd)
        {
            if (appliedRecd == null)
                return null;
            Curve appliedRecdR161 = new Curve(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Resolution_DB);
            switch (appliedRecd.Resolution)
            {
                case BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Resolution_FourPoints_1025_z_34dB:
                    CurveHelpers.CastR9CurveToR161(appliedRecd.cB.FftPoints, appliedRecdR161.cB.FftPoints);
                    break;
                case BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Resolution_FourPoints_2050_z_13dB:
                    CurveHelpers.CastR11CurveToR161(appliedRecd.cB.FftPoints, appliedRecdR161.cB.FftPoints);
                    break;
                case BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Resolution_FourPoints_4097_z_8dB:
                    CurveHelpers.CastR21CurveToR161Curve(appliedRecd.cB.FftPoints, appliedRecdR161.cB.FftPoints);
                    break;
                case BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Resolution_DB:
                    // The input instance itself is returned, so changing the result also changes
                    // the curve that was passed in.
                    appliedRecdR161 = appliedRecd;
                    break;
            }
            return appliedRecdR161;
        }
    }
}
