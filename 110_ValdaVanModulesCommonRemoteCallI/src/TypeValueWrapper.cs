/*
 * Holds a Type as its assembly-qualified name and resolves that name again with Type.GetType when
 * ObjValue is read.
 */
using System;
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    [DataContract]
    public class TypeValueWrapper : ValueWrapperBase
    {
        public TypeValueWrapper() { }

        public TypeValueWrapper(Type value)
        {
            this.TypeValue = value.AssemblyQualifiedName;
        }

        [DataMember]
        public string TypeValue { get; private set; }

        /// <summary>
        /// Yields null if the named type cannot be loaded here.
        /// </summary>
        public override object ObjValue => Type.GetType(this.TypeValue);
    }
}
