/*
 * Finds the tinnitus test stored in the tinnitus record whose descriptor date equals a given date.
 * The repository is resolved through ILazyResolve on every call.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    [RegisterType(typeof (ITinnitusSupplier))]
    public class TinnitusSupplier : ITinnitusSupplier, IGlobalSingletonDependency
    {
        private readonly ILazyResolve _lazyResolve;
        private ITinnitusRepository repository;

        public TinnitusSupplier(ILazyResolve lazyResolve)
        {
            _lazyResolve = lazyResolve;
        }

        /// <summary>
        /// Returns null when there are no descriptors, no date matches, the matched read model is
        /// null, or that model has no data set.
        /// </summary>
        public TinnitusTest GetTinnitus(DateTime? referenceAudiogramIdentifier)
        {
            TinnitusTest tinnitusTest = null;
            // The field is overwritten on each call.
            repository = _lazyResolve.Resolve<ITinnitusRepository>();
            var descriptors = repository.GetDescriptors();

            if (descriptors != null)
            {
                foreach (var descriptor in descriptors)
                {
                    var modelDate = descriptor.Key;
                    // Only the first matching descriptor is used. Both branches break, so a null
                    // read model ends the search rather than trying a later match.
                    if (modelDate == referenceAudiogramIdentifier)
                    {
                        var model = repository.GetReadModel(descriptor.Value);
                        if(model == null) break;

                        tinnitusTest = model.DataSet?.TinnitusTest;
                        break;
                    }
                }
            }

            return tinnitusTest;
        }
    }
}
