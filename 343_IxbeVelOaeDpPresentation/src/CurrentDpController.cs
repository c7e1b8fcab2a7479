namespace IxbeVel.Oae.DpPresentation
{
    using System;

    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataModel;
    using IxbeVel.Oae.DpModel.Interface;
    using IxbeVel.Oae.DpModel.Interface.Common;
    using IxbeVel.Oae.DpPresentation.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.Logger.Interface;

    /// <summary>
    /// Controller for the current DP
    /// </summary>
    [RegisterType(typeof(ICurrentDpController<>))]
    public class CurrentDpController<T> : ModelController<T, IDpReadModel<T>>, ICurrentDpController<T>
        where T : AggregateId
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentDpController"/> class.
        /// </summary>
        /// <param name="messenger">Sends notifications to model changes</param>
        /// <param name="repository">Data of the model for fetching</param>
        /// <param name="logger">Logging console</param>
        public CurrentDpController( IMessenger messenger,
                                    IDpRepository<T> repository, 
                                    ILogger logger )
           : base(messenger, repository, logger)
        {
        }

        /// <summary>
        /// Returns the data of the current DP. Null, if the controller is not initialized
        /// using <see cref="ModelController{T,TReadModel}.ShowModelAsync" />
        /// </summary>
        public Dp<T> CurrentDpData
        {
            get
            {
                // SelectedModel stays null until a model has been shown, so callers must handle a
                // null result rather than an empty data set.
                if (SelectedModel == null)
                {
                    return null;
                }

                // Returns the data set of whichever model is selected at the moment of the call; a
                // later ShowModelAsync changes what this yields.
                return SelectedModel.DataSet;
            }
        }

        /// <summary>
        /// Explicit implementation so the interface exposes the base controller id without adding a
        /// second public member on this class.
        /// </summary>
        Guid ICurrentDpController<T>.ControllerId
        {
            get
            {
                return this.ControllerId;
            }
        }

    }


}
