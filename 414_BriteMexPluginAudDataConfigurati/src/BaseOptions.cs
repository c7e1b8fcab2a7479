using System;
using System.Reflection;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;
using BriteMex.Plugin;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
   
    /// <summary>
    /// Base class to be used as a base for the others options objects
    /// <para>Immplemnts base functionality for the initailize method.</para>
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public abstract class BaseOptions<A> : GlobalizedObject, IBaseOptions
    {
        #region Constructor

        /// <summary>
        /// While true, all Notify paths return early; Initialize sets it during bulk copies so one
        /// notification is raised at the end instead of one per property.
        /// </summary>
        protected bool suppressEvents;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseOptions&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="defaultNotification">The default notification.</param>
        public BaseOptions(A defaultNotification)
        {
            this.defaultNotification = defaultNotification;
        }
        #endregion

        /// <summary>
        /// Occurs when all options changed.
        /// </summary>
        public event EventHandler OptionsChanged;

        /// <summary>
        /// Occurs immediately before any change of the property occurs.
        /// </summary>
        public virtual event EventHandler<BriteMex.Plugin.EventArgs<A>> IdentifiedOptionChanged;

        /// <summary>
        /// Handles the OptionsChanged event of childclasses, which depends on base...
        /// <para>just like this...</para>
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void HandleOptionsChanged(object sender, EventArgs e)
        {
            // we have been notified about some sub configuration having changed
            // We take the carte blanche and assume that good programming practices
            // have been observed in the lower layers and even though multiple changes
            // take place in one transaction, there is no reason to assume that (sub) order 
            // of signals cannot (actually should not) reach any deeper.
            this.Notify(e);
        }

        /// <summary>
        /// field/variable to store default notification
        /// </summary>
        private readonly A defaultNotification;

        /// <summary>
        /// Sets the value (of destination) to the specified value. Only issues notifications when the value changes.
        /// </summary>
        /// <typeparam name="T">The return type.</typeparam>
        /// <param name="destination">The destination.</param>
        /// <param name="source">The source.</param>
        /// <param name="notificationID">The notification ID.</param>
        protected void SetAndNotify<T>(ref T destination, T source, A notificationID)
        {
            bool isDifferenceDetected;

            // Both-null is treated as unchanged, so no event is raised.
            if (destination == null && source == null)
            {
                // This is a must. Otherwise the .Equals will throw an exception if all this is null.
                isDifferenceDetected = false;
            }
            else if (destination == null || source == null)
            {
                // this is also a must. A null and not null cannot be compared
                isDifferenceDetected = true;
            }
            else
            {
                // we can now use compare.
                // Note: It is important that all objects that you may wish to assign
                // respects the ".Equals" idiom. Read up on a "deep" equals method and make
                // sure an equals actually compare all data members that are interesting.
                isDifferenceDetected = !destination.Equals(source);
            }

            // The value is stored only when it differs, so equal assignments neither write nor
            // notify.
            if (isDifferenceDetected)
            {
                destination = source;
                this.Notify(notificationID);
            }
        }

        /// <summary>
        /// Sets the and notify.
        /// </summary>
        /// <param name="destination">The dest.</param>
        /// <param name="source">The source.</param>
        /// <param name="minValue">The min value.</param>
        /// <param name="maxValue">The max value.</param>
        /// <param name="notificationID">The notification ID.</param>
        protected void SetAndNotify(ref int destination, int source, int minValue, int maxValue, A notificationID)
        {
            // Out-of-range values throw before the field is touched, so the old value is kept.
            if (!CheckRange(source, minValue, maxValue))
            {
                ThrowRangeException(source.ToString(), source, minValue, maxValue);
            }

            SetAndNotify(ref destination, source, notificationID);
        }

        /// <summary>
        /// Sets the and notify.
        /// </summary>
        /// <param name="destination">The dest.</param>
        /// <param name="source">The source.</param>
        /// <param name="minValue">The min value.</param>
        /// <param name="maxValue">The max value.</param>
        /// <param name="notificationID">The notification ID.</param>
        protected void SetAndNotify(ref short destination, short source, int minValue, int maxValue, A notificationID)
        {
            if (!CheckRange(source, minValue, maxValue))
            {
                ThrowRangeException(source.ToString(), source, minValue, maxValue);
            }
            SetAndNotify(ref destination, source, notificationID);
        }

        /// <summary>
        /// Sets the and notify.
        /// </summary>
        /// <param name="destination">The dest.</param>
        /// <param name="source">The source.</param>
        /// <param name="minValue">The min value.</param>
        /// <param name="maxValue">The max value.</param>
        protected void SetAndNotify(ref int destination, int source, int minValue, int maxValue)
        {
            // This overload notifies with the default notification rather than a specific ID.
            if (!CheckRange(source, minValue, maxValue))
            {
                ThrowRangeException(source.ToString(), source, minValue, maxValue);
            }
            SetAndNotify(ref destination, source);
        }

        /// <summary>
        /// Sets the and notify.
        /// </summary>
        /// <param name="destination">The dest.</param>
        /// <param name="source">The source.</param>
        protected virtual void SetAndNotify<T>(ref T destination, T source)
        {
            // If the object values differ we have a dirty situation and should notify people.
            // The != operator compares pointers (references) and not values. USE .Equals exclusively.

            var isDifferenceDetected = !object.Equals(destination, source);

            // The value is assigned even when Equals reports no difference; only the notification
            // depends on it. Null values are compared without calling Equals on them, as in the
            // overload that takes an ID.
            destination = source;
            if (isDifferenceDetected)
            {
                this.Notify();
            }
        }

        /// <summary>
        /// Notifies the object changed for the selected notificationID.
        /// This sets the (inherited) bit for dirty bool, and it fires the events indicating it too.
        /// </summary>
        /// <param name="notificationID">The notification ID.</param>
        protected virtual void Notify(A notificationID)
        {
            // BasicNotification options carry no identifiers, so an ID-based notify is refused for
            // them.
            if (typeof(A) == typeof(BasicNotification))
            {
                throw new ArgumentException("You must use the Notify() method for this type of option!");
            }
            
            if (this.suppressEvents)
            {
                OdsTrace.Instance.WriteVerbose("BaseOptions<" + this.ToString() + ">.Notify(" + notificationID + ") says: [suppressEvents == true]. I'm out of here");
                return;
            }

            // With no subscribers there is nothing to raise; an info trace records the skipped
            // event.
            if (this.OptionsChanged == null && this.IdentifiedOptionChanged == null)
            {
                OdsTrace.Instance.WriteInfo("BaseOptions<" + this.ToString() + ">.Notify(" + notificationID + ") says: No-one is listening for the OptionsChanged event! I\'m out of here");
                return;
            }

            // send all notifications for objects watching the BaseOptions
            if (this.OptionsChanged != null)
            {
                // Both events receive the same identifier but separate EventArgs instances.
                this.OptionsChanged(this, new BriteMex.Plugin.EventArgs<A>(notificationID));
            }

            // send all notifications for objects watching for the A type of notifications
            // tat is from _within_ the BaseOption (sub) types
            if (this.IdentifiedOptionChanged != null)
            {
                this.IdentifiedOptionChanged(this, new BriteMex.Plugin.EventArgs<A>(notificationID));
            }
        }

        /// <summary>
        /// Notifies the object changed. ( uses default notification ID )
        /// </summary>
        protected virtual void Notify()
        {
            // Routes through the identified path unless A is BasicNotification, which gets plain
            // EventArgs.Empty instead.
            if (typeof(A) != typeof(BasicNotification))
            {
                this.Notify(this.defaultNotification);
            }
            else
            {
                if (this.OptionsChanged != null && this.suppressEvents == false)
                {
                    this.OptionsChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Debugs the dump invocation list.
        /// </summary>
        /// <param name="text">The text.</param>
        public void debugDumpInvocationList(string text)
        {
            foreach (var listener in this.OptionsChanged.GetInvocationList())
            {
            }
        }

        /// <summary>
        /// Notifies the specified event arg.
        /// </summary>
        /// <param name="eventArg">The event arg.</param>
        protected virtual void Notify(System.EventArgs eventArg)
        {
            if (this.suppressEvents == true)
            {
                OdsTrace.Instance.WriteVerbose("BaseOptions<" + this.ToString() + ">.Notify() says: [suppressEvents == true]. I'm out of here");
                return;
            }

            // Forwarded args from a child may be of another notification type; then arg is null
            // and only OptionsChanged is raised.
            BriteMex.Plugin.EventArgs<A> arg = eventArg as BriteMex.Plugin.EventArgs<A>;

            if (this.OptionsChanged == null)
            {
                // Returns early only when no handler can receive these args:
                // IdentifiedOptionChanged needs a typed arg.
                if (this.IdentifiedOptionChanged == null || arg == null)
                {
                    OdsTrace.Instance.WriteInfo("BaseOptions<" + this.ToString() + ">.Notify() says: No-one is listening for the OptionsChanged event! I\'m out of here");
                    return;
                }
            }

            // send all notifications for objects watching the BaseOptions(
            if (this.OptionsChanged != null)
            {
                this.OptionsChanged(this, eventArg);
            }
            // send all notifications for objects watching for the A type of notifications
            // tat is from _within_ the BaseOption (sub) types
            if (this.IdentifiedOptionChanged != null && arg != null)
            {
                this.IdentifiedOptionChanged(this, arg);
            }
        }

        /// <summary>
        /// Forces to step size.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="stepSize">Size of the step.</param>
        /// <param name="defaultValue">The default value.</param>
        static internal int ForceToStepSize(int value, int stepSize, int defaultValue)
        {
            // Snaps to the nearest step counted from defaultValue; for example value 7, step 5,
            // default 0 gives 5, while value 8 gives 10. A step of zero or less returns the value
            // unchanged.
            if (stepSize > 0)
            {
                return defaultValue + (int)Math.Round((double)(value - defaultValue) / stepSize) * stepSize;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Checks the range.
        /// </summary>
        /// <param name="actual">The actual.</param>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        static internal bool CheckRange(int actual, int min, int max)
        {
            // Both bounds are inclusive.
            return (actual >= min) && (actual <= max);
        }

        /// <summary>
        /// Throws the string length exception.
        /// </summary>
        /// <param name="minValue">The min value.</param>
        /// <param name="maxValue">The max value.</param>
        static internal void ThrowStringLengthException(object minValue, object maxValue)
        {
            string text = String.Format(StringResource.StringLength, minValue, maxValue);
            throw new ArgumentOutOfRangeException(null, text);
        }

        /// <summary>
        /// Throws the range exception.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <param name="minValue">The min value.</param>
        /// <param name="maxValue">The max value.</param>
        static public void ThrowRangeException(string parameter, object value, object minValue, object maxValue)
        {
            string text = String.Format(StringResource.MinMax, minValue, maxValue);
            throw new ArgumentOutOfRangeException(null, text);
        }

        /// <summary>
        /// Copies the elements.
        /// </summary>
        /// <param name="dest">The dest.</param>
        /// <param name="src">The SRC.</param>
        /// <param name="type">The type.</param>
        static private void CopyElements(object dest, object src, Type type)
        {
            BindingFlags bindFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            foreach (PropertyInfo info in type.GetProperties(bindFlags))
            {
                // Only properties with both a getter and a setter are copied; get-only members are
                // skipped.
                if (info.CanRead == true && info.CanWrite == true)
                {
                    object readValue = info.GetValue(src, null);
                    // Child option objects are filled in place instead of being replaced, so their
                    // event wiring on dest survives.
                    if (readValue is IBaseOptions)
                    {
                        // if this is a child BaseOptions as well then make sure it initialized more deeply
                        Plugin.Aud.Data.Configuration.IBaseOptions baseOptions = info.GetValue(dest, null) as Plugin.Aud.Data.Configuration.IBaseOptions;
                        baseOptions.Initialize(readValue);
                    }
                    else
                    {
                        info.SetValue(dest, readValue, null);
                    }
                }
            }
        }

        /// <summary>
        /// Clones the specified clone me.
        /// </summary>
        /// <param name="cloneMe">The clone me.</param>
        protected internal object Clone<T>(T cloneMe) where T : IBaseOptions, new()
        {
            // Requires a parameterless constructor; the copy gets its values through Initialize.
            T cloneCopy = new T();
            cloneCopy.Initialize(cloneMe);
            return cloneCopy;
        }

        #region IObjectInitialize Members
        
        /// <summary>
        /// Initializes the object with the values from the given object 
        /// </summary>
        /// <param name="initialObject">The initial object.</param>
        public virtual void Initialize(object initialObject)
        {
            //init
            if (this == initialObject)
            {
                // Self-assignment and null input leave the object unchanged and raise nothing.
                return;
            }

            if (initialObject == null)
            {
                return;
            }

            // Events are suppressed during the per-property copy; the finally block makes sure
            // they are enabled again even if the copy throws.
            this.suppressEvents = true;

            try
            {
                // Requires the exact runtime type; a subtype or base type is rejected.
                if (initialObject.GetType() == this.GetType())
                {
                    CopyElements(this, initialObject, this.GetType());
                }
                else
                {
                    throw new ArgumentException(String.Format("Initialize object must be called with an object of type {0}", this.GetType()));
                }
            }
            finally
            {
                this.suppressEvents = false;
            }

            // Notify
            if (typeof(A) != typeof(BasicNotification))
            {
                // After a successful copy one summary notification is raised, whether or not any
                // value actually changed.
                this.Notify(this.defaultNotification);
            }
            else
            {
                this.Notify();
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creats a copy of itself.
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// Makes the property descriptions (texts, visibility) be read again, e.g. after the
        /// device or the running test changed.
        /// </summary>
        public void InvalidatePropertyCache()
        {
            TypeDescriptor.Refresh(this);
        }
        #endregion
    }
}
