/*
 * Contracts for the duplex pipe link. Clients call IWcfServer and IServerSurveilance operations,
 * and the service calls back through ICallBack for exceptions and heartbeats.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public interface IEventHelper
    {
        void UnhandledExceptionOccured(Exception e);
    }

    [ServiceContract(CallbackContract = typeof(ICallBack))]
    public interface IWcfServer : IServerSurveilance, IDisposable
    {
        [OperationContract]
        void EnableEvents();

        [OperationContract]
        void DisableEvents();

        [OperationContract]
        void HeartBeat();

        /// <summary>
        /// An ordinary event, not an operation; server-side helpers subscribe to it.
        /// </summary>
        event EventHandler HeartBeatEvent;

        /// <summary>
        /// The value is in milliseconds; ClientBase adds 2000 to get its surveillance timeout.
        /// </summary>
        [OperationContract]
        int GetExpectedHeartBeat();
    }

    public interface ICallBack
    {
        [OperationContract]
        void HandleUnhandledException( List<ExceptionInfo> exceptionInfo);

        [OperationContract]
        void HeartBeatEvent();
    }

    public interface IClient
    {
        event EventHandler<EventArgs<Exception>> UnhandledExceptionOccured;
    }



    [ServiceContract]
    public interface IServerSurveilance
    {
        /// <summary>
        /// The getter and setter are separate operations, so each access is a round trip.
        /// </summary>
        bool Initialized
        {
            [OperationContract]
            get;
            [OperationContract]
            set;
        }
    }
}
