/*
 * Converts a copied report payload to bytes with BinaryFormatter and back. Serialize writes the
 * whole object graph to an in-memory stream. TryDeserialize reads with a nested binder that checks
 * each type the stream names before building it. A disallowed or unresolvable type throws
 * SerializationException, which TryDeserialize catches and turns into false.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using DomainModel.Command;
    using Jalvetro.Framework.DI.Interface.Register;
    using ReportBuilderModel.Interface;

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
        /// Gives false and a null out value on a SerializationException or when the root object is
        /// not a ModelPayload; other exceptions reach the caller.
        /// </summary>
        public bool TryDeserialize(byte[] payload, out ModelPayload elements)
        {
            try
            {
                IFormatter formatter = new BinaryFormatter { Binder = new PayloadBinder() };
                // Passing false makes the stream read-only over the caller's array.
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

        /// <summary>
        /// The clipboard may hold bytes of any program, so only the types a payload is made of are
        /// built: the payload, its element descriptors and settings, and the generic lists,
        /// dictionaries and primitives that hold them. Any other type fails as a bad payload.
        /// </summary>
        private sealed class PayloadBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A name that does not resolve gives null and is refused like any disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsPayloadType(type))
                {
                    throw new SerializationException("Not a type of copied report elements: " + typeName);
                }
                return type;
            }

            private static bool IsPayloadType(Type type)
            {
                // Arrays are judged by their element type, so ElementDescriptor[][] passes after
                // two recursive steps.
                if (type.IsArray)
                {
                    return IsPayloadType(type.GetElementType());
                }
                // A generic type must come from the core library, sit in
                // System.Collections.Generic or be Nullable, and have every type argument pass;
                // List<ElementDescriptor> passes, List<Uri> fails on Uri.
                if (type.IsGenericType)
                {
                    return type.Assembly == typeof(object).Assembly
                        && (type.Namespace == "System.Collections.Generic" || type.GetGenericTypeDefinition() == typeof(Nullable<>))
                        && type.GetGenericArguments().All(IsPayloadType);
                }
                // Enums and non-primitive value types such as decimal fail here.
                return type.IsPrimitive || type == typeof(string) || type == typeof(ModelPayload)
                    || type == typeof(ElementDescriptor) || type == typeof(ReportElementSettingsVO);
            }
        }
    }
}
