using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Reporting;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// Reports (406) from the installation's report folder (bin/Reporting): the templates the kernel lists,
    /// the placeholder when none is selected, and a report made from a template for print preview. Under
    /// Mono the Internet Explorer control that previews and prints has no engine: the page it is handed
    /// is read instead.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class ReportingTests
    {
        CultureInfo culture;

        /// <summary>The kernel runs in the options' language (Process.SetCulture): English.</summary>
        [SetUp]
        public void KernelLanguage()
        {
            culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        }

        [TearDown]
        public void TestLanguage()
        {
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        /// <summary>A session's tone audiogram of the right ear as the audiometry plug-in hands it for printing.</summary>
        static IAction[] RightEarAudiogram()
        {
            var measured = DateTime.Now;
            var deviceInfo = new DeviceInfo("Demo", "0", measured);
            var right = new ToneAudiogramData(ToneMeasurementType.THR, TSignalOutput.PhoneRight);
            foreach (short f in new short[] { 500, 1000, 2000, 4000 })
                right.Curve.MyAdd(f, new TonePoint(f, 0, 400, -32767, TPointStatus.ps_NoStatus, false));
            var tone = new ToneAudiogramSortedList();
            tone.MyAdd(((IToneAudiogram)right).MeasCond, right);
            var actionData = new ActionData(new ActionId(DataType.Audiogram, measured), measured, 200, 3, 9651, 1, measured, string.Empty);
            return new IAction[] { new BriteMex.Plugin.Action(actionData, new AudioMeasurement(actionData, deviceInfo, tone, new SpeechMeasurementAll(deviceInfo))) };
        }

        /// <summary>The page the report hands the browser for print preview (written to the temporary folder).</summary>
        static XDocument PreviewPage(IReport report)
        {
            var before = DateTime.Now.AddSeconds(-1);
            report.ShowPrintPreviewDialog();
            var page = new DirectoryInfo(Path.GetTempPath()).GetFiles("OtoReport*.html")
                .Where(f => f.LastWriteTime >= before).OrderBy(f => f.LastWriteTime).Last();
            return XDocument.Load(page.FullName);
        }

        [Test]
        public void TheShippedTemplateMakesAReportOfTheSessionsAudiogramAndNoneSelectedGivesThePlaceholder()
        {
            using (var host = new Form())
            {
                new ServiceInterface(host, true, true);
                // The kernel hands the audiometry plug-in its container's resolver, through which the print
                // objects take their tone symbols; that container registers the symbol provider with its WPF
                // resources, which Mono cannot load: the plug-in's own test resolver (235) serves the symbols,
                // as the audiometry print tests have it.
                DiContainerClass.SetResolver(new DiResolverStub());
                // The folders the kernel's report menu reads: the default report folder first.
                var core = new ReportingCore(new string[0], true);

                CollectionAssert.IsSubsetOf(new[] { "Audiogram", "Immittance - Expanded" }, core.Templates.Select(t => t.Title));
                Assert.AreEqual("No template selected", core.DefaultTemplate.Title);

                // The audiometry plug-in's actions, as the kernel's ActionResolver has collected them for the report.
                var actions = new Dictionary<string, IAction[]> { { "BriteMex.Plugin.Aud.AudPlugin", RightEarAudiogram() } };
                ITemplate template = core.Templates.Single(t => t.Title == "Audiogram");
                using (IReport report = template.CreateReport(new Dictionary<string, object>(), actions, ServiceInterface.Instance.UserSettings, ServiceInterface.Instance.Configuration,
                    host, (plugin, cache) => cache.ContainsKey(plugin) ? cache[plugin] : new IAction[0]))
                {
                    XNamespace x = "http://www.w3.org/1999/xhtml";
                    var images = PreviewPage(report).Descendants(x + "img").Select(i => new Uri((string)i.Attribute("src")).LocalPath).ToList();
                    Assert.AreEqual(2, images.Count);
                    // The right ear's audiogram, drawn by the print object the template names, has its red curve.
                    using (var right = new Bitmap(images[0]))
                    {
                        int red = 0;
                        for (int px = 0; px < right.Width; px += 2)
                            for (int py = 0; py < right.Height; py += 2)
                            {
                                Color c = right.GetPixel(px, py);
                                if (c.R - c.G > 60 && c.R - c.B > 60) red++;
                            }
                        Assert.That(red, Is.GreaterThan(50));
                    }
                    Assert.Throws<NotSupportedException>(() => report.PrintToPdf(Path.Combine(Path.GetTempPath(), "a.pdf")));
                }
            }
        }

        /// <summary>
        /// The old OTOflex plug-in's expanded immittance report, an XML value template: its values filled in
        /// (none here: the session has no immittance) and the kernel's ReportElements.xsl make its page.
        /// </summary>
        [Test]
        public void TheXmlValueTemplateIsMadeAPageByTheReportStylesheet()
        {
            using (var host = new Form())
            {
                new ServiceInterface(host, true, true);
                var template = (Template)new ReportingCore(new string[0], true).Templates.Single(t => t.Title == "Immittance - Expanded");
                var actions = new Dictionary<string, IAction[]>();
                ActionResolve resolver = (plugin, cache) => new IAction[0];
                template.ProcessXMLFile(new Dictionary<string, object>(), actions, null, null, resolver);
                using (IReport report = template.CreateReport(new Dictionary<string, object>(), actions, null, null, host, resolver))
                {
                    XNamespace x = "http://www.w3.org/1999/xhtml";
                    var page = PreviewPage(report);
                    CollectionAssert.AreEqual(new[] { "Tympanometry", "Acoustic reflex thresholds" }, page.Descendants(x + "h2").Select(h => h.Value));
                    StringAssert.Contains("Probe tone (Hz)", page.Descendants(x + "td").First(td => td.Value.StartsWith("Probe")).Value);
                }
            }
        }

        /// <summary>
        /// An XML value template whose paragraph holds two values: the first fills the paragraph (its
        /// provider is missing here, so with nothing) and the second, removed with it, is passed over.
        /// </summary>
        [Test]
        public void AnElementWithTwoValuesIsFilledOnce()
        {
            string file = Path.Combine(Path.GetTempPath(), "TwoValues.xml");
            File.WriteAllText(file, "<html xmlns:oto=\"urn:schemas-ZalriVio-com:xml-values\"><body><p>"
                + "<oto:GNOvalue KeyValueName=\"No.Such.Provider\"/> and <oto:GNOvalue KeyValueName=\"No.Such.Provider\"/>"
                + "</p></body></html>");
            try
            {
                var template = new Template(file, null);
                ActionResolve resolver = (plugin, cache) => new IAction[0];

                Assert.IsTrue(template.ProcessXMLFile(new Dictionary<string, object>(), new Dictionary<string, IAction[]>(), null, null, resolver));
                Assert.AreEqual("", XDocument.Load(template.EvaluatedTemplateFile).Descendants("p").Single().Value);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
