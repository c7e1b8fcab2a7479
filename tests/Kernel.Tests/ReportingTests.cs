using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Reporting;
using BriteMex.Plugin;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// Reports (406): the templates of the report folder, the default one, and a report made from a
    /// template for print preview. Under Mono the Internet Explorer control that previews and prints
    /// has no engine, so the preview shows nothing there.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class ReportingTests
    {
        string folder;

        [SetUp]
        public void TemplateFolder()
        {
            folder = Path.Combine(Path.GetTempPath(), "kernel-reports-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            const string page = "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><meta name=\"title\" content=\"{0}\" /></head><body><img src=\"gfx://audiogram\" /></body></html>";
            File.WriteAllText(Path.Combine(folder, "Audiogram.html"), string.Format(page, "Audiogram"));
            File.WriteAllText(Path.Combine(folder, "MissingTemplate.html"), string.Format(page, "No template selected"));
        }

        [TearDown]
        public void RemoveFolder()
        {
            Directory.Delete(folder, true);
        }

        [Test]
        public void TheFolderTemplateMakesAReportForPreviewAndNoneSelectedGivesThePlaceholder()
        {
            using (var host = new Form())
            {
                new ServiceInterface(host, true, true);
                var core = new ReportingCore(folder);

                ITemplate template = core.Templates.Single();
                Assert.AreEqual("Audiogram", template.Title);
                Assert.AreEqual("No template selected", core.DefaultTemplate.Title);

                using (IReport report = template.CreateReport(new Dictionary<string, object>(), new Dictionary<string, IAction[]>(), null, null, host, null))
                {
                    report.ShowPrintPreviewDialog();
                    Assert.Throws<NotSupportedException>(() => report.PrintToPdf(Path.Combine(folder, "a.pdf")));
                }
            }
        }
    }
}
