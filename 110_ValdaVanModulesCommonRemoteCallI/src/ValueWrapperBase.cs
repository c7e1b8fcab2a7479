/*
 * Converts values to and from wrappers. WrapValue replaces an int or any Type with a wrapper and
 * leaves other values, null included, unchanged, while UnwrapValue returns a wrapper's ObjValue
 * and passes everything else through.
 */
using System;
using System.Collections.Concurrent;

namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    public abstract class ValueWrapperBase
    {
        public abstract object ObjValue { get; }
        
        internal static object UnwrapValue(Object value)
        {
            ValueWrapperBase wrapper = value as ValueWrapperBase;
            if (wrapper != null)
                return wrapper.ObjValue;
            return value;
        }

        internal static Object WrapValue(Object value)
        {
            if (value != null)
            {
                Type type = value.GetType();
                // This is an exact match, so a long or a short is returned unchanged.
                if (type == typeof(int))
                    return new ValueWrapper<int>((int)value);

                if (typeof(Type).IsAssignableFrom(type))
                    return new TypeValueWrapper((Type)value);
            }
            return value;
        }
    }
}
