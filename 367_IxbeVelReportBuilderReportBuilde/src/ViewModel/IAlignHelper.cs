namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    using Jalvetro.Framework.DI.Interface.Register;
    /// <summary>
    /// Tells whether the selected elements can be aligned.
    /// </summary>
    public interface IAlignHelper : ISingletonInScopeDependency
    {
        bool CanAlignSelectedElements();
    }
}
