/*
 * Reports the thread's current culture and finds which installed Windows cultures have a
 * same-named satellite folder, such as "de-DE", next to the executing assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderApp
{
    [ExcludeFromCodeCoverage]
    [RegisterType(typeof(ICultureService))]
    public class CultureService : ICultureService
    {
        public CultureInfo CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentCulture; }
        }

        public IEnumerable<CultureInfo> GetSupportedCulture()
        {
            CultureInfo[] cultureInfos = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);
            var exeLocation = AssemblyDirectory();
            // Filtering is deferred, so the folder checks run again each time the result is
            // enumerated.
            return cultureInfos.Where(cultureInfo => Directory.Exists(Path.Combine(exeLocation, cultureInfo.Name)));
        }

        private string AssemblyDirectory()
        {
            // CodeBase is a file URI with escaped characters, so its path is unescaped before the
            // directory is taken.
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
        }
    }
}
