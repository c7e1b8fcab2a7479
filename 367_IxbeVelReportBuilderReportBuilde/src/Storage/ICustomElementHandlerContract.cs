/*
 * Abstract ICustomElementHandler implementation with bodies that return null or false and ignore
 * their arguments. TryLoadElement and SaveElement are explicit interface implementations, while
 * TryGetElement and the two migrate methods are declared as public members.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Collections.Generic;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    internal abstract class ICustomElementHandlerContract : ICustomElementHandler, ISingletonInScopeDependency
    {
        public Element TryGetElement(string elementId)
        {
            return null;
        }

        bool ICustomElementHandler.TryLoadElement(string e, TransactionId transactionId, ReportPageId pageId, double x, double y, bool addToFlow)
        {
            return false;
        }

        bool ICustomElementHandler.SaveElement(IEnumerable<ReportElementId> elements)
        {
            return false; 
        }

        /// <summary>
        /// Both migrate methods return null for any input, so callers using this type receive no
        /// settings object.
        /// </summary>
        public ReportElementSettingsVO MigrateSubElementSettings(Element e)
        {
            return null;
        }

        public ReportElementSettingsVO MigrateCustomElementSettings(string elementId)
        {
            return null; }
    }
}
