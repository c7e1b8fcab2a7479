/*
 * A read-only store for session comments. It passes the messenger, the comment supplier and the
 * logger to DataStorageBase, then fills in the base class's hooks: each supplied
 * SessionCommentContainer becomes a SessionComment, its date becomes the measurement date, and it
 * is marked read-only. Open and Close throw, so the store cannot be used to edit data.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.SessionComment.GndSessionCommentDataStore.Interface;
using IxbeVel.SessionComment.SessionCommentModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Session.ExternalReportingDataProvider
{
    using SessionComment = IxbeVel.SessionComment.SessionCommentModel.Interface.SessionComment;
    [RegisterType( typeof( ISessionCommentDataStore ) )]
    public class ExternalReportingSessionCommentProvider : DataStorageBase<SessionCommentId, DateTime, SessionComment, SessionCommentContainer>,
                                                           ISessionCommentDataStore
    {
        private readonly IDebug _debug;


        public ExternalReportingSessionCommentProvider( IMessenger messenger, ISessionCommentStorageDataSupplier dataSupplier, IDebug debug, ILogger logger ) : base( messenger, dataSupplier, logger )
        {
            _debug = debug;
        }


        protected override SessionComment ExtractData( SessionCommentContainer suppliedData )
        {
            // The container's text goes unchanged into the SessionComment constructor through
            // SessionCommentParser; no parsing takes place.
            return SessionCommentParser.ParseSessionComment( suppliedData.Content );
        }


        protected override DateTime ExtractDateOfMeasurement( SessionCommentContainer suppliedData )
        {
            return suppliedData.DateOfMeasurement;
        }


        /// <summary>
        /// A new comment id comes from the parameterless SessionCommentId constructor, with no Guid
        /// or date passed in.
        /// </summary>
        protected override SessionCommentId CreateNewModelId()
        {
            return new SessionCommentId();
        }


        /// <summary>
        /// Every comment is reported as read-only, whatever the container holds, which matches Open
        /// and Close refusing edits.
        /// </summary>
        protected override bool ExtractReadOnly( SessionCommentContainer suppliedData )
        {
            return true;
        }

        // Read-only records of a stored session, as the other Solnotia stores: never opened for editing.
        public override bool Open(SessionCommentId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        /// <summary>
        /// Close throws the same exception as Open, so there is never an open record to close.
        /// </summary>
        public override bool Close(SessionCommentId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
