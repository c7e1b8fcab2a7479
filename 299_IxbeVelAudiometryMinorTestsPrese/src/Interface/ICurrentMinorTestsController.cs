using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface;

namespace IxbeVel.Audiometry.MinorTestsPresentation.Interface
{
    /// <summary>
    /// The minor tests (Weber, Rinne, Stenger, tone decay) currently shown by the report elements,
    /// one for the whole program.
    /// </summary>
    public interface ICurrentMinorTestsController : IModelController<MinorTestsId>, IGlobalSingletonDependency
    {
        Guid ControllerId { get; }

        /// <summary>
        /// Null while no test is selected.
        /// </summary>
        MinorTests CurrentMinorTests { get; }
    }
}
