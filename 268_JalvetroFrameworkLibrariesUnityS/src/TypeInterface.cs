using System;
using System.Runtime.Serialization;

namespace Jalvetro.Framework.Libraries.UnityShell
{
    /// <summary>
    /// A registered interface as the implementation cache keeps it: by name, so that its assembly
    /// is loaded only when the interface is resolved.
    /// </summary>
    [DataContract]
    public class TypeInterface
    {
        public TypeInterface(string typeFullName, string assemblyQualifiedName)
        {
            TypeFullName = typeFullName;
            AssemblyQualifiedName = assemblyQualifiedName;
        }

        [DataMember]
        public string TypeFullName { get; private set; }

        [DataMember]
        public string AssemblyQualifiedName { get; private set; }

        public Type GetRealType()
        {
            return Type.GetType(AssemblyQualifiedName, true);
        }

        public override bool Equals(object obj)
        {
            var other = obj as TypeInterface;
            return other != null && other.AssemblyQualifiedName == AssemblyQualifiedName;
        }

        public override int GetHashCode()
        {
            return AssemblyQualifiedName == null ? 0 : AssemblyQualifiedName.GetHashCode();
        }
    }
}
