namespace IxbeVel.SessionComment.SessionCommentPresentation.ViewModel.CommentsElement
{
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent;

    /// <summary>
    /// The session comments report element: edited on the canvas, and continued into a cloned
    /// tail element when its text overflows; a new one each time.
    /// </summary>
    public interface ICommentsElementViewModel : ICloneableContent, IHandleInlineEditingReportElement, IHandleDesignModeReportElement, IDependency
    {
    }
}
