using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.Interface
{
    /// <summary>
    /// One shared instance across the application, keyed by SpeechId through the model controller;
    /// ControllerId tells controller instances apart and CurrentAudiogram is the speech test shown
    /// now.
    /// </summary>
    public interface ICurrentSpeechController : IModelController<SpeechId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Eindeutige Identifikation des Controllers.
        /// </summary>
        Guid ControllerId { get; }

        /// <summary>
        /// Enthält das aktuell dargestellte Sprachaudiogramm
        /// </summary>
        Speech CurrentAudiogram { get; }
    }
}
