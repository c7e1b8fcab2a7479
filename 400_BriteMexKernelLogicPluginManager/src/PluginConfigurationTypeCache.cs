namespace BriteMex.Kernel.Logic.PluginManager
{
	#region using
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;
using BriteMex.Utility;
	#endregion

	/// <summary>
	/// Keeps the list of settings types needed for XML serialization in typecache.bin, one
	/// assembly-qualified type name per line.
	/// </summary>
	public sealed class PluginConfigurationTypeCache
	{
		private string fileName = Path.Combine(InstalledInfo.BaseDirectory, "typecache.bin");

		/// <summary>
		/// Load the assemblies from the members and TestModalities in the plugins 
		/// ( if they don't already exist) and get the member-types, and then save that
		/// in a file to be used when serializing/deserializing.
		/// </summary>
		/// <param name="pc">All plugins to get types from.</param>
		/// <param name="diContainerSubstitute">Class to instantiate the plugins.</param>
		/// <returns>The types needed for serialization.</returns>
		public Type[] ExtractTypes(PluginCollection pc, IDiContainerSubstitute diContainerSubstitute)
		{
			// Plugins that implement IDiDependent receive this resolver before their settings
			// objects are read.
			IDiResolver resolver = new ResolverClass(diContainerSubstitute);

			List<Type> types = new List<Type>();
			// The kernel's own settings types are always included, whatever the plugins provide.
			types.Add(typeof(ViewOptions));
			types.Add(typeof(MeasuremenSettings));
			types.Add(typeof(ValuePair));
            types.Add(typeof(TheAllUsersKernelConfiguration));

			foreach (Plugin p in pc)
			{
				try
				{
					ISupportTypeCache ist = p.Instance as ISupportTypeCache;

                    IDiDependent rd = p.Instance as IDiDependent;
				    if (rd != null)
				    {
                        rd.SetResolver(resolver);
				    }

					// ISupportTypeCache takes precedence; the older members on the instance are
					// read only when a plugin does not implement it.
					if (ist != null)
                    {
                        // Requested by this interface so preferred over old depricated interface.
                        if (ist.MeasurementSettings != null)
						{
							types.Add(ist.MeasurementSettings.GetType());
						}
						if (ist.ViewOptions != null)
						{
							types.Add(ist.ViewOptions.GetType());
						}
					}
					else
					{
						// Old depricated interface members
						if (p.Instance.MeasurementSettings != null)
						{
							types.Add(p.Instance.MeasurementSettings.GetType());
						}
						if (p.Instance.ViewOptions != null)
						{
							types.Add(p.Instance.ViewOptions.GetType());
						}
					}
					
					if (p.Instance.Configuration != null)
					{
						types.Add(p.Instance.Configuration.GetType());
					}
					if (p.Instance.PersonalSettings != null)
					{
						types.Add(p.Instance.PersonalSettings.GetType());
					}

					foreach (TestModality tm in p.TestModalities)
					{
						try
						{
							ISupportTypeCache ismc = tm.Instance as ISupportTypeCache;
							if (ismc != null)
							{
								if (ismc.MeasurementSettings != null)
								{
									types.Add(ismc.MeasurementSettings.GetType());
								}
								if (ismc.ViewOptions != null)
								{
									types.Add(ismc.ViewOptions.GetType());
								}
							}
							else
							{
								// Old depricated interface members
								ITestModality modality = tm.Instance;
								if (modality.MeasurementSettings != null)
								{
									types.Add(modality.MeasurementSettings.GetType());
								}
								if (modality.ViewOptions != null)
								{
									types.Add(modality.ViewOptions.GetType());
								}
							}

							// Modality instances are disposed once their types have been read. A
							// LicenseException skips only that modality.
							if (tm.Instance is IDisposable)
							{
								((IDisposable)tm.Instance).Dispose();
							}
						}
						catch (LicenseException le)
						{
							OdsTrace.Instance.WriteError("ExtractTypes failed: " + le.Message);
						}
					}

					// This cast assumes every plugin instance implements IDisposable; otherwise it
					// throws InvalidCastException, which is not caught here.
					if (p.Instance != null)
					{
						((IDisposable)p.Instance).Dispose();
					}
				}
				catch (Exception e) when (e is IOException || e is TypeLoadException || e is NotSupportedException || e is MissingMethodException)
				{
					// Plugins whose assemblies cannot be loaded (or are missing: FileNotFoundException) are skipped;
					// under Mono, parts it lacks: WPF (TypeLoadException), ActiveX (NotSupportedException), WCF named pipes (MissingMethodException).
				}
			}  

			// Duplicates are kept when several plugins share a settings type.
			return types.ToArray();
		}

		/// <summary>
		/// Get the already calculated types.
		/// <remarks>
		/// If the types file does not exist the builder is run 
		/// in a separate application domain to create it.
		/// </remarks>
		/// </summary>
		public Type[] GetCachedTypes()
		{
			try
			{
				return LoadTypes();
			}
			catch (FileNotFoundException fex)
			{
				Trace.WriteLine(fex);
				// The trace is closed before the builder runs in the separate domain and truncated
				// afterwards.
				OdsTrace.Instance.Close();

				// Now that we have exception we can try to create the types
				AppDomain bd = AppDomain.CreateDomain("Builder");
				try
				{
					// Run the builder for type extraction in its own application domain.
					// The builder will read the plugins and store the types in a file that can
					// be loaded here.
					string pathName = Path.Combine(InstalledInfo.BaseDirectory, "BriteMex.Kernel.BuildTypeCache.exe");
					// The builder writes the type file. The second LoadTypes call is not guarded,
					// so if the file is still missing the FileNotFoundException reaches the
					// caller.
					bd.ExecuteAssembly(pathName);

					return LoadTypes();
				}
				finally
				{
					// Unloading the domain releases the assemblies the builder loaded.
					AppDomain.Unload(bd);
					OdsTrace.Instance.Truncate();
				}
			}
		}

		private Type[] LoadTypes()
		{
			List<Type> types = new List<Type>();
			using (StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
			{
				string typeName;
				while ((typeName = reader.ReadLine()) != null)
				{
					// Blank lines are skipped. Type.GetType is called with throwOnError true, so a
					// type that no longer resolves makes the whole load fail.
					if (typeName.Length > 0)
					{
						types.Add(Type.GetType(typeName, true));
					}
				}
			}
			return types.ToArray();
		}

		public void SaveTypes(Type[] types)
		{
			// The file is always recreated, so a null array leaves it empty.
			using (StreamWriter writer = new StreamWriter(new FileStream(fileName, FileMode.Create)))
			{
				if (types != null)
				{
					foreach (Type type in types)
					{
						writer.WriteLine(type.AssemblyQualifiedName);
					}
				}
			}
		}
	}
}
