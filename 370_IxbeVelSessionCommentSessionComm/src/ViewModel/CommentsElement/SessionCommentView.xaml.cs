/*
 * Code-behind whose constructor only loads the view's XAML-defined content.
 */
namespace IxbeVel.SessionComment.SessionCommentPresentation.ViewModel.CommentsElement
{
    public partial class SessionCommentView
    {
        public SessionCommentView()
        {
            InitializeComponent();
        }
    }
}
