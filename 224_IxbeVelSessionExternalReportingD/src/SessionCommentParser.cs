/*
 * Wraps the raw comment text in a SessionComment without changing it.
 */
using IxbeVel.SessionComment.SessionCommentModel.Interface;

namespace IxbeVel.Session.ExternalReportingDataProvider
{
    using SessionComment = IxbeVel.SessionComment.SessionCommentModel.Interface.SessionComment;
    public static class SessionCommentParser
    {
        /// <summary>
        /// A null or empty comment is passed on as it is; nothing is checked here.
        /// </summary>
        public static SessionComment ParseSessionComment( string comment )
        {
            return new SessionComment( comment );
        }
    }
}
