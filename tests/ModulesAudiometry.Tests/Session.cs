using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Kernel.DiContainer;
using BriteMex.Plugin;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.XmlActionSerializer.Interface;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Aud200_13 = BriteMex.Data.Audiogram.Aud200_13;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The audiometry modules as a program starts them: the container over the module assemblies
    /// (the kernel's DI container assembly among them for its lazy resolver, given its resolver as
    /// the kernel's service does), the domain command processor, then a session file loaded through
    /// the Gnd data handler.
    /// </summary>
    class Session : IDisposable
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

        static readonly string[] Modules =
        {
            "Jalvetro.Framework.DI.dll", "ValdaVan.Modules.Common.EventProcessing.dll", "BriteMex.Kernel.DiContainer.dll",
            "IxbeVel.Solnotia.SyraRix.dll", "IxbeVel.Audiometry.ActionDeserializer.dll",
            "IxbeVel.Audiometry.LanmeLia.dll", "IxbeVel.Audiometry.ToneModel.dll",
            "IxbeVel.Audiometry.TorviLin.dll", "IxbeVel.Audiometry.SpeechModel.dll",
            "IxbeVel.Audiometry.RenveRel.dll", "IxbeVel.Audiometry.MinorTestsModel.dll",
            "IxbeVel.Session.GndSessionDataStore.dll", "IxbeVel.Session.SessionModel.dll",
        };

        public readonly JalvetroUnityContainer Container;

        public Session()
        {
            var dir = TestContext.CurrentContext.TestDirectory;
            Container = new JalvetroUnityContainer(null);
            Container.Initialize(new NoResources(), Modules.Select(x => Path.Combine(dir, x)));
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
        /// A session file: the client, then one action per audiometry session of the audiometer
        /// (its XML form, as the plug-in stores it behind the record), each with its action id.
        /// </summary>
        public static string File(DateTime sessionTime, params Tuple<DateTime, Aud200_13.TAudioSession>[] audiograms)
        {
            return File(sessionTime, audiograms.Select(a => Tuple.Create(a.Item1, ((IFriendlyConverter)a.Item2).Convert())).ToArray());
        }

        public static string File(DateTime sessionTime, params Tuple<DateTime, object>[] audiograms)
        {
            var p = XNamespace.Get(Plugin);
            var actions = audiograms.Select(a => new XElement(p + "Action",
                new XElement(p + "ActionData", new XAttribute("ActionGroup", Time(sessionTime)),
                    new XElement(p + "ActionId", new XAttribute("DataType", "Audiogram"), new XAttribute("DateTime", Time(a.Item1)))),
                new XElement(p + "PublicData", XElement.Parse(Xml(a.Item2)))));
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
