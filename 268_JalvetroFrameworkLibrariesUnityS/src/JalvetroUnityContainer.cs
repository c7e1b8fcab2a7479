using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using Jalvetro.Framework.Libraries.UnityShell.UnityExtension;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using InjectionMember = Unity.Injection.InjectionMember;

namespace Jalvetro.Framework.Libraries.UnityShell
{
    public sealed class JalvetroUnityContainer : IContainer, IJalvetroUnityContainer, IInitializeContainer, ILazyResolve, IGlobalSingletonDependency
	{
        /// <summary>
        /// Static, so it is shared by all instances. Only the constructor that takes just the keys
        /// reads it and increments it to give that container its id.
        /// </summary>
        private static int _containerIdCounter = 0;
		/// <summary>
		/// Static and shared by every container and by the static cache methods. Every constructor
		/// overwrites it through SetAcceptedPublicKeys, so the keys of the most recently built
		/// container apply to all of them. Null means the host runs unsigned.
		/// </summary>
		private static IEnumerable<byte[]> _acceptedPublicKeys;
		
		/// <summary>
		/// Maps an interface to its ISingletonInScopeDependency class. Each child container
		/// receives this map and registers the same pairs in its own Unity child, so every scope
		/// builds its own instance.
		/// </summary>
		private readonly Dictionary<Type, Type> _singletonInScopeRegisteredInterfaces;
		/// <summary>
		/// Maps an interface to its global singleton class and the file that registered it. A
		/// second, different class for the same interface is rejected, and the error names the
		/// earlier file.
		/// </summary>
		private readonly Dictionary<Type, Tuple<Type, string>> _globalSingletonRegisteredInterfaces;
		/// <summary>
		/// Maps an interface to its IDependency class. Any second registration for the same
		/// interface is reported as an error.
		/// </summary>
		private readonly Dictionary<Type, Type> _dependencyRegisteredInterfaces;
		/// <summary>
		/// Maps a global singleton class to a weakly held instance, so
		/// CreateCreateInstanceInGlobalContainer can detect a second instance of the same class
		/// without this map keeping the first one alive.
		/// </summary>
		private readonly Dictionary<Type, WeakReference> _instantiatedGlobalSingletons = new Dictionary<Type, WeakReference>();

        /// <summary>
        /// Holds the children created by CreateChildContainer and CreateInstanceInNewContainer.
        /// Dispose disposes them before this container's own Unity container.
        /// </summary>
        private readonly List<IContainer> _childContainers;
		/// <summary>
		/// Holds the "module;component/file" paths already passed to the resource handler.
		/// HashSet.Add returning false is what stops a resource from being registered twice.
		/// </summary>
		private readonly HashSet<string> _registeredResources;
        /// <summary>
        /// Holds the paths passed to AddAssemblyFilesToScan. A path seen before is skipped, even
        /// when its first load was refused or failed.
        /// </summary>
        private readonly List<string> _alreadyScannedFiles;
		/// <summary>
		/// Maps an assembly path to its loaded assembly for the lazy path, so each file listed in
		/// the cache goes through Assembly.LoadFile at most once per container.
		/// </summary>
		private readonly Dictionary<string, Assembly> _cachedAssemblyDictionary = new Dictionary<string, Assembly>(); 
		internal Dictionary<string, Assembly> CachedAssemblies { get { return _cachedAssemblyDictionary; } }

		private IResourceDictionaryRegistrationHandler _resourceDictionaryRegistrationHandler;
        private readonly IUnityContainer _uc;

        /// <summary>
        /// Maps an interface full name to its registration group, taken from the implementation
        /// cache. LoadAndRegisterImplementation removes the entries it loads, so an empty map means
        /// nothing is left to load lazily.
        /// </summary>
        private Dictionary<string, RegistrationGroup> _notRegisteredInterfaceDictionary = new Dictionary<string, RegistrationGroup>();
        internal Dictionary<string, RegistrationGroup> NotRegisteredInterfaces { get { return _notRegisteredInterfaceDictionary; } }

        /// <summary>
        /// Maps an assembly path to the resource file names declared in it. The entry is consumed
        /// the first time that assembly is loaded lazily.
        /// </summary>
        private Dictionary<string, List<string>> _notRegisteredResourceAssemblies = new Dictionary<string, List<string>>();
        internal Dictionary<string,List<string>> NotRegisteredResourceAssemblies { get { return _notRegisteredResourceAssemblies; } }

        /// <summary>
        /// Null only for the top-level container. Children use it to reach the top-level container
        /// for lazy loading and for AddInstance.
        /// </summary>
        private readonly JalvetroUnityContainer _parentContainer;
        private readonly int _containerId;
        private bool _isDisposed;
        /// <summary>
        /// Shared with DisposableStrategyExtension. It is taken around resolves made through
        /// UcResolve&lt;T&gt; and around the global singleton factory's resolve.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// The name under which a global singleton's class is registered in Unity. The interface's
        /// factory resolves the class under this name.
        /// </summary>
        public const string GlobalScope = "GLOBALSCOPE";
        /// <summary>
        /// The name under which a class that implements IRequiresNewScope is registered.
        /// CreateInstanceInNewContainer resolves the class under this name in a fresh child.
        /// </summary>
        public const string RequireNewScope = "REQUIRENEWSCOPE";

        /// <summary>
        /// Creates a fresh Unity container. The chained constructor does all the setup, and only
        /// the id and the disposed flag are set here afterwards.
        /// </summary>
        public JalvetroUnityContainer(IEnumerable<byte[]> acceptedPublicKeys)
            : this(new UnityContainer(), acceptedPublicKeys)
        {
            _containerId = _containerIdCounter++;
            _isDisposed = false;
        }

        /// <summary>
        /// Wraps an existing Unity container. It creates the bookkeeping collections, sets the
        /// static keys, adds the two strategy extensions, registers this wrapper for IContainer and
        /// ILazyResolve, and maps IOptionalParameter&lt;&gt; to OptionalParameter&lt;&gt; as a
        /// transient dependency.
        /// </summary>
        public JalvetroUnityContainer(IUnityContainer container, IEnumerable<byte[]> acceptedPublicKeys)
        {
            this._childContainers = new List<IContainer>();
            this._singletonInScopeRegisteredInterfaces = new Dictionary<Type, Type>();
            this._globalSingletonRegisteredInterfaces = new Dictionary<Type, Tuple<Type, string>>();
            this._dependencyRegisteredInterfaces = new Dictionary<Type, Type>();
            this._registeredResources = new HashSet<string>();
            this._alreadyScannedFiles = new List<string>();
			// The keys are stored in a static field, so this call also changes the trust rules for
			// every other container.
			SetAcceptedPublicKeys(acceptedPublicKeys);
            this._uc = container;

            container.AddExtension(new DisposableStrategyExtension(_lockObject));
            container.AddExtension(new LazyResolveStrategyExtension(this));
            // Resolving IContainer or ILazyResolve from this Unity container returns this wrapper.
            // A child's constructor registers the child itself in its own Unity child, so classes
            // built in a scope receive that scope's container.
            container.RegisterInstance(typeof(IContainer), this);
            container.RegisterInstance(typeof(ILazyResolve), this);
            RegisterAsDependency(typeof(IOptionalParameter<>), typeof(OptionalParameter<>), new StringBuilder());
        }

        /// <summary>
        /// Builds a child scope. The public setup runs on the Unity child first; then the parent is
        /// recorded and every singleton-in-scope pair of the parent is registered again here, so
        /// this scope gets its own singleton instances rather than the parent's.
        /// </summary>
        private JalvetroUnityContainer(IUnityContainer container,
                                    Dictionary<Type, Type> singletonInScopeRegisteredInterfaces,
                                    IEnumerable<byte[]> acceptedPublicKeys, JalvetroUnityContainer parentContainer)
            : this(container, acceptedPublicKeys)
        {
            this._parentContainer = parentContainer;

            foreach (var keyValuePair in singletonInScopeRegisteredInterfaces)
            {
                // The text is passed in the file argument and appears only in error messages. The
                // instance is null, so each pair goes through the normal checks in Register and
                // lands in this child's own map.
                Register(keyValuePair.Key, keyValuePair.Value, new StringBuilder(), "Registering for new scope", null);
            }
        }

        /// <summary>
        /// Eager path. The handler must be stored before scanning, because AddAssemblyFilesToScan
        /// refuses to run without it and every resource registration calls it.
        /// </summary>
        public void Initialize(IResourceDictionaryRegistrationHandler resourceDictionaryRegistrationHandler, IEnumerable<string> assemblyFilesToScan)
		{
			_resourceDictionaryRegistrationHandler = resourceDictionaryRegistrationHandler;

			AddAssemblyFilesToScan(assemblyFilesToScan);
		}

        /// <summary>
        /// Lazy path. It takes the two maps produced by LoadImplementationCache or
        /// GenerateImplementationCache and loads nothing yet. The same dictionary objects are kept,
        /// and entries are removed from them as interfaces are loaded. A null tuple makes the Item1
        /// access throw.
        /// </summary>
        public void Initialize(IResourceDictionaryRegistrationHandler resourceDictionaryRegistrationHandler, Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>> typesToRegister)
        {
            _resourceDictionaryRegistrationHandler = resourceDictionaryRegistrationHandler;
            StringBuilder initializationErrors = new StringBuilder();
            
            _notRegisteredInterfaceDictionary = typesToRegister.Item1;
            _notRegisteredResourceAssemblies = typesToRegister.Item2;
        }

        /// <summary>
        /// Only the top-level container may scan, and only after Initialize. Each new path is
        /// loaded if it is trusted; for every exported type, resources are registered first and
        /// then types. All errors are gathered and thrown together at the end.
        /// </summary>
        public void AddAssemblyFilesToScan(IEnumerable<string> assemblyFilesToScan)
		{
			if (!this.IsTopeLevelContainer())
				throw new InvalidOperationException("AddAssemblyFilesToScan cannot be called on a child container");

			if (_resourceDictionaryRegistrationHandler == null)
				throw new InvalidOperationException("Initialize must be called before AddAssemblyFilesToScan can be called");

			StringBuilder initializationErrors = new StringBuilder();

			foreach (var assemblyFile in assemblyFilesToScan)
			{
                // The path is recorded before it is checked or loaded, so a file that is refused
                // or that fails to load is not tried again on a later call.
                if (!_alreadyScannedFiles.Contains(assemblyFile))
                {
                    _alreadyScannedFiles.Add(assemblyFile);

                    // A null path skips the trust check and falls to the else branch, where it is
                    // reported as not trusted.
                    if (assemblyFile != null && this.IsTrustedAssembly(assemblyFile))
                    {
                        Assembly dllAsm = Assembly.LoadFile(assemblyFile);
                        if (dllAsm != null)
                        {
                            // The exceptions are caught per assembly. Registrations made for types
                            // before the failure stay in place, and the error is recorded without
                            // stopping the scan of the remaining files.
                            try
                            {
                                foreach (var classType in dllAsm.GetExportedTypes())
                                {
                                    if (classType != null)
                                    {
                                        ProcessRegisterResourceAttributes(classType);
                                        ProcessRegisterTypeAttributes(classType, initializationErrors, assemblyFile);
                                    }
                                }
                            }
                            catch (MissingMethodException e)
                            {
                                var assemblyFileName = Path.GetFileName(assemblyFile);
                                initializationErrors.AppendFormat("Could not load the assembly '{0}' Because of a missing method. MissingMethodException: {1}.", assemblyFileName, e.Message);
                            }
                            catch (TypeLoadException e)
                            {
                                var assemblyFileName = Path.GetFileName(assemblyFile);
                                initializationErrors.AppendFormat("Could not load the assembly '{0}' Because Some of its types could not be loaded. TypeLoadException: {1}.", assemblyFileName, e.Message);
                            }
                            catch (FileLoadException e)
                            {
                                var assemblyFileName = Path.GetFileName(assemblyFile);
                                initializationErrors.AppendFormat("Could not load the assembly '{0}' Probably because some of its dependencies could not be loaded. FileLoadException: {1}.", assemblyFileName, e.Message);
                            }
                        }
                    }
                    else
                    {
                        // An untrusted file adds one line to the error text. That text makes
                        // HandleErrorsIfPresent throw once the loop has finished.
                        initializationErrors.AppendFormat("The assembly '{0}' where not loaded as its strong name signature could not be verified as trusted.", Path.GetFileName(assemblyFile));
                        initializationErrors.AppendLine();
                    }
                }
			}

			// Throws IncorrectTypeRegistrationsException when any file or type produced an error.
			// Registrations made before the throw remain in the container.
			HandleErrorsIfPresent(initializationErrors);
		}

		/// <summary>
		/// Builds the implementation cache for assembliesPath and writes it with
		/// DataContractSerializer. Both defaults use the directory of the executing assembly, and
		/// FileMode.Create replaces any existing file. Exceptions from writing are caught and do
		/// not reach the caller, but the scan runs outside the try, so its exceptions do.
		/// </summary>
		public static void SaveImplementationCache(IEnumerable<byte[]> acceptedPublicKeys, string assembliesPath = null, string fileName = null)
		{
			var exeDirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			if (assembliesPath == null)
				assembliesPath = exeDirPath;
			if (fileName == null)
				fileName = Path.Combine(exeDirPath, "dependencyCache.bin");

			// Scanning also sets the static accepted keys, which every container shares.
			var keyValuePair = GenerateImplementationCache(assembliesPath, acceptedPublicKeys);
			try
			{
				using (Stream stream = new FileStream(fileName, FileMode.Create))
				{
					var serializer = new DataContractSerializer(typeof(Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>>));
					serializer.WriteObject(stream, keyValuePair);
				}
			}
			catch (Exception e)
			{
                e.ToString();
			}
		}

		/// <summary>
		/// Reads a cache written by SaveImplementationCache. Any failure, such as a missing file or
		/// content that cannot be read, returns null instead of throwing, so a caller must check
		/// for null before passing the result to Initialize.
		/// </summary>
		public static Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>> LoadImplementationCache(string fileName)
		{
            Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>> keyValuePair = null;
			try
			{
				using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					var serializer = new DataContractSerializer(typeof(Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>>));
					keyValuePair = (Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>>)serializer.ReadObject(stream);
				}
			}
			catch (Exception)
			{
			}
			return keyValuePair;
		}

		/// <summary>
		/// Scans a directory without registering anything. It records which classes declare which
		/// interfaces and which resources each assembly declares, inverts that into
		/// interface-to-classes, and then builds one connected registration group per interface.
		/// The static accepted keys are set first, because GetNetAssemblies filters files with
		/// them.
		/// </summary>
		public static Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>> GenerateImplementationCache(string assemblyPath, IEnumerable<byte[]> acceptedPublicKeys)
		{
            SetAcceptedPublicKeys(acceptedPublicKeys);

            StringBuilder initializationErrors = new StringBuilder();
            List<ClassInfo> classInfo = new List<ClassInfo>();
            Dictionary<string, List<string>> notRegisteredResourceAssemblies = new Dictionary<string, List<string>>();

            // Returns only the .dll and .exe files that pass the trust rules for the keys just
            // set.
            List<string> assemblies = GetNetAssemblies(assemblyPath);

            // Just for debugging purposes (to easily see what assemblies that are actually scanned with all the filtering that is going on).
            Trace.WriteLine(string.Format("GenerateImplementationCache says: assemblyPath = {0}", assemblyPath)); // For debugging purposes.
            Trace.WriteLine("GenerateImplementationCache says: Assembly dump BEGINS"); // For debugging purposes.
            foreach (var assemblyFile in assemblies) {
                Trace.WriteLine(assemblyFile); // For debugging purposes.
            }
            Trace.WriteLine("GenerateImplementationCache says: Assembly dump ENDS"); // For debugging purposes.

            foreach (var assemblyFile in assemblies)
            {
                Assembly dllAsm = null;
                try
                {
                    // A file that fails to load leaves dllAsm null and is skipped without any
                    // error line.
                    dllAsm = Assembly.LoadFile(assemblyFile);
                }
                catch { }
                if (dllAsm != null)
                {
                    try
                    {
                        foreach (var classType in dllAsm.GetExportedTypes())
                        {
                            if (classType != null)
                            {
                                Trace.WriteLine(string.Format("Assembly: {0}. Exported type: {1}", assemblyFile, classType)); // For debugging purposes.

                                ClassInfo classInfoItem = ExtractRegisterTypeAttributes(classType, initializationErrors, assemblyFile);
                                if (classInfoItem != null)
                                {
                                    classInfo.Add(classInfoItem);
                                }

                                // Resource names are grouped by assembly path. When several types
                                // in one file declare resources, their names are appended to the
                                // same list.
                                List<string> resourceRegistrationsInAssembly = ExtractRegisterResourceAttributes(classType);
                                if (resourceRegistrationsInAssembly.Count > 0)
                                {
                                    if (!notRegisteredResourceAssemblies.ContainsKey(assemblyFile))
                                    {
                                        notRegisteredResourceAssemblies[assemblyFile] = new List<string>();
                                    }
                                    notRegisteredResourceAssemblies[assemblyFile].AddRange(resourceRegistrationsInAssembly);
                                }
                            }
                        }
                    }
                    catch (MissingMethodException e)
                    {
                        var assemblyFileName = Path.GetFileName(assemblyFile);
                        initializationErrors.AppendFormat("Could not load the assembly '{0}' Because of a missing method. MissingMethodException: {1}.", assemblyFileName, e.Message);
                    }
                    catch (TypeLoadException e)
                    {
                        var assemblyFileName = Path.GetFileName(assemblyFile);
                        initializationErrors.AppendFormat("Could not load the assembly '{0}' Because Some of its types could not be loaded. TypeLoadException: {1}.", assemblyFileName, e.Message);
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        // Mono reports a type whose base assembly is missing (e.g. WPF) this way.
                        var assemblyFileName = Path.GetFileName(assemblyFile);
                        // FirstOrDefault returns null when LoaderExceptions is empty; the ?. then
                        // yields null, and AppendFormat writes that argument as empty text.
                        initializationErrors.AppendFormat("Could not load the assembly '{0}' Because Some of its types could not be loaded. ReflectionTypeLoadException: {1}.", assemblyFileName, e.LoaderExceptions.FirstOrDefault()?.Message);
                    }
                    catch (FileLoadException e)
                    {
                        var assemblyFileName = Path.GetFileName(assemblyFile);
                        initializationErrors.AppendFormat("Could not load the assembly '{0}' Probably because some of its dependencies could not be loaded. FileLoadException: {1}.", assemblyFileName, e.Message);
                    }
                }
            }

            // Inverts classInfo so that each interface key lists every class declaring it. A class
            // registered for two interfaces appears under both keys.
            Dictionary<TypeInterface, List<ClassInfo>> intfToClassInfo = new Dictionary<TypeInterface, List<ClassInfo>>();

            foreach (var ci in classInfo)
            {
                foreach (var intf in ci.Interfaces)
                {
                    if (!intfToClassInfo.ContainsKey(intf))
                    {
                        intfToClassInfo[intf] = new List<ClassInfo>();
                    }
                    intfToClassInfo[intf].Add(ci);
                }
            }

            // Builds one group per interface name. Example: class A declares I1 and I2, and class
            // B declares I2. The group for I1 starts with A, reaches I2 through A, and from there
            // picks up B; it ends with classes {A, B}, interfaces {I1, I2} and the pairs (I1,A),
            // (I2,A), (I2,B). The group for I2 comes out the same. Resolving either interface
            // therefore loads all connected classes.
            Dictionary<string, RegistrationGroup> notRegisteredInterfaceDictionary = new Dictionary<string, RegistrationGroup>();
            foreach (var kvp in intfToClassInfo)
            {
                var registrationGroup = new RegistrationGroup();
                notRegisteredInterfaceDictionary.Add(kvp.Key.TypeFullName, registrationGroup);

                RegisterIntfToGroups(registrationGroup, intfToClassInfo, kvp.Value);
            }

            return new Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>>(notRegisteredInterfaceDictionary, notRegisteredResourceAssemblies);
		}

        /// <summary>
        /// Depth-first fill across shared interfaces. A class is added only when it is not yet in
        /// the group, which is what ends the recursion. One pair is added for every interface of
        /// each newly added class.
        /// </summary>
        private static void RegisterIntfToGroups(RegistrationGroup registrationGroup, Dictionary<TypeInterface, List<ClassInfo>> intfToClassInfo, List<ClassInfo> kvp)
        {
            foreach (var ci in kvp)
            {
                if (!registrationGroup.Implementations.Contains(ci.Implementation))
                {
                    registrationGroup.Implementations.Add(ci.Implementation);

                    foreach (var intf in ci.Interfaces)
                    {
                        if (!registrationGroup.Interfaces.Contains(intf))
                        {
                            registrationGroup.Interfaces.Add(intf);
                        }

                        registrationGroup.Registrations.Add(new SimpleRegistrationInfo(intf, ci.Implementation));

                        // Following each interface of a newly added class brings in the classes
                        // that are reachable only through that shared interface.
                        RegisterIntfToGroups(registrationGroup, intfToClassInfo, intfToClassInfo[intf]);
                    }
                }
            }
        }

		/// <summary>
		/// Returns only .dll and .exe files in the top directory whose public key is accepted, or
		/// the unsigned ones when no keys are set. Files without assembly metadata throw and are skipped.
		/// </summary>
		private static List<string> GetNetAssemblies(string assemblyPath)
		{
			List<string> results = new List<string>();

			var listAsStrings = Directory.GetFiles(assemblyPath, "*.dll").ToList();
			listAsStrings.AddRange(Directory.GetFiles(assemblyPath, "*.exe").ToList());

			foreach (var element in listAsStrings)
			{
				try
				{
					// With keys set, a file must carry an accepted key and also pass strong-name
					// signature verification. With no keys set, only the key check runs, and it
					// accepts unsigned files only.
					if (IsTrustedAssembly(AssemblyName.GetAssemblyName(element)) && (!IsRunningSigned() || HasValidStrongNameSignature(element)))
					{
						results.Add(element);
					}
				}
				catch 
				{
					// It's no use if the file doesn't contain assemblyInformation.
				}
			}
			return results;
		}

		/// <summary>
		/// Lists the closed interfaces a class declares through RegisterTypeAttribute, ordered by
		/// interface name. Generic attributes are expanded by GetGenericInterfaceTypes. Returns
		/// null when there are none, which keeps the class out of the cache.
		/// </summary>
		private static ClassInfo ExtractRegisterTypeAttributes(Type classType, StringBuilder initializationErrors, string assemblyFile)
		{
			List<TypeInterface> interfaces = new List<TypeInterface>();
			try
			{
				var registerAttributesOnClass = classType.GetCustomAttributes(typeof(RegisterTypeAttribute), false).Cast<RegisterTypeAttribute>().OrderBy(x => x.RegisteredType.Name);
				foreach (var registeredInterfaceAttribute in registerAttributesOnClass)
				{
					var interfaceType = registeredInterfaceAttribute.RegisteredType;

					List<Type> interfaceTypesInGenericCase;
					if (interfaceType.IsGenericType)
						interfaceTypesInGenericCase = GetGenericInterfaceTypes(interfaceType, classType, initializationErrors);
					else
						interfaceTypesInGenericCase = new List<Type> { interfaceType };
					foreach (var interfaceTypeEvaluated in interfaceTypesInGenericCase)
					{
						interfaces.Add(new TypeInterface(interfaceTypeEvaluated.FullName, interfaceTypeEvaluated.AssemblyQualifiedName));
					}
				}
			}
			catch (FileNotFoundException e)
			{
				// A missing file whose name contains "nunit" or "unittestframework" is ignored,
				// and the class then adds whatever interfaces were collected before the exception.
				// Any other missing file stops the whole scan with a wrapped exception that names
				// the type and the file.
				if (!(e.FileName.ToLower().Contains("nunit") || e.FileName.ToLower().Contains("unittestframework")))
				{
					throw new Exception("JalvetroUnityContainer.ExtractRegisterTypeAttributes Could not resolve for" + Environment.NewLine + "Type: " + classType + Environment.NewLine + "Assembly: " + assemblyFile + Environment.NewLine + "File not found = " + e.FileName, e);
				}
			}

            if (interfaces.Count > 0)
            {
                // Records the class by the location of its assembly file and its full name.
                // LoadAndRegisterImplementation later loads it with Assembly.LoadFile and
                // Assembly.GetType.
                return new ClassInfo(new TypeImplementation(classType.Assembly.Location, classType.FullName), interfaces);
            }
            return null;
		}

        /// <summary>
        /// Lists the RegisterResourceAttribute file names of a class, sorted by name, with the same
        /// handling of missing test-framework files as for type attributes.
        /// </summary>
        private static List<string> ExtractRegisterResourceAttributes(Type classType)
        {
            List<string> listOfResources = new List<string>();
            try
            {
                var registerAttributesOnClass = classType.GetCustomAttributes(typeof(RegisterResourceAttribute), false).Cast<RegisterResourceAttribute>().OrderBy(x => x.ResourceFileName);
                foreach (var registeredInterfaceAttribute in registerAttributesOnClass)
                {
                    listOfResources.Add(registeredInterfaceAttribute.ResourceFileName);
                }
            }
            catch (FileNotFoundException e)
            {
                if (!(e.FileName.ToLower().Contains("nunit") || e.FileName.ToLower().Contains("unittestframework")))
                {
                    throw new Exception("JalvetroUnityContainer.ExtractRegisterResourceAttributes Could not resolve for" + Environment.NewLine + "Type: " + classType + Environment.NewLine + "File not found = " + e.FileName, e);
                }
            }
            return listOfResources;
        }

		/// <summary>
		/// Empty and null keys are dropped. If none remain, the static value becomes null: an
		/// unsigned host, which trusts the unsigned assemblies only.
		/// </summary>
		private static void SetAcceptedPublicKeys(IEnumerable<byte[]> acceptedPublicKeys)
		{
			if (acceptedPublicKeys != null)
			{
				// Where is deferred, so the static field holds a query over the caller's sequence
				// rather than a copy. Each trust check enumerates it again, and later changes to
				// the caller's sequence show through.
				var acceptedPublicKeysFiltered = acceptedPublicKeys.Where(x => x != null && x.Length > 0);
			    _acceptedPublicKeys = acceptedPublicKeysFiltered.Count() > 0 ? acceptedPublicKeysFiltered : null;
			}
			else
			{
				_acceptedPublicKeys = null;
			}
		}

		/// <summary>
		/// Lazy loading entry point, called by PrevalidateResolve and GetImplementationType before
		/// they read registrations. The requested type is looked up by full name; an array uses its
		/// element type, and a closed generic falls back to its open definition. When a match is
		/// found, its whole group is loaded and any errors are thrown. A type with no entry does
		/// nothing.
		/// </summary>
		public void AddAllImplementationForInterface(Type interfaceType)
		{
            // A child container without its own map loads through the top-level container, whose
            // registrations the child sees.
            if (!IsTopeLevelContainer() && NotRegisteredInterfaces.Count == 0)
            {
                GetTopLevelContainer().AddAllImplementationForInterface(interfaceType);
                return;
            }

            var interfaceName = interfaceType.FullName;
            StringBuilder initializationErrors = new StringBuilder();

            // A request for IFoo[] loads the group of IFoo.
            if (interfaceType.IsArray) {
                interfaceType = interfaceType.GetElementType();
            }
                        
            bool loadAndRegisterImplementationInvoked = false;
            if (NotRegisteredInterfaces.ContainsKey(interfaceType.FullName)){
                LoadAndRegisterImplementation(interfaceType, initializationErrors);
                loadAndRegisterImplementationInvoked = true;
            }
            else if (interfaceType.IsGenericType) {
                var genericTypeDefinition = interfaceType.GetGenericTypeDefinition();
                // Example: resolving IRepo<Order> when only "Ns.IRepo`1" is in the map loads that
                // group and passes IRepo<Order> along, so the closed form can be registered as
                // well.
                if ((genericTypeDefinition != null) && NotRegisteredInterfaces.ContainsKey(genericTypeDefinition.FullName) && genericTypeDefinition.IsGenericType && genericTypeDefinition.IsGenericTypeDefinition && genericTypeDefinition.ContainsGenericParameters && !genericTypeDefinition.IsGenericParameter) {
                    LoadAndRegisterImplementation(genericTypeDefinition, initializationErrors, interfaceType);
                    loadAndRegisterImplementationInvoked = true;
                }
            }

            if (loadAndRegisterImplementationInvoked) {
                HandleErrorsIfPresent(initializationErrors);    
            }
		}

        /// <summary>
        /// For each pair in the group, it loads the class's assembly once, checking trust and
        /// registering that assembly's pending resources on the first load, then finds the class by
        /// full name and registers it. Afterwards every interface of the group is removed from the
        /// map, so the group is not loaded again, even when some pairs failed.
        /// </summary>
        private void LoadAndRegisterImplementation(Type interfaceType, StringBuilder initializationErrors, Type closedType = null)
        {
            RegistrationGroup interfaceImplementations = NotRegisteredInterfaces[interfaceType.FullName];

            foreach (SimpleRegistrationInfo pair in interfaceImplementations.Registrations)
            {
                var assemblyFile = pair.Implementation.AssemblyName;
                Assembly dllAsm;
                // An untrusted file is not cached, so each later pair from the same file is
                // checked again and reported again.
                if (!CachedAssemblies.ContainsKey(assemblyFile))
                {
                    if (assemblyFile != null && this.IsTrustedAssembly(assemblyFile))
                    {
                        dllAsm = Assembly.LoadFile(assemblyFile);
                        CachedAssemblies[assemblyFile] = dllAsm;

                        List<string> resourceAssemblyFiles;
                        if (_notRegisteredResourceAssemblies.TryGetValue(assemblyFile, out resourceAssemblyFiles)) {
                            if (resourceAssemblyFiles != null)
                            {
                                foreach (string resourceAssemblyFile in resourceAssemblyFiles) {
                                    // ManifestModule.Name is the module file name.
                                    // RegisterResource removes its extension to build the
                                    // "module;component/file" path.
                                    RegisterResource(dllAsm.ManifestModule.Name, resourceAssemblyFile);
                                }
                            }
                            // The entry is removed after the first load. With the HashSet in
                            // RegisterResource, this prevents a second registration of the same
                            // resources.
                            _notRegisteredResourceAssemblies.Remove(assemblyFile);
                        }
                    }
                    else
                    {
                        initializationErrors.AppendFormat("The assembly '{0}' where not loaded as its strong name signature could not be verified as trusted.", Path.GetFileName(assemblyFile));
                        initializationErrors.AppendLine();

                        continue;
                    }
                }
                dllAsm = CachedAssemblies[assemblyFile];
                if (dllAsm != null)
                {
                    // GetType returns null when the name is not in the assembly; such a pair is
                    // skipped without an error line.
                    var classType = dllAsm.GetType(pair.Implementation.TypeFullName);
                    if (classType != null)
                    {
                        Register(pair.Interface.GetRealType(), classType, initializationErrors, assemblyFile, null);
                        // Unity made its own registration of the closed form asked for before the open one
                        // existed, and keeps it: the closed form is registered too.
                        if (closedType != null && pair.Interface.GetRealType() == interfaceType && !typeof(ICompositionDependency).IsAssignableFrom(interfaceType))
                            Register(closedType, classType.MakeGenericType(closedType.GetGenericArguments()), initializationErrors, assemblyFile, null);
                    }
                }
            }
            
            // Every interface of the group is removed, not only the requested one, because the
            // group already covered all of them.
            foreach (var intf in interfaceImplementations.Interfaces)
            {
                NotRegisteredInterfaces.Remove(intf.TypeFullName);
            }
        }

        private bool IsTopeLevelContainer()
        {
            return this._parentContainer == null;
        }

        /// <summary>
        /// Follows the parent links up to the container whose parent is null.
        /// </summary>
        private JalvetroUnityContainer GetTopLevelContainer()
        {
            JalvetroUnityContainer container = this;
            while (container._parentContainer != null)
            {
                container = container._parentContainer;
            }
            return container;
        }

        /// <summary>
        /// Registers an existing object in the top-level container, so every scope shares it. The
        /// class's RegisterTypeAttribute entries decide the interfaces, and Register accepts only
        /// global singleton classes for an instance. Any errors are thrown at the end.
        /// </summary>
        public void AddInstance(object implementation)
        {
            StringBuilder initializationErrors = new StringBuilder();
            
            var topLevelContainer = GetTopLevelContainer();
            
            topLevelContainer.ProcessRegisterResourceAttributes(implementation.GetType());
            topLevelContainer.ProcessRegisterTypeAttributes(implementation.GetType(), initializationErrors, "Instance", implementation);

            HandleErrorsIfPresent(initializationErrors);
        }

        /// <summary>
        /// Empty or whitespace-only text means there were no errors. Otherwise all collected lines
        /// are wrapped in one exception, so the caller sees every problem of the batch at once.
        /// </summary>
        private static void HandleErrorsIfPresent(StringBuilder initializationErrors)
        {
            var alertText = initializationErrors.ToString();
            if (!string.IsNullOrWhiteSpace(alertText))
            {
                var alertMessageBuilder = new StringBuilder();
                alertMessageBuilder.AppendLine("Initialization errors where discovered during the load of assemblies the application cannot start before this is fixed.");
                alertMessageBuilder.AppendLine();
                alertMessageBuilder.Append(alertText);
                alertMessageBuilder.AppendLine();
                throw new IncorrectTypeRegistrationsException(alertMessageBuilder.ToString());
            }
        }

        /// <summary>
        /// Composition interfaces are refused here; ResolveComposition returns every registration
        /// for them instead.
        /// </summary>
        public T Resolve<T>()
        {
			if (typeof(ICompositionDependency).IsAssignableFrom(typeof(T)))
				throw new InvalidOperationException(string.Format("Resolve can not be used to resolve interfaces that inherits ICompositionDependency. Use ResolveComposition. Interface : {0}", typeof(T)));

            // UcResolve<T> with no arguments takes the non-global branch, which resolves T under
            // _lockObject.
            return (T)UcResolve<T>();
        }

        public object Resolve(Type interfaceType)
        {
			if (typeof(ICompositionDependency).IsAssignableFrom(interfaceType))
				throw new InvalidOperationException(string.Format("Resolve can not be used to resolve interfaces that inherits ICompositionDependency. Use ResolveComposition. Interface : {0}", interfaceType));

            // This overload resolves through UcResolve(Type), which does not take _lockObject.
            return UcResolve(interfaceType);
        }

        /// <summary>
        /// Returns default(T), which is null for reference types, when nothing is registered after
        /// lazy loading. It still throws when several distinct classes are registered for the type.
        /// </summary>
        public T TryResolve<T>()
        {
            if (PrevalidateResolve(typeof(T), false))
            {
                return _uc.Resolve<T>();
            }
            return default(T);
        }

        /// <summary>
        /// Loads the type's group, then collects Unity registrations for the type, falling back to
        /// its open generic definition. Example: an IDependency class C for IFoo has two
        /// registrations, one unnamed and one named "Ns.C", both mapped to C; grouping by
        /// MappedToType leaves one, so no exception is thrown. For composition, the distinct-class
        /// check is skipped.
        /// </summary>
        private bool PrevalidateResolve(Type type, bool composite)
        {
            AddAllImplementationForInterface(type);

            IEnumerable<IContainerRegistration> allRegistrations = _uc.Registrations;

            var typeRegistrationsMatchingType = allRegistrations.Where(x => x.RegisteredType == type);
            if (!typeRegistrationsMatchingType.Any() && type.IsGenericType) {
                Type unboundGenericType = type.GetGenericTypeDefinition();
                if (unboundGenericType != null) {
                    typeRegistrationsMatchingType = allRegistrations.Where(x => x.RegisteredType == unboundGenericType);
                }
            }

            if (!typeRegistrationsMatchingType.Any())
                return false;

            if (typeRegistrationsMatchingType.Count() > 1 && !composite)
            {
                // ok more than one registrations for the particular registered type
                // if there are more than one registered of the same type.. then the
                // particular implementation type should be registered with a name
                // so throw an exception to that effect
                var deDuplicatedContainerList = typeRegistrationsMatchingType.GroupBy(x => x.MappedToType).Select(g => g.First());
                // The exception lists the distinct classes, joined by ConcatResult.
                if (deDuplicatedContainerList.Count() > 1)
                {
                    throw new InvalidOperationException(string.Format("More than on implementation registered for the specified type. Interface : {0}, Implementations : {1}", type, ConcatResult(deDuplicatedContainerList.Select(x => x.MappedToType))));
                }
            }

            return true;
        }

		/// <summary>
		/// Non-generic form of TryResolve&lt;T&gt;. It returns null instead of throwing when
		/// nothing is registered.
		/// </summary>
		public object TryResolve(Type type)
		{
            if (PrevalidateResolve(type, false))
            {
				return _uc.Resolve(type);
			}
			return null;
		}
		/// <summary>
		/// Joins items with ", " and then removes the trailing delimiter. Example: [A, B] gives "A,
		/// B, " and then "A, B". An empty sequence gives "&lt;None&gt;".
		/// </summary>
		private string ConcatResult<T>(IEnumerable<T> implementations)
		{
			if (implementations.Any())
			{
				string delimiter = ", ";
				var sb = new StringBuilder();
				foreach (T implementation in implementations)
				{
					sb.Append(implementation.ToString());
					sb.Append(delimiter);
				}
				sb.Remove(sb.Length - delimiter.Length, delimiter.Length);
				return sb.ToString();
			}
			else
			{
				return "<None>";
			}
		}

        /// <summary>
        /// Resolves with constructor arguments supplied by the caller, translated into Unity
        /// parameter overrides by parameter name.
        /// </summary>
        public T Resolve<T>(params ImplementationOverride[] implementationOverrides)
        {
            List<ParameterOverride> parameterOverrides = ValidateAndTranslateImplementationOverrides(typeof(T), implementationOverrides);

            return (T)UcResolve<T>(parameteroverrides: parameterOverrides.ToArray());
        }

        public object Resolve(Type interfaceType, params ImplementationOverride[] implementationOverrides)
        {
            List<ParameterOverride> parameterOverrides = ValidateAndTranslateImplementationOverrides(interfaceType, implementationOverrides);

            return UcResolve(interfaceType, parameteroverrides: parameterOverrides.ToArray());
        }

        /// <summary>
        /// Maps each override onto the constructor parameters of the implementing class whose
        /// declared type equals the override's InterfaceType exactly, and throws when none matches.
        /// Singleton kinds are refused, because their instance is shared. Example: for C(ILog a,
        /// ILog b, IDb d), one ILog override gives ParameterOverride("a", x) and
        /// ParameterOverride("b", x).
        /// </summary>
        private List<ParameterOverride> ValidateAndTranslateImplementationOverrides(Type interfaceResolveType, ImplementationOverride[] implementationOverrides)
        {
            if (typeof(ICompositionDependency).IsAssignableFrom(interfaceResolveType))
                throw new InvalidOperationException(string.Format("Resolve can not be used to resolve interfaces that inherits ICompositionDependency. Use ResolveComposition. Interface : {0}", interfaceResolveType));

            if (typeof(IGlobalSingletonDependency).IsAssignableFrom(interfaceResolveType) || typeof(ISingletonInScopeDependency).IsAssignableFrom(interfaceResolveType))
                throw new InvalidOperationException("Parameter override is not allowed when resolving an interface inherited from IGlobalSingletonDependency or SingletonInScopeDependency");

            // Reads the registration to learn the implementing class. Only a type without a
            // registration is resolved for this, and that instance is not returned.
            var implementationType = GetImplementationType(interfaceResolveType);

            // Register only accepts classes with exactly one public constructor, so First is that
            // constructor.
            System.Reflection.ParameterInfo[] parameters = implementationType.GetConstructors().First().GetParameters();

            var parameterOverrides = new List<ParameterOverride>();

            foreach (var implementationOverride in implementationOverrides)
            {
                var parameterInfos = parameters.Where(x => x.ParameterType == implementationOverride.InterfaceType);
                if (parameterInfos.Count() == 0)
                    throw new InvalidOperationException(string.Format("The implementation of {0} is {1}. This implementation does not take any arguments of type {2} in its constructor", interfaceResolveType, implementationType, implementationOverride.InterfaceType));

                foreach (var parameterInfo in parameterInfos)
                {
                    parameterOverrides.Add(new ParameterOverride(parameterInfo.Name, implementationOverride.Implementation));
                }
            }

            return parameterOverrides;
        }

        /// <summary>
        /// Finds the unnamed registration for the type, falling back to its open definition, and
        /// closes an open class with the requested type's arguments. Example: IRepo&lt;Order&gt;
        /// with IRepo`1 mapped to Repo`1 gives Repo&lt;Order&gt;.
        /// </summary>
        private Type GetImplementationType(Type interfaceType)
        {
            AddAllImplementationForInterface(interfaceType);
            var registration = _uc.Registrations.FirstOrDefault(x => x.RegisteredType == interfaceType && x.Name == null);
            if (registration == null && interfaceType.IsGenericType)
            {
                var genericDefinition = interfaceType.GetGenericTypeDefinition();
                registration = _uc.Registrations.FirstOrDefault(x => x.RegisteredType == genericDefinition && x.Name == null);
            }
            // A factory registration (IRequiresNewScope) maps to the interface itself, so its class
            // is learnt by resolving as well.
            if (registration == null || registration.MappedToType.IsAbstract)
                return UcResolve(interfaceType).GetType();
            return registration.MappedToType.IsGenericTypeDefinition ? registration.MappedToType.MakeGenericType(interfaceType.GetGenericArguments()) : registration.MappedToType;
        }

        /// <summary>
        /// Returns an empty list instead of throwing when nothing is registered for T after lazy
        /// loading.
        /// </summary>
        public IEnumerable<T> ResolveComposition<T>() where T : ICompositionDependency
        {
            if (PrevalidateResolve(typeof (T), true))
            {
                return this._uc.ResolveAll<T>();
            }
            return new List<T>();
        }

		/// <summary>
		/// Non-generic form. It checks the argument itself, because there is no generic constraint
		/// to enforce ICompositionDependency.
		/// </summary>
		public IEnumerable<object> ResolveComposition(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type cannot be null");
			if (!typeof(ICompositionDependency).IsAssignableFrom(type))
				throw new ArgumentException(string.Format("The type must inherit CompositionDependency. Provided type : {0}", type));

            if (PrevalidateResolve(type, true))
            {
				return _uc.ResolveAll(type);
			}
			return new List<object>();
		}

        /// <summary>
        /// The flag is set first, so a second call or a re-entrant call does nothing. Children are
        /// disposed before this container's Unity container.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
                foreach (var childContainer in _childContainers)
                {
                    childContainer.Dispose();
                }
                _uc.Dispose();
            }
        }

        /// <summary>
        /// A new scope is a Unity child plus this container's singleton-in-scope map, so the child
        /// builds its own instances of those. The child is tracked for disposal. Its constructor
        /// writes the static keys again with the same value.
        /// </summary>
        public IContainer CreateChildContainer()
        {
            var childContainer = new JalvetroUnityContainer(_uc.CreateChildContainer(), this._singletonInScopeRegisteredInterfaces, _acceptedPublicKeys, this);
            this._childContainers.Add(childContainer);
            return childContainer;
        }

		/// <summary>
		/// Trust check used when loading a file. A signed host requires a valid signature and then
		/// an exact match with one of the accepted keys. An unsigned host defers to the static
		/// overload, which accepts only unsigned assemblies.
		/// </summary>
		private bool IsTrustedAssembly(string assemblyFile)
		{
			if (IsRunningSigned())
			{
                if (!HasValidStrongNameSignature(assemblyFile))
                {
                    return false;
                }
                AssemblyName assemblyName = AssemblyName.GetAssemblyName(assemblyFile);
                byte[] assemblyPublicKey = assemblyName.GetPublicKey();

				// The loop returns on the first accepted key that matches.
				foreach (var acceptedPublicKey in _acceptedPublicKeys)
				{
                    if (IsTrusted(assemblyPublicKey, acceptedPublicKey))
					{
						return true;
					}
				}
				return false;
			}
			return IsTrustedAssembly(AssemblyName.GetAssemblyName(assemblyFile));
		}

        /// <summary>
        /// Static check on metadata only, with no signature verification. GetNetAssemblies pairs it
        /// with HasValidStrongNameSignature when keys are set.
        /// </summary>
        private static bool IsTrustedAssembly(AssemblyName assemblyName)
        {
            if (IsRunningSigned()) {
                byte[] assemblyPublicKey = assemblyName.GetPublicKey();

                foreach (var acceptedPublicKey in _acceptedPublicKeys) {
                    if (IsTrusted(assemblyPublicKey, acceptedPublicKey)) {
                        return true;
                    }
                }
                return false;
            }
            // An unsigned host has no key of its own: it takes the unsigned components only.
            var key = assemblyName.GetPublicKey();
            return key == null || key.Length == 0;
        }

        /// <summary>
        /// Compares the full public keys byte by byte. A null assembly key, or a length difference,
        /// means not trusted. The accepted key is never null or empty, because
        /// SetAcceptedPublicKeys filters those out.
        /// </summary>
        private static bool IsTrusted(byte[] assemblyPublicKey, byte[] acceptedPublicKey)
        {
            if ((assemblyPublicKey == null) || (assemblyPublicKey.Length != acceptedPublicKey.Length))
            {
                return false;
            }

            for (int i = 0; i < acceptedPublicKey.Length; i++)
            {
                if (acceptedPublicKey[i] != assemblyPublicKey[i])
                {
                    return false;
                }
            }
            return true;
        }
		/// <summary>
		/// Signed mode depends only on whether the static key list is set.
		/// </summary>
		private static bool IsRunningSigned()
		{
			return _acceptedPublicKeys != null;
		}

		/// <summary>
		/// Native strong-name verification from mscoree. Passing true for fForceVerification
		/// verifies the signature even when the machine is set to skip verification for that
		/// assembly.
		/// </summary>
		[DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
		private static extern bool StrongNameSignatureVerificationEx(string wszFilePath, bool fForceVerification, ref bool pfWasVerified);

		/// <summary>
		/// Returns the native result; the wasVerified flag is not read.
		/// </summary>
		private static bool HasValidStrongNameSignature(string assemblyFile)
		{
			bool wasVerified = false;
			try
			{
				return StrongNameSignatureVerificationEx(assemblyFile, true, ref wasVerified);
			}
			catch (DllNotFoundException)
			{
				// Mono has no mscoree.dll; its Mono.Security StrongName verifies the signature instead.
				var publicKey = AssemblyName.GetAssemblyName(assemblyFile).GetPublicKey();
				var strongNameType = Type.GetType("Mono.Security.StrongName, Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
				// An unsigned file, or a runtime without that type, counts as not verified.
				if (publicKey == null || publicKey.Length == 0 || strongNameType == null)
				{
					return false;
				}
				// Builds StrongName from the assembly's public key and calls Verify(string) on the
				// file path through reflection.
				var strongName = Activator.CreateInstance(strongNameType, publicKey);
				return (bool)strongNameType.GetMethod("Verify", new[] { typeof(string) }).Invoke(strongName, new object[] { assemblyFile });
			}
		}

        /// <summary>
        /// Eager registration. For each RegisterTypeAttribute, in interface name order, generic
        /// interfaces are expanded and every resulting interface is registered. The instance is
        /// passed through for AddInstance and is null for scanned types.
        /// </summary>
        private void ProcessRegisterTypeAttributes(Type classType, StringBuilder initializationErrors, string assemblyFile, object instance = null)
        {
            var registerAttributesOnClass = classType.GetCustomAttributes(typeof(RegisterTypeAttribute), false).Cast<RegisterTypeAttribute>().OrderBy(x => x.RegisteredType.Name);            
            foreach (var registeredInterfaceAttribute in registerAttributesOnClass)
            {
                var interfaceType = registeredInterfaceAttribute.RegisteredType;

                List<Type> interfaceTypesInGenericCase;
                if (interfaceType.IsGenericType)
                    interfaceTypesInGenericCase = GetGenericInterfaceTypes(interfaceType, classType, initializationErrors);
                else
                    interfaceTypesInGenericCase = new List<Type> { interfaceType };
                foreach (var interfaceTypeEvaluated in interfaceTypesInGenericCase)
                {
                    Register(interfaceTypeEvaluated, classType, initializationErrors, assemblyFile, instance);
                }
            }
        }		

        /// <summary>
        /// Example: for the attribute IHandler&lt;&gt; on class H : IHandler&lt;A&gt;,
        /// IHandler&lt;B&gt;, it returns IHandler&lt;A&gt; and IHandler&lt;B&gt;. Interfaces that
        /// still contain generic parameters are excluded. When none remain, the open definition
        /// itself is returned, so an open mapping is registered.
        /// </summary>
        private static List<Type> GetGenericInterfaceTypes(Type genericRegisteredInterfaceType, Type classType, StringBuilder initializationErrors)
        {
            var interfaceTypesInGenericCase = new List<Type>();

            var interfaces = classType.GetInterfaces();
            foreach (var interfaceType in interfaces)
            {
                if (interfaceType.IsGenericType &&
                    (interfaceType.GetGenericTypeDefinition() == genericRegisteredInterfaceType) &&
                    !interfaceType.ContainsGenericParameters)
                {
                    interfaceTypesInGenericCase.Add(interfaceType);
                }
                
            }

            if (interfaceTypesInGenericCase.Count == 0)
            {
                interfaceTypesInGenericCase.Add(genericRegisteredInterfaceType);
            }
            
            return interfaceTypesInGenericCase;
        }

        /// <summary>
        /// Builds a relative path from the manifest module name without its extension. Example:
        /// module "Ui.dll" and resource "Styles.xaml" give "Ui;component/Styles.xaml". The handler
        /// is called only when the HashSet did not already hold that path.
        /// </summary>
        private void ProcessRegisterResourceAttributes(Type classType)
        {
            var registerAttributesOnClass = classType.GetCustomAttributes(typeof(RegisterResourceAttribute), false).Cast<RegisterResourceAttribute>();            
            foreach (var registeredInterfaceAttribute in registerAttributesOnClass)
            {
                string completeFilePath = string.Format("{0};component/{1}", Path.GetFileNameWithoutExtension(classType.Assembly.ManifestModule.Name), registeredInterfaceAttribute.ResourceFileName);
                if ((_registeredResources.Add(completeFilePath)))
                {
                    var resourceDictionaryUri = new Uri(completeFilePath, UriKind.Relative);
                    _resourceDictionaryRegistrationHandler.Register(resourceDictionaryUri);
                }
            }            
        }
        
        /// <summary>
        /// Same path building as ProcessRegisterResourceAttributes, but from a module name, for
        /// assemblies loaded lazily from the cache.
        /// </summary>
        private void RegisterResource(string moduleName, string resourceUrl) {

            string completeFilePath = string.Format("{0};component/{1}", Path.GetFileNameWithoutExtension(moduleName), resourceUrl);
            if ((_registeredResources.Add(completeFilePath)))
            {
                var resourceDictionaryUri = new Uri(completeFilePath, UriKind.Relative);
                _resourceDictionaryRegistrationHandler.Register(resourceDictionaryUri);
            }
        }

		/// <summary>
		/// The checks run in order: exactly one public constructor, the class implements the
		/// interface, the interface derives from one of the four kinds, and the class implements
		/// exactly one kind. Each failed check appends a line and returns, so one bad pair does not
		/// stop the others. The route is then chosen by instance first and then by the class's
		/// kind.
		/// </summary>
		public void Register(Type interfaceType, Type classType, StringBuilder initializationErrors, string assemblyFile, object instance)
		{
			var constructors = classType.GetConstructors();
			if (constructors.Length == 0)
			{
				initializationErrors.AppendFormat(string.Format("Class does not contain a public constructor. The type '{0}' registered for the interface '{1}' (in file {2}) does not contain a public constructor", classType, interfaceType, assemblyFile));
				initializationErrors.AppendLine();
				return;
			}
			else if (constructors.Length > 1)
			{
				initializationErrors.AppendFormat(string.Format("Class contains multiple public constructors. The type '{0}' registered for the interface '{1}' (in file {2}) contains {3} public constructors. It must contain excatly one",classType,interfaceType,assemblyFile,constructors.Length));
				initializationErrors.AppendLine();
				return;
			}
			
			if (!IsClassImplementingInterface(classType, interfaceType))
			{
				var assemblyName = Path.GetFileNameWithoutExtension(classType.Assembly.ManifestModule.Name);
				initializationErrors.AppendFormat("The type '{0}' in '{2}' is registered as '{1}' but doesn't implement the interface. (In file {3})", classType, interfaceType, assemblyName, assemblyFile);
				initializationErrors.AppendLine();
				return;
			}

            if (!IsInterfaceADependencyInterface(interfaceType))
            {
                initializationErrors.AppendFormat("The class '{0}' cannot be registered as a '{1}', as that interface does not derive from one of: {2}. (In file {3})", classType.FullName, interfaceType.FullName, string.Join(", ", AllDependencyTypes().Select(x => x.Name)), assemblyFile);
                initializationErrors.AppendLine();
                return;
            }

			// Example: a class implementing both IDependency and IGlobalSingletonDependency
			// matches two kinds and is rejected, and the message names both.
			if (!IsClassOnlyRegisteredAsOneTypeOfDependency(classType))
			{
				var registeredAs = GetDependencyTypesImplementedBy(classType).Select(x => x.Name).ToList();
				
				initializationErrors.AppendFormat("The class '{0}' cannot be registered as a '{1}', all interfaces implemented must be of the same type of dependency. (In file {2})", classType.FullName, string.Join(" and ", registeredAs), assemblyFile);
				initializationErrors.AppendLine();
				return;
			}

            // An instance can only be registered as a global singleton; any other kind is reported
            // as an error.
            if (instance != null)
            {


                if (!(typeof (IGlobalSingletonDependency).IsAssignableFrom(classType)))
                {
                    initializationErrors.AppendFormat("The instance of class '{0}' cannot be registered as a '{1}', the interface must derive from {2}. (In file {3})", classType.FullName, interfaceType.FullName, typeof(IGlobalSingletonDependency).Name, assemblyFile);
                    initializationErrors.AppendLine();
                    return;
                }
                RegisterInstanceAsGlobalSingletonDependency(interfaceType, instance, assemblyFile, initializationErrors);
                return;                                
            }

            if (typeof(IDependency).IsAssignableFrom(classType))
            {
                RegisterAsDependency(interfaceType, classType, initializationErrors);
                return;
            } 
            
            if (typeof(ISingletonInScopeDependency).IsAssignableFrom(classType))
            {
                RegisterAsSingletonInScopeDependency(interfaceType, classType, initializationErrors);
                return;
            }

            if (typeof(IGlobalSingletonDependency).IsAssignableFrom(classType)) {
                RegisterAsGlobalSingletonDependency(interfaceType, classType, assemblyFile, initializationErrors);
                return;
            }
                  
            if (typeof(ICompositionDependency).IsAssignableFrom(classType))
            {
                RegisterAsCompositionDependency(interfaceType, classType, initializationErrors);
                return;
            }
			
            throw new InvalidOperationException("Unknown dependency type");
		}

        private bool IsInterfaceADependencyInterface(Type interfaceType)
        {
            return GetDependencyTypesImplementedBy(interfaceType).Count > 0;
        }

        private bool IsClassOnlyRegisteredAsOneTypeOfDependency(Type classImplementation)
        {
            return GetDependencyTypesImplementedBy(classImplementation).Count == 1;
        }

        /// <summary>
        /// IsAssignableFrom counts derived interfaces, so an interface that inherits IDependency is
        /// a dependency interface.
        /// </summary>
        private List<Type> GetDependencyTypesImplementedBy(Type type)
        {
            return AllDependencyTypes().Where(x => x.IsAssignableFrom(type)).ToList();
        }

        private List<Type> AllDependencyTypes()
        {
            return new List<Type>
				{	
					typeof (IDependency),
					typeof(ISingletonInScopeDependency),
					typeof (IGlobalSingletonDependency),
					typeof (ICompositionDependency)
				};
        }

        /// <summary>
        /// The same class registered again for the same interface is accepted and changes nothing,
        /// while a different class is reported. On the first registration, the interface gets a
        /// factory, and the class is registered under the name GlobalScope, which the factory
        /// resolves.
        /// </summary>
        private void RegisterAsGlobalSingletonDependency(Type interfaceType, Type classImplementation, string assemblyFile, StringBuilder initializationErrors)
        {
            if (IsClassImplementingInterface(classImplementation, typeof(IRequiresNewScope)))
            {
                initializationErrors.AppendFormat("The class '{0}' is registered as a 'GlobalSingleton' hence it cannot require a new scope.", classImplementation.FullName);
                initializationErrors.AppendLine();
                return;
            }
            if (this._globalSingletonRegisteredInterfaces.ContainsKey(interfaceType))
            {
                if (classImplementation != _globalSingletonRegisteredInterfaces[interfaceType].Item1)
                {

                    initializationErrors.AppendFormat("The class '{0}' cannot be registered as a 'GlobalSingleton' for the interface '{1}' as the class '{2}' has already registered for this. (New file registering = {3}, already registered file = Â¨{4})", classImplementation.FullName, interfaceType.FullName, _globalSingletonRegisteredInterfaces[interfaceType].Item1, assemblyFile, _globalSingletonRegisteredInterfaces[interfaceType].Item2);
                    initializationErrors.AppendLine();
                    return;
                }
            }
            else
            {
                // The factory's ContainerControlledLifetimeManager caches its result for the
                // interface. The factory does not build the class directly but resolves the named
                // class registration made on the next line.
                RegisterFactory(interfaceType, classImplementation, null, new ContainerControlledLifetimeManager(), CreateCreateInstanceInGlobalContainer);
                _uc.RegisterType(classImplementation,
                                GlobalScope,
                                new ContainerControlledLifetimeManager(), 
                                new InjectionMember[0]);
                this._globalSingletonRegisteredInterfaces.Add(interfaceType, Tuple.Create(classImplementation, assemblyFile));
            }
        }

        /// <summary>
        /// Registers an existing object under both the interface and its concrete type, so either
        /// resolves to the same object. The same class again for the same interface is accepted
        /// without change.
        /// </summary>
        public void RegisterInstanceAsGlobalSingletonDependency(Type interfaceType, object instance, string assemblyFile, StringBuilder initializationErrors) {
        
                var classImplementation = instance.GetType();
                if (instance is IRequiresNewScope)
                    
                {
                    initializationErrors.AppendFormat("The class '{0}' is registered as a 'GlobalSingleton' hence it cannot require a new scope.", classImplementation.FullName);
                    initializationErrors.AppendLine();
                    return;
                }
                if (this._globalSingletonRegisteredInterfaces.ContainsKey(interfaceType))
                {
                    if (classImplementation != _globalSingletonRegisteredInterfaces[interfaceType].Item1)
                    {
                        
                        initializationErrors.AppendFormat("The class '{0}' cannot be registered as a 'GlobalSingleton' for the interface '{1}' as the class '{2}' has already registered for this. (New file registering = {3}, already registered file = {4})", classImplementation.FullName, interfaceType.FullName, _globalSingletonRegisteredInterfaces[interfaceType].Item1, assemblyFile, _globalSingletonRegisteredInterfaces[interfaceType].Item2);
                        initializationErrors.AppendLine();
                        return;
                    }
                }
                else
                {
                    _uc.RegisterInstance(interfaceType,
                                    instance,
                                    new ContainerControlledLifetimeManager());
                    _uc.RegisterInstance(instance.GetType(),
                                    instance,
                                    new ContainerControlledLifetimeManager());
                    this._globalSingletonRegisteredInterfaces.Add(interfaceType, Tuple.Create(classImplementation, assemblyFile));
                }
            
        }

        /// <summary>
        /// Any second registration for the interface is an error, even with the same class, unlike
        /// global singletons. The duplicate check runs before the IRequiresNewScope check.
        /// </summary>
        private void RegisterAsSingletonInScopeDependency(Type interfaceType, Type classImplementation, StringBuilder initializationErrors)
        {
            if (_singletonInScopeRegisteredInterfaces.ContainsKey(interfaceType))
            {
                initializationErrors.AppendFormat("The class '{0}' cannot be registered as an 'ISingletonInScopeDependency' for the interface '{1}' as the class '{2}' has already registered for this.", classImplementation.FullName, interfaceType.FullName, _singletonInScopeRegisteredInterfaces[interfaceType]);
                initializationErrors.AppendLine();
                return;
            }
            if (IsClassImplementingInterface(classImplementation, typeof(IRequiresNewScope)))
            {
                initializationErrors.AppendFormat("The class '{0}' is registered as an 'ISingletonInScopeDependency' hence it cannot require a new scope.", classImplementation.FullName);
                initializationErrors.AppendLine();
                return;
            }

            // ContainerControlledLifetimeManager gives one instance per container that holds the
            // registration; child scopes get theirs from the copied map.
            _uc.RegisterType(interfaceType,
                            classImplementation,
                            new ContainerControlledLifetimeManager());
            _singletonInScopeRegisteredInterfaces.Add(interfaceType, classImplementation);
        }

        /// <summary>
        /// Transient registration with DisposingTransientLifetimeManager, made twice: once unnamed
        /// and once named by the class's full name. A class implementing IRequiresNewScope is
        /// instead registered under RequireNewScope, with interface factories that build it in a
        /// new child container.
        /// </summary>
        private void RegisterAsDependency(Type interfaceType, Type classImplementation, StringBuilder initializationErrors)
        {
            if (_dependencyRegisteredInterfaces.ContainsKey(interfaceType))
            {
                initializationErrors.AppendFormat("The class '{0}' cannot be registered as an 'IDependency' for the interface '{1}' as the class '{2}' has already registered for this..", classImplementation.FullName, interfaceType.FullName, _dependencyRegisteredInterfaces[interfaceType]);
                initializationErrors.AppendLine();
                return;
            }
            if (IsClassImplementingInterface(classImplementation, typeof(IRequiresNewScope)))
            {
                _uc.RegisterType(classImplementation,
                                RequireNewScope,
                                new DisposingTransientLifetimeManager());
                RegisterFactory(interfaceType, classImplementation, null, new DisposingTransientLifetimeManager(), CreateInstanceInNewContainer);
                RegisterFactory(interfaceType, classImplementation, classImplementation.FullName, new DisposingTransientLifetimeManager(), CreateInstanceInNewContainer);
            }
            else
            {
                _uc.RegisterType(interfaceType,
                                classImplementation,
                                new DisposingTransientLifetimeManager(),
                                new InjectionMember[0]);

                _uc.RegisterType(interfaceType,
                                 classImplementation, 
                                 classImplementation.FullName, 
                                 new DisposingTransientLifetimeManager(),
                                 new InjectionMember[0]);
            }

            // Recorded for both branches, so a second IDependency class for the interface is
            // reported whichever branch the first one took.
            _dependencyRegisteredInterfaces.Add(interfaceType, classImplementation);
        }

        /// <summary>
        /// Works like RegisterAsDependency but with no duplicate check and no map, so many classes
        /// can share one interface. The name built from each class's full name keeps their
        /// registrations apart.
        /// </summary>
        private void RegisterAsCompositionDependency(Type interfaceType, Type classImplementation, StringBuilder initializationErrors)
        {
            if (IsClassImplementingInterface(classImplementation, typeof(IRequiresNewScope)))
            {
                _uc.RegisterType(classImplementation, RequireNewScope, new DisposingTransientLifetimeManager(), new InjectionMember[0]);
                RegisterFactory(interfaceType, classImplementation, null, new DisposingTransientLifetimeManager(), CreateInstanceInNewContainer);
                RegisterFactory(interfaceType, classImplementation, classImplementation.FullName, new DisposingTransientLifetimeManager(), CreateInstanceInNewContainer);
            }
            else
            {
                _uc.RegisterType(interfaceType, classImplementation, new DisposingTransientLifetimeManager(), new InjectionMember[0]);
                _uc.RegisterType(interfaceType, classImplementation, classImplementation.FullName, new DisposingTransientLifetimeManager(), new InjectionMember[0]);
            }            
        }

        /// <summary>
        /// Unity 5 takes no mapped class together with a factory, so the factory is registered for
        /// the interface and is handed the class; an open generic class is closed with the type
        /// arguments of the interface being resolved.
        /// </summary>
        private void RegisterFactory(Type interfaceType, Type classImplementation, string name, IFactoryLifetimeManager lifetimeManager, Func<IUnityContainer, Type, string, object> factory)
        {
            _uc.RegisterFactory(interfaceType, name, (uc, type, n) => factory(uc, classImplementation.IsGenericTypeDefinition ? classImplementation.MakeGenericType(type.GetGenericArguments()) : classImplementation, n), lifetimeManager);
        }

        /// <summary>
        /// Factory for global singletons. It resolves the class under the name GlobalScope while
        /// holding the lock, then uses the weak map to check whether a different instance of that
        /// class was produced earlier. If so, it shows a MessageBox and returns the earlier
        /// instance, which is null when that instance has been collected.
        /// </summary>
        private object CreateCreateInstanceInGlobalContainer(IUnityContainer uc, Type classImplementation, string name)
        {
            var className = classImplementation.Name;
            object instance = null;
            lock (_lockObject)
            {
                // UcResolve<object> takes _lockObject again. Monitor locks are re-entrant for the
                // same thread, so the nested lock does not block.
                instance = UcResolve<object>(classImplementation, true);    
            }
            
            if (_instantiatedGlobalSingletons.ContainsKey(classImplementation))
            {
                if (instance != _instantiatedGlobalSingletons[classImplementation].Target)
                {
                    MessageBox.Show(string.Format("The class '{0}' is instantiated more than once, even though it is a GlobalSingleton. This is probably due to recursive creation of the same type.", classImplementation.FullName));
                    return _instantiatedGlobalSingletons[classImplementation].Target;
                }
            }
            else
            {
                _instantiatedGlobalSingletons[classImplementation] = new WeakReference(instance);
            }
            return instance;
        }

		/// <summary>
		/// Two modes. With useGlobalScope, the class passed in is resolved under the name
		/// GlobalScope. Otherwise T is resolved, with the overrides when they are given. Both run
		/// under _lockObject.
		/// </summary>
		private object UcResolve<T>(Type classImplementation = null, bool useGlobalScope = false, ParameterOverride[] parameteroverrides = null)
		{
			lock (_lockObject)
			{
				if (useGlobalScope)
				{
					var objResult = _uc.Resolve(classImplementation, GlobalScope);
                    string.Format("UCResolve says hello. GlobalScope. Input type = {0}. Output Type = {1}", classImplementation, objResult.GetType());
                    return objResult;
				}
                else
                {
                    var objResult = parameteroverrides == null ? _uc.Resolve<T>() : _uc.Resolve<T>(parameteroverrides);
                    var objResult_GetTypeString = objResult == null ? "NULL" : objResult.GetType().ToString(); // for debugging
                    string.Format("UCResolve<T> says hello. Input type = {0}. Output Type = {1}", typeof(T), objResult_GetTypeString);
                    return objResult;
                }
			}
		}

        /// <summary>
        /// Resolves by type, with or without overrides, and without taking _lockObject.
        /// </summary>
        private object UcResolve(Type interfaceType, ParameterOverride[] parameteroverrides = null)
        {
            var objResult = parameteroverrides == null ? _uc.Resolve(interfaceType) : _uc.Resolve(interfaceType, parameteroverrides);
            var objResult_GetTypeString = objResult == null ? "NULL" : objResult.GetType().ToString(); // For debugging purposes.
            string.Format("UCResolve(interfaceType) says hello. Input type = {0}. Output Type = {1}", interfaceType, objResult_GetTypeString);
            return objResult;
        }

        /// <summary>
        /// Factory for IRequiresNewScope classes. It creates a Unity child of the container that
        /// called the factory and wraps it, which registers the singletons in scope again and
        /// registers the wrapper as IContainer. The wrapper is tracked for disposal on this
        /// container. The class is then resolved under RequireNewScope in the child, so its
        /// dependencies come from the new scope.
        /// </summary>
        private object CreateInstanceInNewContainer(IUnityContainer uc, Type classImplementation, string name)
        {
            var childContainer = uc.CreateChildContainer();
            IContainer newContainer = new JalvetroUnityContainer(childContainer, this._singletonInScopeRegisteredInterfaces, _acceptedPublicKeys, this);
            this._childContainers.Add(newContainer);
            return childContainer.Resolve(classImplementation, RequireNewScope);
        }

		/// <summary>
		/// Tests direct assignability first. For a generic interface that is not directly
		/// assignable, it closes the class with the interface's type arguments and tests again.
		/// Example: class Repo`1 checked against IRepo&lt;Order&gt; tests Repo&lt;Order&gt;. A
		/// class that cannot be closed throws InvalidOperationException, which counts as not
		/// implementing.
		/// </summary>
		private static bool IsClassImplementingInterface(Type classType, Type interfaceType)
		{
			bool isEqual = interfaceType.IsAssignableFrom(classType);
			if (interfaceType.IsGenericType && !isEqual)
			{
				try
				{
					var genericArguments = interfaceType.GetGenericArguments();
					var genericType = classType.MakeGenericType(genericArguments);
					isEqual = interfaceType.IsAssignableFrom(genericType);
				}
				catch (InvalidOperationException)
				{
					isEqual = false;
				}
			}
			return isEqual;
		}
	}
}
