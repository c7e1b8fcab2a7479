/*
 * Event arguments that carry an input value and a result that a handler sets at most once; the
 * three-parameter form adds a second input in Value1. The result and its set flag are both
 * DataMembers, so serialization keeps whether a result exists.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class ReturnValueEventArgs<ARG, RES> : EventArgs<ARG>
    {
        [DataMember]
        private RES result;
        [DataMember]
        private bool resultSet;

        public ReturnValueEventArgs(ARG argument)
            : base(argument)
        {
        }

        /// <summary>
        /// A second call throws InvalidOperationException, so a handler that may run after another
        /// should check HasResult first.
        /// </summary>
        public void SetResult(RES result)
        {
            if (resultSet)
            {
                throw new InvalidOperationException("Result is already set");
            }
            this.result = result;
            resultSet = true;
        }

        public bool HasResult 
        {
            get { return resultSet; }
        }

        /// <summary>
        /// This throws until SetResult has run, even when RES's default value would be meaningful.
        /// </summary>
        public RES Result
        {
            get
            {
                if (!resultSet)
                {
                    throw new InvalidOperationException("Result is not set");
                }
                return result;
            }
        }
    }

    [DataContract]
    public class ReturnValueEventArgs<ARG1, ARG2, RES> : ReturnValueEventArgs<ARG1, RES>
    {
        [DataMember]
        private ARG2 value1;

        public ReturnValueEventArgs(ARG1 value, ARG2 value1)
            : base(value)
        {
            this.value1 = value1;
        }

        public ARG2 Value1
        {
            get
            {
                return value1;
            }
        }
    }
}
