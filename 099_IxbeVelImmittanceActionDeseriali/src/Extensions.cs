/*
 * Converts an object to T by finding an explicit or implicit conversion operator declared on its
 * runtime type and invoking it through reflection.
 */
using System;
using System.Reflection;

namespace IxbeVel.Immittance.ActionDeserializer
{
    public static class Extensions
    {
        public static T CastTo<T>(this object obj) {
            // The operator is searched by its parameter type only, and explicit is preferred over
            // implicit.
            var castMethod = obj.GetType().GetMethod("op_Explicit", new[] { obj.GetType() }) ??
                             obj.GetType().GetMethod("op_Implicit", new[] { obj.GetType() });

            if (castMethod == null)
                throw new InvalidCastException("Can't cast to " + typeof(T).Name);

            return (T)castMethod.Invoke(null, new[] { obj });
        }
    }
}
