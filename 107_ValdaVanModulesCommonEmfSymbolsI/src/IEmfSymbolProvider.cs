/*
 * Declares a provider that returns symbol view models, looked up either by an identifier or by a
 * resource path inside a supplied assembly.
 */
using System.Reflection;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EmfSymbols.Interface
{
    public interface IEmfSymbolProvider : IDependency
    {
        IEmfSymbolVM GetEmfSymbolVM(string symbolId);
        IEmfSymbolVM GetEmfSymbolVM(Assembly assembly, string symbolResourcePath);
    }
}
