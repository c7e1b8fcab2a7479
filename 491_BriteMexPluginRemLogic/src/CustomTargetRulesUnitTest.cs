/*
 * Explicit NUnit tests that drive one workbook-backed CustomTargetRule end to end: each test
 * points the shared handler at a test workbook, loads the rule whose file name matches it, asks
 * for its capabilities, feeds it known inputs through Apply and then reads the rule's output back,
 * either from the left-ear fitting record of the Data.Storage the rule was built on or through
 * GetPredictedReug and GetPredictedRecd. The inputs are chosen so the expected output is known in
 * advance: linear REUG/RECD ramps, one code per fitting-detail field, stepped audiogram curves and
 * loudness-scaling data sets whose expectations are built alongside them. The private helpers that
 * build and compare this data throw a plain Exception on the first mismatch, which fails the test.
 * Each test restores the handler in a finally block, and the loudness helpers share one static
 * Random, so their scores differ between runs.
 */
namespace BriteMex.Plugin.Rem.Logic
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using BriteMex.LoudnessScaling.DataUtil;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Rem.Utility;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Utility;
    using NUnit.Framework;
    using Types;

    [TestFixture]
    public class CustomTargetRulesUnitTest
    {
        /// <summary>
        /// One handler instance serves every test in the fixture; each test calls SetupTest with
        /// its workbook before any rule is read, compares rule file names against
        /// GetUnitTestFilenName, and calls Restore in its finally block so it runs even when
        /// loading, Apply or a comparison throws.
        /// </summary>
        private CustomTargetUnitTestHandler handler = new CustomTargetUnitTestHandler();
        /// <summary>
        /// Shared, unseeded generator used only by GetRandomValue; because it is static and created
        /// once, every loudness-scaling function built in any test draws from one sequence, so the
        /// random scores differ from run to run. Contour expectations are read from the same data
        /// objects that hold these scores, and the other loudness expectations do not depend on
        /// them.
        /// </summary>
        private static Random rnd = new Random();

        /// <summary>
        /// Checks that a REUG curve passed into Apply comes back from GetPredictedReug: after an
        /// EarStates.Both apply the left-ear curve is expected, after an EarStates.RightOnly apply
        /// the right-ear curve. Explicit means NUnit runs it only when it is selected directly.
        /// </summary>
        [Test, Explicit]
        public void PredictedReugTest()
        {
            // The try/finally pairs SetupTest with handler.Restore, so the restore runs even when
            // the rule lookup, Apply or CompareValues throws.
            try
            {
                // Setup the custom rule file for this test
                handler.SetupTest(UnitTestExcelWorkbooks.UnitTestPredictedAppliedFittingDetailsTargetRule_OTOtargetCalc);

                // Create the required test elements
                var mStorage = new Data.Storage();
                // Holds at most one rule: the loop below adds only the first rule whose workbook
                // file name matches the test file and then breaks, and every later call goes
                // through the key built from the selected rule.
                var customRuleDictionary = new Dictionary<TargetRuleType, CustomTargetRule>();
                // Default settings; only TargetRule is assigned later, so Apply and
                // GetPredictedReug see every other fitting detail at its default value.
                var fittingDetailsSettings = new FittingDetailsSettings();
                // Empty audiogram pair and tone curves: only the REUG pass-through is checked, so
                // no hearing levels are supplied. The UCL and HTL curves are passed to Apply by
                // ref, so Apply is allowed to replace these instances.
                var audiogramPair = new AudiogramCurveSetPair();
                var uclAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurve = new ToneAudiogramCurve();
                // Left null here and only created after GetCapabilities; it is assigned before the
                // first Apply, so both Apply calls receive a map with a curve for each ear.
                Dictionary<DataTypes.Ear, Curve> appliedReugCurve = null;
                // The RECD map holds two fresh R21 curves that are never filled, so the rule sees
                // whatever a new Curve holds while the REUG is under test.
                var appliedRecdCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Empty loudness-scaling data; nothing is added to it in this test before it is
                // passed to Apply.
                var loudnessScalingData = new LoudnessScalingDataSetPair();
                // Fitting record slot 0 is created for the left ear before Apply runs; the
                // CustomTargetRule is built on mStorage, and the audiogram, fitting-details and
                // loudness tests read the rule's output back from this left-ear slot. The record
                // uses R161 resolution for both resolution arguments and FittingMode.Low.
                mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     DateTime.Now,
                                                                                                                                     Types.FittingMode.Low);
                // The right ear gets an identical record; Apply receives both slot-0 records as
                // its fittingModeLeftRecord and fittingModeRightRecord arguments.
                mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      DateTime.Now,
                                                                                                                                      Types.FittingMode.Low);

                // Prepare the data from the custom target rule
                CustomHelpers.ReadDataFromCustomTargetRule();
                // Reads back what the preceding ReadDataFromCustomTargetRule call collected; each
                // entry's Key supplies the rule name and its Value the rule properties, which are
                // cast below to ExcelTargetRule.ExcelRuleProperties.
                var readDevelopmentRules = CustomHelpers.GetPropertiesList();

                // A null or empty list skips loading and leaves customRuleDictionary empty; the
                // capabilities lookup below then throws KeyNotFoundException, so a workbook that
                // yields no rules fails the test at that line.
                if (readDevelopmentRules != null && readDevelopmentRules.Count > 0)
                {
                    // Load the rule to the dictionary
                    foreach (var ruleProperties in readDevelopmentRules)
                    {
                        // Compares only the bare file name from Path.GetFileName, so the folder
                        // the workbook was read from does not matter; string.Equals here is
                        // ordinal and case-sensitive. The cast throws InvalidCastException if an
                        // entry's Value is some other properties type.
                        if (Path.GetFileName(((ExcelTargetRule.ExcelRuleProperties)ruleProperties.Value).FileName).Equals(this.handler.GetUnitTestFilenName()))
                        {
                            // The key pairs the CustomRule kind with the rule's name; the same
                            // pairing is rebuilt from GetSelectedTargetRule below, and the two
                            // keys have to be equal for the dictionary lookups to find this entry.
                            var newKey = new TargetRuleType(DataTypes.TargetRule.CustomRule, ruleProperties.Key.Name);
                            // The rule is built on mStorage, the same storage object whose fitting
                            // records are passed to Apply and read back by the storage-based
                            // tests.
                            customRuleDictionary.Add(newKey, new CustomTargetRule(mStorage));
                            // rule and ruleProperties are plain assignments made after
                            // construction; both are set before GetCapabilities or Apply is called
                            // on the entry.
                            customRuleDictionary[newKey].rule = CustomHelpers.GetRule(Converter.Convert(newKey));
                            customRuleDictionary[newKey].ruleProperties = ruleProperties.Value;
                            // Stops at the first match, so if several rules come from files with
                            // the same name only the first one enumerated is loaded.
                            break;
                        }
                    }
                }

                // This key is used for every later call on the dictionary and is also carried
                // inside the settings passed to Apply and GetPredictedReug. If the selected rule's
                // name differs from the matched rule's name, the lookup on the next call throws
                // KeyNotFoundException.
                fittingDetailsSettings.TargetRule = new TargetRuleType(DataTypes.TargetRule.CustomRule, CustomHelpers.GetSelectedTargetRule().Name);

                // Collect capabilites of the selected rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].GetCapabilities();

                // Apply values for the custom rule to apply (simple start at 10dB linearly rising by 10dB for each tested frequency of the R16.1 grid line)
                appliedReugCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Worked example: the helper walks the R21 enum in the order Enum.GetValues
                // returns, so the first frequency gets 10, the second 20, the third 30, and so on.
                // After the EarStates.Both apply, GetPredictedReug is expected to return exactly
                // these left-ear values, with 100 Hz checked against the written 125 Hz value by
                // CompareValues.
                FillR21CurveWithLinearValues(appliedReugCurve[DataTypes.Ear.Left], 10, 10);
                // The right ramp starts at 410 with the same step, so at every frequency it is
                // exactly 400 above the left ramp and reading the wrong ear fails at the first
                // point compared. The second Apply reuses the same maps, records and settings
                // object with EarStates.RightOnly, and GetPredictedReug is then expected to return
                // this right-ear ramp.
                FillR21CurveWithLinearValues(appliedReugCurve[DataTypes.Ear.Right], 410, 10);

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             appliedReugCurve, // appliedReugCurve
                                                                             appliedRecdCurve, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null,
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                // Read the REUG from the custom rule
                var resultCurve = customRuleDictionary[fittingDetailsSettings.TargetRule].GetPredictedReug(fittingDetailsSettings);

                // Compare results
                CompareValues(appliedReugCurve[DataTypes.Ear.Left], resultCurve, "REUG");

                // Apply the custom rule for Right Ear
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             appliedReugCurve, // appliedReugCurve
                                                                             appliedRecdCurve, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null,
                                                                             EarStates.RightOnly, // earStates
                                                                             loudnessScalingData);

                // Read the REUG from the custom rule
                resultCurve = customRuleDictionary[fittingDetailsSettings.TargetRule].GetPredictedReug(fittingDetailsSettings);

                // Compare results
                CompareValues(appliedReugCurve[DataTypes.Ear.Right], resultCurve, "REUG");
            }
            finally
            {
                // Runs whether the test passed or threw, so the next test's SetupTest starts from
                // a restored handler.
                handler.Restore();
            }
        }

        /// <summary>
        /// RECD counterpart of PredictedReugTest: the RECD map is filled with ramps and passed to
        /// Apply while the REUG map stays unfilled, and GetPredictedRecd with
        /// RecdPurpose.Calculating is expected to return the left ramp after an EarStates.Both
        /// apply and the right ramp after an EarStates.RightOnly apply.
        /// </summary>
        [Test, Explicit]
        public void PredictedRecdTest()
        {
            // Same try/finally shape as the REUG test: Restore runs even when the rule lookup or a
            // comparison throws.
            try
            {
                // Setup the custom rule file for this test
                handler.SetupTest(UnitTestExcelWorkbooks.UnitTestPredictedAppliedFittingDetailsTargetRule_OTOtargetCalc);

                // Create the required test elements
                var mStorage = new Data.Storage();
                // As in the REUG test, only the one rule matched from the test workbook ends up in
                // this map.
                var customRuleDictionary = new Dictionary<TargetRuleType, CustomTargetRule>();
                // Only TargetRule is set on these settings, and the same object is passed to both
                // Apply calls and both GetPredictedRecd calls.
                var fittingDetailsSettings = new FittingDetailsSettings();
                // Empty audiogram inputs; only the RECD pass-through is under test, and UCL/HTL go
                // to Apply by ref.
                var audiogramPair = new AudiogramCurveSetPair();
                var uclAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurve = new ToneAudiogramCurve();
                // The REUG map is created here and never filled, the reverse of the REUG test, so
                // only the RECD ramp carries known values.
                var appliedReugCurveInput = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Created after GetCapabilities, just before its ramps are written, and then
                // passed unchanged to both Apply calls.
                Dictionary<DataTypes.Ear, Curve> appliedRecdCurve = null;
                // Empty loudness data, passed to Apply as in the REUG test.
                var loudnessScalingData = new LoudnessScalingDataSetPair();
                // Left-ear fitting record slot 0, identical to the REUG test, created before Apply
                // receives it.
                mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     DateTime.Now,
                                                                                                                                     Types.FittingMode.Low);
                // Matching right-ear record; both slot-0 records are passed to Apply on each call.
                mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      DateTime.Now,
                                                                                                                                      Types.FittingMode.Low);

                // Prepare the data from the custom target rule
                CustomHelpers.ReadDataFromCustomTargetRule();
                // Rules collected by the ReadDataFromCustomTargetRule call just above.
                var readDevelopmentRules = CustomHelpers.GetPropertiesList();

                // An empty or null result leaves the map empty and the lookup after TargetRule is
                // set throws KeyNotFoundException.
                if (readDevelopmentRules != null && readDevelopmentRules.Count > 0)
                {
                    // Load the rule to the dictionary
                    foreach (var ruleProperties in readDevelopmentRules)
                    {
                        // File-name-only, case-sensitive match against the workbook selected by
                        // SetupTest; the cast throws for any other properties type.
                        if (Path.GetFileName(((ExcelTargetRule.ExcelRuleProperties)ruleProperties.Value).FileName).Equals(this.handler.GetUnitTestFilenName()))
                        {
                            // Same key shape as the selected-rule key built below; equality
                            // between the two is what lets the later lookups succeed.
                            var newKey = new TargetRuleType(DataTypes.TargetRule.CustomRule, ruleProperties.Key.Name);
                            // The rule shares mStorage with the test, as in every test in this
                            // class.
                            customRuleDictionary.Add(newKey, new CustomTargetRule(mStorage));
                            // rule and ruleProperties are set on the dictionary entry before any
                            // method of the rule is called.
                            customRuleDictionary[newKey].rule = CustomHelpers.GetRule(Converter.Convert(newKey));
                            customRuleDictionary[newKey].ruleProperties = ruleProperties.Value;
                            // Only the first matching rule is loaded.
                            break;
                        }
                    }
                }

                // Key used for GetCapabilities, both Apply calls and both GetPredictedRecd calls;
                // a name mismatch with the loaded rule throws KeyNotFoundException on the next
                // line.
                fittingDetailsSettings.TargetRule = new TargetRuleType(DataTypes.TargetRule.CustomRule, CustomHelpers.GetSelectedTargetRule().Name);

                // Collect capabilites of the selected rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].GetCapabilities();

                // Apply values for the custom rule to apply (simple start at 10dB linearly rising by 10dB for each tested frequency of the R16.1 grid line)
                appliedRecdCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Same ramp as the REUG test: 10, 20, 30, ... in R21 enum order for the left ear.
                FillR21CurveWithLinearValues(appliedRecdCurve[DataTypes.Ear.Left], 10, 10);
                // Right ramp from 410, so each right value is the left value plus 400 and a
                // left/right mix-up in GetPredictedRecd fails every compared point. CompareValues
                // applies its 100 Hz rule here too, so the predicted RECD at 100 Hz has to equal
                // the written 125 Hz value.
                FillR21CurveWithLinearValues(appliedRecdCurve[DataTypes.Ear.Right], 410, 10);

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             appliedReugCurveInput, // appliedReugCurve
                                                                             appliedRecdCurve, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null,
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                // Read the RECD from the custom rule
                var resultCurve = customRuleDictionary[fittingDetailsSettings.TargetRule].GetPredictedRecd(fittingDetailsSettings, DataTypes.RecdPurpose.Calculating);

                // Compare results
                CompareValues(appliedRecdCurve[DataTypes.Ear.Left], resultCurve, "RECD");

                // Apply the custom rule for Right Ear
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             appliedReugCurveInput, // appliedReugCurve
                                                                             appliedRecdCurve, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null,
                                                                             EarStates.RightOnly, // earStates
                                                                             loudnessScalingData);

                // Read the RECD from the custom rule
                resultCurve = customRuleDictionary[fittingDetailsSettings.TargetRule].GetPredictedRecd(fittingDetailsSettings, DataTypes.RecdPurpose.Calculating);

                // Compare results
                CompareValues(appliedRecdCurve[DataTypes.Ear.Right], resultCurve, "RECD");
            }
            finally
            {
                // Restores the handler whether or not the RECD comparisons passed.
                handler.Restore();
            }
        }

        /// <summary>
        /// Writes an arithmetic ramp into the cB points of an R21 curve: each value is start plus
        /// step times the frequency's position in the order Enum.GetValues returns, which is
        /// ascending numeric enum value. start is a by-value parameter, so incrementing it does not
        /// change the caller's argument.
        /// </summary>
        private void FillR21CurveWithLinearValues(Curve appliedCurve, int start, int step)
        {
            foreach (CurveType.CurveTypes.R21 frequency in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
            {
                // cB is indexed directly by the R21 enum; every caller passes a curve created with
                // Resolution.R21, matching this indexing.
                appliedCurve.cB[frequency] = start;
                // Example with start 410 and step 10: the first three frequencies get 410, 420 and
                // 430.
                start += step;
            }
        }

        /// <summary>
        /// Throws on the first R21 frequency where the predicted curve differs from the applied one
        /// and returns silently when every point matches; the test string only labels the message,
        /// as REUG or RECD.
        /// </summary>
        private void CompareValues(Curve applied, Curve predicted, string test)
        {
            foreach (CurveType.CurveTypes.R21 frequency in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
            {
                // Worked example: with the left ramp, if 125 Hz was written as 20, the predicted
                // 100 Hz point must also read 20, whatever was written at 100 Hz.
                if (frequency == CurveType.CurveTypes.R21._100Hz)
                {
                   // Special case when computing REUG. 100Hz created by curve cloning 125Hz
                    if (applied.cB[CurveType.CurveTypes.R21._125Hz] != predicted.cB[frequency])
                    {
                        throw new Exception(string.Format("Applied/Predicted {0} difference at {1} Hz. Applied(written): {2} Predicted(read): {3}", test, frequency.ToString(), applied.cB[frequency], predicted.cB[frequency]));
                    }
                }
                else
                {
                    // Every other frequency must match exactly; the cB values are compared with !=
                    // and there is no tolerance.
                    if (applied.cB[frequency] != predicted.cB[frequency])
                    {
                        throw new Exception(string.Format("Applied/Predicted {0} difference at {1} Hz. Applied(written): {2} Predicted(read): {3}", test, frequency.ToString(), applied.cB[frequency], predicted.cB[frequency]));
                    }
                }
            }
        }

        /// <summary>
        /// Fitting details tests
        /// </summary>
        [Test, Explicit]
        public void FittingDetailsTest()
        {
            // Writes one known value into each fitting-detail field, runs Apply once for both
            // ears, then casts the left ear's stored uncomfortable_curve_REUR points into an int
            // array and expects each field's code times 10 at successive array positions. The rule
            // loading before the field assignments matches the REUG test, and the REUG and RECD
            // maps are passed unfilled.
            try
            {
                // Setup the custom rule file for this test
                handler.SetupTest(UnitTestExcelWorkbooks.UnitTestPredictedAppliedFittingDetailsTargetRule_OTOtargetCalc);

                // Create the required test elements
                var mStorage = new Data.Storage();
                // Single-entry rule map, filled from the first rule whose workbook file name
                // matches the test file.
                var customRuleDictionary = new Dictionary<TargetRuleType, CustomTargetRule>();
                // These settings carry both the TargetRule key and the fitting-detail values
                // assigned below, so one object serves as the source of the lookup key and as the
                // Apply input.
                var fittingDetailsSettings = new FittingDetailsSettings();
                // Empty audiogram pair; this test does not check any audiogram output.
                var audiogramPair = new AudiogramCurveSetPair();
                // UCL and HTL curves passed to Apply by ref and not inspected afterwards.
                var uclAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurve = new ToneAudiogramCurve();
                // Both ear curve maps are allocated but never filled here; the fitting-details
                // check does not read them.
                var appliedReugCurveInput = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                Dictionary<DataTypes.Ear, Curve> appliedRecdCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Empty loudness data handed to Apply.
                var loudnessScalingData = new LoudnessScalingDataSetPair();
                // Left-ear slot 0 is the record whose uncomfortable_curve_REUR curve holds the
                // values this test checks after Apply.
                mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     DateTime.Now,
                                                                                                                                     Types.FittingMode.Low);
                // Right-ear slot 0, passed to Apply but not read back in this test.
                mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      DateTime.Now,
                                                                                                                                      Types.FittingMode.Low);

                // Prepare the data from the custom target rule
                CustomHelpers.ReadDataFromCustomTargetRule();
                // Rules gathered by the preceding ReadDataFromCustomTargetRule call.
                var readDevelopmentRules = CustomHelpers.GetPropertiesList();

                // A null or empty list leaves the map empty and the lookup after TargetRule is set
                // throws.
                if (readDevelopmentRules != null && readDevelopmentRules.Count > 0)
                {
                    // Load the rule to the dictionary
                    foreach (var ruleProperties in readDevelopmentRules)
                    {
                        // Bare, case-sensitive file-name match against the workbook chosen by
                        // SetupTest.
                        if (Path.GetFileName(((ExcelTargetRule.ExcelRuleProperties)ruleProperties.Value).FileName).Equals(this.handler.GetUnitTestFilenName()))
                        {
                            // Key built the same way as the selected-rule key below.
                            var newKey = new TargetRuleType(DataTypes.TargetRule.CustomRule, ruleProperties.Key.Name);
                            // Rule created on the same mStorage the test reads from after Apply.
                            customRuleDictionary.Add(newKey, new CustomTargetRule(mStorage));
                            // rule is assigned after construction and before GetCapabilities.
                            customRuleDictionary[newKey].rule = CustomHelpers.GetRule(Converter.Convert(newKey));
                            // Properties from the matched entry, set before GetCapabilities.
                            customRuleDictionary[newKey].ruleProperties = ruleProperties.Value;
                            // First match only.
                            break;
                        }
                    }
                }

                // TargetRule is set before the fitting-detail fields below; all of them travel to
                // Apply in this one settings object.
                fittingDetailsSettings.TargetRule = new TargetRuleType(DataTypes.TargetRule.CustomRule, CustomHelpers.GetSelectedTargetRule().Name);

                // Collect capabilites of the selected rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].GetCapabilities();

                // Test one value at the time for enum types
                var excelFuncTestList = new List<TestInfo>();
                // The birth date is set to the current time and its TestInfo expects 2860, but the
                // check loop starts at index 1, so this first entry is never compared.
                fittingDetailsSettings.CustomBirthDate = DateTime.Now;
                excelFuncTestList.Add(new TestInfo(2860, typeof(DateTime).Name));
                // From here each assignment is paired with a TestInfo in the same order, and list
                // entry i is expected at index i + 1 of the cast array. Example: ClientType.Adult
                // is entry 1 with code 1, so index 2 must hold 10.
                fittingDetailsSettings.CustomClientType = ClientType.Adult;
                excelFuncTestList.Add(new TestInfo(1, typeof(ClientType).Name));
                // Entry 2: Gender.Male with code 2, expected as 20 at index 3.
                fittingDetailsSettings.ClientGender = IxbeVel.MeasurementMetaData.Interface.Gender.Male;
                excelFuncTestList.Add(new TestInfo(2, typeof(IxbeVel.MeasurementMetaData.Interface.Gender).Name));
                // Entry 3: FittingMode Medium with code 1, expected as 10 at index 4; the storage
                // records above were created with FittingMode.Low, and this settings value is a
                // separate input.
                fittingDetailsSettings.FittingMode = Types.FittingMode.Medium;
                excelFuncTestList.Add(new TestInfo(1, typeof(Types.FittingMode).Name));
                // Entry 4: hearing-aid type CI with code 5, so index 5 must hold 50.
                fittingDetailsSettings.CustomHearingAidType = CustomHearingAidType.CI;
                excelFuncTestList.Add(new TestInfo(5, typeof(CustomHearingAidType).Name));
                // Entry 5: Closed venting with code 4, expected as 40 at index 6.
                fittingDetailsSettings.CustomVentingType = CustomVentingType.Closed;
                excelFuncTestList.Add(new TestInfo(4, typeof(CustomVentingType).Name));
                // Entry 6: Aurality.Bimodal assigned to CustomAmplification, code 1, read as 10 at
                // index 7.
                fittingDetailsSettings.CustomAmplification = Aurality.Bimodal;
                excelFuncTestList.Add(new TestInfo(1, typeof(Aurality).Name));
                // Entry 7: Omni program type, code 1, expected as 10 at index 8.
                fittingDetailsSettings.CustomProgramType = CustomProgramType.Omni;
                excelFuncTestList.Add(new TestInfo(1, typeof(CustomProgramType).Name));
                // Entry 8 is a plain number rather than an enum, so its identifier is given as a
                // literal; 17 channels must read back as 170 at index 9.
                fittingDetailsSettings.CustomNumberOfChannels = 17;
                excelFuncTestList.Add(new TestInfo(17, "CustomNumberOfChannels"));
                // Entry 9: WDRC compression, code 1, expected as 10 at index 10.
                fittingDetailsSettings.CustomCompressionType = CompressionType.WDRC;
                excelFuncTestList.Add(new TestInfo(1, typeof(CompressionType).Name));
                // Entry 10: transducer with code 7, so index 11 must hold 70.
                fittingDetailsSettings.CustomTransducer = CustomTransducer._Activity_Trak;
                excelFuncTestList.Add(new TestInfo(7, typeof(CustomTransducer).Name));
                // Entry 11: the boolean true is expected as code 1, read as 10 at index 12.
                fittingDetailsSettings.CustomUseBoneConduction = true;
                excelFuncTestList.Add(new TestInfo(1, "CustomUseBoneConduction"));
                // Entry 12: earpiece with code 1, expected as 10 at index 13.
                fittingDetailsSettings.CustomEarpiece = CustomEarpiece.Released_Closed;
                excelFuncTestList.Add(new TestInfo(1, typeof(CustomEarpiece).Name));
                // Entry 13: coupler adapter HA2, code 1, expected as 10 at index 14.
                fittingDetailsSettings.CustomCouplerAdapter = CustomCouplerAdapter.HA2;
                excelFuncTestList.Add(new TestInfo(1, typeof(CustomCouplerAdapter).Name));
                // Entry 14, the last: probe-parallel REUG orientation with code 2, so index 15
                // must hold 20. With 15 entries the highest index checked is 15, inside the
                // 21-element array.
                fittingDetailsSettings.CustomReugOrientation = CustomReugOrientation.Probe_Parallel;
                excelFuncTestList.Add(new TestInfo(2, typeof(CustomReugOrientation).Name));

                // Set default parameters used in test
                // R16.1 to double pointing arrays from 200Hz to 8000Hz
                var r161FrequenciesDoubleArray = new int[21];

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             appliedReugCurveInput, // appliedReugCurve
                                                                             appliedRecdCurve, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null, // custom data
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                // CastR161CurveToR21Curve  FftPoints is float*10, int array is needed
                Utility.CurveHelpers.CastR161CurveToR21Curve(mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[Data.StateStore.StorageCurveType.uncomfortable_curve_REUR].cB.FftPoints, r161FrequenciesDoubleArray);

                // Starts at 1 and pairs entry i with array index i + 1, so array indices 0 and 1
                // are never checked; adding a field means adding its TestInfo at the matching
                // position so the pairing stays aligned.
                for (int i = 1; i < excelFuncTestList.Count; i++)
                {
                    // The code is multiplied by 10 before an exact integer compare, so a code of 5
                    // must read back as 50.
                    if (excelFuncTestList[i].testValue * 10 != r161FrequenciesDoubleArray[i + 1]) // 2860 enum value * 10 => R16.1
                    {
                        // The message shows the raw code written and the scaled value read, so a
                        // failing entry reports for example 1 against whatever sits at that array
                        // index.
                        throw new Exception(string.Format("Fitting Details enum test for {0} failed. Value written: {1} value read: {2}", excelFuncTestList[i].testIdentifier, excelFuncTestList[i].testValue, r161FrequenciesDoubleArray[i + 1]));
                    }
                }
            }
            finally
            {
                // Restores the handler whether the loop passed or threw.
                this.handler.Restore();
            }
        }
        
        /// <summary>
        /// Audiogram unit test
        /// </summary>
        [Test, Explicit]
        public void AudiogramTest()
        {
            // Runs Apply twice with audiograms and checks three left-ear storage curves after each
            // run: first with stepped HL, UCL and BC HL curves at every R24 frequency, then with
            // random levels at every fifth R24 frequency. Each stored R161 curve is copied back
            // into a tone audiogram at the R24 frequencies and compared with the curve that was
            // written.
            try
            {
                // Setup the custom rule file for this test
                handler.SetupTest(UnitTestExcelWorkbooks.AudiogramUnitTest_OTOtargetCalc);

                // Create the required test elements
                var mStorage = new Data.Storage();
                // Single-rule map loaded from the audiogram test workbook.
                var customRuleDictionary = new Dictionary<TargetRuleType, CustomTargetRule>();
                var fittingDetailsSettings = new FittingDetailsSettings();
                // Receives the curves through Initialize below and is the audiogram argument Apply
                // sees.
                var audiogramPair = new AudiogramCurveSetPair();
                // Collects the test curves under EarStates.Both; audiogramPair is initialized from
                // it before each Apply.
                var audiogramHistoricalPair = new AudiogramCurveSetPair();
                // Passed to Apply by ref as the UCL, so each comparison uses whatever this
                // variable holds once Apply returns.
                var uclAudiogramCurveApplied = new ToneAudiogramCurve();
                // HTL ref argument that is never filled; the HL values reach the rule through the
                // audiogram pair instead.
                var hlAudiogramCurve = new ToneAudiogramCurve();
                // Written HL curve, later compared with the curve read from Tolerance_curve_REUR.
                var hlAudiogramCurveApplied = new ToneAudiogramCurve();
                // Written BC HL curve, later compared with the curve read from Threshold_REUR.
                var bcHlAudiogramCurveApplied = new ToneAudiogramCurve();
                // Allocated but unused: both Apply calls in this test pass null for the REUG and
                // RECD maps.
                var appliedReugCurveInput = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                Dictionary<DataTypes.Ear, Curve> appliedRecdCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Empty loudness data; this test adds no loudness sets.
                var loudnessScalingData = new LoudnessScalingDataSetPair();
                // Left-ear slot 0 is read after each Apply for the UCL, tolerance and threshold
                // curves.
                mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     DateTime.Now,
                                                                                                                                     Types.FittingMode.Low);
                // Right-ear slot 0 is passed to Apply but not read back.
                mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      DateTime.Now,
                                                                                                                                      Types.FittingMode.Low);

                // Prepare the data from the custom target rule
                CustomHelpers.ReadDataFromCustomTargetRule();
                // Rules gathered by the preceding read call.
                var readDevelopmentRules = CustomHelpers.GetPropertiesList();

                // Null or empty result leaves the map empty and the lookup after TargetRule is set
                // throws.
                if (readDevelopmentRules != null && readDevelopmentRules.Count > 0)
                {
                    // Load the rule to the dictionary
                    foreach (var ruleProperties in readDevelopmentRules)
                    {
                        // Bare, case-sensitive file-name match against the workbook selected by
                        // SetupTest.
                        if (Path.GetFileName(((ExcelTargetRule.ExcelRuleProperties)ruleProperties.Value).FileName).Equals(this.handler.GetUnitTestFilenName()))
                        {
                            // Same key shape as the selected-rule key.
                            var newKey = new TargetRuleType(DataTypes.TargetRule.CustomRule, ruleProperties.Key.Name);
                            // Rule built on the mStorage read back after each Apply.
                            customRuleDictionary.Add(newKey, new CustomTargetRule(mStorage));
                            // Assigned before GetCapabilities and Apply.
                            customRuleDictionary[newKey].rule = CustomHelpers.GetRule(Converter.Convert(newKey));
                            // Properties from the matched rule entry.
                            customRuleDictionary[newKey].ruleProperties = ruleProperties.Value;
                            // First match only.
                            break;
                        }
                    }
                }

                // Key for GetCapabilities and both Apply calls; a name mismatch throws on the next
                // line.
                fittingDetailsSettings.TargetRule = new TargetRuleType(DataTypes.TargetRule.CustomRule, CustomHelpers.GetSelectedTargetRule().Name);

                // Collect capabilites of the selected rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].GetCapabilities();

                // Frequencies of CurveType.CurveTypes.r24Values in enumeration order; every curve
                // fill in this test uses this one array.
                var r24FrequenciesDoubleArray = AddFrequencyToArray();

                // Worked example: FillAudiogramCurveR24 stores startValue times stepValue plus the
                // point's position, so HL gets 3200, 3201, 3202, ... one per R24 frequency.
                FillAudiogramCurveR24(hlAudiogramCurveApplied, r24FrequenciesDoubleArray, 320, 10); // HL, default mic settings
                // Stored under EarStates.Both, so the same HL curve is supplied for both ears.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.HL].InitializeCurve(hlAudiogramCurveApplied);

                // UCL: 410 times 10 gives 4100 at the first frequency, then 4101, 4102, ...
                FillAudiogramCurveR24(uclAudiogramCurveApplied, r24FrequenciesDoubleArray, 410, 10);
                // The same object is also the ref UCL argument to Apply and the expected curve in
                // the UCL comparison.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.UCL].InitializeCurve(uclAudiogramCurveApplied);

                // The applied-UCL setting is Not_Considered in both rounds of this test.
                fittingDetailsSettings.CustomAppliedUcl = AppliedUcl.Not_Considered;

                // BC HL: 520 times 5 gives 2600, then 2601, ... At every position HL is 600 above
                // BC HL and UCL is 900 above HL, so swapping any two curves fails the comparison.
                FillAudiogramCurveR24(bcHlAudiogramCurveApplied, r24FrequenciesDoubleArray, 520, 5);
                // Third curve under EarStates.Both before the pair is initialized.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.BcHl].InitializeCurve(bcHlAudiogramCurveApplied);

                // Initilize the audogram
                audiogramPair.Initialize(audiogramHistoricalPair);

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             null, // appliedReugCurve
                                                                             null, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurveApplied, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null, // custom data
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                // After Apply, the left ear's uncomfortable_curve_REUR curve is expected to carry
                // the UCL.
                var uclCurveToRead = mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[Data.StateStore.StorageCurveType.uncomfortable_curve_REUR];
                // Fresh tone audiogram to receive the stored points.
                var uclAudiogramCurveToRead = new ToneAudiogramCurve();
                // Copies only the stored R161 points whose frequency equals an R24 frequency.
                FillToneAudiogram(uclCurveToRead, uclAudiogramCurveToRead);
                // Compared with the ref UCL variable; positions 8, 12, 16 and 20 of the read-back
                // curve are skipped inside CompareAudiogramCurveValues.
                CompareAudiogramCurveValues(uclAudiogramCurveApplied, uclAudiogramCurveToRead, "\nUCL\t");

                // The curve read from Tolerance_curve_REUR is checked against
                // hlAudiogramCurveApplied, the 3200-based curve.
                var bcHlCurveToRead = mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[Data.StateStore.StorageCurveType.Tolerance_curve_REUR];
                // New target so no points from the UCL read-back carry over.
                var bcHlAudiogramCurveToRead = new ToneAudiogramCurve();
                // Same R161-to-R24 copy as for the UCL.
                FillToneAudiogram(bcHlCurveToRead, bcHlAudiogramCurveToRead);
                // Labelled BC HTL in the failure message.
                CompareAudiogramCurveValues(hlAudiogramCurveApplied, bcHlAudiogramCurveToRead, "\nBC HTL\t");

                // The curve read from Threshold_REUR is checked against bcHlAudiogramCurveApplied,
                // the 2600-based curve.
                var hlCurveToRead = mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[Data.StateStore.StorageCurveType.Threshold_REUR];
                // New target for the threshold read-back.
                var hlAudiogramCurveToRead = new ToneAudiogramCurve();
                // Same R161-to-R24 copy.
                FillToneAudiogram(hlCurveToRead, hlAudiogramCurveToRead);
                // Labelled HTL in the failure message.
                CompareAudiogramCurveValues(bcHlAudiogramCurveApplied, hlAudiogramCurveToRead, "\nHTL\t");

                // Second round: fresh curve objects so no first-round points carry over into the
                // new inputs or the ref UCL.
                uclAudiogramCurveApplied = new ToneAudiogramCurve();
                // Fresh HTL ref argument, again left empty.
                hlAudiogramCurve = new ToneAudiogramCurve();
                // Fresh HL curve for the random round.
                hlAudiogramCurveApplied = new ToneAudiogramCurve();
                // Fresh BC HL curve for the random round.
                bcHlAudiogramCurveApplied = new ToneAudiogramCurve();

                // Worked example: FillAudiogramCurve sets points only at positions 0, 5, 10, ...
                // of the frequency array, each a random level from 305 to 899. When the written
                // and read-back curves then differ in count, CompareAudiogramCurveValues compares
                // by frequency and skips frequencies the written curve lacks.
                FillAudiogramCurve(hlAudiogramCurveApplied, r24FrequenciesDoubleArray);
                // The same historical pair entries are initialized again with the new curves, and
                // audiogramPair is re-initialized from them below.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.HL].InitializeCurve(hlAudiogramCurveApplied);

                // Levels are drawn independently for each curve, so UCL, HL and BC HL no longer
                // sit in separate value ranges in this round.
                FillAudiogramCurve(uclAudiogramCurveApplied, r24FrequenciesDoubleArray);
                // New UCL curve, again also the ref UCL argument and the expected curve.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.UCL].InitializeCurve(uclAudiogramCurveApplied);

                // Same Not_Considered setting as round one.
                fittingDetailsSettings.CustomAppliedUcl = AppliedUcl.Not_Considered;

                // Third random curve at the same every-fifth positions.
                FillAudiogramCurve(bcHlAudiogramCurveApplied, r24FrequenciesDoubleArray);
                // Stored under EarStates.Both like the others.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.BcHl].InitializeCurve(bcHlAudiogramCurveApplied);

                // Initilize the audogram
                audiogramPair.Initialize(audiogramHistoricalPair);

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             null, // appliedReugCurve
                                                                             null, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurveApplied, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null, // custom data
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                // Round two re-reads the same left-ear slot the second Apply received.
                uclCurveToRead = mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[Data.StateStore.StorageCurveType.uncomfortable_curve_REUR];
                // Fresh target for the second UCL read-back.
                uclAudiogramCurveToRead = new ToneAudiogramCurve();
                // Copies the R161 points that fall on R24 frequencies.
                FillToneAudiogram(uclCurveToRead, uclAudiogramCurveToRead);
                // UCL compared with the ref variable as it stands after the second Apply.
                CompareAudiogramCurveValues(uclAudiogramCurveApplied, uclAudiogramCurveToRead, "\nUCL\t");

                // Tolerance curve again paired with the HL curve written for this round.
                bcHlCurveToRead = mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[Data.StateStore.StorageCurveType.Tolerance_curve_REUR];
                // Fresh target for the tolerance read-back.
                bcHlAudiogramCurveToRead = new ToneAudiogramCurve();
                // Same R161-to-R24 copy.
                FillToneAudiogram(bcHlCurveToRead, bcHlAudiogramCurveToRead);
                // Compared against the random HL curve.
                CompareAudiogramCurveValues(hlAudiogramCurveApplied, bcHlAudiogramCurveToRead, "\nBC HTL\t");

                // Threshold curve again paired with the BC HL curve written for this round.
                hlCurveToRead = mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[Data.StateStore.StorageCurveType.Threshold_REUR];
                // Fresh target for the threshold read-back.
                hlAudiogramCurveToRead = new ToneAudiogramCurve();
                // Same R161-to-R24 copy.
                FillToneAudiogram(hlCurveToRead, hlAudiogramCurveToRead);
                // Compared against the random BC HL curve.
                CompareAudiogramCurveValues(bcHlAudiogramCurveApplied, hlAudiogramCurveToRead, "\nHTL\t");
            }
            finally
            {
                // Restores the handler after both rounds or after the first failing comparison.
                this.handler.Restore();
            }
        }

        /// <summary>
        /// Loudness scaling with measurement options unit test
        /// </summary>
        [Test, Explicit]
        public void LoudnessScalingLeftMeasOptionsTest()
        {
            // Builds three loudness-scaling data sets whose options differ only in UclOffet (20,
            // 21, 22), runs Apply with them and the stepped audiograms, and checks that each set's
            // identification and option codes appear, times 10, in one left-ear storage curve: set
            // 0 in uncomfortable_curve_REUR, set 1 in Threshold_REUR and set 2 in
            // Tolerance_curve_REUR.
            try
            {
                // Setup the custom rule file for this test
                handler.SetupTest(UnitTestExcelWorkbooks.LSUnitTestMeasOptions_OTOtargetCalc);

                // Create the required test elements
                var mStorage = new Data.Storage();
                // Single-rule map loaded from the measurement-options workbook.
                var customRuleDictionary = new Dictionary<TargetRuleType, CustomTargetRule>();
                // Only TargetRule and CustomAppliedUcl are set on these settings.
                var fittingDetailsSettings = new FittingDetailsSettings();
                var audiogramPair = new AudiogramCurveSetPair();
                // Collects the stepped audiogram curves before audiogramPair is initialized from
                // it.
                var audiogramHistoricalPair = new AudiogramCurveSetPair();
                // UCL curve supplied to the historical pair and passed to Apply by ref; it is not
                // compared in this test.
                var uclAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurveApplied = new ToneAudiogramCurve();
                var bcHlAudiogramCurveApplied = new ToneAudiogramCurve();
                // Both curve maps are allocated but Apply receives null for them.
                var appliedReugCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                Dictionary<DataTypes.Ear, Curve> appliedRecdCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Receives the three data sets under EarStates.Both and is passed to Apply.
                var loudnessScalingData = new LoudnessScalingDataSetPair();
                // Maps each storage curve type to the expected entries for the data set that
                // should land in it; filled once per loop iteration.
                var lsDataSectionList = new Dictionary<Data.StateStore.StorageCurveType, List<LoudnessTestInfo>>();

                // Create 3 sets of loudness scaling data to match the targets tested in the custom rule excel
                for (int lsDataSetCnt = 0; lsDataSetCnt < 3; lsDataSetCnt++)
                {
                    // Expected entries for one data set; position in this list matters because
                    // CompareLoudnessDataMeasOptions checks only positions 0, 1 and 8 onward.
                    var excelFuncTestList = new List<LoudnessTestInfo>();
                    // Position 0: expected 3 at key 125, so the stored curve must read 30 at 125
                    // Hz; this value is not written into any data object in this method.
                    excelFuncTestList.Add(new LoudnessTestInfo(125, 3, "ReferenceCount", null));

                    // Position 1: expected 40 at key 160, read back as 400; likewise not written
                    // into the data set here.
                    excelFuncTestList.Add(new LoudnessTestInfo(160, 40, "OffsetBetweenMeas", null));

                    // Positions 2 to 7 (Date1 to Date6 at keys 200 to 630) are added for position
                    // only; the comparer skips them, so their values 21 to 26 are never checked.
                    excelFuncTestList.Add(new LoudnessTestInfo(200, 21, "Date1", null));
                    excelFuncTestList.Add(new LoudnessTestInfo(250, 22, "Date2", null));
                    excelFuncTestList.Add(new LoudnessTestInfo(315, 23, "Date3", null));
                    excelFuncTestList.Add(new LoudnessTestInfo(400, 24, "Date4", null));
                    excelFuncTestList.Add(new LoudnessTestInfo(500, 25, "Date5", null));
                    excelFuncTestList.Add(new LoudnessTestInfo(630, 26, "Date6", null));

                    // CreateDataMeasSettings appends positions 8 to 13 after the six date entries:
                    // Ucl at 750 (20 plus the set index), then option codes at 800, 1000, 1250,
                    // 1500 and 1600.
                    var curveData = CreateDataMeasSettings(lsDataSetCnt, excelFuncTestList);
                    // All three sets go into the Both entry in creation order 0, 1, 2.
                    loudnessScalingData[EarStates.Both].Add(curveData);

                    // Find the section the current input data needs to be validated against
                    Thread.Sleep(1500);

                    // The 1.5 s pause above runs once per set, so building the data adds at least
                    // 4.5 s to the test. Set 0 is expected in uncomfortable_curve_REUR.
                    if (lsDataSetCnt == 0)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.uncomfortable_curve_REUR, excelFuncTestList);
                    }

                    // Set 1 is expected in Threshold_REUR.
                    if (lsDataSetCnt == 1)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Threshold_REUR, excelFuncTestList);
                    }

                    // Set 2 is expected in Tolerance_curve_REUR; each curve type is added once,
                    // and Dictionary.Add would throw on a repeated key.
                    if (lsDataSetCnt == 2)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Tolerance_curve_REUR, excelFuncTestList);
                    }
                }

                // Same left-ear slot-0 record as the other tests; all three loudness checks read
                // from it.
                mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     DateTime.Now,
                                                                                                                                     Types.FittingMode.Low);
                // Right-ear record passed to Apply and not read back.
                mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      DateTime.Now,
                                                                                                                                      Types.FittingMode.Low);

                // Prepare the data from the custom target rule
                CustomHelpers.ReadDataFromCustomTargetRule();
                // Rules collected by the preceding read call.
                var readDevelopmentRules = CustomHelpers.GetPropertiesList();

                // Null or empty result leaves the map empty and the lookup after TargetRule is set
                // throws.
                if (readDevelopmentRules != null && readDevelopmentRules.Count > 0)
                {
                    // Load the rule to the dictionary
                    foreach (var ruleProperties in readDevelopmentRules)
                    {
                        // Bare, case-sensitive file-name match against the workbook chosen by
                        // SetupTest.
                        if (Path.GetFileName(((ExcelTargetRule.ExcelRuleProperties)ruleProperties.Value).FileName).Equals(this.handler.GetUnitTestFilenName()))
                        {
                            // Same key shape as the selected-rule key.
                            var newKey = new TargetRuleType(DataTypes.TargetRule.CustomRule, ruleProperties.Key.Name);
                            // Rule built on the storage read back after Apply.
                            customRuleDictionary.Add(newKey, new CustomTargetRule(mStorage));
                            // Assigned before GetCapabilities.
                            customRuleDictionary[newKey].rule = CustomHelpers.GetRule(Converter.Convert(newKey));
                            // Properties of the matched rule.
                            customRuleDictionary[newKey].ruleProperties = ruleProperties.Value;
                            // First match only.
                            break;
                        }
                    }
                }

                // Key for GetCapabilities, Apply and DebugSaveState; a name mismatch throws on the
                // next line.
                fittingDetailsSettings.TargetRule = new TargetRuleType(DataTypes.TargetRule.CustomRule, CustomHelpers.GetSelectedTargetRule().Name);

                // Collect capabilites of the selected rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].GetCapabilities();

                // R24 frequencies in r24Values order for the audiogram fills.
                var r24FrequenciesDoubleArray = AddFrequencyToArray();

                // Same stepped HL curve as AudiogramTest round one: 3200, 3201, ...
                FillAudiogramCurveR24(hlAudiogramCurveApplied, r24FrequenciesDoubleArray, 320, 10); // HL, default mic settings
                // Stored under EarStates.Both.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.HL].InitializeCurve(hlAudiogramCurveApplied);

                // Stepped UCL from 4100, also the ref UCL argument.
                FillAudiogramCurveR24(uclAudiogramCurve, r24FrequenciesDoubleArray, 410, 10);
                // Stored under EarStates.Both.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.UCL].InitializeCurve(uclAudiogramCurve);

                // UCL setting Not_Considered, as in the audiogram test.
                fittingDetailsSettings.CustomAppliedUcl = AppliedUcl.Not_Considered;

                // Stepped BC HL from 2600.
                FillAudiogramCurveR24(bcHlAudiogramCurveApplied, r24FrequenciesDoubleArray, 520, 5);
                // Third curve before the pair is initialized.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.BcHl].InitializeCurve(bcHlAudiogramCurveApplied);

                // Initilize the audogram
                audiogramPair.Initialize(audiogramHistoricalPair);

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             null, // appliedReugCurve
                                                                             null, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null, // custom data
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                // ReadLoudnessDataFromStorage keys the stored points by frequency, so the expected
                // entries are looked up by their FreqValue. Example for set 0: key 750 must read
                // 200 (UclOffet 20 times 10) and key 800 must read 20.
                var readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.uncomfortable_curve_REUR);
                // Checks positions 0, 1 and 8 to 13 of set 0's list.
                CompareLoudnessDataMeasOptions(lsDataSectionList[Data.StateStore.StorageCurveType.uncomfortable_curve_REUR], readLsData);

                // Set 1: key 750 must read 210.
                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Threshold_REUR);
                // Same position filter for set 1.
                CompareLoudnessDataMeasOptions(lsDataSectionList[Data.StateStore.StorageCurveType.Threshold_REUR], readLsData);

                // Set 2: key 750 must read 220.
                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Tolerance_curve_REUR);
                // Same position filter for set 2.
                CompareLoudnessDataMeasOptions(lsDataSectionList[Data.StateStore.StorageCurveType.Tolerance_curve_REUR], readLsData);

                // Reached only after all three comparisons pass, since any mismatch throws first.
                customRuleDictionary[fittingDetailsSettings.TargetRule].DebugSaveState();
            }
            finally
            {
                // Restores the handler whether or not the comparisons passed.
                this.handler.Restore();
            }
        }

        /// <summary>
        /// Loudness scaling with 5 Loudness Course Of Test rows unit test
        /// </summary>
        [Test, Explicit]
        public void LoudnessScalingRow5Test()
        {
            // Checks loudness contour rows: each of three data sets gets random loudness functions
            // at seven frequencies, and the expected value at each of those frequencies is that
            // set's own category-5 contour level times 10, truncated. After Apply, each set is
            // compared with one left-ear storage curve in the same set-to-curve order as the
            // measurement-options test.
            try
            {
                // Setup the custom rule file for this test
                handler.SetupTest(UnitTestExcelWorkbooks.LSUnitTestRowLoudness5_OTOtargetCalc);

                // Create the required test elements
                var mStorage = new Data.Storage();
                // Single-rule map loaded from the five-row workbook.
                var customRuleDictionary = new Dictionary<TargetRuleType, CustomTargetRule>();
                var fittingDetailsSettings = new FittingDetailsSettings();
                var audiogramPair = new AudiogramCurveSetPair();
                // Collects the stepped audiograms before audiogramPair is initialized.
                var audiogramHistoricalPair = new AudiogramCurveSetPair();
                var uclAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurveApplied = new ToneAudiogramCurve();
                var bcHlAudiogramCurveApplied = new ToneAudiogramCurve();
                // Allocated but unused; Apply gets null for both curve maps.
                var appliedReugCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                Dictionary<DataTypes.Ear, Curve> appliedRecdCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Receives the three contour data sets under EarStates.Both.
                var loudnessScalingData = new LoudnessScalingDataSetPair();
                // Curve type to expected entries, one data set per curve type.
                var lsDataSectionList = new Dictionary<Data.StateStore.StorageCurveType, List<LoudnessTestInfo>>();

                // Three sets, matched below to three storage curves by their index.
                for (int lsDataSetCnt = 0; lsDataSetCnt < 3; lsDataSetCnt++)
                {
                    // Filled by CreateDataLoudness50Row with one entry per R24 frequency.
                    var excelFuncTestList = new List<LoudnessTestInfo>();

                    // The helper uses loudCategory, here 5, as the index into ContourCurves10 when
                    // computing the expected values.
                    var curveData = CreateDataLoudness50Row(lsDataSetCnt, excelFuncTestList, loudCategory: 5);
                    // Added to the Both entry in creation order.
                    loudnessScalingData[EarStates.Both].Add(curveData);

                    // Find the section the current input data needs to be validated against
                    Thread.Sleep(1500);

                    // Each iteration pauses 1.5 s first. Set 0 is expected in
                    // uncomfortable_curve_REUR.
                    if (lsDataSetCnt == 0)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.uncomfortable_curve_REUR, excelFuncTestList);
                    }

                    // Set 1 is expected in Threshold_REUR.
                    if (lsDataSetCnt == 1)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Threshold_REUR, excelFuncTestList);
                    }

                    // Set 2 is expected in Tolerance_curve_REUR.
                    if (lsDataSetCnt == 2)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Tolerance_curve_REUR, excelFuncTestList);
                    }
                }

                // Left-ear slot 0, the record the contour checks read.
                mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     DateTime.Now,
                                                                                                                                     Types.FittingMode.Low);
                // Right-ear record passed to Apply only.
                mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      DateTime.Now,
                                                                                                                                      Types.FittingMode.Low);

                // Prepare the data from the custom target rule
                CustomHelpers.ReadDataFromCustomTargetRule();
                // Rules collected by the preceding read call.
                var readDevelopmentRules = CustomHelpers.GetPropertiesList();

                // Null or empty result leaves the map empty and the lookup after TargetRule is set
                // throws.
                if (readDevelopmentRules != null && readDevelopmentRules.Count > 0)
                {
                    // Load the rule to the dictionary
                    foreach (var ruleProperties in readDevelopmentRules)
                    {
                        // Bare, case-sensitive file-name match.
                        if (Path.GetFileName(((ExcelTargetRule.ExcelRuleProperties)ruleProperties.Value).FileName).Equals(this.handler.GetUnitTestFilenName()))
                        {
                            // Same key shape as the selected-rule key.
                            var newKey = new TargetRuleType(DataTypes.TargetRule.CustomRule, ruleProperties.Key.Name);
                            // Rule built on the storage read back after Apply.
                            customRuleDictionary.Add(newKey, new CustomTargetRule(mStorage));
                            // Assigned before GetCapabilities.
                            customRuleDictionary[newKey].rule = CustomHelpers.GetRule(Converter.Convert(newKey));
                            // Properties of the matched rule.
                            customRuleDictionary[newKey].ruleProperties = ruleProperties.Value;
                            // First match only.
                            break;
                        }
                    }
                }

                // Key for GetCapabilities, Apply and DebugSaveState.
                fittingDetailsSettings.TargetRule = new TargetRuleType(DataTypes.TargetRule.CustomRule, CustomHelpers.GetSelectedTargetRule().Name);

                // Collect capabilites of the selected rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].GetCapabilities();

                // R24 frequencies for the stepped audiograms.
                var r24FrequenciesDoubleArray = AddFrequencyToArray();

                // HL 3200, 3201, ... as in the other tests.
                FillAudiogramCurveR24(hlAudiogramCurveApplied, r24FrequenciesDoubleArray, 320, 10); // HL, default mic settings
                // Stored under EarStates.Both.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.HL].InitializeCurve(hlAudiogramCurveApplied);

                // UCL from 4100, also the ref UCL argument.
                FillAudiogramCurveR24(uclAudiogramCurve, r24FrequenciesDoubleArray, 410, 10);
                // Stored under EarStates.Both.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.UCL].InitializeCurve(uclAudiogramCurve);

                // UCL setting Not_Considered.
                fittingDetailsSettings.CustomAppliedUcl = AppliedUcl.Not_Considered;

                // BC HL from 2600.
                FillAudiogramCurveR24(bcHlAudiogramCurveApplied, r24FrequenciesDoubleArray, 520, 5);
                // Third curve before the pair is initialized.
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.BcHl].InitializeCurve(bcHlAudiogramCurveApplied);

                // Initilize the audogram
                audiogramPair.Initialize(audiogramHistoricalPair);

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             null, // appliedReugCurve
                                                                             null, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null, // custom data
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                // Only the seven function frequencies are compared, and only where the stored
                // curve has a point; the other R24 entries still hold their initial -32767 in the
                // expected list and are never checked.
                var readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.uncomfortable_curve_REUR);
                // Expected contour values are already scaled by 10 and are compared without
                // further scaling.
                CompareLoudnessDataLoudnessRows(lsDataSectionList[Data.StateStore.StorageCurveType.uncomfortable_curve_REUR], readLsData);

                // Set 1 against Threshold_REUR.
                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Threshold_REUR);
                CompareLoudnessDataLoudnessRows(lsDataSectionList[Data.StateStore.StorageCurveType.Threshold_REUR], readLsData);

                // Set 2 against Tolerance_curve_REUR.
                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Tolerance_curve_REUR);
                CompareLoudnessDataLoudnessRows(lsDataSectionList[Data.StateStore.StorageCurveType.Tolerance_curve_REUR], readLsData);

                // Reached only when all three contour comparisons pass.
                customRuleDictionary[fittingDetailsSettings.TargetRule].DebugSaveState();

            }
            finally
            {
                // Restores the handler in every outcome.
                this.handler.Restore();
            }
        }

        /// <summary>
        /// Loudness scaling with 25 Loudness Course Of Test rows unit test
        /// </summary>
        [Test, Explicit]
        public void LoudnessScalingRow25Test()
        {
            // Same procedure as LoudnessScalingRow5Test with contour category 25 and its own
            // workbook; each set's expectations are read from its own ContourCurves10[25] row.
            try
            {
                // Setup the custom rule file for this test
                handler.SetupTest(UnitTestExcelWorkbooks.LSUnitTestRowLoudness25_OTOtargetCalc);

                // Create the required test elements
                var mStorage = new Data.Storage();
                // Single-rule map loaded from the 25-row workbook.
                var customRuleDictionary = new Dictionary<TargetRuleType, CustomTargetRule>();
                var fittingDetailsSettings = new FittingDetailsSettings();
                var audiogramPair = new AudiogramCurveSetPair();
                // Collects the stepped audiograms before initialization.
                var audiogramHistoricalPair = new AudiogramCurveSetPair();
                var uclAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurveApplied = new ToneAudiogramCurve();
                var bcHlAudiogramCurveApplied = new ToneAudiogramCurve();
                var appliedReugCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                Dictionary<DataTypes.Ear, Curve> appliedRecdCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Receives the three contour data sets under EarStates.Both.
                var loudnessScalingData = new LoudnessScalingDataSetPair();
                // Curve type to expected entries.
                var lsDataSectionList = new Dictionary<Data.StateStore.StorageCurveType, List<LoudnessTestInfo>>();

                // Three sets matched to three storage curves by index.
                for (int lsDataSetCnt = 0; lsDataSetCnt < 3; lsDataSetCnt++)
                {
                    // Filled with one entry per R24 frequency by the helper.
                    var excelFuncTestList = new List<LoudnessTestInfo>();

                    // Category 25 selects the contour row that supplies this set's expected
                    // values.
                    var curveData = CreateDataLoudness50Row(lsDataSetCnt, excelFuncTestList, loudCategory: 25);
                    // Added to the Both entry in creation order.
                    loudnessScalingData[EarStates.Both].Add(curveData);

                    // Find the section the current input data needs to be validated against
                    Thread.Sleep(1500);

                    // Each iteration pauses 1.5 s first. Set 0 is expected in
                    // uncomfortable_curve_REUR.
                    if (lsDataSetCnt == 0)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.uncomfortable_curve_REUR, excelFuncTestList);
                    }

                    // Set 1 is expected in Threshold_REUR.
                    if (lsDataSetCnt == 1)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Threshold_REUR, excelFuncTestList);
                    }

                    // Set 2 is expected in Tolerance_curve_REUR.
                    if (lsDataSetCnt == 2)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Tolerance_curve_REUR, excelFuncTestList);
                    }
                }

                // Left-ear slot 0, read back for the contour checks.
                mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     DateTime.Now,
                                                                                                                                     Types.FittingMode.Low);
                // Right-ear record passed to Apply only.
                mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      DateTime.Now,
                                                                                                                                      Types.FittingMode.Low);

                // Prepare the data from the custom target rule
                CustomHelpers.ReadDataFromCustomTargetRule();
                // Rules collected by the preceding read call.
                var readDevelopmentRules = CustomHelpers.GetPropertiesList();

                // Null or empty result leaves the map empty and the lookup after TargetRule is set
                // throws.
                if (readDevelopmentRules != null && readDevelopmentRules.Count > 0)
                {
                    // Load the rule to the dictionary
                    foreach (var ruleProperties in readDevelopmentRules)
                    {
                        // Bare, case-sensitive file-name match.
                        if (Path.GetFileName(((ExcelTargetRule.ExcelRuleProperties)ruleProperties.Value).FileName).Equals(this.handler.GetUnitTestFilenName()))
                        {
                            // Same key shape as the selected-rule key.
                            var newKey = new TargetRuleType(DataTypes.TargetRule.CustomRule, ruleProperties.Key.Name);
                            // Rule built on the storage read back after Apply.
                            customRuleDictionary.Add(newKey, new CustomTargetRule(mStorage));
                            // Assigned before GetCapabilities.
                            customRuleDictionary[newKey].rule = CustomHelpers.GetRule(Converter.Convert(newKey));
                            // Properties of the matched rule.
                            customRuleDictionary[newKey].ruleProperties = ruleProperties.Value;
                            // First match only.
                            break;
                        }
                    }
                }

                // Key for GetCapabilities, Apply and DebugSaveState.
                fittingDetailsSettings.TargetRule = new TargetRuleType(DataTypes.TargetRule.CustomRule, CustomHelpers.GetSelectedTargetRule().Name);

                // Collect capabilites of the selected rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].GetCapabilities();

                // R24 frequencies for the stepped audiograms.
                var r24FrequenciesDoubleArray = AddFrequencyToArray();

                // HL 3200, 3201, ...
                FillAudiogramCurveR24(hlAudiogramCurveApplied, r24FrequenciesDoubleArray, 320, 10); // HL, default mic settings
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.HL].InitializeCurve(hlAudiogramCurveApplied);

                // UCL from 4100, also the ref UCL argument.
                FillAudiogramCurveR24(uclAudiogramCurve, r24FrequenciesDoubleArray, 410, 10);
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.UCL].InitializeCurve(uclAudiogramCurve);

                // UCL setting Not_Considered.
                fittingDetailsSettings.CustomAppliedUcl = AppliedUcl.Not_Considered;

                // BC HL from 2600.
                FillAudiogramCurveR24(bcHlAudiogramCurveApplied, r24FrequenciesDoubleArray, 520, 5);
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.BcHl].InitializeCurve(bcHlAudiogramCurveApplied);

                // Initilize the audogram
                audiogramPair.Initialize(audiogramHistoricalPair);

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             null, // appliedReugCurve
                                                                             null, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null, // custom data
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                // Set 0 against uncomfortable_curve_REUR, seven frequencies only.
                var readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.uncomfortable_curve_REUR);
                CompareLoudnessDataLoudnessRows(lsDataSectionList[Data.StateStore.StorageCurveType.uncomfortable_curve_REUR], readLsData);

                // Set 1 against Threshold_REUR.
                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Threshold_REUR);
                CompareLoudnessDataLoudnessRows(lsDataSectionList[Data.StateStore.StorageCurveType.Threshold_REUR], readLsData);

                // Set 2 against Tolerance_curve_REUR.
                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Tolerance_curve_REUR);
                CompareLoudnessDataLoudnessRows(lsDataSectionList[Data.StateStore.StorageCurveType.Tolerance_curve_REUR], readLsData);

                // Reached only when all three comparisons pass.
                customRuleDictionary[fittingDetailsSettings.TargetRule].DebugSaveState();

            }
            finally
            {
                // Restores the handler in every outcome.
                this.handler.Restore();
            }
        }

        /// <summary>
        /// Loudness scaling with 50 Loudness Course Of Test rows unit test
        /// </summary>
        [Test, Explicit]
        public void LoudnessScalingRow50Test()
        {
            // Same procedure as LoudnessScalingRow5Test with contour category 50 and its own
            // workbook; each set's expectations are read from its own ContourCurves10[50] row.
            try
            {
                // Setup the custom rule file for this test
                handler.SetupTest(UnitTestExcelWorkbooks.LSUnitTestRowLoudness50_OTOtargetCalc);

                // Create the required test elements
                var mStorage = new Data.Storage();
                // Single-rule map loaded from the 50-row workbook.
                var customRuleDictionary = new Dictionary<TargetRuleType, CustomTargetRule>();
                var fittingDetailsSettings = new FittingDetailsSettings();
                var audiogramPair = new AudiogramCurveSetPair();
                // Collects the stepped audiograms before initialization.
                var audiogramHistoricalPair = new AudiogramCurveSetPair();
                var uclAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurveApplied = new ToneAudiogramCurve();
                var bcHlAudiogramCurveApplied = new ToneAudiogramCurve();
                var appliedReugCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                Dictionary<DataTypes.Ear, Curve> appliedRecdCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Receives the three contour data sets under EarStates.Both.
                var loudnessScalingData = new LoudnessScalingDataSetPair();
                // Curve type to expected entries.
                var lsDataSectionList = new Dictionary<Data.StateStore.StorageCurveType, List<LoudnessTestInfo>>();

                // Three sets matched to three storage curves by index.
                for (int lsDataSetCnt = 0; lsDataSetCnt < 3; lsDataSetCnt++)
                {
                    // Filled with one entry per R24 frequency by the helper.
                    var excelFuncTestList = new List<LoudnessTestInfo>();

                    // Category 50 selects the contour row that supplies this set's expected
                    // values.
                    var curveData = CreateDataLoudness50Row(lsDataSetCnt, excelFuncTestList, loudCategory: 50);
                    // Added to the Both entry in creation order.
                    loudnessScalingData[EarStates.Both].Add(curveData);

                    // Find the section the current input data needs to be validated against
                    Thread.Sleep(1500);

                    // Each iteration pauses 1.5 s first. Set 0 is expected in
                    // uncomfortable_curve_REUR.
                    if (lsDataSetCnt == 0)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.uncomfortable_curve_REUR, excelFuncTestList);
                    }

                    // Set 1 is expected in Threshold_REUR.
                    if (lsDataSetCnt == 1)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Threshold_REUR, excelFuncTestList);
                    }

                    // Set 2 is expected in Tolerance_curve_REUR.
                    if (lsDataSetCnt == 2)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Tolerance_curve_REUR, excelFuncTestList);
                    }
                }

                // Left-ear slot 0, read back for the contour checks.
                mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     DateTime.Now,
                                                                                                                                     Types.FittingMode.Low);
                // Right-ear record passed to Apply only.
                mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      DateTime.Now,
                                                                                                                                      Types.FittingMode.Low);

                // Prepare the data from the custom target rule
                CustomHelpers.ReadDataFromCustomTargetRule();
                // Rules collected by the preceding read call.
                var readDevelopmentRules = CustomHelpers.GetPropertiesList();

                // Null or empty result leaves the map empty and the lookup after TargetRule is set
                // throws.
                if (readDevelopmentRules != null && readDevelopmentRules.Count > 0)
                {
                    // Load the rule to the dictionary
                    foreach (var ruleProperties in readDevelopmentRules)
                    {
                        // Bare, case-sensitive file-name match.
                        if (Path.GetFileName(((ExcelTargetRule.ExcelRuleProperties)ruleProperties.Value).FileName).Equals(this.handler.GetUnitTestFilenName()))
                        {
                            // Same key shape as the selected-rule key.
                            var newKey = new TargetRuleType(DataTypes.TargetRule.CustomRule, ruleProperties.Key.Name);
                            // Rule built on the storage read back after Apply.
                            customRuleDictionary.Add(newKey, new CustomTargetRule(mStorage));
                            // Assigned before GetCapabilities.
                            customRuleDictionary[newKey].rule = CustomHelpers.GetRule(Converter.Convert(newKey));
                            // Properties of the matched rule.
                            customRuleDictionary[newKey].ruleProperties = ruleProperties.Value;
                            // First match only.
                            break;
                        }
                    }
                }

                // Key for GetCapabilities, Apply and DebugSaveState.
                fittingDetailsSettings.TargetRule = new TargetRuleType(DataTypes.TargetRule.CustomRule, CustomHelpers.GetSelectedTargetRule().Name);

                // Collect capabilites of the selected rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].GetCapabilities();

                // R24 frequencies for the stepped audiograms.
                var r24FrequenciesDoubleArray = AddFrequencyToArray();

                // HL 3200, 3201, ...
                FillAudiogramCurveR24(hlAudiogramCurveApplied, r24FrequenciesDoubleArray, 320, 10); // HL, default mic settings
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.HL].InitializeCurve(hlAudiogramCurveApplied);

                // UCL from 4100, also the ref UCL argument.
                FillAudiogramCurveR24(uclAudiogramCurve, r24FrequenciesDoubleArray, 410, 10);
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.UCL].InitializeCurve(uclAudiogramCurve);

                // UCL setting Not_Considered.
                fittingDetailsSettings.CustomAppliedUcl = AppliedUcl.Not_Considered;

                // BC HL from 2600.
                FillAudiogramCurveR24(bcHlAudiogramCurveApplied, r24FrequenciesDoubleArray, 520, 5);
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.BcHl].InitializeCurve(bcHlAudiogramCurveApplied);

                // Initilize the audogram
                audiogramPair.Initialize(audiogramHistoricalPair);

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             null, // appliedReugCurve
                                                                             null, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null, // custom data
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                // Set 0 against uncomfortable_curve_REUR, seven frequencies only.
                var readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.uncomfortable_curve_REUR);
                CompareLoudnessDataLoudnessRows(lsDataSectionList[Data.StateStore.StorageCurveType.uncomfortable_curve_REUR], readLsData);

                // Set 1 against Threshold_REUR.
                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Threshold_REUR);
                CompareLoudnessDataLoudnessRows(lsDataSectionList[Data.StateStore.StorageCurveType.Threshold_REUR], readLsData);

                // Set 2 against Tolerance_curve_REUR.
                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Tolerance_curve_REUR);
                CompareLoudnessDataLoudnessRows(lsDataSectionList[Data.StateStore.StorageCurveType.Tolerance_curve_REUR], readLsData);

                // Reached only when all three comparisons pass.
                customRuleDictionary[fittingDetailsSettings.TargetRule].DebugSaveState();

            }
            finally
            {
                // Restores the handler in every outcome.
                this.handler.Restore();
            }
        }

        /// <summary>
        /// Loudness scaling with Status row unit test
        /// </summary>
        [Test, Explicit]
        public void LoudnessScalingStatusRowTest()
        {
            // Checks a status row: each data set expects 1 at the seven loudness-function
            // frequencies and 0 at every other R24 frequency, and the stored curve must hold these
            // times 10, that is 10 and 0. The expectations are fixed and do not depend on the
            // random scores.
            try
            {
                // Setup the custom rule file for this test
                handler.SetupTest(UnitTestExcelWorkbooks.LSUnitTestStatusRow_OTOtargetCalc);

                // Create the required test elements
                var mStorage = new Data.Storage();
                // Single-rule map loaded from the status-row workbook.
                var customRuleDictionary = new Dictionary<TargetRuleType, CustomTargetRule>();
                var fittingDetailsSettings = new FittingDetailsSettings();
                var audiogramPair = new AudiogramCurveSetPair();
                // Collects the stepped audiograms before initialization.
                var audiogramHistoricalPair = new AudiogramCurveSetPair();
                var uclAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurve = new ToneAudiogramCurve();
                var hlAudiogramCurveApplied = new ToneAudiogramCurve();
                var bcHlAudiogramCurveApplied = new ToneAudiogramCurve();
                var appliedReugCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                Dictionary<DataTypes.Ear, Curve> appliedRecdCurve = new Dictionary<DataTypes.Ear, Curve> { { DataTypes.Ear.Left, new Curve(CurveType.CurveTypes.Resolution.R21) }, { DataTypes.Ear.Right, new Curve(CurveType.CurveTypes.Resolution.R21) } };
                // Receives the three data sets under EarStates.Both.
                var loudnessScalingData = new LoudnessScalingDataSetPair();
                // Curve type to expected entries.
                var lsDataSectionList = new Dictionary<Data.StateStore.StorageCurveType, List<LoudnessTestInfo>>();

                // Three sets matched to three storage curves by index.
                for (int lsDataSetCnt = 0; lsDataSetCnt < 3; lsDataSetCnt++)
                {
                    // Filled with one entry per R24 frequency by CreateDataStaticRow.
                    var excelFuncTestList = new List<LoudnessTestInfo>();

                    // CreateDataStaticRow fills the expected list with fixed values; its random
                    // loudness points do not affect them.
                    var curveData = CreateDataStaticRow(lsDataSetCnt, excelFuncTestList);
                    // Added to the Both entry in creation order.
                    loudnessScalingData[EarStates.Both].Add(curveData);

                    // Find the section the current input data needs to be validated against
                    Thread.Sleep(1500);

                    // Each iteration pauses 1.5 s first. Set 0 is expected in
                    // uncomfortable_curve_REUR.
                    if (lsDataSetCnt == 0)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.uncomfortable_curve_REUR, excelFuncTestList);
                    }

                    // Set 1 is expected in Threshold_REUR.
                    if (lsDataSetCnt == 1)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Threshold_REUR, excelFuncTestList);
                    }

                    // Set 2 is expected in Tolerance_curve_REUR.
                    if (lsDataSetCnt == 2)
                    {
                        lsDataSectionList.Add(Data.StateStore.StorageCurveType.Tolerance_curve_REUR, excelFuncTestList);
                    }
                }

                // Left-ear slot 0, read back for the status checks.
                mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     CurveType.CurveTypes.Resolution.R161,
                                                                                                                                     DateTime.Now,
                                                                                                                                     Types.FittingMode.Low);
                // Right-ear record passed to Apply only.
                mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0] = new BriteMex.Plugin.Rem.Data.Storage.RecordEntry(0,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      CurveType.CurveTypes.Resolution.R161,
                                                                                                                                      DateTime.Now,
                                                                                                                                      Types.FittingMode.Low);

                // Prepare the data from the custom target rule
                CustomHelpers.ReadDataFromCustomTargetRule();
                // Rules collected by the preceding read call.
                var readDevelopmentRules = CustomHelpers.GetPropertiesList();

                // Null or empty result leaves the map empty and the lookup after TargetRule is set
                // throws.
                if (readDevelopmentRules != null && readDevelopmentRules.Count > 0)
                {
                    // Load the rule to the dictionary
                    foreach (var ruleProperties in readDevelopmentRules)
                    {
                        // Bare, case-sensitive file-name match.
                        if (Path.GetFileName(((ExcelTargetRule.ExcelRuleProperties)ruleProperties.Value).FileName).Equals(this.handler.GetUnitTestFilenName()))
                        {
                            // Same key shape as the selected-rule key.
                            var newKey = new TargetRuleType(DataTypes.TargetRule.CustomRule, ruleProperties.Key.Name);
                            // Rule built on the storage read back after Apply.
                            customRuleDictionary.Add(newKey, new CustomTargetRule(mStorage));
                            // Assigned before GetCapabilities.
                            customRuleDictionary[newKey].rule = CustomHelpers.GetRule(Converter.Convert(newKey));
                            // Properties of the matched rule.
                            customRuleDictionary[newKey].ruleProperties = ruleProperties.Value;
                            // First match only.
                            break;
                        }
                    }
                }

                // Key for GetCapabilities, Apply and DebugSaveState.
                fittingDetailsSettings.TargetRule = new TargetRuleType(DataTypes.TargetRule.CustomRule, CustomHelpers.GetSelectedTargetRule().Name);

                // Collect capabilites of the selected rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].GetCapabilities();

                // R24 frequencies for the stepped audiograms.
                var r24FrequenciesDoubleArray = AddFrequencyToArray();

                // HL 3200, 3201, ...
                FillAudiogramCurveR24(hlAudiogramCurveApplied, r24FrequenciesDoubleArray, 320, 10); // HL, default mic settings
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.HL].InitializeCurve(hlAudiogramCurveApplied);

                // UCL from 4100, also the ref UCL argument.
                FillAudiogramCurveR24(uclAudiogramCurve, r24FrequenciesDoubleArray, 410, 10);
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.UCL].InitializeCurve(uclAudiogramCurve);

                // UCL setting Not_Considered.
                fittingDetailsSettings.CustomAppliedUcl = AppliedUcl.Not_Considered;

                // BC HL from 2600.
                FillAudiogramCurveR24(bcHlAudiogramCurveApplied, r24FrequenciesDoubleArray, 520, 5);
                audiogramHistoricalPair[EarStates.Both][AudiogramCurveType.BcHl].InitializeCurve(bcHlAudiogramCurveApplied);

                // Initilize the audogram
                audiogramPair.Initialize(audiogramHistoricalPair);

                // Apply the custom rule
                customRuleDictionary[fittingDetailsSettings.TargetRule].Apply(new Dictionary<DataTypes.Ear, int> { { DataTypes.Ear.Left, 650 }, { DataTypes.Ear.Right, 650 } }, // audiometricZeroCorrection
                                                                             audiogramPair, // audiogram
                                                                             mStorage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0], // fittingModeLeftRecord
                                                                             mStorage[DataTypes.Ear.Right].Record[Data.StateStore.TestType.Fitting][0], // fittingModeRightRecord
                                                                             null, // appliedReugCurve
                                                                             null, // appliedRecdCurve
                                                                             TargetRule.CalculationType.Targets, // AmplificationType intendedAmplificationType
                                                                             ref uclAudiogramCurve, // UCL
                                                                             ref hlAudiogramCurve, // HTL
                                                                             0, // SpeechNoise
                                                                             fittingDetailsSettings, // fittingDetailsSettings
                                                                             null, // custom data
                                                                             EarStates.Both, // earStates
                                                                             loudnessScalingData);

                var readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.uncomfortable_curve_REUR);
                // Example: key 1000 must read 10; any other R24 frequency present in the stored
                // curve must read 0.
                CompareLoudnessDataStaticRow(lsDataSectionList[Data.StateStore.StorageCurveType.uncomfortable_curve_REUR], readLsData);

                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Threshold_REUR);
                // Set 1 against Threshold_REUR with the same fixed expectations.
                CompareLoudnessDataStaticRow(lsDataSectionList[Data.StateStore.StorageCurveType.Threshold_REUR], readLsData);

                readLsData = ReadLoudnessDataFromStorage(mStorage, Data.StateStore.StorageCurveType.Tolerance_curve_REUR);
                // Set 2 against Tolerance_curve_REUR.
                CompareLoudnessDataStaticRow(lsDataSectionList[Data.StateStore.StorageCurveType.Tolerance_curve_REUR], readLsData);

                // Reached only when all three comparisons pass.
                customRuleDictionary[fittingDetailsSettings.TargetRule].DebugSaveState();

            }
            finally
            {
                // Restores the handler in every outcome.
                this.handler.Restore();
            }
        }

        /// <summary>
        /// Compares contour-row expectations with values read from storage. An entry is checked
        /// only when its frequency is one of the seven loudness-function frequencies and the read
        /// dictionary has that key; missing keys pass silently. Expected values are already scaled
        /// by 10 in CreateDataLoudness50Row, so they are compared as they are.
        /// </summary>
        private static void CompareLoudnessDataLoudnessRows(List<LoudnessTestInfo> dataTest, Dictionary<int, int> dataFrast)
        {
            // The seven frequencies CreateDataLoudness50Row sets from the contour; every other
            // expected entry still holds its initial -32767 and is excluded by this list.
            int[] freqList = { 125, 250, 500, 1000, 2000, 4000, 8000 };

            for (int i = 0; i < dataTest.Count; i++)
            {
                if (dataFrast.ContainsKey(dataTest[i].FreqValue) && freqList.Contains(dataTest[i].FreqValue))
                {
                    // ContainsKey above guarantees First finds the pair, so this is the same as
                    // reading dataFrast at that key.
                    var element = dataFrast.First(a => a.Key.Equals((dataTest[i].FreqValue)));
                    var value = element.Value;
                
                    // Exact integer match between the stored value and the expected contour value.
                    if (!value.Equals(dataTest[i].TestValue))
                    {
                        throw new Exception(string.Format("Loudness scaling test for {0} failed. Value written: {1} value read: {2}", dataTest[i].TestIdentifier, dataTest[i].TestValue, dataFrast.First(a => a.Key.Equals((dataTest[i].FreqValue))).Value));
                    }
                }
            }
        }

        /// <summary>
        /// Checks every expected entry whose frequency has a stored point, with no frequency
        /// filter: the stored value must equal the expected value times 10, so 1 becomes 10 at the
        /// seven function frequencies and 0 stays 0 elsewhere. Frequencies missing from the read
        /// data are skipped.
        /// </summary>
        private static void CompareLoudnessDataStaticRow(List<LoudnessTestInfo> dataTest, Dictionary<int, int> dataFrast)
        {
            for (int i = 0; i < dataTest.Count; i++)
            {
                // A frequency absent from the read dictionary is skipped without failing.
                if (dataFrast.ContainsKey(dataTest[i].FreqValue))
                {
                    var element = dataFrast.First(a => a.Key.Equals((dataTest[i].FreqValue)));
                    var value = element.Value;
                
                    // Example: an expected 1 at 2000 Hz requires 10 in storage at 2000.
                    if (!value.Equals(dataTest[i].TestValue * 10))
                    {
                        throw new Exception(string.Format("Loudness scaling test for {0} failed. Value written: {1} value read: {2}", dataTest[i].TestIdentifier, dataTest[i].TestValue, dataFrast.First(a => a.Key.Equals((dataTest[i].FreqValue))).Value));
                    }
                }
            }
        }

        /// <summary>
        /// Compares only the identification and option entries: list positions 0 and 1 and position
        /// 8 onward, matching the order built in LoudnessScalingLeftMeasOptionsTest and
        /// CreateDataMeasSettings; positions 2 to 7 hold the date entries and are skipped. Each
        /// checked value must equal the expected value times 10, for example THICondition 2 becomes
        /// 20 at key 800.
        /// </summary>
        private static void CompareLoudnessDataMeasOptions(List<LoudnessTestInfo> dataTest, Dictionary<int, int> dataFrast)
        {
            for (int i = 0; i < dataTest.Count; i++)
            {
                // Compare np IDENTIFICATION, AND MEAS OPTIONS data
                if (i <= 1 || i >= 8)
                {
                    // A frequency absent from the stored curve is skipped without failing.
                    if (dataFrast.ContainsKey(dataTest[i].FreqValue))
                    {
                        var element = dataFrast.First(a => a.Key.Equals((dataTest[i].FreqValue)));
                        var value = element.Value;
                    
                        // Example for set 2: Ucl 22 at key 750 must read 220.
                        if (!value.Equals(dataTest[i].TestValue * 10))
                        {
                            throw new Exception(string.Format("Loudness scaling test for {0} failed. Value written: {1} value read: {2}", dataTest[i].TestIdentifier, dataTest[i].TestValue, dataFrast.First(a => a.Key.Equals((dataTest[i].FreqValue))).Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns one left-ear fitting curve into a frequency-to-value dictionary. Points equal to
        /// -32767 or 9999 are left out, so the comparers treat those frequencies like absent ones
        /// and skip them. Only slot 0 of the left ear's fitting records is read, so right-ear
        /// output is not inspected by any loudness test.
        /// </summary>
        private static Dictionary<int, int> ReadLoudnessDataFromStorage(Data.Storage storage, Data.StateStore.StorageCurveType storageCurveType)
        {
            // Empty when every stored point is one of the two excluded values, in which case every
            // comparison is skipped.
            var lsDataFromStorage = new Dictionary<int, int>();

            // Walks every FFT point of the stored curve by index, resolving the storage path again
            // on each iteration.
            for(int i = 0; i < storage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[storageCurveType].cB.FftPoints.Count(); i++)
            {
                if (!storage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[storageCurveType].cB.FftPoints[i].Equals(-32767) && !storage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[storageCurveType].cB.FftPoints[i].Equals(9999))
                {
                    // Keys come from cB.Frequency(i); Dictionary.Add throws ArgumentException if
                    // two indices report the same frequency.
                    lsDataFromStorage.Add(storage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[storageCurveType].cB.Frequency(i), storage[DataTypes.Ear.Left].Record[Data.StateStore.TestType.Fitting][0].Measurement[storageCurveType].cB.FftPoints[i]);
                }
            }

            return lsDataFromStorage;
        }

        /// <summary>
        /// Builds one loudness-scaling data set and, as a side effect, fills testList with the
        /// values expected after Apply. The measurement options match CreateDataMeasSettings, and
        /// seven loudness functions with random scores are added before the expectations are read
        /// from ContourCurves10, so each expected value comes from this data object's own contour.
        /// </summary>
        private static LoudnessScalingData CreateDataLoudness50Row(int i, List<LoudnessTestInfo> testList, int loudCategory)
        {
            var dataLS = new BriteMex.LoudnessScaling.DataUtil.LoudnessScalingData();

            // Reset first, so only the options set below differ from the reset values.
            dataLS.ResetMeasurementSettings();
            // UclOffet is 20 plus the set index: 20, 21 and 22 for the three sets.
            dataLS.LsMeasSettings.UclOffet = 20 + i;

            // The aided condition, signal type, output and method are the same fixed values for
            // every set.
            dataLS.LsMeasSettings.Aided = BriteMex.Data.Audiogram.AudCommon.THICondition.Right;

            dataLS.LsMeasSettings.SignalType = BriteMex.Data.Audiogram.AudCommon.TSignalType.Pulsed;

            dataLS.LsMeasSettings.SignalOutput = BriteMex.Data.Audiogram.AudCommon.TSignalOutput.MAX;

            dataLS.LsMeasSettings.Method = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.ChartBased;

            // Add the loudness functions
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(125));
            // Functions are added in ascending frequency, the same seven listed in
            // CompareLoudnessDataLoudnessRows.
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(250));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(500));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(1000));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(2000));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(4000));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(8000));

            // Add data to the test info list, to correctly evaluate the loudness data test
            var frequencyArray = AddFrequencyToArray();

            // One expected entry per R24 frequency, each starting at -32767; only the seven
            // function frequencies are overwritten below.
            for (int i2 = 0; i2 < frequencyArray.Count(); i2++)
            {
                // Identifiers such as Freq_1000 label failure messages.
                testList.Add(new LoudnessTestInfo(frequencyArray[i2], -32767, "Freq_" + frequencyArray[i2].ToString(), null));
            }

            // Find returns the first entry at 125; setting TestValue on that result is how the
            // expectation held in testList gets its value.
            var testListEntry = testList.Find(a => a.FreqValue.Equals(125));
            // Worked example: if this category's contour has Y = 62.37 at X = 125, the expected
            // value is (int)623.7 = 623, since the cast truncates toward zero rather than
            // rounding. Find matches X with exact equality against 125.
            testListEntry.TestValue = (int)(dataLS.ContourCurves10[loudCategory].Find(a => a.X.Equals(125)).Y * 10);

            testListEntry = testList.Find(a => a.FreqValue.Equals(250));
            // Same contour lookup at 250.
            testListEntry.TestValue = (int)(dataLS.ContourCurves10[loudCategory].Find(a => a.X.Equals(250)).Y * 10);

            testListEntry = testList.Find(a => a.FreqValue.Equals(500));
            // Same lookup at 500.
            testListEntry.TestValue = (int)(dataLS.ContourCurves10[loudCategory].Find(a => a.X.Equals(500)).Y * 10);

            testListEntry = testList.Find(a => a.FreqValue.Equals(1000));
            // Same lookup at 1000.
            testListEntry.TestValue = (int)(dataLS.ContourCurves10[loudCategory].Find(a => a.X.Equals(1000)).Y * 10);

            testListEntry = testList.Find(a => a.FreqValue.Equals(2000));
            // Same lookup at 2000.
            testListEntry.TestValue = (int)(dataLS.ContourCurves10[loudCategory].Find(a => a.X.Equals(2000)).Y * 10);

            testListEntry = testList.Find(a => a.FreqValue.Equals(4000));
            // Same lookup at 4000.
            testListEntry.TestValue = (int)(dataLS.ContourCurves10[loudCategory].Find(a => a.X.Equals(4000)).Y * 10);

            testListEntry = testList.Find(a => a.FreqValue.Equals(8000));
            // Last of the seven; every frequency not listed here keeps -32767 and is filtered out
            // by the comparer.
            testListEntry.TestValue = (int)(dataLS.ContourCurves10[loudCategory].Find(a => a.X.Equals(8000)).Y * 10);

            return dataLS;
        }

        /// <summary>
        /// Builds a data set with the same options and functions as CreateDataLoudness50Row but
        /// with fixed expectations: 1 at each of the seven function frequencies and 0 at every
        /// other R24 frequency, independent of the random points.
        /// </summary>
        private static LoudnessScalingData CreateDataStaticRow(int i, List<LoudnessTestInfo> testList)
        {
            var dataLS = new BriteMex.LoudnessScaling.DataUtil.LoudnessScalingData();

            // Reset before the options are set.
            dataLS.ResetMeasurementSettings();
            // UclOffet 20 plus the set index, as in the other builders.
            dataLS.LsMeasSettings.UclOffet = 20 + i;
            dataLS.LsMeasSettings.Aided = BriteMex.Data.Audiogram.AudCommon.THICondition.Right;
            dataLS.LsMeasSettings.SignalType = BriteMex.Data.Audiogram.AudCommon.TSignalType.Pulsed;
            dataLS.LsMeasSettings.SignalOutput = BriteMex.Data.Audiogram.AudCommon.TSignalOutput.MAX;
            dataLS.LsMeasSettings.Method = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.ChartBased;

            // Add data to the test info list, to correctly evaluate the loudness data test
            var frequencyArray = AddFrequencyToArray();

            for (int i2 = 0; i2 < frequencyArray.Count(); i2++)
            {
                // Every R24 frequency starts at 0.
                testList.Add(new LoudnessTestInfo(frequencyArray[i2], 0, "Freq_" + frequencyArray[i2].ToString(), null));
            }

            // Raised to 1; CompareLoudnessDataStaticRow expects this as 10.
            var testListEntry = testList.Find(a => a.FreqValue.Equals(125));
            testListEntry.TestValue = 1;

            // Raised to 1 at 250.
            testListEntry = testList.Find(a => a.FreqValue.Equals(250));
            testListEntry.TestValue = 1;

            // Raised to 1 at 500.
            testListEntry = testList.Find(a => a.FreqValue.Equals(500));
            testListEntry.TestValue = 1;

            // Raised to 1 at 1000.
            testListEntry = testList.Find(a => a.FreqValue.Equals(1000));
            testListEntry.TestValue = 1;

            // Raised to 1 at 2000.
            testListEntry = testList.Find(a => a.FreqValue.Equals(2000));
            testListEntry.TestValue = 1;

            // Raised to 1 at 4000.
            testListEntry = testList.Find(a => a.FreqValue.Equals(4000));
            testListEntry.TestValue = 1;

            // Raised to 1 at 8000, the last of the seven.
            testListEntry = testList.Find(a => a.FreqValue.Equals(8000));
            testListEntry.TestValue = 1;

            // The functions are added after the expectations here; the expectations never read
            // from the data set, so this order does not change them.
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(125));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(250));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(500));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(1000));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(2000));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(4000));
            dataLS.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(8000));

            return dataLS;
        }

        /// <summary>
        /// Creates one data set with reset options and appends each option's expected code to
        /// testList right after setting it. The caller has already added eight entries, so these
        /// land at positions 8 to 13, the ones CompareLoudnessDataMeasOptions checks.
        /// </summary>
        private static LoudnessScalingData CreateDataMeasSettings(int i, List<LoudnessTestInfo> testList)
        {
            var dataLSTmp = new BriteMex.LoudnessScaling.DataUtil.LoudnessScalingData();
            dataLSTmp.ResetMeasurementSettings();
            // UclOffet 20 plus the set index, expected at key 750; set 1 therefore reads back 210.
            dataLSTmp.LsMeasSettings.UclOffet = 20 + i;

            // Position 8, the first checked option entry.
            testList.Add(new LoudnessTestInfo(750, 20 + i, "Ucl", null));

            dataLSTmp.LsMeasSettings.Aided = BriteMex.Data.Audiogram.AudCommon.THICondition.Right;
            // Right aided condition expected as code 2 at key 800.
            testList.Add(new LoudnessTestInfo(800, 2, typeof(BriteMex.Data.Audiogram.AudCommon.THICondition).Name, null));

            dataLSTmp.LsMeasSettings.SignalType = BriteMex.Data.Audiogram.AudCommon.TSignalType.Pulsed;
            // Pulsed signal expected as code 2 at key 1000.
            testList.Add(new LoudnessTestInfo(1000, 2, typeof(BriteMex.Data.Audiogram.AudCommon.TSignalType).Name, null));

            dataLSTmp.LsMeasSettings.SignalOutput = BriteMex.Data.Audiogram.AudCommon.TSignalOutput.MAX;
            // MAX output expected as code 2 at key 1250.
            testList.Add(new LoudnessTestInfo(1250, 2, typeof(BriteMex.Data.Audiogram.AudCommon.TSignalOutput).Name, null));

            dataLSTmp.LsMeasSettings.Method = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.ChartBased;
            // Chart-based method expected as code 1 at key 1500.
            testList.Add(new LoudnessTestInfo(1500, 1, typeof(BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod).Name, null));

            // Expectation with no matching setting on this data set: transducer selection code 1
            // at key 1600.
            testList.Add(new LoudnessTestInfo(1600, 1, typeof(ExternalTargetRule.TransducerSelection).Name, null));

            // Add the loudness functions
            dataLSTmp.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(125));
            // Same seven functions as the other builders; their random scores do not affect these
            // expectations.
            dataLSTmp.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(250));
            dataLSTmp.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(500));
            dataLSTmp.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(1000));
            dataLSTmp.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(2000));
            dataLSTmp.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(4000));
            dataLSTmp.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(8000));

            return dataLSTmp;
        }

        /// <summary>
        /// Creates a loudness function for one frequency with ten scored points from 10 to 110 dB.
        /// The scores come from a curve fitted through four anchor points that shift down as
        /// frequency rises, and are then rounded and randomly nudged in GetRandomValue.
        /// </summary>
        private static BriteMex.LoudnessScaling.DataUtil.LoudnessScalingFunction CreateLoudnessScalingFunction(int frequency)
        {
            var lsFunction = new BriteMex.LoudnessScaling.DataUtil.LoudnessScalingFunction { Frequency = frequency };

            // Capacity 4 for the four anchors below.
            var graphPoints = new List<System.Windows.Point>(4);

            // Worked example: offset = 10 × (f − 1000) / 7000, so 1000 Hz gives 0, 8000 Hz gives
            // 10 and 125 Hz gives −1.25; the 20 dB anchor is then 5, −5 and 6.25 respectively.
            var offset = 10.0 * (frequency - 1000.0) / (8000.0 - 1000.0);
            graphPoints.Add(new System.Windows.Point(20, 5 - offset));
            graphPoints.Add(new System.Windows.Point(65, 15 - offset));
            graphPoints.Add(new System.Windows.Point(80, 30 - offset));
            // At 8000 Hz the four anchors are (20, −5), (65, 5), (80, 20) and (100, 35).
            graphPoints.Add(new System.Windows.Point(100, 45 - offset));

            // Built from the four anchors and evaluated with F in GetRandomValue.
            var fit = new FunctionGraphFit(graphPoints);

            // Levels are in dB and GetRandomPoint stores them times 10, so 10 becomes 100.
            lsFunction.AddToData(GetRandomPoint(fit, 10));
            lsFunction.AddToData(GetRandomPoint(fit, 20));
            lsFunction.AddToData(GetRandomPoint(fit, 30));
            lsFunction.AddToData(GetRandomPoint(fit, 40));
            lsFunction.AddToData(GetRandomPoint(fit, 50));
            lsFunction.AddToData(GetRandomPoint(fit, 65));
            lsFunction.AddToData(GetRandomPoint(fit, 75));
            lsFunction.AddToData(GetRandomPoint(fit, 90));
            lsFunction.AddToData(GetRandomPoint(fit, 100));
            // The highest level, stored as 1100.
            lsFunction.AddToData(GetRandomPoint(fit, 110));

            return lsFunction;
        }

        /// <summary>
        /// Pairs a level in tenths of a dB with a score from GetRandomValue; the cast to short
        /// truncates, which is exact for the whole-dB levels used here. The third constructor
        /// argument is false for every point.
        /// </summary>
        private static LoudnessScalingPoint GetRandomPoint(FunctionGraphFit fit, double dbLevel)
        {
            var resultHL10 = GetRandomValue(fit, dbLevel);

            // Example: dbLevel 65 is stored as (short)650.
            return new LoudnessScalingPoint((short)(dbLevel * 10.0), resultHL10, false);
        }

        /// <summary>
        /// Turns the fitted value at a level into a score on the 0 to 50 scale in steps of 5, then
        /// moves about one score in ten down a step and about one in ten up a step using the shared
        /// rnd, and finally clamps the result to 0 to 50.
        /// </summary>
        private static short GetRandomValue(FunctionGraphFit fit, double dbLevel)
        {
            // Used twice below: a draw under 10 lowers the score by 5, a draw between 10 and 20
            // raises it by 5.
            const double maxRandPercentMove = 0.1;   // 10%

            // unit theoretical result for this level
            var unitResult = fit.F(dbLevel);

            // exclude a number where modification will yield a 0 or 50 unit result... important because that's a decision point
            if (NumberUtil.AreApproxEqual(unitResult, 0.0, 1e-10) ||
                NumberUtil.AreApproxEqual(unitResult, 50.0, 1e-10))
            {
                // Values within 1e-10 of 0 or 50 skip rounding and the random step and are cast
                // straight to short, which truncates: 49.99999999999 returns 49 and 50.00000000001
                // returns 50.
                return (short)unitResult;
            }

            // round to the nearest score step: 0, 5, 10,... 50
            var score = (short)((int)(unitResult / 5.0 + 0.5) * 5);

            // introduce a random -1, 0 or +1 step change for a percentage of the scores
            var randPercent = rnd.NextDouble() * 100.0;

            // Worked example: unitResult 17.4 gives 17.4 / 5 + 0.5 = 3.98, truncated to 3, score
            // 15; 17.6 gives 4.02, truncated to 4, score 20. Negative values truncate toward zero,
            // so −8 gives −1.1, then −1, then −5, which the clamp raises to 0. A draw of exactly
            // 10.0 matches neither branch and leaves the score unchanged.
            if (randPercent < maxRandPercentMove * 100.0)
            {
                // One step down.
                score -= 5;
            }
            else if (randPercent > maxRandPercentMove * 100.0 &&
                     randPercent < maxRandPercentMove * 200.0)
            {
                // One step up.
                score += 5;
            }

            // Check range for min/max
            if (score < 0)
            {
                // Also catches −5 produced by a downward step from a score of 0.
                score = 0;
            }

            if (score > 50)
            {
                // A 50 stepped up to 55 is brought back to 50.
                score = 50;
            }

            return score;
        }

        private static void ClearCurrentDemoData(LoudnessScalingData currentDemoDataL, LoudnessScalingData currentDemoDataR)
        {
            currentDemoDataL = null;
            currentDemoDataR = null;
        }

        /// <summary>
        /// Copies a stored R161 curve into a tone audiogram at the frequencies it shares with R24.
        /// Each FFT index is cast to an R161 value and its frequency compared with every R24
        /// frequency; on a match the point is set and the inner search stops, and R161 points with
        /// no equal R24 frequency are dropped.
        /// </summary>
        private static void FillToneAudiogram(Curve curve, ToneAudiogramCurve toneAudiogram)
        {
            for (int i = 0; i < curve.cB.FftPoints.Count(); i++)
            {
                for (int i24 = 0; i24 < Enum.GetValues(typeof(CurveType.CurveTypes.R24)).Length; i24++)
                {
                    // Exact integer frequency match with no tolerance, so an R24 frequency without
                    // an identical R161 frequency gets no point.
                    if (CurveType.CurveTypes.R161toFrequency((CurveType.CurveTypes.R161)i) == CurveType.CurveTypes.R24toFrequency((CurveType.CurveTypes.R24)i24))
                    {
                        // The stored value is written unscaled.
                        toneAudiogram.SetPoint(CurveType.CurveTypes.R161toFrequency((CurveType.CurveTypes.R161)i), curve.cB.FftPoints[i]);
                        // Stops at the first matching R24 entry.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the read-back audiogram against the written one, skipping positions 8, 12, 16 and
        /// 20 of the read-back curve. When both curves have the same count, points are compared by
        /// position; otherwise each read-back point is looked up by frequency in the written curve
        /// and compared only if the written curve has a point there.
        /// </summary>
        private static void CompareAudiogramCurveValues(ToneAudiogramCurve tone, ToneAudiogramCurve getTone, string unitTest)
        {
            for (int i = 0; i < getTone.Count; i++)
            {
                // Filter null point values not available in UI
                if (i != 8 && i != 12 && i != 16 && i != 20)
                {
                    // Use default frequency of each curve type if number of elements in the list is different
                    if (tone.Count != getTone.Count)
                    {
                        // Example from AudiogramTest round two: the written curve has points only
                        // at every fifth R24 frequency, so read-back points at other frequencies
                        // get null here and pass.
                        var pointCustom = tone.GetTonePoint(getTone[i].Frequency);

                        if (pointCustom != null)
                        {
                            // Levels must match exactly.
                            if (pointCustom.Level != getTone[i].Level)
                            {
                                throw new Exception(string.Format("Audiogram test for {0} failed. Value written: {1} value read: {2}", unitTest, tone[i].Level, getTone[i].Level));
                            }
                        }
                    }
                    else
                    {
                        // Positional compare, which relies on both curves listing their points in
                        // the same frequency order.
                        if (getTone[i].Level != tone[i].Level)
                        {
                            throw new Exception(string.Format("Audiogram test for {0} failed. Value written: {1} value read: {2}", unitTest, tone[i].Level, getTone[i].Level));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills a tone audiogram with random levels at every fifth frequency of the array,
        /// positions 0, 5, 10 and so on. A new Random is created per call and Next(305, 900)
        /// excludes its upper bound, so each level lies from 305 to 899.
        /// </summary>
        private static void FillAudiogramCurve(ToneAudiogramCurve toneAudiogram, int[] frequencyArray)
        {
            var random = new Random();

            // Every fifth frequency
            for (int i = 0; i < frequencyArray.Count(); i += 5)
            {
                // Convert.ToInt32 of an int returns it unchanged.
                toneAudiogram.SetPoint(frequencyArray[i], Convert.ToInt32(random.Next(305, 900)));
            }
        }

        /// <summary>
        /// Sets one point per frequency, in array order, to startValue times stepValue plus the
        /// point's position. Example: 320 and 10 give 3200, 3201, 3202, ...; 520 and 5 give 2600,
        /// 2601, ... Neighbouring points always differ by 1, whatever stepValue is.
        /// </summary>
        private static void FillAudiogramCurveR24(ToneAudiogramCurve toneAudiogram, int[] frequencyArray, int startValue, int stepValue)
        {
            var offset = 0;

            foreach (var entry in frequencyArray)
            {
                // Convert.ToInt32 on the int startValue has no effect; the product is computed in
                // int.
                toneAudiogram.SetPoint(entry, Convert.ToInt32(startValue) * stepValue + offset);
                // Position counter added to the base value.
                offset++;
            }
        }

        /// <summary>
        /// Copies the Value of every entry of CurveType.CurveTypes.r24Values into a new int array,
        /// in the order r24Values enumerates them; all audiogram fills and loudness expectation
        /// lists in this class use this order.
        /// </summary>
        private static int[] AddFrequencyToArray()
        {
            // Count() enumerates r24Values once to size the array, and the loop below enumerates
            // it again, so both passes have to see the same entries.
            var testArraySize = CurveType.CurveTypes.r24Values.Count();

            var frequencyArray = new int[testArraySize];

            int i = 0;
            
            foreach (var entry in CurveType.CurveTypes.r24Values)
            {
                // The Value of each entry, one array slot per entry.
                frequencyArray[i] = entry.Value;
                i++;
            }

            return frequencyArray;
        }

        /// <summary>
        /// Expected fitting-detail code paired with the label used in failure messages.
        /// </summary>
        private struct TestInfo
        {
            /// <summary>
            /// Code the rule is expected to write, before the times-10 scaling applied in the
            /// comparison.
            /// </summary>
            public int testValue;
            /// <summary>
            /// Type or field name shown in the failure message.
            /// </summary>
            public string testIdentifier;

            public TestInfo(int testValue, string testIdentifier)
            {
                this.testValue = testValue;
                this.testIdentifier = testIdentifier;
            }
        }
    }
} // namespace End
