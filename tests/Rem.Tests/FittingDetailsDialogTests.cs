/*
 * Opens the fitting-details form on an STA thread with a default configuration, a client and a
 * table of rule capabilities, then inspects its child controls by name. OpenDialog builds the form
 * for a single rule whose availability the caller chooses, and Items reads a combo box's entries
 * as strings. The first test builds its own table, with an unavailable rule and a custom rule, to
 * see which rules and REUR kinds are offered. Every form is disposed by a using block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.Components;
using IxbeVel.MeasurementMetaData.Interface;
using NUnit.Framework;
using FittingDetailsBase = BriteMex.Plugin.Rem.Data.FittingDetails_200_2.FittingDetailsBase;

namespace Rem.Tests
{
    /// <summary>
    /// The fitting-details dialog (493) as the REM screens open it (500 FittingDetailsHelper): the
    /// measurement settings' details of each rule, the selected rule and the rules' capabilities.
    /// </summary>
    [TestFixture]
    public class FittingDetailsDialogTests
    {
        /// <summary>
        /// Job: the dialog opens on the DSL page and offers the available rules and this
        /// version's applied-REUR kinds, each once, a custom rule that predicts REUG adding its
        /// named prediction; an unavailable rule is not offered.
        /// </summary>
        [Test, RequiresSTA]
        public void DialogOffersTheAvailableRulesAndTheReurKindsOfThisVersion()
        {
            var configuration = new Configuration();
            var settings = configuration.RemMeasurementSettings;
            settings.Actors = new Actors("ab", new Client("1", "Doe", "Jane", "1950-01-01", IxbeVel.MeasurementMetaData.Interface.Gender.Female));
            settings.FittingDetails.TargetRule = new TargetRuleType(TargetRule.DSL5);
            var custom = new TargetRuleType(TargetRule.Custom, "Clinic rule");
            // DSL5 and the custom rule are available and can predict REUG; NAL2 is listed but
            // unavailable, so the rule box must hold only DSL5 and the custom rule, in that order.
            var capabilities = new Dictionary<TargetRuleType, TargetRulesCapability>
            {
                { new TargetRuleType(TargetRule.DSL5), new TargetRulesCapability { IsAvailable = true, CanPredictReug = true } },
                { new TargetRuleType(TargetRule.NAL2), new TargetRulesCapability { IsAvailable = false } },
                { custom, new TargetRulesCapability { IsAvailable = true, CanPredictReug = true } },
            };
            var details = settings.FittingDetails;
            // One parameter block per rule, in this order: DSL, DSL v4, NAL-NL1, NAL-NL2, manual
            // and custom; the array is passed by reference.
            var array = new FittingDetailsBase[] { details.DslInputParams, details.Dsl4InputParams, details.NalNl1InputParams, details.NalNl2InputParams, details.ManualInputParams, details.CustomInputParams };

            using (var form = new FittingDetailsForm(ref array, configuration, details, details.TargetRule, new Storage(), capabilities, string.Empty))
            {
                // With DSL5 as the rule, the DSL page must be a direct child of the form.
                var page = form.Controls.OfType<FittingDetailsControlDsl>().Single();
                var rules = Items(page, "comboBoxTargetRule");
                var reur = Items(page, "comboBoxAppliedReug");

                CollectionAssert.AreEqual(new[] { new TargetRuleType(TargetRule.DSL5).ToString(), custom.ToString() }, rules);
                CollectionAssert.AllItemsAreUnique(reur);
                // The REUR kinds must be unique and include measured, Kemar, DSL-predicted and the
                // custom rule's named prediction; other kinds may be present too.
                CollectionAssert.IsSubsetOf(new[] { new AppliedReurType(TAppliedReur.MeasuredReur).ToString(), new AppliedReurType(TAppliedReur.Kemar).ToString(), new AppliedReurType(TAppliedReur.PredictedDsl).ToString(), new AppliedReurType(TAppliedReur.PredictedCustom, custom.Name).ToString() }, reur);
            }
        }

        /// <summary>
        /// Job: on the DSL v4 page the RECD type box offers the RECD types.
        /// </summary>
        [Test, RequiresSTA]
        public void Dsl4PageOffersTheRecdTypes()
        {
            using (var form = OpenDialog(new TargetRuleType(TargetRule.DSL4), true))
            {
                var page = form.Controls.OfType<FittingDetailsControlDsl4>().Single();

                // Distinct drops enum names that share a value, so the count is the number of
                // distinct Dsl4RecdType values the box must list.
                Assert.AreEqual(System.Enum.GetValues(typeof(Dsl4RecdType)).Cast<object>().Distinct().Count(), Items(page, "comboBoxRecdType").Count);
            }
        }

        /// <summary>
        /// Job: picking an ABR transducer on the DSL page rules out bone conduction.
        /// </summary>
        [Test, RequiresSTA]
        public void AbrTransducerOnTheDslPageTurnsBoneConductionOff()
        {
            using (var form = OpenDialog(new TargetRuleType(TargetRule.DSL5), true))
            {
                var page = form.Controls.OfType<FittingDetailsControlDsl>().Single();
                var transducer = (ComboBox)page.Controls.Find("comboBoxTransducer", true).Single();

                // The index is AbrTip's position among the distinct DslTransducer values, which
                // holds only if the box lists them in enum order.
                transducer.SelectedIndex = System.Enum.GetValues(typeof(DslTransducer)).Cast<object>().Distinct().ToList().IndexOf(DslTransducer.AbrTip);

                Assert.IsFalse(page.Controls.Find("comboBoxUseBoneConduction", true).Single().Enabled);
            }
        }

        /// <summary>
        /// Job: OK with a rule that is not available saves nothing and leaves the dialog open.
        /// </summary>
        [Test, RequiresSTA]
        public void OkWithAnUnavailableRuleDoesNotCloseTheDialogWithOk()
        {
            using (var form = OpenDialog(new TargetRuleType(TargetRule.DSL5), false))
            {
                var ok = (Button)form.Controls.Find("buttonOk", true).Single();
                // OnClick is protected, so it is invoked through reflection to raise Click as a
                // real press would, without showing the form.
                typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(ok, new object[] { System.EventArgs.Empty });

                // DialogResult stays None: the form did not close itself with OK.
                Assert.AreEqual(DialogResult.None, form.DialogResult);
            }
        }

        /// <summary>
        /// Builds the form with a capabilities table holding only the given rule, available or not
        /// as asked; the caller owns the form and must dispose it.
        /// </summary>
        private static FittingDetailsForm OpenDialog(TargetRuleType rule, bool available)
        {
            var configuration = new Configuration();
            var settings = configuration.RemMeasurementSettings;
            settings.Actors = new Actors("ab", new Client("1", "Doe", "Jane", "1950-01-01", IxbeVel.MeasurementMetaData.Interface.Gender.Female));
            settings.FittingDetails.TargetRule = rule;
            var capabilities = new Dictionary<TargetRuleType, TargetRulesCapability>
            {
                { rule, new TargetRulesCapability { IsAvailable = available } },
            };
            var details = settings.FittingDetails;
            var array = new FittingDetailsBase[] { details.DslInputParams, details.Dsl4InputParams, details.NalNl1InputParams, details.NalNl2InputParams, details.ManualInputParams, details.CustomInputParams };
            return new FittingDetailsForm(ref array, configuration, details, details.TargetRule, new Storage(), capabilities, string.Empty);
        }

        private static List<string> Items(Control page, string name)
        {
            // Finds the named combo box anywhere under the page and casts its items to strings;
            // Cast throws if an item is of another type.
            return ((ComboBox)page.Controls.Find(name, true).Single()).Items.Cast<string>().ToList();
        }
    }
}
