/*
 * An exception with the usual message and inner-exception constructors, plus the protected
 * SerializationInfo constructor that lets this [Serializable] type be rebuilt when it is
 * deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Kernel.Logic.Service
{
    [Serializable]
    public class MacroLoadException : Exception
    {
        public MacroLoadException()
        {}

        public MacroLoadException( string message )
            : base( message )
        {}

        public MacroLoadException( string message, Exception innerException )
            : base( message, innerException )
        {}

        protected MacroLoadException( SerializationInfo si, StreamingContext sc )
            : base( si, sc )
        {}
    }
}
