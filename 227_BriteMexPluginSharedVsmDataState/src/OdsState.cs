/*
 * Holds one value per ear in a two-slot collection, slot 0 for left and slot 1 for right, created
 * filled with new T(). Reads and writes go by EarStates, and a write that changes a slot raises
 * Changed with the ear and the new value. Timestamps, ActionDatas and Bools are fixed
 * instantiations for dates, action data and flags.
 */
using System;
using System.Collections.ObjectModel;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	/// <summary>
	/// Generic container class for each ear/transducer type
	/// </summary>
	public class DualClass<T> : Collection<T>, Getter<T>  where T : new()
	{
		/// <summary>
		/// Payload of Changed: which ear was written and the value stored.
		/// </summary>
		public class Argument<TT> 
		{
            private readonly TT localValue;
            private readonly EarStates ear;

            public Argument( EarStates ear, TT newValue )
            {
                this.ear = ear;
                localValue = newValue;
			}

			public EarStates Ear {get {return ear;}}
			public TT Value {get {return localValue;}}
		}

        public event EventHandler<EventArgs<Argument<T>>> Changed;

		public DualClass()
		{
            base.Add(new T());
            base.Add(new T());
        }
        
        public T this [EarStates ear]
        {
            get
            {
                // Only Left and Right are accepted; any other EarStates throws
                // IndexOutOfRangeException.
                switch (ear)
                {
                    case EarStates.Left:
                        // base[0]: a literal 0 converts to EarStates (Undefined), so this[0] would
                        // call this indexer again and throw instead of reading the left slot.
                        return base[0];

                    case EarStates.Right:
                        // A literal 1 does not convert to EarStates, so this[1] resolves to the
                        // inherited int indexer and reads slot 1 directly.
                        return this[1];

                    default:
                        throw new IndexOutOfRangeException();
                }
            }
            set 
            {
                switch (ear)
                {
                    case EarStates.Left:
                        // Writing a value equal to the stored one changes nothing and raises no
                        // event.
                        if (!base[0].Equals(value))
                        {
                            base[0] = value;
                            if (Changed != null) Changed(this, new EventArgs<Argument<T>>(new Argument<T>( ear, value )));
                        }
                        return;

                    case EarStates.Right:
                        if (!this[1].Equals(value))
                        {
                            this[1] = value;
                            if (Changed != null) Changed(this, new EventArgs<Argument<T>>(new Argument<T>( ear, value )));
                        }
                        return;

                    default:
                        throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Forwards the Getter&lt;T&gt; read-only view to the ear indexer above.
        /// </summary>
        T Getter<T>.this[EarStates ear] {get {return this[ear];}}

        private void Add(T element)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Read-only per-ear access, so a caller can be handed a DualClass without being able to write
    /// to it.
    /// </summary>
    public interface Getter<T>
    {
        T this[EarStates ear] {get;}
    }

	/// <summary>
	/// Container class for the timestamp property.
	/// </summary>
	public class Timestamps : DualClass<DateTime>
	{
	}

    /// <summary>
    /// Container class for the ActionData property.
    /// </summary>
    public class ActionDatas : DualClass<IxbeVel.MeasurementMetaData.Interface.ActionData>
    {
    }

    /// <summary>
    /// Container class for bool based properties.
	/// </summary>
	public class Bools : DualClass<bool>
	{
	}
}
