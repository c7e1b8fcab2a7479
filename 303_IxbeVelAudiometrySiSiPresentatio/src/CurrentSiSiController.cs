/*
 * Exposes the model held as selected by its generic ModelController base as the current SISI read
 * model, under the ICurrentSiSiController registration. The base is built from the injected
 * messenger, repository and logger.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;
using IxbeVel.Audiometry.SiSiPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;


namespace IxbeVel.Audiometry.SiSiPresentation
{
    [RegisterType(typeof (ICurrentSiSiController))]
    public class CurrentSiSiController : ModelController<SiSiId, ISiSiReadModel>, ICurrentSiSiController
    {
        public CurrentSiSiController(IMessenger messenger, ISiSiRepository repository, ILogger logger)
            : base(messenger, repository, logger)
        { }

        /// <summary>
        /// This is read from the base on every access and is not cached, so callers always see
        /// whatever model is selected at that moment.
        /// </summary>
        public ISiSiReadModel CurrentSisiData
        {
            get
            {
                return SelectedModel;
            }
        }
    }
}
