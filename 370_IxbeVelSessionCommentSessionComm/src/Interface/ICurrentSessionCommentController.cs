using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.SessionComment.SessionCommentModel.Interface;

namespace IxbeVel.SessionComment.SessionCommentPresentation.Interface
{
    /// <summary>
    /// The comment of the session currently shown by the report elements, one for the whole
    /// program.
    /// </summary>
    public interface ICurrentSessionCommentController : IModelController<SessionCommentId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Null while no session comment is selected.
        /// </summary>
        IxbeVel.SessionComment.SessionCommentModel.Interface.SessionComment SessionComment { get; }
    }
}
