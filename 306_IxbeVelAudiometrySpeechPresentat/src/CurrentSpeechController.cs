/*
 * Exposes the speech data set of the selected model through ICurrentSpeechController, reusing the
 * generic model controller keyed by SpeechId for everything else.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.SpeechModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation
{
    using CurrSpeechControllerTypeResolver =
	    Interface.ICurrentSpeechController;
    
    using CurrSpeechControllerTypeInfo = ModelController<SpeechId, ISpeechReadModel>;

    [RegisterType(typeof(CurrSpeechControllerTypeResolver))]
    public class CurrentSpeechController: CurrSpeechControllerTypeInfo, CurrSpeechControllerTypeResolver
    {
        public CurrentSpeechController(IMessenger messenger, ISpeechRepository repository, ILogger logger) : base(messenger, repository, logger) { }

        /// <summary>
        /// Explicit interface member that forwards the interface's ControllerId to the base class
        /// value.
        /// </summary>
        System.Guid CurrSpeechControllerTypeResolver.ControllerId => base.ControllerId;

        /// <summary>
        /// Null when no model is selected, because of the null-conditional access.
        /// </summary>
        public Speech CurrentAudiogram => SelectedModel?.DataSet;
    }
}
