namespace IxbeVel.Pmm.Interface
{
    using System;
    using System.Collections.Generic;
    using NorsaVel.Utilities;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// The Descriptor object of the Pmm module
    /// </summary>
    /// <typeparam name="T">Specifies the kind of ModelId this descriptor is refering to.</typeparam>
    public class Descriptor<T> : EquatableObject<Descriptor<T>> where T : AggregateId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Descriptor{T}" /> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="sessionStartTime">The session start time.</param>
        public Descriptor(T id, DateTime sessionStartTime)
        {
            // Id and SessionStartTime are the only two values Reflect feeds to equality, so two
            // descriptors with the same id and start time count as equal.
            Id = id;
            SessionStartTime = sessionStartTime;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public T Id
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the session start time.
        /// </summary>
        /// <value>
        /// The session start time.
        /// </value>
        public DateTime SessionStartTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Reflects this instance for Equatable.
        /// </summary>
        /// <returns>Equatable List of self</returns>
        protected override IEnumerable<object> Reflect()
        {
            // Equality is built from this list in this order; a member added to the class but left
            // out here is ignored when descriptors are compared.
            return new List<object> { Id, SessionStartTime };
        }

        /// <summary>
        /// Gets a value indicating whether this instance is immutable (and therefore acts like a ValueObject).
        /// </summary>
        protected override bool Immutable
        {
            // Returning true marks the descriptor as a value object, so no setter beyond the
            // constructor should change Id or SessionStartTime once it is built.
            get { return true; }
        }
    }
}
