namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    /// <summary>
    /// What the OAE test modalities offer beyond ITestModality: whether the control panel is open,
    /// and stopping the running measurement.
    /// </summary>
    public interface ITestModalityEx
    {
        bool ControlPanelOpen { get; set; }

        void Stop();
    }
}
