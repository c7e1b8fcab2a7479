/*
 * Stands in for the dependency resolver in tests. The generic Resolve hands out a new symbol
 * provider stub or a new LazyStub, and that LazyStub can itself resolve the same kind of provider
 * stub.
 */
using System;
using System.Collections.Generic;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface.Test;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;

namespace BriteMex.Plugin.Aud
{
  public sealed class DiResolverStub : IDiResolver
  {
    public T Resolve<T>()
    {
      Type composition = typeof(T);
      if (composition == typeof(IEmfSymbolProvider))
      {
        return (T)(object)GetStub();
      }
      if (composition == typeof(ILazyResolve))
      {
        return (T)(object)new LazyStub();
      }

      // Any other requested type gets default(T) rather than an exception: null for reference
      // types, zero-like for value types.
      return default(T);
    }

    /// <summary>
    /// The non-generic and composition overloads all throw, so callers must go through generic
    /// Resolve.
    /// </summary>
    public object Resolve(Type interfaceType)
      => throw new NotImplementedException();

    public IEnumerable<T> ResolveComposition<T>() where T : ICompositionDependency
      => throw new NotImplementedException();

    public IEnumerable<object> ResolveComposition(Type type)
      => throw new NotImplementedException();

    private IEmfSymbolProvider GetStub()
    {
      return new EmfSymbolProviderStub();
    }
  }
}
