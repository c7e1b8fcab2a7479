/*
 * Declares the tab content view model, which exposes only its PMM control view model.
 */
using Jalvetro.Framework.DI.Interface.Register;


namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface
{
    public interface IPmmTabContentVm : ISingletonInScopeDependency
    {
        IPmmControlVm PmmControl { get; }
    }
}
