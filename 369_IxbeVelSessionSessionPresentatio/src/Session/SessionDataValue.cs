/*
 * Names two session data fields: SessionStartTime is 0, SessionPreliminary is 1.
 */
namespace IxbeVel.Session.SessionPresentation.DataFields.Session
{
    public enum SessionDataValue
    {
        SessionStartTime,
        SessionPreliminary,
    }
}
