/*
 * Holds a remote call's result as a status, an optional exception and a return value. Each public
 * constructor fixes the parts it does not take, a value alone meaning Success and a status alone
 * meaning no value, and all of them pass through the protected internal constructor. The return
 * value is stored wrapped and read back unwrapped.
 */
using System;
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    [DataContract]
    public class RemoteResponse
    {
        /// <summary>
        /// Private field to make serialization json friendly
        /// </summary>
        [DataMember] private Object _returnValue;

        public RemoteResponse() { }


        [DataMember] public RemoteCallStatus RemoteCallStatus { get; private set; }

        [DataMember] public Exception Exception { get; private set; }

        public Object ReturnValue
        {
            get
            {
                // A stored ValueWrapper<int> or TypeValueWrapper comes back as the int or Type;
                // anything else is returned as it was stored.
                return ValueWrapperBase.UnwrapValue(_returnValue);
            }
            private set
            {
                _returnValue = ValueWrapperBase.WrapValue(value);
            }
        }

        public RemoteResponse(object returnValue) :
            this(returnValue, RemoteCallStatus.Success, null)
        {

        }

        public RemoteResponse(RemoteCallStatus remoteCallStatus) :
            this(null, remoteCallStatus, null)
        {

        }

        public RemoteResponse(RemoteCallStatus remoteCallStatus, Exception exception) :
            this(null, remoteCallStatus, exception)
        {

        }

        protected internal RemoteResponse(Object returnValue, RemoteCallStatus status, Exception exception)
        {
            this.ReturnValue = returnValue;
            this.RemoteCallStatus = status;
            this.Exception = exception;
        }
    }
}
