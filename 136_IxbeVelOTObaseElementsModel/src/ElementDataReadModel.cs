/*
 * Read model of ElementData for one ElementId; it only forwards the id.
 */
using NorsaVel.DataModel;
using IxbeVel.OTObaseElements.Model.Interface;

namespace IxbeVel.OTObaseElements.Model
{
    public class ElementDataReadModel : ReadModel<ElementId, System.DateTime, ElementData>,
        IElementDataReadModel
    {
        public ElementDataReadModel(ElementId id) : base(id)
        {
        }
    }
}
