using System;

namespace Jalvetro.Framework.DI.Interface
{
    // Held here until framework's 216 has them (requests.md): IToneReadModel is their only user.

    /// <summary>
    /// Marks a type that exists once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class SingletonAttribute : Attribute
    {
    }

    /// <summary>
    /// When a type is started, relative to the others.
    /// </summary>
    public enum InitOrder
    {
        DataStorageService
    }

    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class InitOrderAttribute : Attribute
    {
        public InitOrderAttribute(InitOrder order)
        {
            Order = order;
        }

        public InitOrder Order { get; private set; }
    }
}
