namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    using Jalvetro.Framework.DI.Interface.Register;
    /// <summary>
    /// The keyboard modifier keys pressed now.
    /// </summary>
    public interface IModifierKeys : IGlobalSingletonDependency
    {
        bool IsAltPressed { get; }
        bool IsCtrlPressed { get; }
        bool IsShiftPressed { get; }
    }
}
