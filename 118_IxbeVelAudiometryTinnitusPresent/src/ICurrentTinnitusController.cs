namespace IxbeVel.Audiometry.TinnitusPresentation.Interface
{
    using System;
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataModel.Interface;
    using IxbeVel.Audiometry.TinnitusModel.Interface;

    /// <summary>
    /// This controller handle the current audiogram session.
    /// </summary>
    public interface ICurrentTinnitusController : IModelController<TinnitusId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Gets the controller id.
        /// </summary>
        /// <value>
        /// The controller id.
        /// </value>
        Guid ControllerId
        {
            // This id lets callers tell one controller instance apart from another.
            get;
        }

        /// <summary>
        /// Gets the current audiogram for this session.
        /// </summary>
        /// <value>
        /// The current audiogram.
        /// </value>
        Tinnitus CurrentAudiogram
        {
            // Despite the name, this returns the session's tinnitus measurement, not a separate
            // audiogram.
            get;
        }
    }
}
