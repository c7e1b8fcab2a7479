/*
 * Pairs an interface type with an object implementing it, validating both in the constructor so
 * that readers of the two privately set properties can rely on the match.
 */
using System;

namespace Jalvetro.Framework.DI.LazyResolve.Interface
{
    public class ImplementationOverride
    {
        public ImplementationOverride(Type interfaceType, object implementation)
        {
            if (!interfaceType.IsInterface)
            {
                throw new ArgumentException(
                    string.Format("@interface must be an interface. The type {0} is not an interface", interfaceType));
            }
            // The check uses the runtime type, so an instance of any subclass of an implementing
            // class passes.
            if (!interfaceType.IsAssignableFrom(implementation.GetType()))
            {
                throw new ArgumentException(
                    string.Format("The implementation: {0} does not inherit the interface: {1}",
                        implementation.GetType(), interfaceType));
            }
            InterfaceType = interfaceType;
            Implementation = implementation;
        }

        public object Implementation { get; private set; }
        public Type InterfaceType { get; private set; }
    }
}
