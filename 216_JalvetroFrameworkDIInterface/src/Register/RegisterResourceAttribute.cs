using System;

namespace Jalvetro.Framework.DI.Interface.Register
{
    ///<summary>Instructs the container to collect this class as a resource.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public sealed class RegisterResourceAttribute : Attribute
    {
        // ReSharper disable once MemberCanBePrivate.Global
        public string ResourceFileName { get; private set; }

        /// <summary>
        /// Because AllowMultiple is true, one class can carry several of these attributes, one per
        /// resource file.
        /// </summary>
        public RegisterResourceAttribute(string resourceFileName)
        {
            ResourceFileName = resourceFileName;
        }
    }
}
