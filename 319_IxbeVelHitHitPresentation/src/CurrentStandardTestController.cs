/*
 * Gives presentation code the standard test read model currently selected in the ModelController
 * base, for aggregate ids of type T, in the same way the free-style controller does, but with the
 * standard test repository and read model type.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Hit.HitPresentation
{


    [RegisterType(typeof(ICurrentStandardTestController<>))]
    public class CurrentStandardTestController<T> : ModelController<T, IStandardTestReadModel<T>>, ICurrentStandardTestController<T>
        where T : AggregateId
    {

        /// <summary>
        /// Only hands the messenger, standard test repository and logger to the base constructor.
        /// </summary>
        public CurrentStandardTestController(IMessenger messenger, IStandardTestRepository<T> repository, ILogger logger) : base(messenger, repository, logger)
        {
        }


        #region ICurrentStandardTestController Member

        public IStandardTestReadModel<T> CurrentStandardTestData => SelectedModel;

        /// <summary>
        /// Explicit implementation that returns the ControllerId held by the base.
        /// </summary>
        Guid ICurrentStandardTestController<T>.ControllerId => ControllerId;



        #endregion
    }

}
