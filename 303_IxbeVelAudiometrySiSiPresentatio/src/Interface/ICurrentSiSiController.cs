using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;

namespace IxbeVel.Audiometry.SiSiPresentation.Interface
{
    /// <summary>
    /// The SISI test currently shown by the report elements, one for the whole program.
    /// </summary>
    public interface ICurrentSiSiController : IModelController<SiSiId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Null while no test is selected.
        /// </summary>
        ISiSiReadModel CurrentSisiData { get; }
    }
}
