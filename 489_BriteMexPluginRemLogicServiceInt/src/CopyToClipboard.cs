/*
 * Builds a tab-separated table of measurement curves and audiogram data for one or both ears and
 * puts it on the Windows Forms clipboard. CopyCurvesToClipboard drives one StringBuilder through a
 * fixed order: a title/value document header, then a column row followed by ear-wide audiogram,
 * UCL and applied correction rows, then rows for each requested curve number and ear. Each row is
 * a BodyLine whose frequency cells are filled by SetFrequencyInBodyLine, which picks the column,
 * converts between HL and SPL when asked and prints stored tenths as decimals. The value -32767
 * marks undefined data throughout, and a compression ratio row is derived from four percentile
 * curves.
 */
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using NorsaVel.BinarySerializer;
using BriteMex;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using static BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;
using static BriteMex.Plugin.Rem.Data.Storage;
using AudiogramData = BriteMex.Plugin.Rem.Data.StateStore.AudiogramData;


namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    // the rule enum, not the rule class of the enclosing BriteMex.Plugin.Rem.Logic (491)
    using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;
    /// <summary>
    /// Static helper with no state of its own; every method writes into the StringBuilder passed
    /// in, so the only things shared between calls are the two constant separators below.
    /// </summary>
    public static class CopyToClipboard
    {
        /// <summary>
        /// Cell separator written between every header cell and every body cell.
        /// </summary>
        private const string delimiter = "\t";
        /// <summary>
        /// Row terminator written after each header line and each table row; CRLF is the Windows
        /// line ending.
        /// </summary>
        private const string newline = "\r\n";

        #region CopyCurvesToClipboard
        /// <summary>
        /// Copy curves to clipboard.
        /// </summary>
        public static void CopyCurvesToClipboard(
            EarStates ear,
            TestModality testModality,
            RemServiceInterface service,
            Storage storage,
            DataHandler dataHandler,
            int[] curveNos)
        {
            OdsTrace.Instance.WriteVerbose("Copy all curves to clipboard started");
            // Maps the modality to the TestType key used to look up the record list for each ear
            // further down.
            var testType = Helpers.TM2Test(testModality);
            // Exclusion flags by modality: target rows only for MOLDgain, SII cells dropped only
            // for COMPRESSION_RATIO, REUR rows kept for RECD and MOLDgain, REOR and REOG rows kept
            // only for MOLDgain. For example RECD gives excludeTargets true, excludeSII false,
            // excludeREUR false, and excludeREOR and excludeREOG true.
            var excludeTargets = testModality != TestModality.MOLDgain;
            var excludeSII = testModality == TestModality.COMPRESSION_RATIO;
            var excludeREUR = testModality != TestModality.RECD && testModality != TestModality.MOLDgain;
            var excludeREOG = testModality != TestModality.MOLDgain;
            var excludeREOR = testModality != TestModality.MOLDgain;

            // One builder collects the whole text and the clipboard is written only once at the
            // end, so an exception in any earlier step leaves the clipboard as it was.
            var clipboard = new StringBuilder();

            // The header must come first and AppendBodyHeader must come before the per-curve loop,
            // because AppendBodyHeader writes the column title row that the later rows line up
            // under.
            AppendDocumentHeader(ear, testModality, storage, dataHandler, clipboard);
            AppendBodyHeader(service, storage, dataHandler, excludeREUR, excludeREOR, excludeREOG, ear, clipboard);

            // Rows are grouped by curve number, with Left before Right inside each group when both
            // ears are selected; a number with no entry in an ear's record list is skipped for
            // that ear without any row or message.
            foreach (var curveNo in curveNos)
            {
                foreach (var receiveSide in GetEarList(ear))
                {
                    // Record lists are keyed first by test type, then by entry ID; the ID that
                    // matches curveNo is later printed as ID + 1.
                    var recordEntry = GetRecordEntry(storage[receiveSide].Record[testType], curveNo);
                    if (recordEntry != null)
                    {
                        AppendBody(recordEntry, receiveSide, excludeTargets, excludeSII, clipboard);
                    }
                }
            }

            // Clipboard.SetText replaces whatever the clipboard held and, like other Windows Forms
            // clipboard calls, has to run on an STA thread.
            Clipboard.SetText(clipboard.ToString());
            OdsTrace.Instance.WriteVerbose("Copy curves to clipboard ended");
        }
        #endregion


        #region Document
        /// <summary>
        /// Writes title/tab/value lines: the test name, the copy time, session times for the
        /// selected ears, then the assembly version, and ends with an empty line that separates
        /// this block from the table. Timestamps use DateTime.ToString, so their format follows the
        /// current culture.
        /// </summary>
        private static void AppendDocumentHeader(
            EarStates ear,
            TestModality testModality,
            Storage storage,
            DataHandler dataHandler,
            StringBuilder clipboard)
        {
            // The copy time is taken when this method runs, not from any stored session.
            AppendHeaderLine(CopyToClipboardResources.Test, TM_Types.GetTmFriendlyName(testModality), clipboard);
            AppendHeaderLine(CopyToClipboardResources.CopyTime, DateTime.Now.ToString(), clipboard);

            // A session time is written only when that ear is selected and its action time is set;
            // DateTime.MinValue stands for no session, so a Left-only copy never shows right-ear
            // lines even when right-ear data exists.
            if (storage[Ear.Left].REMAction.ActionData.ActionId.DateTime != DateTime.MinValue &&
                GetEarList(ear).Contains(Ear.Left))
            {
                AppendHeaderLine(CopyToClipboardResources.SessionTimeLeftPMM,
                    storage[Ear.Left].REMAction.ActionData.ActionId.DateTime.ToString(), clipboard);
            }
            if (storage[Ear.Right].REMAction.ActionData.ActionId.DateTime != DateTime.MinValue &&
                GetEarList(ear).Contains(Ear.Right))
            {
                AppendHeaderLine(CopyToClipboardResources.SessionTimeRightPMM,
                    storage[Ear.Right].REMAction.ActionData.ActionId.DateTime.ToString(), clipboard);
            }

            // The audiogram data is cast to the state-store AudiogramData type aliased above; any
            // other runtime type makes this cast throw InvalidCastException.
            var leftHLaction = ((AudiogramData) dataHandler.AudiogramData).Main[EarStates.Left].Action.ActionData;
            if (leftHLaction.ActionId.DateTime != DateTime.MinValue &&
                GetEarList(ear).Contains(Ear.Left))
            {
                AppendHeaderLine(CopyToClipboardResources.SessionTimeLeftAudiogram,
                    leftHLaction.ActionId.DateTime.ToString(), clipboard);
            }
            var rightHLaction = ((AudiogramData) dataHandler.AudiogramData).Main[EarStates.Right].Action.ActionData;
            if (rightHLaction.ActionId.DateTime != DateTime.MinValue &&
                GetEarList(ear).Contains(Ear.Right))

            {
                AppendHeaderLine(CopyToClipboardResources.SessionTimeRightAudiogram,
                    rightHLaction.ActionId.DateTime.ToString(), clipboard);
            }

            // The version comes from the assembly that contains this class, not from the host
            // application.
            AppendHeaderLine(CopyToClipboardResources.ClipboardVersion, Assembly.GetExecutingAssembly().GetName().Version.ToString(), clipboard);

            // Blank line between the header block and the table.
            clipboard.Append(newline);
        }

        /// <summary>
        /// Two-cell row: title, tab, value, CRLF.
        /// </summary>
        private static void AppendHeaderLine(string title, string value, StringBuilder clipboard)
        {
            clipboard.Append(title + delimiter + value + newline);
        }
        #endregion


        #region Body
        /// <summary>
        /// Writes the column title row, then the rows that do not depend on curve number, in this
        /// fixed order: hearing thresholds, UCL, REUR, used REUG, REOR, REOG, used RECD. Each group
        /// loops over the selected ears on its own, so the left and right rows of one kind sit next
        /// to each other.
        /// </summary>
        private static void AppendBodyHeader(
            RemServiceInterface service,
            Storage storage,
            DataHandler dataHandler,
            bool excludeREUR,
            bool excludeREOR,
            bool excludeREOG,
            EarStates ear,
            StringBuilder clipboard)
        {
            AppendBodyLineHeader(clipboard);

            // Threshold rows appear only when the HTL curve has at least one visible point, and
            // then both an HL row and an SPL row are built from the same points.
            foreach (var earState in GetEarStateList(ear))
            {
                var hlCurve = ((AudiogramData) dataHandler.AudiogramData).Main[earState][AudiogramCurveType.HTL];
                if (hlCurve.AnyVisiblePoints)
                {
                    ProcessAudiogram(CopyToClipboardResources.HTL_HL, earState, hlCurve, GraphType.HL,
                        clipboard);
                    ProcessAudiogram(CopyToClipboardResources.HTL_SPL, earState, hlCurve, GraphType.SPL,
                        clipboard);
                }
            }

            foreach (var earState in GetEarStateList(ear))
            {
                var uclMeasured =
                    ((AudiogramData) dataHandler.AudiogramData).Main[earState][AudiogramCurveType.UCLMeasured];
                // Measured UCL takes priority; predicted UCL is used only when the measured curve
                // has no visible point, so at most one UCL pair is written per ear.
                if (uclMeasured.AnyVisiblePoints)
                {
                    ProcessAudiogram(CopyToClipboardResources.UCL_HL_Measured, earState, uclMeasured,
                        GraphType.HL, clipboard);
                    ProcessAudiogram(CopyToClipboardResources.UCL_SPL_Measured, earState, uclMeasured,
                        GraphType.SPL, clipboard);
                }
                else
                {
                    var uclPredicted =
                        ((AudiogramData) dataHandler.AudiogramData).Main[earState][AudiogramCurveType.UCLPredicted];
                    if (uclPredicted.AnyVisiblePoints)
                    {
                        ProcessAudiogram(CopyToClipboardResources.UCL_HL_Predicted, earState, uclPredicted,
                            GraphType.HL, clipboard);
                        ProcessAudiogram(CopyToClipboardResources.UCL_SPL_Predicted, earState, uclPredicted,
                            GraphType.SPL, clipboard);
                    }
                }
            }

            foreach (var earSide in GetEarList(ear)) // Not EarState, to make it compatible with REAR SPL
            {
                // Only the first REUR record entry, index 0, is exported; the Count check keeps an
                // empty list from being indexed. SII stays in these rows because false is passed
                // for excludeSII.
                if (!excludeREUR && storage[earSide].Record[TestType.REUR].Count > 0)
                {
                    ProcessRecord(CopyToClipboardResources.REUR_HL, earSide,
                        storage[earSide].Record[TestType.REUR][0],
                        StorageCurveType.ProbeMic, GraphType.HL, false, clipboard);
                    ProcessRecord(CopyToClipboardResources.REUR_SPL, earSide,
                        storage[earSide].Record[TestType.REUR][0],
                        StorageCurveType.ProbeMic, GraphType.SPL, false, clipboard);
                }
            }

            foreach (var earSide in GetEarList(ear))
            {
                string usedReur;

                // If the applied REUR setting is ReturnReO and the stored applied REUG curve
                // exists but CurveHelpers.IsCurveEmpty reports it empty against the -32767 marker,
                // the label shows a predicted source with the configured target rule; in every
                // other case it shows the text of the applied REUR type.
                if (storage[earSide].Record.AppliedReur.AppliedReur == TAppliedReur.ReturnReO &&
                    storage[earSide].Record.AppliedReugCurve != null &&
                    CurveHelpers.IsCurveEmpty(storage[earSide].Record.AppliedReugCurve, -32767))
                {
                    usedReur = string.Format("{0} - {1}", CopyToClipboardResources.Predicted,
                        dataHandler.FittingDetailsFromConfig.TargetRule.ToString());
                }
                else
                {
                    usedReur = EnumTypeConverter.ConvertToString<AppliedReurType>(storage[earSide].Record.AppliedReur);
                }

                // Used REUG rows are written for every selected ear whatever the modality, and
                // their values come from the service, not from the stored curve checked above.
                ProcessCurve(string.Format("{0} ({1})", CopyToClipboardResources.UsedREUG_Custom,usedReur), earSide,
                    service.GetAppliedReugCurve(earSide), clipboard);
            }

            foreach (var earSide in GetEarList(ear))
            {
                // REOR rows follow the same first-entry rule as the REUR rows.
                if (!excludeREOR && storage[earSide].Record[TestType.REOR].Count > 0)
                {
                    ProcessRecord(CopyToClipboardResources.REOR_HL, earSide,
                        storage[earSide].Record[TestType.REOR][0],
                        StorageCurveType.ProbeMic, GraphType.HL, false, clipboard);
                    ProcessRecord(CopyToClipboardResources.REOR_SPL, earSide,
                        storage[earSide].Record[TestType.REOR][0],
                        StorageCurveType.ProbeMic, GraphType.SPL, false, clipboard);
                }
            }

            foreach (var earSide in GetEarList(ear))
            {
                // REOG reads the same first REOR entry but takes its Gain curve, through the
                // overload that keeps SPL, so no HL conversion happens for it.
                if (!excludeREOG && storage[earSide].Record[TestType.REOR].Count > 0)
                {
                    ProcessRecord(CopyToClipboardResources.REOG, earSide,
                        storage[earSide].Record[TestType.REOR][0],
                        StorageCurveType.Gain, false, clipboard);
                }
            }

            foreach (var earSide in GetEarList(ear))
            {
                string usedRecd;

                // Same labelling rule as for REUG, here using the RecdPointer setting and the
                // stored applied RECD curve.
                if (storage[earSide].Record.AppliedRecd.AppliedRecd == TAppliedRecd.RecdPointer &&
                    storage[earSide].Record.AppliedRecdCurve != null &&
                    CurveHelpers.IsCurveEmpty(storage[earSide].Record.AppliedRecdCurve, -32767))
                {
                    usedRecd = string.Format("{0} - {1}", CopyToClipboardResources.Predicted,
                        dataHandler.FittingDetailsFromConfig.TargetRule.ToString());
                }
                else
                {
                    usedRecd = EnumTypeConverter.ConvertToString<AppliedRecdType>(storage[earSide].Record.AppliedRecd);
                }

                // The exported RECD curve is requested for the ForErd purpose together with the
                // configured fitting details.
                ProcessCurve(string.Format("{0} ({1})", CopyToClipboardResources.UsedRECD_Custom, usedRecd), earSide,
                    service.GetAppliedRecdCurve(earSide, RecdPurpose.ForErd, dataHandler.FittingDetailsFromConfig), clipboard);
            }
        }

        /// <summary>
        /// Builds fitting settings from the most recent FM200 record entry of one ear. Each
        /// FittingDetails type test is separate, and a match fills that type's input parameters,
        /// target rule and birth date; the manual type sets an unknown rule and no birth date. With
        /// no FM200 entry the default-constructed settings are returned unchanged.
        /// </summary>
        private static FittingDetailsSettings GetFittingDetailsSettingsForMostRecentCurve(Storage storage, Ear ear)
        {
            var fittingDetailsSettings = new FittingDetailsSettings();

            DateTime dateTimeFM200 = DateTime.MinValue;
            var recordEntryFM200 = CurveHelpers.GetMostRecentRecordEntry(storage[ear].Record, null, TestType.FM200);
            if (recordEntryFM200 != null)
            {
                if (recordEntryFM200.FittingDetails is FittingDetailsCustom)
                {
                    fittingDetailsSettings.CustomInputParams = (FittingDetailsCustom)recordEntryFM200.FittingDetails;
                    // Custom details keep their rule name in the public details, so the
                    // Proprietary rule is paired with that name.
                    fittingDetailsSettings.TargetRule = new TargetRuleType(TargetRule.Proprietary, recordEntryFM200.FittingDetailsPublic.RuleName);
                    fittingDetailsSettings.BirthDate = ((FittingDetailsCustom)recordEntryFM200.FittingDetails).CustomBirthDateTime;
                }

                if (recordEntryFM200.FittingDetails is FittingDetailsDsl)
                {
                    fittingDetailsSettings.DslInputParams = (FittingDetailsDsl)recordEntryFM200.FittingDetails;
                    fittingDetailsSettings.TargetRule = new TargetRuleType(TargetRule.DSL);
                    fittingDetailsSettings.BirthDate = ((FittingDetailsDsl)recordEntryFM200.FittingDetails).DslBirthDateTime;
                }

                if (recordEntryFM200.FittingDetails is FittingDetailsNalNl1)
                {
                    fittingDetailsSettings.NalNl1InputParams = (FittingDetailsNalNl1)recordEntryFM200.FittingDetails;
                    fittingDetailsSettings.TargetRule = new TargetRuleType(TargetRule.NalNl1);
                    fittingDetailsSettings.BirthDate = ((FittingDetailsNalNl1)recordEntryFM200.FittingDetails).NalNl1BirthDateTime;
                }

                if (recordEntryFM200.FittingDetails is FittingDetailsNalNl2)
                {
                    fittingDetailsSettings.NalNl2InputParams = (FittingDetailsNalNl2)recordEntryFM200.FittingDetails;
                    fittingDetailsSettings.TargetRule = new TargetRuleType(TargetRule.NalNl2);
                    fittingDetailsSettings.BirthDate = ((FittingDetailsNalNl2)recordEntryFM200.FittingDetails).NalNl2BirthDateTime;
                }

                if (recordEntryFM200.FittingDetails is FittingDetailsManual)
                {
                    fittingDetailsSettings.ManualInputParams = (FittingDetailsManual)recordEntryFM200.FittingDetails;
                    fittingDetailsSettings.TargetRule = new TargetRuleType(TargetRule.Unknown);
                }

                // These four fields are copied whenever an entry exists, whatever its details
                // type.
                fittingDetailsSettings.CouplerType = recordEntryFM200.FittingDetailsPublic.CouplerType;
                fittingDetailsSettings.AppliedReur = storage[ear].Record.AppliedReur;
                fittingDetailsSettings.AppliedRecd = storage[ear].Record.AppliedRecd;
                fittingDetailsSettings.FittingMode = recordEntryFM200.FittingMode;
            }

            return fittingDetailsSettings;
        }

        /// <summary>
        /// Writes the per-curve rows for one record entry and ear in a fixed order, with each
        /// HL/SPL pair built from the same stored curve. Target rows appear only when
        /// excludeTargets is false, which CopyCurvesToClipboard sets only for MOLDgain.
        /// </summary>
        private static void AppendBody(RecordEntry recordEntry, Ear ear, bool excludeTargets, bool excludeSII,
            StringBuilder clipboard)
        {
            ProcessRecord(CopyToClipboardResources.ProbeMicHL, ear, recordEntry,
                StorageCurveType.ProbeMic, GraphType.HL, excludeSII, clipboard);
            ProcessRecord(CopyToClipboardResources.ProbeMicSPL, ear, recordEntry,
                StorageCurveType.ProbeMic, GraphType.SPL, excludeSII, clipboard);
            // Gain has a single scale, so it goes through the overload that defaults to SPL.
            ProcessRecord(CopyToClipboardResources.Gain, ear, recordEntry, StorageCurveType.Gain, excludeSII,
                clipboard);
            ProcessRecord(CopyToClipboardResources.MeasuredPeakCurveHL, ear, recordEntry,
                StorageCurveType.MeasuredPeakCurve, GraphType.HL, excludeSII, clipboard);
            ProcessRecord(CopyToClipboardResources.MeasuredPeakCurveSPL, ear, recordEntry,
                StorageCurveType.MeasuredPeakCurve, GraphType.SPL, excludeSII, clipboard);
            ProcessRecord(CopyToClipboardResources.ProbeMeasuredHighHL, ear, recordEntry,
                StorageCurveType.ProbeMeasuredHigh, GraphType.HL, excludeSII, clipboard);
            ProcessRecord(CopyToClipboardResources.ProbeMeasuredHighSPL, ear, recordEntry,
                StorageCurveType.ProbeMeasuredHigh, GraphType.SPL, excludeSII, clipboard);
            ProcessRecord(CopyToClipboardResources.ProbeMeasuredLowHL, ear, recordEntry,
                StorageCurveType.ProbeMeasuredLow, GraphType.HL, excludeSII, clipboard);
            ProcessRecord(CopyToClipboardResources.ProbeMeasuredLowSPL, ear, recordEntry,
                StorageCurveType.ProbeMeasuredLow, GraphType.SPL, excludeSII, clipboard);
            if (!excludeTargets)
            {
                ProcessRecord(CopyToClipboardResources.REAR_TargetHL, ear, recordEntry,
                    StorageCurveType.RearTarget, GraphType.HL, excludeSII, clipboard);
                ProcessRecord(CopyToClipboardResources.REAR_TargetSPL, ear, recordEntry,
                    StorageCurveType.RearTarget, GraphType.SPL, excludeSII, clipboard);
                ProcessRecord(CopyToClipboardResources.REAG_Target, ear, recordEntry,
                    StorageCurveType.ReagTarget, excludeSII, clipboard);
                ProcessRecord(CopyToClipboardResources.REIG_Target, ear, recordEntry,
                    StorageCurveType.ReigTarget, excludeSII, clipboard);
            }

            ProcessRecord(CopyToClipboardResources.RefMeasuredLowHL, ear, recordEntry,
                    StorageCurveType.RefLow, GraphType.HL, excludeSII, clipboard);
            ProcessRecord(CopyToClipboardResources.RefMeasuredLowSPL, ear, recordEntry,
                    StorageCurveType.RefLow, GraphType.SPL, excludeSII, clipboard);
            ProcessRecord(CopyToClipboardResources.RefMeasuredHighHL, ear, recordEntry,
                    StorageCurveType.RefHigh, GraphType.HL, excludeSII, clipboard);
            ProcessRecord(CopyToClipboardResources.RefMeasuredHighSPL, ear, recordEntry,
                    StorageCurveType.RefHigh, GraphType.SPL, excludeSII, clipboard);

            // Passing false for excludeCR sends ProcessRecord down the compression ratio path; the
            // RefHigh curve type is not read on that path, while the HL scale is passed on to the
            // percentile curve conversion.
            ProcessRecord(CopyToClipboardResources.CompressionRatio, ear, recordEntry,
                    StorageCurveType.RefHigh, GraphType.HL, excludeSII, clipboard, false);
        }

        /// <summary>
        /// Overload for single-scale curves: stored and desired scales are both SPL, so no HL/SPL
        /// conversion is done.
        /// </summary>
        private static void ProcessRecord(string title, Ear ear, RecordEntry recordEntry,
            StorageCurveType curveType, bool excludeSII, StringBuilder clipboard)
        {
            ProcessRecord(title, ear, recordEntry, curveType, GraphType.SPL, excludeSII, clipboard);
        }


        /// <summary>
        /// Rounds half away from zero: it shifts by 10^decimals, adds 0.5 with the sign of d and
        /// truncates. Example with 2 decimals: 2.345 becomes 234.5 + 0.5 = 235, so 2.35; -2.345
        /// becomes -234.5 - 0.5 = -235, so -2.35. Zero has sign 0 and stays 0.
        /// </summary>
        public static decimal Round(decimal d, int decimals)
        {
            decimal factor = Convert.ToDecimal(Math.Pow(10, decimals));
            int sign = Math.Sign(d);
            return Decimal.Truncate(d * factor + 0.5M * sign) / factor;
        }
        
        /// <summary>
        /// Fills one BodyLine from a record entry and appends it. The info cells are set first;
        /// then excludeCR chooses between curve export, the default, and the compression ratio
        /// path. Every stored value is passed with a current scale of SPL and converted only when
        /// desiredScale is HL.
        /// </summary>
        private static void ProcessRecord(string title, Ear ear, RecordEntry recordEntry,
            StorageCurveType curveType, GraphType desiredScale, bool excludeSII, StringBuilder clipboard, bool excludeCR = true)
        {
            var bodyLine = new BodyLine();

            //Header information
            bodyLine.Title = title;
            bodyLine.Ear = GetEarText(ear);
            // IDs start at zero in storage, but the table counts from 1, so ID 0 prints as "1".
            bodyLine.CurveNo = (recordEntry.ID + 1).ToString();
            // SII is printed rounded to two decimals unless excluded or equal to the -32767
            // marker; for example 0.6789 gives 67.89 + 0.5 = 68.39, truncated to 68, so "0.68".
            if (!excludeSII && !recordEntry.SII.Equals(-32767d))
            {
                bodyLine.SII = Round((decimal)recordEntry.SII, 2).ToString();
            }
            // Presented and measured levels are stored in tenths, so 655 prints as 65.5; the
            // -32767 marker leaves the cell empty.
            if (recordEntry.PresentedLevel != -32767)
            {
                bodyLine.SignalLevel = (recordEntry.PresentedLevel / 10.0).ToString();
            }
            if (recordEntry.MeasuredLevel != -32767)
            {
                bodyLine.ProbeRMS = (recordEntry.MeasuredLevel / 10.0).ToString();
            }
            bodyLine.Stimulus = recordEntry.File;
            bodyLine.CurveComment = recordEntry.UserComment;

            // Holds the R21 form of the curve for export; the R161 branches fill this new curve,
            // while the other branch replaces it with the stored curve object itself.
            var tempCurve = new Curve(CurveType.CurveTypes.Resolution.R21);
            if (excludeCR)
            {
                //Curve type dependent information
                if (curveType == StorageCurveType.ReagTarget ||
                    curveType == StorageCurveType.ReigTarget ||
                    curveType == StorageCurveType.RearTarget)
                {
                    // A FittingRule of -32767 means no rule enum is set, so the free-text rule
                    // name is shown instead.
                    if ((int)recordEntry.FittingDetailsPublic.FittingRule != -32767)
                    {
                        bodyLine.TargetRule = EnumTypeConverter.ConvertToString<TFittingRule>(recordEntry.FittingDetailsPublic.FittingRule);
                    }
                    else
                    {
                        bodyLine.TargetRule = recordEntry.FittingDetailsPublic.RuleName;
                    }
                    // Target curves are exported only at R161, point by point, skipping -32767; at
                    // any other resolution the target row carries its info cells but no frequency
                    // values. R161 points whose frequency has no column in SetFrequencyInBodyLine
                    // are dropped there.
                    if (recordEntry.Measurement[curveType].Resolution == CurveType.CurveTypes.Resolution.R161)
                    {
                        foreach (R161 val in Enum.GetValues(typeof(R161)))
                        {
                            if (recordEntry.Measurement[curveType].cB[val] != -32767)
                            {
                                SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(val), recordEntry.Measurement[curveType].cB[val],
                                    GraphType.SPL, desiredScale, ear);
                            }
                        }
                    }
                } //For all the other curved we currently use R21 resolution (target curves are the exception to this)
                else
                {
                    // R161 Gain curves are reduced with CastR161CurveToR21Curve and other R161
                    // curves with Convert161To21ResolutionOriginal; curves not at R161 are used as
                    // stored.
                    if (recordEntry.Measurement[curveType].Resolution == CurveType.CurveTypes.Resolution.R161 &&
                        curveType == StorageCurveType.Gain)
                    {
                        CurveHelpers.CastR161CurveToR21Curve(recordEntry.Measurement[curveType].cB.FftPoints, tempCurve.cB.FftPoints);
                    }
                    else if (recordEntry.Measurement[curveType].Resolution == CurveType.CurveTypes.Resolution.R161)
                    {
                        ProtocolHandler.Convert161To21ResolutionOriginal(recordEntry.Measurement[curveType].cB.FftPoints, tempCurve.cB.FftPoints);
                    }
                    else
                    {
                        tempCurve = recordEntry.Measurement[curveType];
                    }
                    
                    // Every R21 point is offered to the row, and the frequency switch in
                    // SetFrequencyInBodyLine decides which column it lands in.
                    foreach (R21 val in Enum.GetValues(typeof(R21)))
                    {
                        SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(val),
                            tempCurve.cB[val], GraphType.SPL, desiredScale, ear);
                    }
                    // For R161 sources, the 1000, 2000, 3000 and 4000 Hz cells written from the
                    // R21 curve above are overwritten here; a Gain curve takes the R161 bin value
                    // at each of these frequencies directly.
                    if (recordEntry.Measurement[curveType].Resolution == CurveType.CurveTypes.Resolution.R161)
                    {
                        if (curveType == StorageCurveType.Gain)
                        {
                            SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(R161.f1000_Hz), recordEntry.Measurement[curveType].cB.FftPoints[(int)R161.f1000_Hz], GraphType.SPL, desiredScale, ear);
                            SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(R161.f2000_Hz), recordEntry.Measurement[curveType].cB.FftPoints[(int)R161.f2000_Hz], GraphType.SPL, desiredScale, ear);
                            SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(R161.f3000_Hz), recordEntry.Measurement[curveType].cB.FftPoints[(int)R161.f3000_Hz], GraphType.SPL, desiredScale, ear);
                            SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(R161.f4000_Hz), recordEntry.Measurement[curveType].cB.FftPoints[(int)R161.f4000_Hz], GraphType.SPL, desiredScale, ear);
                        }
                        else
                        {
                            // Level curves use a third-octave equivalent value, taken around each
                            // column's own bin.
                            SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(R161.f1000_Hz),
                                CurveHelpers.GetThirdOctaveEquivalentValue(recordEntry.Measurement[curveType],R161.f1000_Hz), GraphType.SPL, desiredScale, ear);
                            SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(R161.f2000_Hz),
                            CurveHelpers.GetThirdOctaveEquivalentValue(recordEntry.Measurement[curveType], R161.f2000_Hz), GraphType.SPL, desiredScale, ear);
                            SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(R161.f3000_Hz),
                            CurveHelpers.GetThirdOctaveEquivalentValue(recordEntry.Measurement[curveType], R161.f3000_Hz), GraphType.SPL, desiredScale, ear);
                            SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(R161.f4000_Hz),
                            CurveHelpers.GetThirdOctaveEquivalentValue(recordEntry.Measurement[curveType], R161.f4000_Hz), GraphType.SPL, desiredScale, ear);
                        }
                    }
                }
            }
            else
            {
                // Ratio path, reached only when excludeCR is false, which in this class happens
                // only for the last row of AppendBody.
                AddCompressionRatioToBodyLine(ear, recordEntry, desiredScale, excludeCR, bodyLine, tempCurve, clipboard);
            }

            AppendBodyLine(bodyLine, clipboard);
        }

        /// <summary>
        /// Writes compression ratios into the row unless all four percentile curves are empty; if
        /// any one holds data, all four are brought to the desired scale and to R21, and the ratio
        /// at each R21 frequency is written without further scale conversion. Assigning tempCurve
        /// here does not change the caller's variable.
        /// </summary>
        private static void AddCompressionRatioToBodyLine(Ear ear, RecordEntry recordEntry, GraphType desiredScale, bool excludeCR, BodyLine bodyLine, Curve tempCurve, StringBuilder clipboard)
        {
            if (excludeCR == false && !IsRefAndProbePercentileCurvesEmpty(recordEntry))
            {
                var curves = CreateCRDictionary(CurveType.CurveTypes.Resolution.R21);
                ConvertPercentileCurves(ear, recordEntry, desiredScale, curves);
                tempCurve = GetCompressionRatio(curves);
                foreach (R21 val in Enum.GetValues(typeof(R21)))
                {
                    SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(val),
                        tempCurve.cB[val]);
                }
            }
        }

        /// <summary>
        /// For HL the curve goes through HlSplConversion.HL2SPL into a new curve of the same
        /// resolution; for any other graph type the source curve object itself is returned, not a
        /// copy, so changes to the result would reach the record entry's curve.
        /// </summary>
        private static Curve ConvertCurveToCurrentViewModeScale(Curve sourceCurve, Ear ear, GraphType graphType)
        {
            var convertedCurve = new Curve(sourceCurve.Resolution);
            if (graphType == GraphType.HL)
            {
                HlSplConversion.Instance.HL2SPL(sourceCurve, convertedCurve, ear);
            }
            else
            {
                convertedCurve = sourceCurve;
            }

            return convertedCurve;
        }


        /// <summary>
        /// Computes one ratio per R21 frequency. Frequencies where any input curve holds -32767, or
        /// where the ratio is infinite or NaN (for example when probe high equals probe low), get
        /// no value written. A ratio is rounded to two decimals, multiplied by 10 and cast to int
        /// so FormatCb shows it; e.g. 2.345 rounds to 2.35, becomes 23.5, truncates to 23 and
        /// prints as 2.3.
        /// </summary>
        private static Curve GetCompressionRatio(Dictionary<StorageCurveType, Curve> _curves)
        {
            var compressCurveValues = new Curve(CurveType.CurveTypes.Resolution.R21);
            var freqValues = GetFrequencyValues(CurveType.CurveTypes.Resolution.R21);
            float compressionResult;
            foreach (R21 defRateValues in freqValues)
            {
                compressionResult = -32767f;

                if (!IsUndefValue(_curves, defRateValues))
                {
                    compressionResult = CalculateCompressionRatioValue(_curves,defRateValues);

                    if (!float.IsInfinity(compressionResult) && !float.IsNaN(compressionResult))
                    {
                        compressCurveValues.cB[defRateValues] = ((int)(Round((decimal)compressionResult, 2) * 10));
                    }
                }
            }

            return compressCurveValues;
        }
        
        /// <summary>
        /// Returns true as soon as any curve's value at freq equals -32767, so a single undefined
        /// curve makes the whole frequency undefined.
        /// </summary>
        private static bool IsUndefValue(Dictionary<StorageCurveType, Curve> dataCurves, Enum freq)
        {
            foreach (Curve data in dataCurves.Values.ToList())
            {
                if (data.cB[freq].Equals(-32767))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ratio = (RefHigh - RefLow) / (ProbeMeasuredHigh - ProbeMeasuredLow) at one frequency,
        /// computed in float. Example: reference 800 and 500, probe 700 and 600 give 300 / 100 =
        /// 3.0; because all four values are in tenths, that scaling cancels. A dictionary without
        /// exactly four entries yields -32767.
        /// </summary>
        private static float CalculateCompressionRatioValue(Dictionary<StorageCurveType, Curve> curves,Enum freq)
        {
            float compressionRatio = -32767f;
            if (curves.Count.Equals(4))
            {
                compressionRatio = (float)(curves[StorageCurveType.RefHigh].cB[freq]
                    - curves[StorageCurveType.RefLow].cB[freq]) 
                    / (float)(curves[StorageCurveType.ProbeMeasuredHigh].cB[freq]
                    - curves[StorageCurveType.ProbeMeasuredLow].cB[freq]);
            }
            return compressionRatio;
        }

        /// <summary>
        /// Returns the R161 or R21 frequency enum values, typed as Enum; any other resolution only
        /// writes a trace message and returns null, so callers must pass one of these two.
        /// </summary>
        private static IEnumerable<Enum> GetFrequencyValues(object _crvRes)
        {
            IEnumerable<Enum> freqValues = null;
            switch ((CurveType.CurveTypes.Resolution)_crvRes)
            {
                case CurveType.CurveTypes.Resolution.R161:
                    freqValues = Enum.GetValues(typeof(R161)).Cast<Enum>();
                    break;
                case CurveType.CurveTypes.Resolution.R21:
                    freqValues = Enum.GetValues(typeof(R21)).Cast<Enum>();
                    break;
                default:
                    OdsTrace.Instance.WriteVerbose("BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.CompressionRatio.GetFrequencyValues - unexpected arguments - the resolution is unknown");
                    break;
            }

            return freqValues;
        }

        /// <summary>
        /// Brings each of the four percentile curves of the entry to the desired scale, then into
        /// its R21 slot in _curves. The keys are copied to a list before the loop because the loop
        /// body may replace entries in this same dictionary.
        /// </summary>
        private static void ConvertPercentileCurves(Ear ear, RecordEntry recordEntry, GraphType desiredScale, Dictionary<StorageCurveType, Curve> _curves)
        {
            foreach (StorageCurveType type in _curves.Keys.ToList())
            {
                // Holds the entry's curve after the HL2SPL step when desiredScale is HL, or the
                // stored curve object itself otherwise.
                var hlCurve = ConvertCurveToCurrentViewModeScale(recordEntry.Measurement[type], ear, desiredScale);
                ConvertCurveTo21Resolution(ear, hlCurve, type, desiredScale, _curves);
            }
        }

        /// <summary>
        /// R161 data is downsampled into the curve already stored under that key; any other
        /// resolution replaces the entry with dataCurve itself.
        /// </summary>
        private static void ConvertCurveTo21Resolution(Ear ear, Curve dataCurve, StorageCurveType curveType, GraphType desiredScale, Dictionary<StorageCurveType, Curve> _curves)
        {
            if (dataCurve.Resolution == CurveType.CurveTypes.Resolution.R161)
            {
                ProtocolHandler.Convert161To21ResolutionOriginal(dataCurve.cB.FftPoints, _curves[curveType].cB.FftPoints);
            }
            else
            {
                _curves[curveType] = dataCurve;
            }
        }

        /// <summary>
        /// Four empty curves keyed by the percentile types the ratio needs;
        /// CalculateCompressionRatioValue checks that there are exactly four entries.
        /// </summary>
        private static Dictionary<StorageCurveType, Curve> CreateCRDictionary(CurveType.CurveTypes.Resolution resolution)
        {
            return new Dictionary<StorageCurveType, Curve>
            {
                { StorageCurveType.RefHigh, new Curve(resolution)},
                { StorageCurveType.RefLow, new Curve(resolution)},
                { StorageCurveType.ProbeMeasuredHigh, new Curve(resolution)},
                { StorageCurveType.ProbeMeasuredLow, new Curve(resolution)}
            };
        }

        /// <summary>
        /// True only when all four percentile curves are empty; one non-empty curve is enough to
        /// attempt the ratio, and missing points are then handled per frequency by IsUndefValue.
        /// </summary>
        private static bool IsRefAndProbePercentileCurvesEmpty(RecordEntry recordEntry)
        {
            return recordEntry.Measurement[StorageCurveType.RefHigh].cB.IsEmpty &&
                recordEntry.Measurement[StorageCurveType.RefLow].cB.IsEmpty &&
                recordEntry.Measurement[StorageCurveType.ProbeMeasuredHigh].cB.IsEmpty &&
                recordEntry.Measurement[StorageCurveType.ProbeMeasuredLow].cB.IsEmpty;
        }

        /// <summary>
        /// Writes a row holding only title, ear and values, at the curve's own resolution and with
        /// no scale conversion; R2Type gives the enum type whose values index a curve of that
        /// resolution.
        /// </summary>
        private static void ProcessCurve(string title, Ear ear, Curve curve, StringBuilder clipboard)
        {
            var bodyLine = new BodyLine();
            #region Header information
            bodyLine.Title = title;
            bodyLine.Ear = GetEarText(ear);
            #endregion

            foreach (Enum freq in Enum.GetValues(CurveType.CurveTypes.R2Type(curve.Resolution)))
            {
                SetFrequencyInBodyLine(bodyLine, CurveType.CurveTypes.Rx2Frequency(freq), curve.cB[freq]);
            }

            AppendBodyLine(bodyLine, clipboard);
        }

        /// <summary>
        /// Writes one audiogram row from the visible tone points. Levels are taken as HL and
        /// converted to SPL when desiredScale is SPL. Only Left and Right are accepted; Binaural or
        /// any other state throws ArgumentException.
        /// </summary>
        private static void ProcessAudiogram(string title, EarStates ear, IToneAudiogramCurve toneCurve, GraphType desiredScale, StringBuilder clipboard)
        {
            if (ear != EarStates.Right && ear != EarStates.Left)
            {
                throw new ArgumentException("Ear must be either Right or Left");
            }
            var bodyLine = new BodyLine();
            #region Header information
            bodyLine.Title = title;
            bodyLine.Ear = GetEarText(ear);
            var curve = new Curve(CurveType.CurveTypes.Resolution.R161);
            #endregion

            for (int i = 0; i < toneCurve.Count; i++)
            {
                if (toneCurve[i].Visible)
                {
                    // Hidden points are skipped, so their cells stay empty; each point's own
                    // frequency picks its column.
                    SetFrequencyInBodyLine(bodyLine, (toneCurve[i]).Frequency, toneCurve[i].Level, GraphType.HL, desiredScale, EarStateToEar(ear));
                }
            }

            AppendBodyLine(bodyLine, clipboard);
        }

        /// <summary>
        /// Places a level stored in tenths into the column for its frequency. The -32767 marker,
        /// and any frequency without a column such as 3500, leave the row unchanged. Example: 1000
        /// Hz with level 655 sets Hz1000 to "65.5".
        /// </summary>
        private static void SetFrequencyInBodyLine(BodyLine bodyLine, int frequency, int level)
        {
            if (level == -32767) { return; }

            switch (frequency)
            {
                case 125:
                    bodyLine.Hz125 = FormatCb(level);
                    break;
                case 160:
                    bodyLine.Hz160 = FormatCb(level);
                    break;
                case 200:
                    bodyLine.Hz200 = FormatCb(level);
                    break;
                case 250:
                    bodyLine.Hz250 = FormatCb(level);
                    break;
                case 315:
                    bodyLine.Hz315 = FormatCb(level);
                    break;
                case 400:
                    bodyLine.Hz400 = FormatCb(level);
                    break;
                case 500:
                    bodyLine.Hz500 = FormatCb(level);
                    break;
                case 630:
                    bodyLine.Hz630 = FormatCb(level);
                    break;
                case 750:
                    bodyLine.Hz750 = FormatCb(level);
                    break;
                case 800:
                    bodyLine.Hz800 = FormatCb(level);
                    break;
                case 1000:
                    bodyLine.Hz1000 = FormatCb(level);
                    break;
                case 1250:
                    bodyLine.Hz1250 = FormatCb(level);
                    break;
                case 1500:
                    bodyLine.Hz1500 = FormatCb(level);
                    break;
                case 1600:
                    bodyLine.Hz1600 = FormatCb(level);
                    break;
                case 2000:
                    bodyLine.Hz2000 = FormatCb(level);
                    break;
                case 2500:
                    bodyLine.Hz2500 = FormatCb(level);
                    break;
                case 3000:
                    bodyLine.Hz3000 = FormatCb(level);
                    break;
                case 3150:
                    bodyLine.Hz3150 = FormatCb(level);
                    break;
                case 4000:
                    bodyLine.Hz4000 = FormatCb(level);
                    break;
                case 5000:
                    bodyLine.Hz5000 = FormatCb(level);
                    break;
                case 6000:
                    bodyLine.Hz6000 = FormatCb(level);
                    break;
                case 6300:
                    bodyLine.Hz6300 = FormatCb(level);
                    break;
                case 8000:
                    bodyLine.Hz8000 = FormatCb(level);
                    break;
                case 10000:
                    bodyLine.Hz10000 = FormatCb(level);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Converts the level between scales only when currentScale and desiredScale differ, using
        /// frequency and ear: SPL2HL when HL is wanted, otherwise HL2SPL. Equal scales pass the
        /// level through unchanged to the plain overload.
        /// </summary>
        private static void SetFrequencyInBodyLine(BodyLine bodyLine, int frequency, int level,
            GraphType currentScale, GraphType desiredScale, Ear ear)
        {
            if (desiredScale != currentScale)
            {
                if (desiredScale == GraphType.HL)
                {
                    level = HlSplConversion.Instance.SPL2HL(frequency, level, ear);
                }
                else
                {
                    level = HlSplConversion.Instance.HL2SPL(frequency, level, ear);
                }
            }

            SetFrequencyInBodyLine(bodyLine, frequency, level);
        }

        /// <summary>
        /// Tenths to text: 655 gives "65.5", 650 gives "65", and -32767 gives an empty string. The
        /// division is done in double and ToString follows the current culture.
        /// </summary>
        private static string FormatCb(int cb)
        {
            if (cb == -32767) { return ""; }
            return (cb / 10.0).ToString();
        }

        /// <summary>
        /// Column titles: nine info columns followed by 24 frequency columns, 33 in all. The order
        /// must stay identical to AppendBodyLine, or values land under the wrong titles.
        /// </summary>
        private static void AppendBodyLineHeader(StringBuilder clipboard)
        {
            clipboard.Append(
                CopyToClipboardResources.Title + delimiter +
                CopyToClipboardResources.Ear + delimiter +
                CopyToClipboardResources.CurveNo + delimiter +
                CopyToClipboardResources.SII + delimiter +
                CopyToClipboardResources.TargetRule + delimiter +
                CopyToClipboardResources.SignalLevel + delimiter +
                CopyToClipboardResources.ProbeRMS + delimiter +
                CopyToClipboardResources.Stimulus + delimiter +
                CopyToClipboardResources.CurveComment + delimiter +
                CopyToClipboardResources.Hz125 + delimiter +
                CopyToClipboardResources.Hz160 + delimiter +
                CopyToClipboardResources.Hz200 + delimiter +
                CopyToClipboardResources.Hz250 + delimiter +
                CopyToClipboardResources.Hz315 + delimiter +
                CopyToClipboardResources.Hz400 + delimiter +
                CopyToClipboardResources.Hz500 + delimiter +
                CopyToClipboardResources.Hz630 + delimiter +
                CopyToClipboardResources.Hz750 + delimiter +
                CopyToClipboardResources.Hz800 + delimiter +
                CopyToClipboardResources.Hz1000 + delimiter +
                CopyToClipboardResources.Hz1250 + delimiter +
                CopyToClipboardResources.Hz1500 + delimiter +
                CopyToClipboardResources.Hz1600 + delimiter +
                CopyToClipboardResources.Hz2000 + delimiter +
                CopyToClipboardResources.Hz2500 + delimiter +
                CopyToClipboardResources.Hz3000 + delimiter +
                CopyToClipboardResources.Hz3150 + delimiter +
                CopyToClipboardResources.Hz4000 + delimiter +
                CopyToClipboardResources.Hz5000 + delimiter +
                CopyToClipboardResources.Hz6000 + delimiter +
                CopyToClipboardResources.Hz6300 + delimiter +
                CopyToClipboardResources.Hz8000 + delimiter +
                CopyToClipboardResources.Hz10000 + newline);
        }

        /// <summary>
        /// One tab-separated row in the same 33-column order as the title row; cells never set are
        /// empty strings, so every row has the same number of tabs.
        /// </summary>
        private static void AppendBodyLine(BodyLine bodyLine, StringBuilder clipboard)
        {
            clipboard.Append(
                bodyLine.Title + delimiter +
                bodyLine.Ear + delimiter +
                bodyLine.CurveNo + delimiter +
                bodyLine.SII + delimiter +
                bodyLine.TargetRule + delimiter +
                bodyLine.SignalLevel + delimiter +
                bodyLine.ProbeRMS + delimiter +
                bodyLine.Stimulus + delimiter +
                bodyLine.CurveComment + delimiter +
                bodyLine.Hz125 + delimiter +
                bodyLine.Hz160 + delimiter +
                bodyLine.Hz200 + delimiter +
                bodyLine.Hz250 + delimiter +
                bodyLine.Hz315 + delimiter +
                bodyLine.Hz400 + delimiter +
                bodyLine.Hz500 + delimiter +
                bodyLine.Hz630 + delimiter +
                bodyLine.Hz750 + delimiter +
                bodyLine.Hz800 + delimiter +
                bodyLine.Hz1000 + delimiter +
                bodyLine.Hz1250 + delimiter +
                bodyLine.Hz1500 + delimiter +
                bodyLine.Hz1600 + delimiter +
                bodyLine.Hz2000 + delimiter +
                bodyLine.Hz2500 + delimiter +
                bodyLine.Hz3000 + delimiter +
                bodyLine.Hz3150 + delimiter +
                bodyLine.Hz4000 + delimiter +
                bodyLine.Hz5000 + delimiter +
                bodyLine.Hz6000 + delimiter +
                bodyLine.Hz6300 + delimiter +
                bodyLine.Hz8000 + delimiter +
                bodyLine.Hz10000 + newline);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Binaural gives Left then Right, Left or Right gives that ear alone, and any other state
        /// gives an empty list, which makes the calling loops write nothing.
        /// </summary>
        private static List<Ear> GetEarList(EarStates earStates)
        {
            var earList = new List<Ear>();

            if (earStates == EarStates.Binaural || earStates == EarStates.Left)
            {
                earList.Add(Ear.Left);
            }
            if (earStates == EarStates.Binaural || earStates == EarStates.Right)
            {
                earList.Add(Ear.Right);
            }

            return earList;
        }

        /// <summary>
        /// Same selection as GetEarList but as EarStates, because the audiogram data is indexed by
        /// EarStates.
        /// </summary>
        private static List<EarStates> GetEarStateList(EarStates earStates)
        {
            var earStateList = new List<EarStates>();

            if (earStates == EarStates.Binaural || earStates == EarStates.Left)
            {
                earStateList.Add(EarStates.Left);
            }
            if (earStates == EarStates.Binaural || earStates == EarStates.Right)
            {
                earStateList.Add(EarStates.Right);
            }

            return earStateList;
        }

        /// <summary>
        /// Only Left and Right map to an Ear; every other state throws ArgumentException.
        /// </summary>
        private static Ear EarStateToEar(EarStates earStates)
        {
            switch (earStates)
            {
                case EarStates.Left: return Ear.Left;
                case EarStates.Right: return Ear.Right;
                default: throw new ArgumentException("Ear must be either Left or Right");
            }
        }

        /// <summary>
        /// Ear names come from CopyToClipboardResources; every other state throws
        /// ArgumentException.
        /// </summary>
        private static string GetEarText(EarStates earStates)
        {
            switch (earStates)
            {
                case EarStates.Left: return CopyToClipboardResources.Left;
                case EarStates.Right: return CopyToClipboardResources.Right;
                default: throw new ArgumentException("Ear must be either Left or Right");
            }
        }

        /// <summary>
        /// Gives the same text as the EarStates overload; the explicit check makes any Ear other
        /// than Left or Right throw instead of falling through to the Right text.
        /// </summary>
        private static string GetEarText(Ear ear)
        {
            if (ear != Ear.Left && ear != Ear.Right)
            {
                throw new ArgumentException("Ear must be either Left or Right");
            }

            if (ear == Ear.Left)
            {
                return CopyToClipboardResources.Left;
            }
            else
            {
                return CopyToClipboardResources.Right;
            }
        }

        /// <summary>
        /// A null result means there is no entry with that id, and CopyCurvesToClipboard skips such
        /// ids.
        /// </summary>
        private static RecordEntry GetRecordEntry(RecordEntries recordEntries, int id)
        {
            return recordEntries.GetValueOrNull(id);
        }

        /// <summary>
        /// Mutable row holder with one property per table column, in the same order as the title
        /// row; every field starts as an empty string, so any cell that is never set prints as
        /// nothing between its tabs.
        /// </summary>
        private class BodyLine
        {
            private string title = "";
            private string ear = "";
            private string curveNo = "";
            private string sII = "";
            private string targetRule = "";
            private string signalLevel = "";
            private string probeRMS = "";
            private string stimulus = "";
            private string curveComment = "";
            private string hz125 = "";
            private string hz160 = "";
            private string hz200 = "";
            private string hz250 = "";
            private string hz315 = "";
            private string hz400 = "";
            private string hz500 = "";
            private string hz630 = "";
            private string hz750 = "";
            private string hz800 = "";
            private string hz1000 = "";
            private string hz1250 = "";
            private string hz1500 = "";
            private string hz1600 = "";
            private string hz2000 = "";
            private string hz2500 = "";
            private string hz3000 = "";
            private string hz3150 = "";
            private string hz4000 = "";
            private string hz5000 = "";
            private string hz6000 = "";
            private string hz6300 = "";
            private string hz8000 = "";
            private string hz10000 = "";

            public string Title
            {
                get { return title; }
                set { title = value; }
            }
            public string Ear
            {
                get { return ear; }
                set { ear = value; }
            }
            public string CurveNo
            {
                get { return curveNo; }
                set { curveNo = value; }
            }
            public string SII
            {
                get { return sII; }
                set { sII = value; }
            }
            public string TargetRule
            {
                get { return targetRule; }
                set { targetRule = value; }
            }
            public string SignalLevel
            {
                get { return signalLevel; }
                set { signalLevel = value; }
            }
            public string ProbeRMS
            {
                get { return probeRMS; }
                set { probeRMS = value; }
            }
            public string Stimulus
            {
                get { return stimulus; }
                set { stimulus = value; }
            }
            public string CurveComment
            {
                get { return curveComment; }
                set { curveComment = value; }
            }
            public string Hz125
            {
                get { return hz125; }
                set { hz125 = value; }
            }
            public string Hz160
            {
                get { return hz160; }
                set { hz160 = value; }
            }
            public string Hz200
            {
                get { return hz200; }
                set { hz200 = value; }
            }
            public string Hz250
            {
                get { return hz250; }
                set { hz250 = value; }
            }
            public string Hz315
            {
                get { return hz315; }
                set { hz315 = value; }
            }
            public string Hz400
            {
                get { return hz400; }
                set { hz400 = value; }
            }
            public string Hz500
            {
                get { return hz500; }
                set { hz500 = value; }
            }
            public string Hz630
            {
                get { return hz630; }
                set { hz630 = value; }
            }
            public string Hz750
            {
                get { return hz750; }
                set { hz750 = value; }
            }
            public string Hz800
            {
                get { return hz800; }
                set { hz800 = value; }
            }
            public string Hz1000
            {
                get { return hz1000; }
                set { hz1000 = value; }
            }
            public string Hz1250
            {
                get { return hz1250; }
                set { hz1250 = value; }
            }
            public string Hz1500
            {
                get { return hz1500; }
                set { hz1500 = value; }
            }
            public string Hz1600
            {
                get { return hz1600; }
                set { hz1600 = value; }
            }
            public string Hz2000
            {
                get { return hz2000; }
                set { hz2000 = value; }
            }
            public string Hz2500
            {
                get { return hz2500; }
                set { hz2500 = value; }
            }
            public string Hz3000
            {
                get { return hz3000; }
                set { hz3000 = value; }
            }
            public string Hz3150
            {
                get { return hz3150; }
                set { hz3150 = value; }
            }
            public string Hz4000
            {
                get { return hz4000; }
                set { hz4000 = value; }
            }
            public string Hz5000
            {
                get { return hz5000; }
                set { hz5000 = value; }
            }
            public string Hz6000
            {
                get { return hz6000; }
                set { hz6000 = value; }
            }
            public string Hz6300
            {
                get { return hz6300; }
                set { hz6300 = value; }
            }
            public string Hz8000
            {
                get { return hz8000; }
                set { hz8000 = value; }
            }
            public string Hz10000
            {
                get { return hz10000; }
                set { hz10000 = value; }
            }
        }
        #endregion
    }
}
