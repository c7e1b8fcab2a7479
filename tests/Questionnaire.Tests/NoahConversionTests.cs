/*
 * Sends a TFI questionnaire through the plug-in's ToNoah and FromNoah conversions and back, and
 * checks which actions are not converted at all. Tfi builds the stored data with two attributes
 * and a description; ActionOf wraps it in an action whose id pairs a data type with the
 * questionnaire's date, which the conversion keeps.
 */
using System;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Plugin;
using BriteMex.Plugin.Questionnaire;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Action = BriteMex.Plugin.Action;

namespace Questionnaire.Tests
{
    /// <summary>
    /// The plug-in's conversion of a questionnaire action to the Noah form the kernel stores, and back.
    /// </summary>
    [TestFixture]
    public class NoahConversionTests
    {
        static QuestionnaireData Tfi(DateTime date, string payload)
        {
            var info = new QuestionnaireInfo { VersionId = VersionId.TFIQuestionnaire, Payload = payload };
            info.Attributes.Add(@"English\TFI.xml");
            info.Attributes.Add("English");
            return new QuestionnaireData(date, info, "TFI - English", 0);
        }

        static IAction ActionOf(DataType dataType, QuestionnaireData data)
        {
            // The action's key date is the questionnaire's own date and its device type is the
            // generic questionnaire plug-in id; the converted action must keep both.
            var actionData = new ActionData(new ActionId(dataType, data.DateTime), data.DateTime, 0, 0, 9651, (short)PluginId.GenericQuestionnairePlugin, DateTime.Now, data.NoahDescription, null);
            return new Action(actionData, data);
        }

        [Test]
        public void AQuestionnaireGoesToNoahAndBack()
        {
            var plugin = PluginLoadingTests.Entry.Instance;
            var date = new DateTime(2020, 5, 4, 10, 30, 0);
            // The payload holds the answers 3 and -1 and must come back character for character.
            var stored = Tfi(date, "<MultipleChoices><Answers><int>3</int><int>-1</int></Answers></MultipleChoices>");

            // The data type carries an instance number, yet the converted action is expected to
            // report plain QuestionnaireInfo.
            var noahAction = plugin.ToNoah(ActionOf(DataTypeHelper.DataTypeWithInstance(DataType.QuestionnaireInfo, 2), stored));

            Assert.AreEqual(DataType.QuestionnaireInfo, noahAction.ActionData.ActionId.DataType);
            Assert.AreEqual(date, noahAction.ActionData.ActionId.DateTime);
            Assert.AreEqual(9651, noahAction.ActionData.ModuleId);
            Assert.AreEqual((short)PluginId.GenericQuestionnairePlugin, noahAction.ActionData.DeviceType);
            Assert.AreEqual("TFI - English", noahAction.ActionData.Description);

            var back = (QuestionnaireData)plugin.FromNoah(noahAction).MeasurementData;

            Assert.AreEqual(date, back.DateTime);
            Assert.AreEqual("TFI - English", back.NoahDescription);
            Assert.AreEqual(VersionId.TFIQuestionnaire, back.QuestionnaireInfo.VersionId);
            Assert.AreEqual(stored.QuestionnaireInfo.Payload, back.QuestionnaireInfo.Payload);
            CollectionAssert.AreEqual(new[] { @"English\TFI.xml", "English" }, back.QuestionnaireInfo.Attributes);
            // Data read back from the stored form comes back with editing turned off.
            Assert.IsFalse(back.EditAllowed);
        }

        [Test]
        public void OnlyStoredQuestionnairesGoToNoah()
        {
            var plugin = PluginLoadingTests.Entry.Instance;
            var data = Tfi(DateTime.Now, "<MultipleChoices />");
            // An action of any data type but QuestionnaireInfo converts to null.
            Assert.IsNull(plugin.ToNoah(ActionOf(DataType.OrderForm, data)), "another data type");

            // A deleted questionnaire keeps its entry with an empty payload; it is not written out.
            Assert.IsNull(plugin.ToNoah(ActionOf(DataType.QuestionnaireInfo, Tfi(DateTime.Now, " "))), "empty payload");
        }

        [Test]
        public void ANoahActionOfAnotherDataTypeGivesNoQuestionnaire()
        {
            var plugin = PluginLoadingTests.Entry.Instance;
            var actionData = new ActionData(new ActionId(DataType.OrderForm, DateTime.Now), DateTime.Now, 0, 0, 9651, 0, DateTime.Now, "", null);
            // For an action of another data type, FromNoah keeps the very same ActionData instance
            // and attaches no measurement data.
            var action = plugin.FromNoah(new NoahAction(actionData, new QuestionnaireInfo()));

            Assert.AreSame(actionData, action.ActionData);
            Assert.IsNull(action.MeasurementData);
        }
    }
}
