/*
 * Describes one remote invocation as a target type, a method name, optional generic method type
 * arguments and an argument list. Arguments pass through ValueWrapperBase in both directions: the
 * setter stores wrapped copies in the private data member, and the getter builds an unwrapped
 * array, so callers see plain values.
 */
using System;
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    [DataContract]
    public class RemoteCallArgument
    {
        /// <summary>
        /// Private field to make serialization json friendly
        /// </summary>
        [DataMember] private Object[] _args;

        /// <summary>
        /// Serialization constructor
        /// </summary>
        public RemoteCallArgument()
        {

        }

        public RemoteCallArgument(Type targetType, String methodName, Type[] genericMethodTypes, params Object[] args)
        {
            this.TargetType = targetType;
            this.MethodName = methodName;
            this.GenericMethodTypes = genericMethodTypes;
            this.Args = args;
        }

        /// <summary>
        /// Leaves GenericMethodTypes null for calls without generic method type arguments.
        /// </summary>
        public RemoteCallArgument(Type targetType, String methodName, Object[] args) :
            this(targetType, methodName, null, args)
        {
            /* NOP */
        }

        [DataMember] public Type TargetType { get; private set; }

        [DataMember] public String MethodName { get; private set; }

        [DataMember] public Type[] GenericMethodTypes { get; private set; }

        public Object[] Args
        {
            get
            {
                // A null store yields an empty array rather than null, and each read builds a new
                // array, so changing its elements does not touch the stored arguments.
                Object[] args = new Object[_args?.Length ?? 0];
                for (int argumentIndex = 0; argumentIndex < args.Length; argumentIndex++)
                {
                    args[argumentIndex] = ValueWrapperBase.UnwrapValue(_args[argumentIndex]);
                }

                return args;
            }
            private set
            {
                // A null input is stored as an empty array, e.g. Args = null gives _args.Length 0
                // and later reads return Object[0]; an argument 5 is stored as ValueWrapper<int>.
                _args = new Object[value?.Length ?? 0];
                for (int argIndex = 0; argIndex < _args.Length; argIndex++)
                {
                    _args[argIndex] = ValueWrapperBase.WrapValue(value[argIndex]);
                }
            }
        }

        public override string ToString()
        {
            return $"Target = {this.TargetType}, Method = {this.MethodName}";
        }
    }
}
