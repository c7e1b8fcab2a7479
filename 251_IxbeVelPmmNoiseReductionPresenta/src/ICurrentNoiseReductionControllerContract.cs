/*
 * Abstract, assembly-internal class that implements the controller interface. Each member returns
 * a fixed default value rather than reading any state.
 */
namespace IxbeVel.Pmm.NoiseReductionPresentation.Interface
{
    using System;

    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Pmm.NoiseReductionModel.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// Since the class is abstract, only a derived class can be instantiated.
    /// </summary>
    internal abstract class ICurrentNoiseReductionControllerContract<T> : ICurrentNoiseReductionController<T>, ISingletonInScopeDependency
        where T : AggregateId
    {
        public Guid ControllerId
        {
            get
            {
                // Every call gives the same value, which is Guid.Empty.
                return default(Guid);
            }
        }

        public NoiseReductionTest CurrentNoiseReductionData
        {
            get
            {
                // Because this getter always returns null, code reading it through this class must
                // expect no test data.
                return null;
            }
        }
    }
}
