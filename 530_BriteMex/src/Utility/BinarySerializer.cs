/*
 * Specializes the binary serializer so plugin measurement data is serialized through the object it
 * wraps, and sends the base class's log messages to the application trace at matching severity.
 */
using System;
using BriteMex.LowLevelUtility;
using NorsaVel.BinarySerializer;
using BriteMex.Diagnostics;
using BriteMex.Plugin;

namespace BriteMex.Utility {
    public sealed class BinarySerializer : BinarySerializerBase {
        public BinarySerializer(bool logSerializationInfo) : base(logSerializationInfo) { }
        public BinarySerializer() { }

        protected override void ReflectObject(object graph, Type objType, 
                Nullable<Compression> derivedCompression) {
            // The wrapper itself is not written; its Cloneable member is reflected using that
            // member's runtime type and the same compression setting passed in.
            if (graph is PluginMeasurementData) {
                PluginMeasurementData pmd = (PluginMeasurementData)graph;
                Type cloneableType = pmd.Cloneable.GetType(); 
                ReflectObject(pmd.Cloneable, cloneableType, derivedCompression);
            }
            else
                base.ReflectObject(graph, objType, derivedCompression);
        }
        protected override void LogWarning(string logStatement) {
            OdsTrace.Instance.WriteWarning(logStatement);
        }
        protected override void LogError(string logStatement) {
            OdsTrace.Instance.WriteError(logStatement);
        } 
        protected override void LogVerbose(string logStatement) {
            OdsTrace.Instance.WriteVerbose(logStatement);
        }
    }
}
