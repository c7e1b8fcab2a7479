/*
 * Command model for one element's ElementData, keyed by ElementId with System.DateTime as its
 * second type argument.
 */
using NorsaVel.DataModel;
using IxbeVel.OTObaseElements.Model.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.OTObaseElements.Model
{
    public class ElementDataModel : CommandModel<ElementId, System.DateTime, IElementDataReadModel, ElementData>,
        IElementDataCmdModel
    {
        /// <summary>
        /// Each instance builds its own ElementDataReadModel for the same id.
        /// </summary>
        public ElementDataModel(ElementId id, IEventStream<ElementId> eventStream, ILogger logger) : base(id, new ElementDataReadModel(id), eventStream, logger)
        {
        }
    }
}
