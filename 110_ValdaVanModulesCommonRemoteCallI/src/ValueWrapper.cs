/*
 * Holds a single typed value so that ValueWrapperBase can hand it back untyped through ObjValue.
 */
using System.Collections.Concurrent;

namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    public class ValueWrapper<T> : ValueWrapperBase
    {
        public ValueWrapper(T value)
        {
            this.Value = value;
        }

        public T Value { get; private set; }

        public override object ObjValue => this.Value;
    }
}
