/*
 * A read-only store for sessions. It passes the messenger, the session supplier and the logger to
 * DataStorageBase, then fills in the base class's hooks. Each supplied SessionDataContainer's
 * Actors becomes a Session through SessionParser, its date becomes the measurement date, and it is
 * marked read-only. Open and Close throw, so no session can be edited through this store.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.Session.GndSessionDataStore.Interface;
using IxbeVel.Session.SessionModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Session.ExternalReportingDataProvider
{
    [RegisterType( typeof( ISessionDataStore ) )]
    public class ExternalReportingSessionDataProvider : DataStorageBase<SessionId, DateTime, SessionModel.Interface.Session, SessionDataContainer>,
                                                        ISessionDataStore
    {
        private readonly IDebug _debug;


        public ExternalReportingSessionDataProvider( IMessenger messenger, ISessionStorageDataSupplier dataSupplier, IDebug debug, ILogger logger )
            : base( messenger, dataSupplier, logger )
        {
            _debug = debug;
        }


        protected override SessionModel.Interface.Session ExtractData( SessionDataContainer suppliedData )
        {
            // Client and examiner details are rebuilt from the Actors object; the container's date
            // is not used here.
            return SessionParser.ParseSession( suppliedData.Content );
        }


        protected override DateTime ExtractDateOfMeasurement( SessionDataContainer suppliedData )
        {
            return suppliedData.DateOfMeasurement;
        }


        protected override SessionId CreateNewModelId()
        {
            // Each call makes a fresh Guid, so two new ids never share a value.
            return new SessionId( Guid.NewGuid() );
        }


        protected override bool ExtractReadOnly( SessionDataContainer suppliedData )
        {
            // Read-only is returned for every record and does not depend on the container.
            return true;
        }

        // Read-only records of a stored session, as the other Solnotia stores: never opened for editing.
        public override bool Open(SessionId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        /// <summary>
        /// Close refuses in the same way as Open, so there is never an open session to close.
        /// </summary>
        public override bool Close(SessionId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
