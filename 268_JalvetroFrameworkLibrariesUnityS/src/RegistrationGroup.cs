using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalvetro.Framework.Libraries.UnityShell
{
    /// <summary>
    /// Classes and interfaces of the implementation cache that are linked through shared
    /// interfaces; resolving any of the interfaces registers the whole group.
    /// </summary>
    [DataContract]
    public class RegistrationGroup
    {
        public RegistrationGroup()
        {
            Implementations = new List<TypeImplementation>();
            Interfaces = new List<TypeInterface>();
            Registrations = new List<SimpleRegistrationInfo>();
        }

        [DataMember]
        public List<TypeImplementation> Implementations { get; private set; }

        [DataMember]
        public List<TypeInterface> Interfaces { get; private set; }

        [DataMember]
        public List<SimpleRegistrationInfo> Registrations { get; private set; }
    }

    /// <summary>One interface and the class registered for it.</summary>
    [DataContract]
    public class SimpleRegistrationInfo
    {
        public SimpleRegistrationInfo(TypeInterface @interface, TypeImplementation implementation)
        {
            Interface = @interface;
            Implementation = implementation;
        }

        [DataMember]
        public TypeInterface Interface { get; private set; }

        [DataMember]
        public TypeImplementation Implementation { get; private set; }
    }
}
