/*
 * Delegate taking a target object and an argument array, returning an object.
 */
using System.Runtime.CompilerServices;

namespace BriteMex.Drivers
{
    internal delegate object DynamicMethodDelegate(object target, object[] args);

}
