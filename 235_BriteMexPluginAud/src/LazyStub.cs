/*
 * Acts as a lazy resolver in tests that knows only the symbol provider. Generic Resolve builds a
 * new EmfSymbolProviderStub on each call and rejects every other type. TryResolve<T> performs no
 * lookup, and the remaining overloads throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface.Test;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Plugin.Aud
{
  public class LazyStub : ILazyResolve, IGlobalSingletonDependency
  {
    public T Resolve<T>()
    {
      Type type = typeof (T);
      if (type == typeof(IEmfSymbolProvider))
      {
        // A new instance is made each call, so two resolves never share a provider.
        return (T)(object)new EmfSymbolProviderStub();
      }
      // Unlike DiResolverStub, which returns default for unknown types, this throws and names the
      // requested type in the message.
      throw new InvalidOperationException(string.Format("Type {0} is not in the container", (object)type));
    }

    public object Resolve(Type interfaceType)
    => throw new NotImplementedException();

    public T Resolve<T>(params ImplementationOverride[] implementationOverrides)
    => throw new NotImplementedException();

    public object Resolve(Type interfaceType, params ImplementationOverride[] implementationOverrides)
    => throw new NotImplementedException();

    public IEnumerable<T> ResolveComposition<T>() where T : ICompositionDependency
    => throw new NotImplementedException();

    public IEnumerable<object> ResolveComposition(Type interfaceType)
    => throw new NotImplementedException();

    /// <summary>
    /// Even IEmfSymbolProvider is not resolved here. The cast of null gives null for reference and
    /// nullable T, but unboxing null to a non-nullable value type throws.
    /// </summary>
    public T TryResolve<T>()
    {
      return (T)(object) null;
    }

    public object TryResolve(Type interfaceType)
      => throw new NotImplementedException();

  }
}
