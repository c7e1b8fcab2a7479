/*
 * Converts an object to T by invoking a conversion operator declared on the object's own runtime
 * type, taking that type as its parameter.
 */
using System;
using System.Reflection;

public static class Extensions
{
    public static T CastTo<T>(this object obj)
    {
        // The explicit operator is tried first and the implicit one only as a fallback; if neither
        // exists, InvalidCastException is thrown.
        var methodInfo = obj.GetType().GetMethod("op_Explicit", new[] { obj.GetType() });
        if (methodInfo == null)
            methodInfo = obj.GetType().GetMethod("op_Implicit", new[] { obj.GetType() });
        if (methodInfo == null)
            throw new InvalidCastException("Can't cast to " + typeof (T).Name);
        return (T)methodInfo.Invoke(null, new[] { obj });
    }
}
