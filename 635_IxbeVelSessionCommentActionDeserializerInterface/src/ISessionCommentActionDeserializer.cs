using BriteMex.Data.JournalEntry100;
using IxbeVel.Solnotia.SyraRix.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.SessionComment.ActionDeserializer.Interface
{
    /// <summary>
    /// Reads the journal entry of a session action; null when the action holds none.
    /// </summary>
    public interface ISessionCommentActionDeserializer : IDependency
    {
        JournalEntry Deserialize(ISolnotiaActionData action);
    }
}
