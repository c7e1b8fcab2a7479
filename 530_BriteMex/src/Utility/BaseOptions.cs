/*
 * Provides a base for option objects that raise a change event, tagged with an identifier of type
 * A, whenever a stored value actually changes. Derived setters go through the SetAndNotify
 * overloads, which check a range or a string length, assign, and then call Notify, which reaches
 * OnOptionsChanged and the OptionsChangedId event unless events are suppressed. Initialize and
 * Clone copy values between instances by reflection through CopyElements, suppressing events
 * during the copy and sending one unspecified notification afterwards. SupressEvents and
 * ReleaseEvents let callers collapse many changes into that single notification.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using BriteMex.Plugin;
using NorsaVel.BinarySerializer;

namespace BriteMex.Utility {
    [TypeConverter(typeof(PropertySorter))]
    [DataContract]
    public abstract class BaseOptions<A> : GlobalizedObject, IBaseOptions, ICloneable {
        /// <summary>
        /// XmlNamespaceDeclarations makes XmlSerializer write the namespaces held here as
        /// declarations on the serialized element; the constructor adds the single prefix it is
        /// given.
        /// </summary>
        [XmlNamespaceDeclarations]
        public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

        /// <summary>
        /// defaultNotification is the identifier used by every overload that takes none explicitly,
        /// and by NotifyUnspecified after Initialize and ReleaseEvents.
        /// </summary>
        public BaseOptions(A defaultNotification, string namespacePrefix, string namespaceRoot) {
            xmlns.Add(namespacePrefix, namespaceRoot);
            this.defaultNotification = defaultNotification;
        }

        public abstract object Clone();

        public event EventHandler<EventArgsId<A>> OptionsChangedId ;

        #region Value setting
        /// <summary>
        /// While true, unforced notifications are discarded rather than queued; only events with
        /// ForceEvent set get through OnOptionsChanged.
        /// </summary>
        protected bool suppressEvents = false;
        /// <summary>
        /// True only while Initialize is copying values from another instance.
        /// </summary>
        protected bool initializing = false;
        protected A defaultNotification;
        // SetAndNotify for selfdefined types.
        protected void SetAndNotify<T>(ref T destination, T source, A notificationID) {

            // The null test comes first because Equals cannot be called on a null destination:
            // null to null counts as no change, null to non-null as a change. For non-nullable
            // value types the null branch is never taken.
            bool notify;
            if (destination == null)
                notify = (source!= null);
            else
                notify = !(destination.Equals(source));               

            // Assigning before notifying means handlers that read the property already see the new
            // value.
            destination = source;
            if (notify)
                Notify(notificationID, destination);
        }

        /// <summary>
        /// Same change test as SetAndNotify, but the event is marked forced, so it reaches handlers
        /// even while suppressEvents is true.
        /// </summary>
        protected void SetAndForceNotify<T>(ref T destination, T source, A notificationID) {
            bool notify;
            if (destination == null)
                notify = (source != null);
            else
                notify = !(destination.Equals(source));

            destination = source;
            if (notify)
                Notify(notificationID, destination, true);
        }

        // with max Values
        protected void SetAndNotify<T>(ref T destination, T source, T minValue, T maxValue, A notificationID) where T : IComparable {
            // The range is inclusive at both ends: with min 0 and max 10, a source of 10 is stored
            // and 11 throws before destination is touched, so no event fires.
            if (!CheckRange(source, minValue, maxValue))
                ThrowRangeException(source.ToString(), source, minValue, maxValue);
            SetAndNotify(ref destination, source, notificationID);
        }

        // with max Values, also used for Properties in Controls
        protected void SetAndNotify<T>(Func<T> destinationGetter, Action<T> destinationSetter, T source, A notificationID,
            T minValue, T maxValue) where T : IComparable {
            // Validation runs before the getter or setter is called, so a rejected value leaves
            // the target, which may be a control property, unchanged.
            if (!CheckRange(source, minValue, maxValue))
                ThrowRangeException(source.ToString(), source, minValue, maxValue);
            SetAndNotify(destinationGetter, destinationSetter, source, notificationID);
        }

        // also used for Properties in Controls
        protected void SetAndNotify<T>(Func<T> destinationGetter, Action<T> destinationSetter, T source, A notificationID) where T : IComparable {
            // Works through delegates so the stored value can live outside this object. The getter
            // is called again after the setter, so the event carries whatever the target holds
            // after assignment, which can differ from source if the setter adjusts the value.
            bool notify;
            if (destinationGetter() == null)
                notify = (source != null);
            else
                notify = !(destinationGetter().Equals(source));

            destinationSetter(source);
            if (notify)
                Notify(notificationID, destinationGetter());
        }

        //with MinMax values and default Notification
        protected void SetAndNotify<T>(ref T destination, T source, T minValue, T maxValue) where T : IComparable {
            SetAndNotify<T>(ref destination, source, minValue, maxValue, defaultNotification);
        }

        //for strings with length. 
        protected void SetAndNotify(ref string destination, string source, int maxChars, A notificationID) {
            // A null string skips the length test and is accepted; a string of exactly maxChars
            // characters passes, and one more character throws.
            if (source != null) {
                if (source.Length > maxChars)
                    ThrowMaxCharException(maxChars);
            }
            SetAndNotify(ref destination, source, notificationID);
        }

        protected void SetAndNotify(ref string destination, string source, int maxChars) {
            SetAndNotify(ref destination, source, maxChars, defaultNotification);
        }

        //with default Notification
        protected virtual void SetAndNotify<T>(ref T destination, T source) {
            SetAndNotify(ref destination, source, defaultNotification);
        }

        private void ThrowMaxCharException(int maxChars) {
            // The message is formatted from a resource string with maxChars as its only argument;
            // no parameter name is supplied.
            throw new ArgumentOutOfRangeException(null, String.Format(BaseOptionsStrings.strStringTooLong, maxChars));
        }

        #endregion

        #region Notification

        /// <summary>
        /// Being public, it lets code outside the class raise a change with any identifier and
        /// value, still subject to suppression.
        /// </summary>
        public virtual void Notify(A notificationID, object value) {
            OnOptionsChanged(new EventArgsId<A>(notificationID, value));
        }

        protected virtual void Notify(A notificationID, object value, bool forceEvent) {
            OnOptionsChanged(new EventArgsId<A>(notificationID, value, forceEvent));
        }
        /// <summary>
        /// Used after bulk changes where no single property identifies what changed; both callers
        /// here pass the options object itself as the value.
        /// </summary>
        protected virtual void NotifyUnspecified(object value) {
            Notify(defaultNotification, value);
        }

        //intern functions collecting/delegating events etc.
        public void debugDumpInvocationList(string text) {
            foreach (Delegate eh in OptionsChangedId.GetInvocationList()) {
            }
        }

        // general
        protected virtual void Notify(EventArgsId<A> notificationID) {
            OnOptionsChanged(notificationID);
        }

        /// <summary>
        /// Events are dropped while suppressEvents is set unless the arguments request ForceEvent;
        /// with no subscribers nothing happens.
        /// </summary>
        private void OnOptionsChanged(EventArgsId<A> notificationID) {
            if (!suppressEvents || notificationID.ForceEvent) {
                if (OptionsChangedId != null)
                    OptionsChangedId(this, notificationID);
            }
        }

        #endregion

        #region Some helpful functions for parameter checking

        /// <summary>
        /// Snaps value to the grid of multiples of stepSize counted from defaultValue. Example:
        /// value 18, stepSize 5, defaultValue 2 gives 2 + round(3.2) * 5 = 17. Math.Round rounds
        /// halves to even, so value 10, stepSize 4, defaultValue 0 gives round(2.5) = 2, hence 8. A
        /// stepSize of zero or less returns value unchanged.
        /// </summary>
        internal static int ForceToStepSize(int value, int stepSize, int defaultValue) {
            if (stepSize > 0)
                return defaultValue + (int)Math.Round((double)(value - defaultValue) / stepSize) * stepSize;
            return value;
        }

        #region CheckRange
        /// <summary>
        /// Inclusive on both bounds; CompareTo means T's own ordering decides, such as
        /// ordinal-or-culture rules for strings as that type defines them.
        /// </summary>
        public static bool CheckRange<T>(T actual, T min, T max) where T : IComparable {
            return ((actual.CompareTo(min) >= 0) && (actual.CompareTo(max) <= 0));
        } 

        /// <summary>
        /// Any comparison with NaN is false, so a NaN actual is reported as out of range.
        /// </summary>
        internal static bool CheckRange(double actual, double min, double max) {
            return ((actual >= min) && (actual <= max));
        }

        #endregion

        #region Exceptions
        public static void ThrowStringLengthException(object minValue, object maxValue) {
            string message = String.Format(BaseOptionsStrings.StringLength, minValue, maxValue);
            throw new ArgumentOutOfRangeException(null, message);
        }

        public static void ThrowRangeException(string parameter, object value, object minValue, object maxValue) {
            // The message is built from the MinMax resource string with the two bounds as its
            // arguments.
            string message = String.Format(BaseOptionsStrings.MinMax, minValue, maxValue);
            throw new ArgumentOutOfRangeException(null, message);
        }

        /// <summary>
        /// Appends each valid option's display text from EnumTypeConverter, each followed by a
        /// comma and a space.
        /// </summary>
        public static void ThrowRangeException<T>(string parameter, T value, T[] validOptions) {
            string message = BaseOptionsStrings.OnlyFollowingValuesAllowed;
            foreach (T t in validOptions) {
                message += EnumTypeConverter.ConvertToString<T>(t);
                message += ", ";
            }
            throw new ArgumentOutOfRangeException(null, message);
        }
        #endregion
        #endregion
        #region helpers

        #region Cull same Names and clone

        public static void CopyElements(object output, object input, Type type) {
            CopyElements(output, input, type, false);
        }

        /// <summary>
        /// Copies every readable and writable instance property, public or not, that type exposes,
        /// from input to output. Properties carrying XmlIgnore are skipped unless ignoreXmlIgnore
        /// is true. Indexers are copied element by element, nested IBaseOptions values are loaded
        /// into the output's existing instance, and all other values are assigned directly.
        /// </summary>
        public static void CopyElements(object output, object input, Type type, bool ignoreXmlIgnore) {
            foreach (PropertyInfo pi in type.GetProperties(
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                bool skipXmlIgnored = false;
                if ((pi.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length > 0) && (!ignoreXmlIgnore)) {
                    skipXmlIgnored = true;
                }
                if (pi.CanRead && pi.CanWrite && !skipXmlIgnored) {
                    ParameterInfo[] piParams = pi.GetIndexParameters();
                    int numIndexes = piParams.Length;
                    if (numIndexes > 0) {
                        // performance. We count only one index. And strongly prefer an indexer with an "int" first Argument
                        // else, we have to count the members each time.
                        Nullable<int> count = GetCount(type, input);
                        // Fast path: type has an int Count and the indexer takes one parameter
                        // that accepts an int, so elements are read by position; with Count 3,
                        // indexes 0, 1 and 2 are copied.
                        if ((count != null) && (numIndexes == 1) 
                                && (piParams[0].ParameterType.IsAssignableFrom(typeof(int)))) {
                            object[] indexArg = new object[] { 0};
                            for (int i = 0; i < count; i++) {
                                indexArg[0] = i;
                                object o = pi.GetValue(input, indexArg);
                                SetIndexedValue(output, type, pi, indexArg, o);
                            }
                        }
                        else {
                            // Fallback: enumerate input and number its items from 0. If input is
                            // not enumerable, or the indexer does not take exactly one int, the
                            // indexer is left uncopied.
                            if (input is IEnumerable) {
                                if ((numIndexes == 1) && (piParams[0].ParameterType == typeof(int))) {
                                    int j = 0;
                                    object[] indexArg = new object[1];
                                    foreach (object o in ((IEnumerable)input)) {
                                        indexArg[0] = j++;
                                        SetIndexedValue(output, type, pi, indexArg, o);
                                    }
                                }
                            }
                        }
                    }
                    else {
                        object value = pi.GetValue(input, null);
                        // Nested options are not replaced by reference; the output's current
                        // instance loads the values, so output must already hold a non-null
                        // instance of the same or a base type, or the cast or Initialize call
                        // throws.
                        if (value is IBaseOptions ) {
                            ((IBaseOptions)pi.GetValue(output, null)).Initialize(value, ignoreXmlIgnore);
                        }
                        else {
                            pi.SetValue(output, value, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writing through the indexer can throw, for example on a List&lt;T&gt; shorter than the
        /// index; any exception then falls back to an Add method, so an empty list is filled by
        /// appending.
        /// </summary>
        protected static void SetIndexedValue(object output, Type type, PropertyInfo pi, object[] indexArg, object o) {           
                    try {
                        pi.SetValue(output, o, indexArg);
                    }
                    catch {
                        TryAdd(output, type, o);
                    }
        }

        /// <summary>
        /// Looks up a public method named Add and invokes it only when it has one parameter whose
        /// type equals the value's runtime type exactly, so a value of a derived type is refused.
        /// Returns false instead of throwing when a check or the call fails.
        /// </summary>
        private static bool TryAdd(object destination, Type destinationType, object value) {
            MethodInfo mi = destinationType.GetMethod("Add");
            if (mi == null)
                return false;
            ParameterInfo[] pi = mi.GetParameters();
            if (pi.Length != 1)
                return false;
            if (pi[0].ParameterType != value.GetType())
                return false;
            try {
                mi.Invoke(destination, new object[] { value });
            }
            catch (Exception ){
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null when type has no Count property or its type cannot take an int, which sends
        /// CopyElements to the enumeration path.
        /// </summary>
        protected static Nullable<int> GetCount(Type type, object input) {
            PropertyInfo pi = type.GetProperty("Count");
            if (pi == null)
                return null;
            if (!pi.PropertyType.IsAssignableFrom(typeof(int)))
                return null;
            return (int)pi.GetValue(input, null);
        }

        /// <summary>
        /// Creates a fresh T and loads every property from cloneMe, XmlIgnore ones included; the
        /// notification raised by that Initialize reaches nobody because the new instance has no
        /// subscribers yet.
        /// </summary>
        protected internal object Clone<T>(T cloneMe) where T : IBaseOptions, new() {
            T clone = new T();
            clone.Initialize(cloneMe, true);
            return clone;
        }

        #endregion

        #region release and suppress Events
        public void SupressEvents() {
            suppressEvents = true;
        }

        /// <summary>
        /// Only an actual release of suppression sends the single summarizing notification; calling
        /// this when not suppressed does nothing.
        /// </summary>
        public void ReleaseEvents() {
            if (suppressEvents) {
                    suppressEvents = false;
                    NotifyUnspecified(this);
            }
        }

        #endregion

        public override bool Equals(object obj){
            return Equals(obj, false);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// Comparison is delegated to BaseOptionTools.CompareElements over the properties of this
        /// object's runtime type, with the same XmlIgnore flag that CopyElements takes.
        /// </summary>
        public bool Equals(object obj, bool ignoreXmlIgnore) {
            return BaseOptionTools.CompareElements(this, obj, GetType(), ignoreXmlIgnore);
        }

        public virtual void Initialize(object initialObject) {
            Initialize(initialObject, false);
        }

        /// <summary>
        /// Events are suppressed during the copy so per-property setters fire nothing. The finally
        /// block clears both flags even if the type check or the copy throws, and NotifyUnspecified
        /// runs only on success. suppressEvents ends false even if SupressEvents was in effect
        /// before the call.
        /// </summary>
        public virtual void Initialize(object initialObject, bool ignoreXmlIgnore) {
            suppressEvents = true;
            initializing = true;
            try {
                // Accepts the same runtime type or a subclass of it and rejects a base-class or
                // unrelated instance; a null initialObject fails here with NullReferenceException.
                if ((initialObject.GetType() != GetType()) && (!(initialObject.GetType().IsSubclassOf(GetType())))) {
                    throw new ArgumentException(String.Format(
                        "Initialize object must be called with an object of type {0}", GetType()));
                }
                // Copies by this object's type, so properties that exist only on a subclass of
                // initialObject are not copied.
                BaseOptions<A>.CopyElements(this, initialObject, GetType(), ignoreXmlIgnore);
            }
            finally {
                suppressEvents = false;
                initializing = false;
            }
            NotifyUnspecified(this);
        }
        #endregion


    }


    public abstract class ExpandableOption<T> : BaseOptions<T> {
        public ExpandableOption(T defaultNotification, string namespacePrefix, string namespaceRoot) : base (defaultNotification, namespacePrefix, namespaceRoot) {}
        /// <summary>
        /// TitleString defaults to the runtime class name, and Browsable(false) keeps it out of
        /// property grids.
        /// </summary>
        [Browsable(false)]
        public virtual string TitleString { get { return GetType().Name; } }
    }

    public class OnOffConverter : BoolTypeConverterBase {
        /// <summary>
        /// Points the shared bool converter at the BaseOptionsStrings resources with the Off and On
        /// entry names.
        /// </summary>
        public OnOffConverter() : base(typeof(BriteMex.Utility.BaseOptionsStrings), "Off", "On" ) { }
    }

    public class YesNoConverter : BoolTypeConverterBase {
        public YesNoConverter() : base(typeof(BriteMex.Utility.BaseOptionsStrings), "No", "Yes") { }
    }
}
