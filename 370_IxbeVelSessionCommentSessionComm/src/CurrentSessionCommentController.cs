/*
 * Exposes the session comment held by whichever model the base ModelController currently has
 * selected, so view models can read the current session's comment through
 * ICurrentSessionCommentController.
 */
namespace IxbeVel.SessionComment.SessionCommentPresentation
{
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataModel;
    using IxbeVel.SessionComment.SessionCommentModel.Interface;
    using IxbeVel.SessionComment.SessionCommentPresentation.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.Logger.Interface;

    [RegisterType(typeof(ICurrentSessionCommentController))]
    public class CurrentSessionCommentController :
                  ModelController<SessionCommentId, ISessionCommentReadModel>,
                  ICurrentSessionCommentController
    {
        /// <summary>
        /// All three dependencies go straight to the base controller, which owns the SelectedModel
        /// state this class reads.
        /// </summary>
        public CurrentSessionCommentController(IMessenger messenger, ISessionCommentRepository repository, ILogger logger)
            : base(messenger, repository, logger)
        {
        }

        public SessionComment SessionComment
        {
            get
            {
                // Yields null when nothing is selected or the selected model has no data set;
                // CommentsElementVM.UpdateCommentValue then falls back to an empty RTF document.
                if (SelectedModel == null || SelectedModel.DataSet == null)
                {
                    return null;
                }

                return SelectedModel.DataSet;
            }
        }
    }
}
