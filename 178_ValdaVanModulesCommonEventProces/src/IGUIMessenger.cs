using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.Interface
{
    /// <summary>
    /// The messenger for view models: sends like IMessenger, but delivers every registered action
    /// on the GUI thread.
    /// </summary>
    public interface IGUIMessenger : IMessenger
    {
    }
}
