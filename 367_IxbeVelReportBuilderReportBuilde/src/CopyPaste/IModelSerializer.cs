/*
 * Converts a ModelPayload to bytes and back; TryDeserialize reports through its bool result
 * whether the bytes could be read.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    public interface IModelSerializer : IDependency
    {
        byte[] Serialize(ModelPayload payload);
        bool TryDeserialize(byte[] payload, out ModelPayload elements);
    }
}
