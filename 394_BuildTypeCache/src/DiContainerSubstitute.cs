/*
 * Passes resolve and scan calls straight to a wrapped container. A failed scan goes to a formatter
 * that turns manifest-mismatch messages into a TypeLoadException naming each failing assembly and
 * rethrows any other exception.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Initialize;
using BriteMex.Kernel.Logic.PluginManager;

namespace BuildTypeCache {
	class DiContainerSubstitute: IDiContainerSubstitute {
		IContainer _container;
		
		internal DiContainerSubstitute(IContainer container) {
			_container = container;
		}
		
		T IDiContainerSubstitute.Resolve<T>() {
			return _container.Resolve<T>();
		}
		
		object IDiContainerSubstitute.Resolve(Type interfaceType) {
			return _container.Resolve(interfaceType);
		}
		
		void IDiContainerSubstitute.AddAssemblyFilesToScan(IEnumerable<string> assemblyFilesToScan) {
			try {
				_container.AddAssemblyFilesToScan(assemblyFilesToScan);
			}
			catch(Exception ex) {
				// The formatter always throws, so this catch never ends normally.
				BeautifyMessageAndThrowException(ex);
			}
		}
		
		public static void BeautifyMessageAndThrowException(Exception e) {
			string msg = "\r\n";

			if(e.Message.Contains("The located assembly's manifest definition does not match the assembly reference")) {
				// Each mismatch phrase starts a new segment, so every failure in a combined
				// message is handled on its own.
				string[] assemblyErrors = e.Message.Split(new string[]{ "The located assembly's manifest definition does not match the assembly reference" },  StringSplitOptions.None);
				
				for(int i = 0; i < assemblyErrors.Length; i++) {
					if(assemblyErrors[i].Contains("Could not load file or assembly")) {
	                    string[] array = assemblyErrors[i].Split('\'');
	                    // For a segment "a 'p' b 'q, r, s'", splitting on apostrophes gives
	                    // array[1] "p" and array[3] "q, r, s", which yields "p could not load
	                    // assembly:\r\nq, r".
	                    string text = string.Format("{0} could not load assembly:\r\n{1}, {2}\r\n", array[1].Trim(), array[3].Split(new char[] {','})[0].Trim(), array[3].Split(new char[] {','})[1].Trim());
	                    msg = msg + text + "\r\n";
	                }
				}

				throw new TypeLoadException(msg);
			}
			
			throw e;
		}
	}
}
