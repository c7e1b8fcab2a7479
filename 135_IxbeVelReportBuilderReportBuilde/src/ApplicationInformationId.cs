/*
 * Identifies the one application-information aggregate: every instance carries the same fixed
 * Guid, and UniqueId hands out one shared instance.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    public class ApplicationInformationId : AggregateId
    {
        public ApplicationInformationId()
            : base(new Guid("D85DF096-DD0F-4F3F-A2BF-C3193C026BF0"))
        {
        }

        /// <summary>
        /// Lazy builds that instance on the first read of UniqueId, not at type load.
        /// </summary>
        private static readonly Lazy<ApplicationInformationId> TheId = new Lazy<ApplicationInformationId>(() => 
        { 
            return new ApplicationInformationId(); 
        });

        public static ApplicationInformationId UniqueId
        {
            get { return TheId.Value; }
        }
    }
}
