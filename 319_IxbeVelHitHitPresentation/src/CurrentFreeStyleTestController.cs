/*
 * Gives presentation code the free-style test read model currently selected in the ModelController
 * base, for aggregate ids of type T; selection and controller identity are held by the base, and
 * this class only forwards to it.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.HitPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Hit.HitPresentation
{


    [RegisterType(typeof(ICurrentFreeStyleTestController<>))]
    public class CurrentFreeStyleTestController<T> : ModelController<T, IFreeStyleReadModel<T>>, ICurrentFreeStyleTestController<T>
        where T : AggregateId
    {

        /// <summary>
        /// Only hands the messenger, free-style repository and logger to the base constructor.
        /// </summary>
        public CurrentFreeStyleTestController(IMessenger messenger, IFreeStyleRepository<T> repository, ILogger logger) : base(messenger, repository, logger)
        {
        }

        #region ICurrentFreeStyleTestController Member

        /// <summary>
        /// Reads the base's SelectedModel on each access, so it reflects any later change of
        /// selection.
        /// </summary>
        public IFreeStyleReadModel<T> CurrentFreeStyleTestData => SelectedModel;

        Guid ICurrentFreeStyleTestController<T>.ControllerId => ControllerId;



        #endregion

    }


}
