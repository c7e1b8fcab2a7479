/*
 * Exposes the tone and speech control view models that together make up the tab body.
 */
using Jalvetro.Framework.DI.Interface.Register;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    public interface IAudTabContentVm : ISingletonInScopeDependency {
        IToneControlVm ToneControl { get; }
        ISpeechControlVm SpeechControl { get; }
    }
}
