namespace BriteMex.Plugin
{
    using System;
    using System.Runtime.Serialization;

    /// <summary> The event data passed when a measurement has changed. </summary>
    [DataContract]
    public class EventArgs<T> : System.EventArgs
    {
        /// <summary>
        /// Not readonly, so the data-contract serializer, which does not run constructors, can
        /// restore it.
        /// </summary>
        [DataMember]private T value;

        /// <summary>
        /// Initialises a new instance of the <see cref="EventArgs{T}" /> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public EventArgs(T value)
        {
            this.value = value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public T Value
        {
            get { return value; }
        }
    }

    /// <summary>
    /// Class for eventargs that have more than one argument passed
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="T1"></typeparam>
    public class EventArgs<T, T1> : System.EventArgs
    {
        /// <summary>
        /// Unlike EventArgs&lt;T&gt;, this type has no data-contract attributes, so its values take
        /// no part in data-contract serialization.
        /// </summary>
        private readonly T value;
        private readonly T1 value1;

        public EventArgs(T value, T1 value1)
        {
            this.value = value;
            this.value1 = value1;
        }

        public T Value
        {
            get { return value; }
        }

        public T1 Value1
        {
            get { return value1; }
        }
    }

    /// <summary>
    /// Class for eventargs that have more than one argument passed
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    public class EventArgs<T, T1, T2> : System.EventArgs
    {
        private readonly T value;
        private readonly T1 value1;
        private readonly T2 value2;

        public EventArgs(T value, T1 value1, T2 value2)
        {
            this.value = value;
            this.value1 = value1;
            this.value2 = value2;
        }

        public T Value
        {
            get { return value; }
        }

        public T1 Value1
        {
            get { return value1; }
        }

        public T2 Value2
        {
            get { return value2; }
        }
    }

    /// <summary>
    /// Pairs an identifier with an untyped value. Nothing ties the value's type to Id.
    /// </summary>
    public class EventArgsId<T> : System.EventArgs
    {
        private readonly object value;
        private readonly T id;
        private readonly bool forceEvent;

        /// <summary>
        /// Initialises a new instance of the <see cref="EventArgsId{T}" /> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="value">The value.</param>
        public EventArgsId(T id, object value)
        {
            this.id = id;
            this.value = value;
        }

        /// <summary>
        /// Use this overload to set ForceEvent; the two-argument constructor always leaves it
        /// false.
        /// </summary>
        public EventArgsId(T id, object value, bool forceEvent)
        {
            this.id = id;
            this.value = value;
            this.forceEvent = forceEvent;
        }


        public T Id
        {
            get { return id; }
        }

        public object ValueObject
        {
            get { return value; }
        }

        public bool ForceEvent
        {
            get { return forceEvent; }
        }
    }
}
