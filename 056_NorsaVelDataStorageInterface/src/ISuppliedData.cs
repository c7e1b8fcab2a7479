/*
 * Lets a supplied data item expose its data ID of type TDataId.
 */
namespace NorsaVel.DataStorage.Interface
{
    public interface ISuppliedData<TDataId>
    {
        TDataId DataId { get; }
    }
}
