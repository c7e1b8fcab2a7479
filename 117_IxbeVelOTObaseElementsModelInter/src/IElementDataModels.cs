using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.OTObaseElements.Model.Interface
{
    /// <summary>
    /// Read side of the element data (patient numbers, comments, custom image) of the session.
    /// </summary>
    public interface IElementDataReadModel : IReadModel<ElementId, DateTime, ElementData>
    {
    }

    public interface IElementDataCmdModel : ICommandModelAccess<ElementId, DateTime, IElementDataReadModel, ElementData>
    {
    }

    public interface IRepository : IModelRepository<ElementId, DateTime, IElementDataCmdModel, IElementDataReadModel>, IGlobalSingletonDependency
    {
    }
}
