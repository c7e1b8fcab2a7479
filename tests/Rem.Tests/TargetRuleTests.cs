/*
 * Checks TargetRuleConverter in both directions between TFittingRule and TargetRuleType, including
 * a rule that has no stored value of its own, and checks that a custom TargetRuleType round-trips
 * through its own XML writing and reading.
 */
using System.IO;
using System.Xml;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin.Rem.DataTypes;
using NUnit.Framework;

namespace Rem.Tests
{
    [TestFixture]
    public class TargetRuleTests
    {
        [Test]
        public void StoredFittingRuleGivesTheTargetRuleWithItsDisplayNameAndBack()
        {
            var rule = TargetRuleConverter.NoahFittingRuleToTargetRule(TFittingRule.fr_NAL_NL2);

            Assert.AreEqual(TargetRule.NAL2, rule.Rule);
            Assert.AreEqual("NAL-NL2", rule.Name);
            // Converting back has to give fr_NAL_NL2 again, so this rule survives the round trip
            // unchanged.
            Assert.AreEqual(TFittingRule.fr_NAL_NL2, TargetRuleConverter.TargetRuleToNoahFittingRule(rule));
        }

        [Test]
        public void Fig6IsStoredAsManual()
        {
            var stored = TargetRuleConverter.TargetRuleToNoahFittingRule(new TargetRuleType(TargetRule.FIG6));

            // FIG6 is saved as frMan and reads back as Manual, so FIG6 itself does not survive a
            // save and reopen.
            Assert.AreEqual(TFittingRule.frMan, stored);
            Assert.AreEqual(TargetRule.Manual, TargetRuleConverter.NoahFittingRuleToTargetRule(stored).Rule);
        }

        [Test]
        public void ACustomRuleSavedAsXmlReadsBackWithItsName()
        {
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
            {
                // WriteXml writes only the rule's content, so the test writes the surrounding
                // element, and closing the writer at the end of the using block completes the
                // text.
                writer.WriteStartElement("rem", "TargetRule", "BriteMex.Plugin.Rem.Data.Configuration");
                new TargetRuleType(TargetRule.Custom, "Clinic rule").WriteXml(writer);
                writer.WriteEndElement();
            }
            // The value starts as DSL5 so the final equality proves that ReadXml replaced both
            // rule and name, and MoveToContent places the reader on the wrapper element.
            var read = new TargetRuleType(TargetRule.DSL5);
            var reader = XmlReader.Create(new StringReader(text.ToString()));
            reader.MoveToContent();

            read.ReadXml(reader);

            Assert.AreEqual(new TargetRuleType(TargetRule.Custom, "Clinic rule"), read);
        }
    }
}
