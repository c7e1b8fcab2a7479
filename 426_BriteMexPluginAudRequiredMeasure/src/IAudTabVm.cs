/*
 * Pairs the tab's header text with its content view model.
 */
using Jalvetro.Framework.DI.Interface.Register;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    public interface IAudTabVm : ISingletonInScopeDependency {
        IAudTabContentVm TabContent { get; }
        string TabHeader { get; }
    }
}
