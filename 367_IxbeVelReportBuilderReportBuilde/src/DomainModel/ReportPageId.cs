using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// A aggregate id for report pages.
    /// </summary>
    public class ReportPageId : AggregateId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPageId"/> class.
        /// </summary>
        public ReportPageId()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPageId"/> class.
        /// </summary>
        /// <param name="internalId">The internal id of the aggregate.</param>
        public ReportPageId(System.Guid internalId)
            : base(internalId)
        {
        }

        /// <summary>
        /// The id as text; the copy and paste code compares page ids by it.
        /// </summary>
        public string StringId
        {
            get { return Id.ToString(); }
        }
    }
}
