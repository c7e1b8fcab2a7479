/*
 * Implements ICurrentFreeStyleController with fixed results: ControllerId is always the default
 * Guid and CurrentFreeStyleData is always null, whatever T is.
 */
using System;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.FreeStylePresentation.Interface
{
    internal abstract class ICurrentFreeStyleControllerContract<T> : ICurrentFreeStyleController<T> where T : AggregateId
    {
        public Guid ControllerId
        {
            get { return default(Guid); }
        }

        public FreeStyleTest CurrentFreeStyleData
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The protected constructor and abstract modifier mean only a subclass can create an
        /// instance.
        /// </summary>
        protected ICurrentFreeStyleControllerContract() 
        {

        }
    }
}
