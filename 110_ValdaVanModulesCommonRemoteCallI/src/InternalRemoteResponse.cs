/*
 * Pairs a RemoteResponse with an integer call identifier, copying its return value, status and
 * exception through the protected internal base constructor, like InternalRemoteCallArgument does
 * for calls.
 */
using System;
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    [DataContract]
    public class InternalRemoteResponse : RemoteResponse
    {
		/// <summary>
		/// Serialization constructor
		/// </summary>
        [Obsolete] public InternalRemoteResponse() { }

        [DataMember]
        public Int32 CallIdentifier { get; private set; }

        public InternalRemoteResponse(Int32 callIndentifier, RemoteResponse response) : 
            base(response.ReturnValue, response.RemoteCallStatus, response.Exception)
        {
            this.CallIdentifier = callIndentifier;
        }
    }
}
