using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Jalvetro.Applications.OtoDocs;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;

namespace Tests.Shared
{
    /// <summary>
    /// Modules as a program starts them, through the report viewer's start (764 OtoDocsStart): its
    /// container over the module assemblies (with the kernel's DI container assembly for its lazy
    /// resolver, given its resolver as the kernel's service does), the logger, tracker and sync
    /// object, the domain command processor, then a session file loaded through the Gnd data
    /// handler. Linked into the module test projects.
    /// </summary>
    class ModuleSession : IDisposable
    {
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        static readonly string[] Framework =
        {
            "Jalvetro.Framework.DI.dll", "ValdaVan.Modules.Common.EventProcessing.dll", "BriteMex.Kernel.DiContainer.dll",
            "IxbeVel.Solnotia.SyraRix.dll",
        };

        readonly OtoDocsStart _start;
        public readonly JalvetroUnityContainer Container;

        /// <param name="modules">The module assemblies (file names in the output folder) besides the framework's;
        /// the session-file viewer's stores among them carry its key (096 OtoDocs.snk).</param>
        public ModuleSession(params string[] modules)
        {
            var dir = TestContext.CurrentContext.TestDirectory;
            _start = new OtoDocsStart(new NoResources(), Framework.Concat(modules).Select(x => Path.Combine(dir, x)));
            Container = _start.Container;
        }

        public void Load(string gndFile)
        {
            _start.LoadData(gndFile);
        }

        public void Dispose()
        {
            _start.Dispose();
        }

        const string Plugin = "urn:schemas-jaldera-com:plugin";

        /// <summary>
        /// A session file: the client, then one action per record (Noah data type, action time and
        /// the record's XML form, as the plug-in stores it behind the record).
        /// </summary>
        public static string File(DateTime sessionTime, params Tuple<string, DateTime, object>[] records)
        {
            var p = XNamespace.Get(Plugin);
            var actions = records.Select(a => new XElement(p + "Action",
                new XElement(p + "ActionData", new XAttribute("ActionGroup", Time(sessionTime)),
                    new XElement(p + "ActionId", new XAttribute("DataType", a.Item1), new XAttribute("DateTime", Time(a.Item2)))),
                new XElement(p + "PublicData", XElement.Parse(Xml(a.Item3)))));
            var file = new XElement(p + "Session", new XAttribute("Date", Time(sessionTime)),
                new XElement(p + "Actors", new XElement(p + "Client", new XAttribute("Id", "4711"), new XAttribute("FirstName", "Ada"), new XAttribute("LastName", "Lovelace"))),
                new XElement(p + "Actions", actions));
            return file.ToString();
        }

        static string Time(DateTime time)
        {
            return time.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        static string Xml(object record)
        {
            var writer = new StringWriter();
            new XmlSerializer(record.GetType()).Serialize(writer, record);
            return writer.ToString();
        }
    }
}
