/*
 * Event object carrying a CurrentSessionExhibitId, assigned once in the constructor because the
 * setter is private.
 */
namespace IxbeVel.Session.SessionPresentation.Interface
{
    public class CurrentSessionChangedEvent
    {
        public CurrentSessionExhibitId ExhibitId { get; private set; }

        public CurrentSessionChangedEvent(CurrentSessionExhibitId exhibitId)
        {
            ExhibitId = exhibitId;
        }
    }
}
