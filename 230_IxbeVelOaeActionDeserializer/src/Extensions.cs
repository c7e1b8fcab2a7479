/*
 * Converts an object to T by a plain cast or, failing that, by a conversion operator found through
 * reflection.
 */
using System;

public static class Extensions
{
    public static T CastTo<T>(this object obj)
    {
        var type = obj.GetType();

        if (typeof(T).IsAssignableFrom(type))
            return (T)obj;

        // Explicit is tried before implicit; obj must not be null, since GetType is called on it.
        var op = type.GetMethod("op_Explicit", new Type[] { type }) ?? type.GetMethod("op_Implicit", new Type[] { type });
        if (op == null)
            throw new InvalidCastException("Can't cast to " + typeof(T).Name);
        return (T)op.Invoke(null, new object[] { obj });
    }
}
