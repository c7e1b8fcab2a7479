/*
 * Exceptions for an action that can't be used: in use, not supported, write protected, or lacking
 * a target rule. Each has the four usual exception constructors. The parameterless one takes its
 * message from a StringResource entry, and the protected one rebuilds the exception from
 * serialized data to go with the Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    [Serializable]
    public class ActionInUseException : Exception
    {
        /// <summary>
        /// The message is looked up when the exception is built, so it follows
        /// StringResource.Culture, or the current UI culture if that is unset.
        /// </summary>
        public ActionInUseException()
            : base(BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.StringResource.strActionInUse) { }
        public ActionInUseException(string s)
            : base(s) { }
        public ActionInUseException(string s, Exception e)
            : base(s, e) { }
        protected ActionInUseException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class ActionNotSupportedException : Exception
    {
        public ActionNotSupportedException()
            : base(BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.StringResource.strActionInUse) { }
        public ActionNotSupportedException(string s)
            : base(s) { }
        public ActionNotSupportedException(string s, Exception e)
            : base(s, e) { }
        protected ActionNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class ActionWriteProtedtedException : Exception
    {
        public ActionWriteProtedtedException()
            : base(BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.StringResource.strActionWriteProtected) { }
        public ActionWriteProtedtedException(string s)
            : base(s) { }
        public ActionWriteProtedtedException(string s, Exception e)
            : base(s, e) { }
        protected ActionWriteProtedtedException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class MissingTargetRuleException : Exception
    {
        /// <summary>
        /// The message says the module can't be activated without time adjustment information for
        /// stimulus level control.
        /// </summary>
        public MissingTargetRuleException()
            : base(BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.StringResource.strActionWriteProtectedDueToMissingTargetRule) { }
        public MissingTargetRuleException(string s)
            : base(s) { }
        public MissingTargetRuleException(string s, Exception e)
            : base(s, e) { }
        protected MissingTargetRuleException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
