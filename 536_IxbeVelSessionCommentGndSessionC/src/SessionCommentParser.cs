/*
 * Turns one journal entry into a session comment that carries only the entry's text.
 */
using IxbeVel.SessionComment.SessionCommentModel.Interface;
using BriteMex.Data.JournalEntry100;

namespace IxbeVel.SessionComment.GndSessionCommentDataStore {
  public class SessionCommentParser {
    private JournalEntry _suppliedData;

    public SessionCommentParser(JournalEntry suppliedData) {
      _suppliedData = suppliedData;
    }

    public SessionCommentModel.Interface.SessionComment Parse() {
      // Each call builds a new comment from the same stored entry.
      return new SessionCommentModel.Interface.SessionComment(_suppliedData.Text);
    }
  }
}
