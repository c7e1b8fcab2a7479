using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.DliModel.Interface;

namespace IxbeVel.Audiometry.DliPresentation.Interface
{
    /// <summary>
    /// The DLI test currently shown by the report elements, one for the whole program.
    /// </summary>
    public interface ICurrentDliController : IModelController<DliId>, IGlobalSingletonDependency
    {
        Guid ControllerId { get; }

        /// <summary>
        /// Null while no test is selected.
        /// </summary>
        IDliReadModel CurrentDliData { get; }
    }
}
