using System;

namespace Jalvetro.Framework.DI.Interface.Register
{
    ///<summary>Instructs the container to collect registrations from a dependency.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public sealed class RegisterTypeAttribute : Attribute
    {
        // ReSharper disable once MemberCanBePrivate.Global
        public Type RegisteredType{ get; private set; }

        /// <summary>
        /// Inherited is false, so a subclass is not registered through its base class's attribute.
        /// </summary>
        public RegisterTypeAttribute(Type registeredType)
        {
            RegisteredType = registeredType;
        }
    }
}
