/*
 * Declares a tab view model that pairs a header string with the view model for its content.
 */
using Jalvetro.Framework.DI.Interface.Register;


namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface
{
    public interface IPmmTabVm : ISingletonInScopeDependency
    {
        string TabHeader { get; }
        IPmmTabContentVm TabContent { get; }
    }
}
