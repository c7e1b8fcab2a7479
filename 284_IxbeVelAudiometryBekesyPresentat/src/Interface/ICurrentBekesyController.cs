using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.BekesyModel.Interface;

namespace IxbeVel.Audiometry.BekesyPresentation.Interface
{
    /// <summary>
    /// The Bekesy test currently shown by the report elements, one for the whole program.
    /// </summary>
    public interface ICurrentBekesyController : IModelController<BekesyId>, IGlobalSingletonDependency
    {
        Guid ControllerId { get; }

        /// <summary>
        /// Null while no test is selected.
        /// </summary>
        IBekesyReadModel CurrentBekesyData { get; }
    }
}
