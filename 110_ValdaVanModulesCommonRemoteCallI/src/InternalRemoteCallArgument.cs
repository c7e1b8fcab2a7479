/*
 * Builds a call argument that carries an integer call identifier, copying the target type, method
 * name, generic types and arguments of an existing RemoteCallArgument through the base
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    [DataContract]
    public class InternalRemoteCallArgument : RemoteCallArgument
    {
        [DataMember]
        public int CallIdentifier { get; private set; }

        [Obsolete] public InternalRemoteCallArgument() { }

        public InternalRemoteCallArgument(int callIdentifier, RemoteCallArgument argument) :
            base(argument.TargetType, argument.MethodName, argument.GenericMethodTypes, argument.Args)
        {
            this.CallIdentifier = callIdentifier;
        }
    }
}
