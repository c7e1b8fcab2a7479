using IxbeVel.Solnotia.SyraRix.Interface;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.SessionComment.ActionDeserializer.Interface
{
    /// <summary>
    /// The session actions of the loaded data, as the session comment store reads them.
    /// </summary>
    public interface IGndSessionCommentActionSupplier : IStorageDataSupplier<ISolnotiaActionData>
    {
    }
}
