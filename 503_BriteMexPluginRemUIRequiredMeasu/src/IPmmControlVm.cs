/*
 * Declares the control view model: Populate takes the requirements, an editor-mode flag and an
 * optional media configuration, and GetRequirements returns requirements.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.MediaConfiguration;


namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface
{
    public interface IPmmControlVm : ISingletonInScopeDependency
    {
        void Populate(IPmmDataRequirements requirements, bool EditorMode, IMediaConfiguration mediaConfiguration = null);
        IPmmDataRequirements GetRequirements();
    }
}
