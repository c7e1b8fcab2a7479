namespace BriteMex.Kernel.Data.Types
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Xml.Serialization;
    using BriteMex.Diagnostics;
    using BriteMex.LowLevelUtility;
    using BriteMex.Plugin;
    using BriteMex.Utility;

	/// <summary>
	/// Base class for plugin management.
    /// This object is wrapper around the plugin instance and
    /// manages all interaction between the host operation and the plugin.
	/// </summary>
    public abstract class PluginBase : IDisposable, IPluginBase
    {
        #region Private properties
        private Assembly _cachedAssembly;
        private object instance;
        private bool licenseExpired;
        private Type classType;
        /// <summary>
        /// Together with metaFetched, this flag lets a null result be cached, so a missing
        /// attribute is looked up only once.
        /// </summary>
        private bool imageFetched;
        private Image imageCache;
        private PluginMetaAttribute metaCache;
        private bool metaFetched;
        private string typeName;
        private string resolvePath;
        private bool disabled;
        private bool visible = true;
        private Visibility initialVisibility;
        private string settingsReference;
        private string assemblyFile;
        #endregion


        #region Public assembly handling methods

        /// <summary>
        /// Static, so every plugin wrapper shares one resolved folder.
        /// </summary>
        private static string localPath;

        private static string LocalPath
        {
            get
            {
                // Only a non-null folder is cached. A null result is worked out again on every
                // read.
                if (localPath != null)
                {
                    return localPath;
                }

                localPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // When this assembly runs from a folder path containing "\BriteMex", plugins
                // load from bin\Release under the part before it. Example:
                // C:\src\BriteMex.Kernel\bin becomes C:\src\bin\Release\.
                if (localPath.Contains("\\BriteMex"))
                {
                    localPath = Path.Combine(
                        localPath.Remove(localPath.IndexOf("\\BriteMex")), "bin\\Release\\");
                }

                if (Directory.Exists(localPath))
                {
                    return localPath;
                }

                // A folder that does not exist yields null, and Path.Combine in GetAssembly then
                // throws ArgumentNullException.
                localPath = null;
                return localPath;
            }
        }

        /// <summary>
        /// Get assembly and cache it internal.
        /// </summary>
        /// <returns>The requested assembly</returns>
        internal Assembly GetAssembly()
        {
            // The assembly is loaded once per wrapper and reused by ClassType and CreateInstance.
            if (_cachedAssembly == null)
            {
                // An empty ResolvePath means the default local folder. Otherwise ResolvePath is
                // made absolute first.
                string newAssembly = Path.Combine(
                    string.IsNullOrEmpty(ResolvePath) ? LocalPath : GetAbsoluteResolvePath(),
                    assemblyFile);
                try
                {
                    Assembly newAssemblyRef = Assembly.LoadFrom(newAssembly);
                    _cachedAssembly = newAssemblyRef;
                }
                catch
                {
                    // A load failure hides and disables the plugin before the exception
                    // propagates. A later successful load does not restore these flags.
                    Visible = false;
                    Disabled = true;
                    throw;
                }
            }

            return _cachedAssembly;
        }
        #endregion

        /// <summary>
        /// Gets the instance of the plugin.
        /// </summary>
        /// <value>The instance of the plugin.</value>
        protected object Instance
        {
            get
            {
                // The plugin is created lazily on first access. If creation throws, nothing is
                // cached and the next read tries again.
                if (!IsInstansiated)
                {
                    instance = CreateInstance();
                    if (instance != null)
                    {
                        // PluginCollection is notified once, when the object is first created.
                        PluginCollection.OnInstansiated(this);
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// This is the core method to force instatiation of the plugin for real!
        /// All other methods should rely on initial data or this one (if real data needed).
        /// </summary>
        /// <returns>The object insterface to the plugin. </returns>
        /// <exception cref="TypeLoadException">If the class was not found in the assembly</exception>
        internal object CreateInstance()
        {
            // Each call creates a new object. Only the Instance property caches one.
            try
            {
				OdsTrace.Instance.WriteVerbose("CreateInstance BEGIN: " + TypeName);
                Assembly assembly = GetAssembly();
                if (assembly == null)
                {
                    throw new FileNotFoundException("Assembly file not found", this.assemblyFile);
                }

                HiPerfTimer timer = new HiPerfTimer();
                timer.Start();
                object instance  = assembly.CreateInstance(TypeName);
                timer.Stop();

                if (instance != null)
				{
					OdsTrace.Instance.WriteInfo(string.Format("CreateInstance SUCCESS (took {1}mS)", typeName, Convert.ToInt32(timer.Duration * 1000)));
				}
                else
                {
                    // Assembly.CreateInstance returns null for an unknown type name. The null is
                    // turned into a TypeLoadException that names both the type and the file.
                    throw new TypeLoadException("CreateInstance FAILED (" + TypeName + " not found in " + AssemblyFile + ")");
                }

                return instance;
            }
            catch(TargetInvocationException tiex)
            {
                // A LicenseException from the constructor is thrown unwrapped and marks the
                // license as expired, which the LicenseExpired getter relies on.
                if (tiex.InnerException is LicenseException)
                {
                    licenseExpired = true;
                    throw tiex.InnerException;
                }
                else
                {

					OdsTrace.Instance.WriteError("CreateInstance FAIL : " + tiex.InnerException.Message);
					// Any other constructor failure becomes a TypeLoadException with the original
					// as its inner exception.
					throw new TypeLoadException(string.Format("Create Instance of '{0}' failed. See Inner Exception for further details", TypeName), tiex.InnerException);
                }
            }
            catch (Exception ex)
            {

				// Exceptions raised in the try above, such as the TypeLoadException for a missing
				// type, are logged here and rethrown unchanged.
				OdsTrace.Instance.WriteError("CreateInstance FAIL : " + ex.Message);
				throw;
            }
        }

        /// <summary>
        /// Checks if plugin is allready instansiated.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if instatiated; otherwise, <c>false</c>.
        /// </value>
        public bool IsInstansiated { get { return instance != null; } }

        /// <summary>
        /// Checks if plugin class implements a specifik interface
        /// </summary>
        /// <typeparam name="T">The interface to check</typeparam>
        /// <returns>True if implements requested interface</returns>
        public bool Implements<T>() where T : class 
        {
            // Checks for an exact interface type. Before instantiation this loads the assembly but
            // does not create the plugin.
            return ClassType.GetInterfaces().Contains(typeof(T)); 
        }

        /// <summary>
        /// Gets a value indicating whether [license expired].
        /// </summary>
        /// <value><c>true</c> if [license expired]; otherwise, <c>false</c>.</value>
        public bool LicenseExpired
        {
            get
            {
                // Finding out forces instantiation, and a successful instance is kept. Only
                // LicenseException is swallowed here, and once the flag is set it is never
                // cleared.
                if (!licenseExpired && !IsInstansiated)
                {
                    try
                    {
                        Object instance = this.Instance;
                    }
                    catch (LicenseException)
                    {
                        //Ignore we just want to check the license.
                    }
                }

                return licenseExpired;
            }
        }

        /// <summary>
        /// Gets the Type of the class
        /// </summary>
        /// <value>The type of the class.</value>
        public Type ClassType
        {
            get
            {
                // Once found, the type is cached. It is taken from the instance if one exists;
                // otherwise it is looked up by name without creating the plugin.
                if (classType == null)
                {
                    //If isInstantiated take from instance, otherwise takes from the assembly
                    //that matches the iassembly parameter
                    if (IsInstansiated)
                    {
                        classType = Instance.GetType();
                    }
                    else
                    {
                        Assembly assemblyObj = GetAssembly();
                        if (assemblyObj == null)
                        {
                            throw new FileNotFoundException("Assembly file not found", this.assemblyFile);
                        }

                        //No instance - get the type information for the plugin and store it for future use
                        classType = assemblyObj.GetType(TypeName);
                        if (classType == null)
                        {
                            // A type name that is not in the assembly hides and disables the
                            // plugin before throwing.
                            Visible = false;
                            Disabled = true;
                            throw new TypeLoadException("Type " + TypeName + " was not found in " + this.assemblyFile);
                        }
                    }
                }

                return classType;
            }
        }

        /// <summary>
        /// The toolbox image associated with this plugin
        /// </summary>
        [XmlIgnore]
        public Image Image
        {
            get
            {
				if (imageFetched)
                {
                    return imageCache;
                }

                // The flag is set before the lookup, so if ClassType throws, later reads return
                // null without retrying.
                imageFetched = true;

                ToolboxBitmapAttribute attribute = GetToolboxBitmapAttribute();
                if (attribute == null)
                {
                    return null;
                }

                imageCache = attribute.GetImage(null);
                return imageCache;
            }
        }

        private ToolboxBitmapAttribute GetToolboxBitmapAttribute()
        {
            // Only the first attribute declared on the class itself counts, because inherited
            // attributes are excluded.
            object[] attributes = ClassType.GetCustomAttributes(typeof(ToolboxBitmapAttribute), false);
            if (attributes.Length == 0)
            {
                return null;
            }

            return (ToolboxBitmapAttribute) attributes[0];
        }

		[CLSCompliant(false), XmlIgnore]
		public IPluginMetaAttribute Meta
		{
			get
			{
			    if (metaFetched)
			    {
			        return metaCache;
			    }

				try
				{
                    // The flag is set before the lookup. A class without PluginMetaAttribute makes
                    // plugin[0] throw IndexOutOfRangeException, and that read and every later read
                    // return null.
                    metaFetched = true;
                    metaCache = GetPluginMetaAttribute();
                    return metaCache;
                }
				catch(IndexOutOfRangeException)
				{
                    // If no list info has been set
                    return null;
                }
            }
		}

	    private PluginMetaAttribute GetPluginMetaAttribute()
	    {
	        PluginMetaAttribute[] plugin = (PluginMetaAttribute[]) ClassType.GetCustomAttributes(typeof (PluginMetaAttribute), false);
	        return plugin[0];
	    }

        #region serializable
        
        [XmlAttribute]
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value;  }
        }

        /// <summary>
        /// Folder where the plugin are located.
        /// Ie. the folder where the plugin is searching for dlls.
        /// </summary>
        /// <value>The plugin folder.</value>
        [XmlAttribute, DefaultValue(null)]
        public string ResolvePath
        {
            get { return resolvePath; }
            set { resolvePath = value;}
        }

        /// <summary>
        /// Gets the absolute resolve path. 
        /// NB! should always be used when resolve assembly file.
        /// </summary>
        /// <returns>The absolute resolve path</returns>
        private string GetAbsoluteResolvePath()
        {
            // A rooted path is used as it is. A relative one is resolved from the entry assembly's
            // location, so the result depends on the hosting executable, not the current
            // directory.
            if (Path.IsPathRooted(ResolvePath))
            {
                return ResolvePath;
            }

            // Absolute typically means absolute to the .exe location.
            return Path.GetFullPath(Path.Combine(Assembly.GetEntryAssembly().Location.SkipSuffix('\\'), ResolvePath));
        }

        /// <summary>
        /// It is implicit given based on InitialVisibility, but may change in cases where the plugin will alter visibility based on environment (i.e. noah version present).
        /// The reason for having explicit visible flag is the requirements of the SetEar operation (it transfers data to Noah and it should be shown in the GUI)
        /// </summary>
        /// <value><c>true</c> if disabled; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        public bool Disabled
        {
            get { return disabled; }
            set { disabled = value; }
        }

        [XmlIgnore]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        [XmlAttribute]
        public Visibility InitialVisibility
        {
            get { return initialVisibility; }
            set { initialVisibility = value; }
        }
        #endregion

		#region Public members

		[XmlAttribute]
		public string SettingsReference
		{
			get { return settingsReference; }
			set { settingsReference = value; }
		}

		/// <summary>
		/// File name where the interface dll is located.
		/// </summary>
		[XmlAttribute]
		public string AssemblyFile
		{
			get { return assemblyFile; }
			set { assemblyFile = value; }
		}
		#endregion

		#region IDispose-logic

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the object is reclaimed by garbage collection.
		/// </summary>
		~PluginBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases managed and unmanaged resources.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);

            // After an explicit Dispose the finalizer no longer runs.
            GC.SuppressFinalize(this);

            OdsTrace.Instance.WriteInfo("Instance.Dispose() succeeded");
        }

        /// <summary>
        /// Default IDispose pattern
        /// </summary>
        protected void Dispose(bool disposing)
        {
           

            // Only a disposable plugin instance is disposed and cleared. A non-disposable instance
            // is kept, so IsInstansiated stays true.
            IDisposable localInstance = instance as IDisposable;
            if (localInstance!=null )
            {
                localInstance.Dispose();
                instance = null;
            }
        }
        #endregion

        /// <summary>
        /// This is just a hack to bypass a compiler error. If we don't use the Implements method somewhere,
        /// the compiler gets confused. 
        /// </summary>
        private static void TestImplements()
        {
            var testPlugin = new Plugin() { TypeName = typeof(TestPlugin).ToString(), AssemblyFile = Assembly.GetExecutingAssembly().Location };
            testPlugin.Implements<IPseudoPlugin>();
        }

        private class TestPlugin : IPseudoPlugin
        {
            string IPseudoPlugin.GetStartupTm()
            {
                throw new NotImplementedException();
            }
        }
    }
}
