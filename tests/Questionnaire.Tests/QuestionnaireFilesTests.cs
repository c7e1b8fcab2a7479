using System.Linq;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Questionnaires;
using NUnit.Framework;

namespace Questionnaire.Tests
{
    /// <summary>
    /// The questionnaire texts shipped in the installation folder's Questionnaire, as the tinnitus
    /// questionnaire picker (433 TinnitusQuestionnaireTable) lists them and a stored questionnaire finds
    /// its text again.
    /// </summary>
    [TestFixture]
    public class QuestionnaireFilesTests
    {
        [Test]
        public void ThePickerListsTheShippedQuestionnaireAndAStoredOneFindsItsText()
        {
            QuestionnaireUtils.UpdateAvailableQuestionnaires();

            var thi = QuestionnaireUtils.AvailableQuestionnaires.Single(q => q.QText.VersionId == VersionId.THIQuestionnaire);
            Assert.AreEqual("English", thi.QText.Language);
            Assert.AreEqual("Tinnitus Handicap Inventory", thi.QText.Title);
            // a questionnaire stored with another sub path is found by its language
            Assert.AreSame(thi, QuestionnaireUtils.GetQuestionnaireTextFile(new[] { @"en\THI.xml", "English" }, VersionId.THIQuestionnaire));
        }
    }
}
