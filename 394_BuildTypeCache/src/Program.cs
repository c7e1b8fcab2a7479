using System;
using System.Collections.Specialized;
using BriteMex.Diagnostics;
using BriteMex.Kernel.DiContainer;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.LowLevelUtility;

namespace BuildTypeCache {
	class Program {
		[STAThread]
		static int Main(string[] args) {
			var container = DiContainer.CreateContainer();
			container.AddInstance(OdsTrace.Instance.Logger);
			// The logger is registered in the container, so the trace gives up ownership of it;
			// Close is still called on both exit paths.
			OdsTrace.Instance.RemoveOwnership();

			IDiContainerSubstitute substitute = new DiContainerSubstitute(container);

			try {
				// The plugin collection is disposed once the types are saved, even if extraction
				// or saving throws.
				using (BriteMex.Kernel.Data.Types.PluginCollection tmpPluginCollection = PluginLoader.LoadPlugins(new StringCollection()).Plugins) {
					PluginConfigurationTypeCache typeCacheHelper = new PluginConfigurationTypeCache();
					Type[] types = typeCacheHelper.ExtractTypes(tmpPluginCollection, substitute);
					typeCacheHelper.SaveTypes(types);
				}

				OdsTrace.Instance.Close();
				return 0;
			}
			catch(Exception ex) {
				// Only an exact, case-sensitive first argument "NoHaltOnError" skips the key wait,
				// so an unattended build step never blocks; any other argument still halts.
				// The evaluation build's exception dialog is modal, so it halts too: not with NoHaltOnError.
				bool noHaltOnError = args.Length > 0 && "NoHaltOnError" == args[0];
				if(!ReleaseInfo.ReleaseVersion && !noHaltOnError) {
					ExceptionHandler.ShowExceptionDialog(ex, true);
				}
				
				if(noHaltOnError) {
					Console.WriteLine(ex.ToString());
				}
				else {
					// Without a console window, ReadKey can itself throw from this catch block.
					Console.WriteLine(ex + "\nPress any key to continue");
					Console.ReadKey(true);
				}
				OdsTrace.Instance.Close();
				
				return 1;
			}
		}
	}
}
