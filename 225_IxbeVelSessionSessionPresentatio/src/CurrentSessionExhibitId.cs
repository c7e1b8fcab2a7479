/*
 * Sealed AggregateId subtype that adds no members, only a distinct id type.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Session.SessionPresentation.Interface
{
    public sealed class CurrentSessionExhibitId : AggregateId
    {
        public CurrentSessionExhibitId() {}
    }
}
