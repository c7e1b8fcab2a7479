using System.IO;
using System.Reflection;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using NUnit.Framework;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The report builder (367) reads every report template through its schema-validating reader: the
    /// kernel's report list (titles) and the print of the audiometer certificate from the calibration
    /// service window (412's template, as its assembly ships it) both go through it.
    /// </summary>
    [TestFixture]
    public class ReportTemplateSchemaTests
    {
        [Test]
        public void TheCertificateTemplateIsReadAndSavedAndAForeignElementIsRefused()
        {
            var service = Assembly.LoadFrom(Path.Combine(TestContext.CurrentContext.TestDirectory, "BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI.dll"));
            string xml = new StreamReader(service.GetManifestResourceStream("AudiometerCertificateTemplate.OTOdot")).ReadToEnd();
            var serializer = new OtoReportSerializer();

            Document document;
            Assert.IsTrue(serializer.TryDeserialize(xml, out document));
            Assert.AreEqual("Audiometer certificate", document.ReportTitle);
            document.Pages[0].Element = new[] { new Element { Type = "Text", X = 10, StringSetting = new[] { new StringSetting { Property = "TEXT", Value = "Serial" } } } };
            string saved;
            Assert.IsTrue(serializer.TrySerialize(document, out saved));
            Assert.IsTrue(serializer.TryDeserialize(saved, out document));
            Assert.AreEqual("Serial", document.Pages[0].Element[0].StringSetting[0].Value);

            Assert.IsFalse(serializer.TryDeserialize(xml.Replace("<Page ", "<Sheet "), out document));
        }
    }
}
