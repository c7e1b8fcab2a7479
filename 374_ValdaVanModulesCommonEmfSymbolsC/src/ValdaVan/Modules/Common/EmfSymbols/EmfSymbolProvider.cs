/*
 * Registered as the IEmfSymbolProvider implementation. Each call returns a new view model, either
 * for a symbol embedded in this module's assembly by id or for a resource path in a given
 * assembly.
 */
using System.Reflection;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using ValdaVan.Modules.Common.EmfSymbols.ViewModel;

namespace ValdaVan.Modules.Common.EmfSymbols
{
	[RegisterType(typeof(IEmfSymbolProvider))]
	public class EmfSymbolProvider : IEmfSymbolProvider
	{
		public IEmfSymbolVM GetEmfSymbolVM(string symbolId)
		{
			return new EmfSymbolVM(symbolId);
		}

		public IEmfSymbolVM GetEmfSymbolVM(Assembly assembly, string symbolResourcePath)
		{
			return new EmfSymbolVM(assembly, symbolResourcePath);
		}
	}
}
