using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Kernel.DiContainer;
using BriteMex.Kernel.Logic.Service;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilderApp.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using Jalvetro.Framework.ClientShell.Interface;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.Libraries.UnityShell;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Jalvetro.Applications.OtoDocs
{
    /// <summary>
    /// The report viewer's start (ZalriVio REPORTS, process OTOdocs), without its window: the
    /// viewer's container, then a session file (.gnd) or report template (.OTOdot) loaded into it.
    /// The container holds the viewer's own components, which carry its key (OtoDocs.snk: the
    /// session-file stores, the ribbon, its settings), and the modules of the installation folder,
    /// whose registration of an interface that one of the viewer's components registers gives way
    /// to it (so the viewer takes its session-file stores, the kernel its external-reporting ones);
    /// into it go the logger, the tracker and the sync object, as the kernel's start adds them, and
    /// the lazy resolver gets the container as its resolver.
    /// </summary>
    public sealed class OtoDocsStart : IDisposable
    {
        /// <summary>
        /// The viewer's dependency cache in the installation folder, written by its cache builder
        /// (096); the kernel's is dependencyCache.bin (214).
        /// </summary>
        public const string DependencyCacheFileName = "OtoDocs.dependencyCache.bin";

        /// <summary>The viewer's key: its components are signed with it, as this assembly is.</summary>
        public static byte[] PublicKey
        {
            get { return typeof(OtoDocsStart).Assembly.GetName().GetPublicKey(); }
        }

        public JalvetroUnityContainer Container { get; private set; }

        private IMainWindowViewModel _mainWindowViewModel;

        /// <summary>
        /// The viewer as installed: its container from its dependency cache in the installation
        /// folder, or, where the cache is missing, from the folder itself.
        /// </summary>
        public OtoDocsStart(IResourceDictionaryRegistrationHandler resourceDictionaryRegistrationHandler)
            : this(resourceDictionaryRegistrationHandler, Path.GetDirectoryName(typeof(OtoDocsStart).Assembly.Location), Path.Combine(Path.GetDirectoryName(typeof(OtoDocsStart).Assembly.Location), DependencyCacheFileName))
        {
        }

        /// <param name="assembliesPath">The folder whose assemblies are scanned when the cache file is missing.</param>
        /// <param name="cacheFile">The viewer's dependency cache.</param>
        public OtoDocsStart(IResourceDictionaryRegistrationHandler resourceDictionaryRegistrationHandler, string assembliesPath, string cacheFile)
        {
            var cache = (File.Exists(cacheFile) ? JalvetroUnityContainer.LoadImplementationCache(cacheFile) : null) ?? GenerateDependencyCache(assembliesPath, PublicKey);

            // The viewer's own components are scanned with its key accepted; the modules are
            // registered when first asked for, which an unsigned host's trust allows.
            var ownFiles = cache.Item1.Values.SelectMany(x => x.Registrations).Select(x => x.Implementation.AssemblyName).Distinct().Where(IsOwn).ToList();
            var modules = Tuple.Create(cache.Item1.Where(x => !x.Value.Registrations.Any(r => ownFiles.Contains(r.Implementation.AssemblyName))).ToDictionary(x => x.Key, x => x.Value),
                                       cache.Item2.Where(x => !ownFiles.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value));
            Build(resourceDictionaryRegistrationHandler, ownFiles, c => c.Initialize(resourceDictionaryRegistrationHandler, modules));
        }

        /// <summary>
        /// The viewer over the given assembly files only (the program's modules, as tests choose
        /// them): the ones signed with the viewer's key are its own, the others are scanned as
        /// modules.
        /// </summary>
        public OtoDocsStart(IResourceDictionaryRegistrationHandler resourceDictionaryRegistrationHandler, IEnumerable<string> assemblyFiles)
        {
            var files = assemblyFiles.ToList();
            var ownFiles = files.Where(IsOwn).ToList();
            Build(resourceDictionaryRegistrationHandler, ownFiles, c => c.AddAssemblyFilesToScan(files.Except(ownFiles)));
        }

        /// <summary>
        /// The accepted keys are the container class's, for every container: the viewer's key
        /// while its own components are scanned, none (an unsigned host's) for the modules after.
        /// </summary>
        private void Build(IResourceDictionaryRegistrationHandler resourceDictionaryRegistrationHandler, IEnumerable<string> ownFiles, Action<JalvetroUnityContainer> addModules)
        {
            Container = new JalvetroUnityContainer(new List<byte[]> { PublicKey });
            Container.Initialize(resourceDictionaryRegistrationHandler, ownFiles);
            new JalvetroUnityContainer(null).Dispose();
            addModules(Container);

            Container.AddInstance(TrackingAnalyst.Instance.InnerTracker);
            Container.AddInstance(OdsTrace.Instance.Logger);
            Container.AddInstance(new WinFormSyncObject());
            Container.Resolve<IDomainCommandProcessor>();
            ((LazyResolver)Container.Resolve<Jalvetro.Framework.DI.Interface.ILazyResolve>()).SetResolver(new ContainerResolver(Container));
        }

        /// <summary>
        /// The main window's view model (074's, ZalriVio REPORTS), made once.
        /// </summary>
        public IMainWindowViewModel MainWindowViewModel
        {
            get { return _mainWindowViewModel ?? (_mainWindowViewModel = Container.Resolve<IMainWindowViewModel>()); }
        }

        /// <summary>
        /// Opens a file as the viewer's command line names it: a report template (.OTOdot) into the
        /// main window's report (Save writes to the file), any other file as a session file.
        /// </summary>
        public void Open(string fileName)
        {
            var text = File.ReadAllText(fileName);
            if (string.Equals(Path.GetExtension(fileName), ".OTOdot", StringComparison.OrdinalIgnoreCase))
            {
                ((IReportBuilderAppVM)MainWindowViewModel).LoadTemplate(text);
                Container.Resolve<IStorageService>().SetFileNameOnLoad(fileName);
            }
            else
            {
                LoadData(text);
            }
        }

        /// <summary>
        /// Loads a session file's text, as the viewer's Load Data does.
        /// </summary>
        public void LoadData(string gndText)
        {
            Container.Resolve<ISolnotiaDataHandler>().Load(gndText);
        }

        public void Dispose()
        {
            Container.Dispose();
        }

        /// <summary>
        /// The viewer's registrations in the given folder: its own components (signed with the
        /// viewer's key) and the unsigned modules, less each module registration of an interface that one
        /// of its own components registers.
        /// </summary>
        public static Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>> GenerateDependencyCache(string assembliesPath, byte[] publicKey)
        {
            var own = JalvetroUnityContainer.GenerateImplementationCache(assembliesPath, new List<byte[]> { publicKey });
            var modules = JalvetroUnityContainer.GenerateImplementationCache(assembliesPath, null);
            foreach (var group in modules.Item1.Values)
            {
                group.Registrations.RemoveAll(x => own.Item1.ContainsKey(x.Interface.TypeFullName));
                group.Interfaces.RemoveAll(x => own.Item1.ContainsKey(x.TypeFullName));
            }
            foreach (var entry in own.Item1)
            {
                modules.Item1[entry.Key] = entry.Value;
            }
            foreach (var entry in own.Item2)
            {
                modules.Item2[entry.Key] = entry.Value;
            }
            return modules;
        }

        /// <summary>
        /// Writes the viewer's dependency cache for the installation folder, in the form the
        /// container reads (JalvetroUnityContainer.LoadImplementationCache).
        /// </summary>
        public static void SaveDependencyCache(byte[] publicKey, string assembliesPath, string fileName)
        {
            var cache = GenerateDependencyCache(assembliesPath, publicKey);
            using (Stream stream = new FileStream(fileName, FileMode.Create))
            {
                new DataContractSerializer(typeof(Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>>)).WriteObject(stream, cache);
            }
        }

        private static bool IsOwn(string assemblyFile)
        {
            var key = AssemblyName.GetAssemblyName(assemblyFile).GetPublicKey();
            return key != null && key.SequenceEqual(PublicKey);
        }
    }
}
