/*
 * Stateless marker event that carries no aggregate id and implements no interface.
 */
namespace IxbeVel.OTObaseElements.Model.Interface.Events
{
    public class DataStoreResetEvent
    {
        public DataStoreResetEvent()
        { }
    }
}
