/*
 * Declares a contract for adding assembly files to scan and resolving instances, either by generic
 * type or by a runtime Type.
 */
using System;
using System.Collections.Generic;

namespace BriteMex.Kernel.Logic.PluginManager
{
	public interface IDiContainerSubstitute
	{
		// 외부 dll을 DiContainer에 추가 스캔한다.
		void AddAssemblyFilesToScan(IEnumerable<string> assemblyFilesToScan);

		T Resolve<T>();

		/// <summary>
		/// Non-generic overload for a type known only at runtime; the caller must cast the returned
		/// object.
		/// </summary>
		object Resolve(Type interfaceType);
	}
}
