/*
 * Holds one comment-table row that pairs an ear initial with its comment text; both are fixed at
 * construction.
 */
namespace IxbeVel.Audiometry.DliPresentation.ViewModel.DliCommentTable
{
   public class CommentTableDataItem
   {
      public string EarInitial { get; private set; }
      public string Comment { get; private set; }

      public CommentTableDataItem(string earInitial, string comment)
      {
         EarInitial = earInitial;
         Comment = comment;
      }

      /// <summary>
      /// Only the comment is checked: a null or empty comment counts as empty.
      /// </summary>
      public bool IsEmpty()
      {
         return string.IsNullOrEmpty(Comment);
      }
   }
}
