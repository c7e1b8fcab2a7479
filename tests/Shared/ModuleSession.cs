using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Kernel.DiContainer;
using BriteMex.Plugin;
using IxbeVel.Solnotia.SyraRix.Interface;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Tests.Shared
{
    /// <summary>
    /// Modules as a program starts them: the container over the module assemblies (with the kernel's
    /// DI container assembly for its lazy resolver, given its resolver as the kernel's service does),
    /// the domain command processor, then a session file loaded through the Gnd data handler.
    /// Linked into the module test projects.
    /// </summary>
    class ModuleSession : IDisposable
    {
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        /// <summary>What 401 ServiceInterface hands the lazy resolver: the container itself.</summary>
        class Resolver : IDiResolver
        {
            readonly IContainer _container;
            public Resolver(IContainer container) { _container = container; }
            public T Resolve<T>() { return _container.Resolve<T>(); }
            public object Resolve(Type interfaceType) { return _container.Resolve(interfaceType); }
            public IEnumerable<T> ResolveComposition<T>() where T : ICompositionDependency { return _container.Resolve<Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve>().ResolveComposition<T>(); }
            public IEnumerable<object> ResolveComposition(Type type) { return _container.Resolve<Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve>().ResolveComposition(type); }
        }

        static readonly string[] Framework =
        {
            "Jalvetro.Framework.DI.dll", "ValdaVan.Modules.Common.EventProcessing.dll", "BriteMex.Kernel.DiContainer.dll",
            "IxbeVel.Solnotia.SyraRix.dll",
        };

        public readonly JalvetroUnityContainer Container;

        /// <param name="modules">The module assemblies (file names in the output folder) besides the framework's.</param>
        public ModuleSession(params string[] modules)
        {
            var dir = TestContext.CurrentContext.TestDirectory;
            var files = Framework.Concat(modules).Select(x => Path.Combine(dir, x)).ToList();
            var viewers = files.Where(x => AssemblyName.GetAssemblyName(x).GetPublicKey()?.Length > 0).ToList();
            Container = new JalvetroUnityContainer(null);
            Container.Initialize(new NoResources(), files.Except(viewers));
            // The session-file viewer's stores carry its key (096 OtoDocs.snk): they come in as its
            // container takes them, with that key accepted (the accepted keys are the container class's).
            if (viewers.Count > 0)
            {
                new JalvetroUnityContainer(viewers.Select(x => AssemblyName.GetAssemblyName(x).GetPublicKey())).Dispose();
                Container.AddAssemblyFilesToScan(viewers);
            }
            Container.AddInstance(OdsTrace.Instance.Logger);
            ((LazyResolver)Container.Resolve<Jalvetro.Framework.DI.Interface.ILazyResolve>()).SetResolver(new Resolver(Container));
            Container.Resolve<IDomainCommandProcessor>();
        }

        public void Load(string gndFile)
        {
            Container.Resolve<ISolnotiaDataHandler>().Load(gndFile);
        }

        public void Dispose()
        {
            Container.Dispose();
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
