/*
 * Converts a ModelPayload to a byte array and back using BinaryFormatter over in-memory streams.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using Jalvetro.Framework.DI.Interface.Register;

    [RegisterType(typeof(IModelSerializer))]
    public class ModelSerializer : IModelSerializer
    {
        public byte[] Serialize(ModelPayload payload)
        {
            IFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, payload);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Returns false instead of throwing when the bytes are not a valid serialized stream, or
        /// when they hold an object other than a ModelPayload; in both cases elements is null. Only
        /// SerializationException is caught, so other exceptions still propagate.
        /// </summary>
        public bool TryDeserialize(byte[] payload, out ModelPayload elements)
        {
            try
            {
                IFormatter formatter = new BinaryFormatter();
                using (var stream = new MemoryStream(payload, false))
                {
                    elements = formatter.Deserialize(stream) as ModelPayload;
                    return elements != null;
                }
            }
            catch (SerializationException)
            {
                elements = null;
                return false;
            }
        }
    }
}
