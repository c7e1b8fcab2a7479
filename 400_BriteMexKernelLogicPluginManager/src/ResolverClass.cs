/*
 * Adapts an IDiContainerSubstitute to IDiResolver by passing both Resolve forms straight to it.
 * PluginConfigurationTypeCache gives one to every plugin that implements IDiDependent.
 */
namespace BriteMex.Kernel.Logic.PluginManager
{
    using System;
	using System.Collections.Generic;
	using Plugin;

    internal class ResolverClass : IDiResolver
	{
		/// <summary>
		/// Not null-checked; a null container fails on the first Resolve call.
		/// </summary>
		private IDiContainerSubstitute _resolver;
		internal ResolverClass(IDiContainerSubstitute resolver)
		{
			_resolver = resolver;
		}

        #region IDiResolver Members

        /// <summary>
        /// Explicit interface implementation, so Resolve is only reachable through an IDiResolver
        /// reference.
        /// </summary>
        T IDiResolver.Resolve<T>()
        {
            return _resolver.Resolve<T>();
        }

        object IDiResolver.Resolve(Type interfaceType)
        {
            return _resolver.Resolve(interfaceType);
        }

		public IEnumerable<T> ResolveComposition<T>() where T : Jalvetro.Framework.DI.Interface.Register.ICompositionDependency
		{
			throw new System.NotImplementedException();
		}

		public IEnumerable<object> ResolveComposition(Type type)
		{
			throw new System.NotImplementedException();
		}

        #endregion
    }
}
