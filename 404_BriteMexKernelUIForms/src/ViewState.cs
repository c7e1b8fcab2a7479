namespace BriteMex.Kernel.UI.Forms
{
    /// <summary>
    /// State of the kernel form's view, shown in its status line.
    /// </summary>
    public enum ViewState
    {
        Normal,
        Ready,
        Running,
        Simulation,
        Hidden,
    }
}
