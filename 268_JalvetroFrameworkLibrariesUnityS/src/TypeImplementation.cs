using System.Runtime.Serialization;

namespace Jalvetro.Framework.Libraries.UnityShell
{
    /// <summary>
    /// A registered class as the implementation cache keeps it: the file of its assembly and its
    /// full name.
    /// </summary>
    [DataContract]
    public class TypeImplementation
    {
        public TypeImplementation(string assemblyName, string typeFullName)
        {
            AssemblyName = assemblyName;
            TypeFullName = typeFullName;
        }

        /// <summary>The path of the assembly file.</summary>
        [DataMember]
        public string AssemblyName { get; private set; }

        [DataMember]
        public string TypeFullName { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as TypeImplementation;
            return other != null && other.AssemblyName == AssemblyName && other.TypeFullName == TypeFullName;
        }

        public override int GetHashCode()
        {
            return (TypeFullName ?? string.Empty).GetHashCode();
        }
    }
}
