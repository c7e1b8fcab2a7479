/*
 * Checks the questionnaire plug-in's data rules through the shared plug-in and data-handler
 * singletons and through the data models directly. Each handler is attached in a try block and
 * detached in finally, so a subscriber from one test never counts events raised by another test on
 * the same shared instance. The CTE tests build evaluation histories from Old, whose dates lie
 * whole days before today, to exercise the ancestry and read-only rules.
 */
using System;
using System.Collections.Generic;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Plugin;
using BriteMex.Plugin.Questionnaire;
using BriteMex.Questionnaires;
using BriteMex.Questionnaires.CTEQuestionnaire.ViewModel;
using NorsaVel.GenericXmlSerializer;
using NUnit.Framework;
using EvaluationResult = BriteMex.Questionnaires.CTEQuestionnaire.ViewModel.EvaluationResult;

namespace Questionnaire.Tests
{
    /// <summary>
    /// The rules storing and reading questionnaires rest on: which notifications leave the plug-in,
    /// which dates may be edited, how payloads are read.
    /// </summary>
    [TestFixture]
    public class DataHandlerRuleTests
    {
        /// <summary>
        /// A notification addressed to another module; the plug-in is expected to pass it on
        /// through SendNotification instead of keeping it.
        /// </summary>
        sealed class OtherModuleNotification : INotification
        {
            public int DestinationModuleId { get { return 9651; } }
        }

        [Test]
        public void NotificationsForThePluginItselfStayInside()
        {
            var plugin = PluginLoadingTests.Entry.Instance;
            var sent = new List<INotification>();
            NotificationEventHandler record = (sender, e) => sent.Add(e.Notification);
            plugin.SendNotification += record;
            try
            {
                plugin.Notify(new QuestionnairePluginNotification());
                plugin.Notify(new OtherModuleNotification());
            }
            finally
            {
                plugin.SendNotification -= record;
            }

            // Only the notification for another module is raised; the plug-in's own notification
            // is handled inside.
            Assert.AreEqual(1, sent.Count);
            Assert.IsInstanceOf<OtherModuleNotification>(sent[0]);
        }

        [Test]
        public void OldQuestionnairesAreNotEdited()
        {
            var handler = QuestionnaireDataHandler.Instance;
            int warnings = 0;
            System.Action warn = () => warnings++;
            handler.UserTryingToEditOldData += warn;
            try
            {
                // One minute before midnight today is 23:59 yesterday, so the date is old: the
                // call returns false and raises UserTryingToEditOldData exactly once.
                Assert.IsFalse(handler.SetQuestionnairePayload(DateTime.Today.AddMinutes(-1), "<MultipleChoices />", VersionId.THIQuestionnaire, "THI", null));
            }
            finally
            {
                handler.UserTryingToEditOldData -= warn;
            }

            Assert.AreEqual(1, warnings);
        }

        [Test]
        public void DeletingAQuestionnaireThatIsNotThereSucceeds()
        {
            // A fixed date under which nothing is stored; both checks report success, so deleting
            // nothing is not an error.
            var key = new DateTime(2001, 2, 3, 4, 5, 6);
            Assert.IsTrue(QuestionnaireDataHandler.Instance.IsErasable(key));
            Assert.IsTrue(QuestionnaireDataHandler.Instance.DeleteQuestionnaire(key, "Delete Questionnaire"));
        }

        [Test]
        public void OnlyCtePayloadsAreReadAsCteData()
        {
            var model = new CTEDataModel { Comments = "left ear", TinnitusEar = Ear.Left };
            model.Evaluations[0] = new Evaluation { Date = new DateTime(2020, 1, 2), EvaluationResult = EvaluationResult.Better, Scores = new double?[] { 1, 2, null, 4, 5, 6 } };
            var payload = model.ObjectToXmlString();

            // GetCteData reads the payload back only for the CTE version with a payload present;
            // the null third score must survive the round trip.
            var cte = new QuestionnaireData(DateTime.Now, new QuestionnaireInfo { VersionId = VersionId.CTEQuestionnaire, Payload = payload }, "CTE", 0);
            var read = cte.GetCteData();
            Assert.AreEqual("left ear", read.Comments);
            Assert.AreEqual(Ear.Left, read.TinnitusEar);
            Assert.AreEqual(EvaluationResult.Better, read.Evaluations[0].EvaluationResult);
            CollectionAssert.AreEqual(new double?[] { 1, 2, null, 4, 5, 6 }, read.Evaluations[0].Scores);

            Assert.IsNull(new QuestionnaireData(DateTime.Now, new QuestionnaireInfo { VersionId = VersionId.TFIQuestionnaire, Payload = payload }, "TFI", 0).GetCteData(), "other version");
            Assert.IsNull(new QuestionnaireData(DateTime.Now, new QuestionnaireInfo { VersionId = VersionId.CTEQuestionnaire }, "CTE", 0).GetCteData(), "deleted");
        }

        /// <summary>
        /// Dates the evaluation daysAgo whole days before today, so any daysAgo of at least one
        /// counts as old in the read-only test.
        /// </summary>
        static Evaluation Old(int daysAgo)
        {
            return new Evaluation { Date = DateTime.Today.AddDays(-daysAgo), EvaluationResult = EvaluationResult.Better };
        }

        [Test]
        public void ACteFollowUpContinuesItsHistory()
        {
            var first = new CTEDataModel();
            first.Evaluations[0] = Old(30);
            var followUp = new CTEDataModel();
            followUp.Evaluations[0] = Old(30);
            followUp.Evaluations[1] = Old(2);
            var other = new CTEDataModel();
            other.Evaluations[0] = Old(31);
            other.Evaluations[1] = Old(2);

            // An ancestor's history is continued by the other: same first date (30 days ago) plus
            // a later evaluation. A longer, equal, differently started or empty history is no
            // ancestor.
            Assert.IsTrue(first.IsAncestorOf(followUp));
            Assert.IsFalse(followUp.IsAncestorOf(first), "longer history");
            Assert.IsFalse(followUp.IsAncestorOf(followUp), "same history");
            Assert.IsFalse(first.IsAncestorOf(other), "other first date");
            Assert.IsFalse(new CTEDataModel().IsAncestorOf(followUp), "empty history");
        }

        [Test]
        public void ACteQuestionnaireIsReadOnlyWhenAllFiveEvaluationsAreOld()
        {
            var model = new CTEDataModel();
            // Fills slots 0 to 3 with dates 50, 49, 48 and 47 days ago and leaves the fifth empty,
            // so the highest old index is 3 and the model stays editable.
            for (int i = 0; i < 4; i++)
                model.Evaluations[i] = Old(50 - i);
            Assert.IsFalse(model.IsReadOnly());
            Assert.AreEqual(3, model.GetOldEvaluationWithHighestIndex());

            // A fifth evaluation dated today is not old; only once it is old too, as with Old(1),
            // are all five old and the model read-only.
            model.Evaluations[4] = new Evaluation { Date = DateTime.Today };
            Assert.IsFalse(model.IsReadOnly(), "the fifth is today's");

            model.Evaluations[4] = Old(1);
            Assert.IsTrue(model.IsReadOnly());
        }

        [Test]
        public void AnswersSurviveThePayload()
        {
            var answers = new MultipleChoices(25);
            answers[0] = 4;
            answers[24] = 0;
            var payload = answers.ObjectToXmlString<MultipleChoices>();

            var read = new MultipleChoices(25);
            int changes = 0;
            read.DataChanged += () => changes++;
            read.FromXmlString(payload);

            Assert.IsTrue(read.Equals(answers));
            // Answers 4 and 0 both count as valid, giving two; the 23 unset slots do not count.
            Assert.AreEqual(2, read.NumberOfValidAnswers);
            // Setting the value already held raises no DataChanged; a different value raises it
            // once.
            read[0] = 4;
            Assert.AreEqual(0, changes, "the same answer again is no change");
            read[0] = 3;
            Assert.AreEqual(1, changes, "handlers stay attached after loading");
        }
    }
}
