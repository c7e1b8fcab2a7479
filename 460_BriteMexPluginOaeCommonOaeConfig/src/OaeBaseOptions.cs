/*
 * Option objects keep each property either in a local field or in a remote configuration,
 * depending on the client type and on whether a configuration is attached. Property getters go
 * through GetPropertyValue and setters through the SetPropertyValue overloads. The setters check,
 * store or forward the value, then raise a ConfigPropertyInfo change record carrying the option's
 * index. Change records reach the registered parent handlers through NotificationHandler; during
 * Initialize they are buffered and delivered afterwards as one list. SetClientType and
 * SetConfiguration push the new value down to nested options through reflection before storing it
 * here.
 */
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Diagnostics;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    [DataContract]
    public abstract class OaeBaseOptions<A> : BaseOptions<A>, IPopulateValue<ClientType>,
        IPopulateValue<IConfigurationBase>, IInitializable
    {
        /// <summary>
        /// When null, every read and write works on the local backing field, whatever the client
        /// type.
        /// </summary>
        protected internal IConfigurationBase configuration;
        /// <summary>
        /// Decides whether reads and writes go to the remote configuration (Client,
        /// ClientReadLocal) or stay local.
        /// </summary>
        protected internal ClientType clientType;
        /// <summary>
        /// True only while an Initialize call runs; it switches NotificationHandler from forwarding
        /// to buffering.
        /// </summary>
        private bool collectPropertyChanges = false;
        /// <summary>
        /// Buffer of change records collected during Initialize; it is null when nothing was
        /// collected and reset to null at the start of each Initialize.
        /// </summary>
        private List<ConfigPropertyInfo> changedProperties;

        public override abstract object Clone();

        /// <summary>
        /// Only non-null handlers are added, but duplicates are not filtered, so a handler added
        /// twice is called twice per notification.
        /// </summary>
        private List<Action<List<ConfigPropertyInfo>>> parentNotificationHandlers = new List<Action<List<ConfigPropertyInfo>>>();

        /// <summary>
        /// A null parent handler is simply not registered; handlers can be added later through
        /// AddParentNotificationHandler.
        /// </summary>
        public OaeBaseOptions(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler, A defaultNotification = default(A)) :
            base(defaultNotification, "Oae", "BriteMex.Plugin.Oae.Configuration")
        {
            this.configuration = configuration;

            this.clientType = clientType;

            if (parentNotificationHandler != null)
            {
                parentNotificationHandlers.Add(parentNotificationHandler);
            }
        }

        /// <summary>
        /// Only a Client with a configuration reads remotely, using this option's index; such a
        /// Client with no configurationId gets default(T), not the local field. ClientReadLocal and
        /// the other client types, and any option without a configuration, return the local field,
        /// which the ref parameter only reads.
        /// </summary>
        protected internal T GetPropertyValue<T>(ref T value, ConfigurationId? configurationId)
        {
            if (configuration != null)
            {
                if (clientType == ClientType.Client)
                {
                    if (configurationId != null)
                    {
                        // IIndexable options report their position in a collection; all others use
                        // 0, and the same rule is used for every change record.
                        int index = (this is IIndexable) ? ((IIndexable)this).Index : 0;

                        return GetRemoteProperty<T>((ConfigurationId)configurationId, index);
                    }
                    return default(T);
                }
                else
                {
                    return value;
                }
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Casts the remote NewValue straight to T, so a remote value of another type throws
        /// InvalidCastException; a configuration must be attached.
        /// </summary>
        public T GetRemoteProperty<T>(ConfigurationId configurationId, int index)
        {
            OdsTrace.Instance.WriteVerbose("GetRemoteProperty " + configurationId + " index: " + index);

            return (T)configuration.GetProperty(configurationId, index).NewValue;
        }
        /// <summary>
        /// Turns on both bound checks, but they only apply on the local path with a configuration,
        /// and Compare treats bounds of another type as passing.
        /// </summary>
        protected void SetPropertyValue<T>(ref T destination, T newValue, ConfigurationId? configurationId, T minValue, T maxValue)
        {
            SetPropertyValue<T>(ref destination, newValue, configurationId, true, minValue, true, maxValue, null);
        }

        /// <summary>
        /// No bounds, only an optional length limit; with a limit of 10, an 11-character string
        /// throws StringLengthOutOfRangeException, but only on the local path with a configuration.
        /// </summary>
        protected void SetPropertyValue(ref string destination, string newValue, ConfigurationId? configurationId, int? maxStringLength = null)
        {
            SetPropertyValue<string>(ref destination, newValue, configurationId, false, String.Empty, false, String.Empty, maxStringLength);
        }

        /// <summary>
        /// No validation at all, only the change check and the notification.
        /// </summary>
        protected void SetPropertyValue<T>(ref T destination, T newValue, ConfigurationId? configurationId)
        {
            SetPropertyValue<T>(ref destination, newValue, configurationId, false, default(T), false, default(T), null);
        }

        void SetPropertyValue<T>(ref T destination, T newValue, ConfigurationId? configurationId, bool checkMinValue, T minValue, bool checkMaxValue, T maxValue, int? maxStringLength)
        {
            if (configuration != null)
            {
                // Remote path: the value is written remotely first, so if SetRemoteProperty
                // throws, nothing is stored locally and no change is reported. There is no
                // IsDifferent check here, so every set reports a change even when the value is
                // unchanged, and the local range and length checks are left to the remote side.
                if (clientType == ClientType.Client || clientType == ClientType.ClientReadLocal)
                {
                    if (configurationId != null)
                    {
                        SetRemoteProperty<T>(newValue, configurationId);
                        // ClientReadLocal reads from the local field, so it keeps a copy of what
                        // it has just written.
                        if (clientType == ClientType.ClientReadLocal)
                            destination = newValue;

                        int index = (this is IIndexable) ? ((IIndexable)this).Index : 0;

                        ConfigurationPropertyChanged(new ConfigPropertyInfo((ConfigurationId)configurationId, newValue, "", index));
                    }
                }
                else
                {
                    // Local path with a configuration: without a configurationId the value is not
                    // stored at all, and an unchanged value neither stores nor notifies.
                    if (configurationId != null && IsDifferent(destination, newValue))
                    {
                        // A nested options object is initialized in place from newValue instead of
                        // being replaced, so the existing instance is kept; no range checks apply
                        // on this branch.
                        if (destination is IBaseOptions)
                        {
                            (destination as IBaseOptions).Initialize(newValue);

                            int index = (this is IIndexable) ? ((IIndexable)this).Index : 0;

                            ConfigurationPropertyChanged(new ConfigPropertyInfo((ConfigurationId)configurationId, newValue, "", index));
                        }
                        else
                        {
                            // Checks run before the assignment, so a rejected value leaves
                            // destination untouched; with min 1 and max 10, a new value of 0 gives
                            // Compare(0, 1) < 0 and throws.
                            if (checkMinValue && Compare(newValue, minValue) < 0)
                                throw new ArgumentOutOfRangeExceptionEx(newValue, minValue, maxValue);
                            if (checkMaxValue && Compare(newValue, maxValue) > 0)
                                throw new ArgumentOutOfRangeExceptionEx(newValue, minValue, maxValue);
                            if (maxStringLength != null)
                            {
                                // A length limit is only meaningful for strings; any other T is
                                // rejected.
                                if (!(newValue is string))
                                    throw new ArgumentException("Argument must be of type string");
                                string s = newValue as string;
                                if (s.Length > maxStringLength)
                                    throw new StringLengthOutOfRangeException(s, maxStringLength.Value);
                            }
                            destination = newValue;

                            int index = (this is IIndexable) ? ((IIndexable)this).Index : 0;

                            ConfigurationPropertyChanged(new ConfigPropertyInfo((ConfigurationId)configurationId, newValue, "", index));
                        }
                    }
                }
            }
            else
            {
                // Without a configuration the value is only stored locally, and an unchanged value
                // is a no-op.
                if (IsDifferent(destination, newValue))
                {
                    destination = newValue;

                    // Only ClientReadLocal reports the change here, and only when a
                    // configurationId is given.
                    if (clientType == ClientType.ClientReadLocal && configurationId != null)
                    {
                        int index = (this is IIndexable) ? ((IIndexable)this).Index : 0;

                        ConfigurationPropertyChanged(new ConfigPropertyInfo((ConfigurationId)configurationId, newValue, "", index));
                    }
                }
            }
        }

        /// <summary>
        /// Nulls are equal only to each other, and enumerables are compared element by element,
        /// recursively; so two separate int arrays holding {1, 2} count as equal here, although
        /// their reference Equals differs.
        /// </summary>
        static bool IsDifferent(object destination, object source)
        {
            if (destination == null && source == null)
                return false;
            if (destination == null)
                return true;
            if (source == null)
                return true;
            if (destination is IEnumerable)
            {
                return !SequenceEqual((IEnumerable)destination, (IEnumerable)source);
            }
            return !destination.Equals(source);
        }

        /// <summary>
        /// Both sequences must have the same length and pairwise equal elements: for {1, 2} against
        /// {1, 2, 3} the loop passes, then b.MoveNext() is still true, so the result is false.
        /// </summary>
        static bool SequenceEqual(IEnumerable first, IEnumerable second)
        {
            IEnumerator a = first.GetEnumerator();
            IEnumerator b = second.GetEnumerator();
            while (a.MoveNext())
            {
                if (!b.MoveNext() || IsDifferent(a.Current, b.Current))
                    return false;
            }
            if (b.MoveNext())
                return false;

            IDisposable disposableFirst = a as IDisposable;
            if (disposableFirst != null)
                disposableFirst.Dispose();
            IDisposable disposableSecond = b as IDisposable;
            if (disposableSecond != null)
                disposableSecond.Dispose();

            return true;
        }

        /// <summary>
        /// Sends one change record at this option's index and maps a failed Status to an exception
        /// by ErrorCategory, mostly with the remote stack trace as inner exception message. NoError
        /// and categories not listed return without throwing. configurationId must have a value,
        /// since the cast to ConfigurationId throws InvalidOperationException otherwise.
        /// </summary>
        public void SetRemoteProperty<T>(T newValue, ConfigurationId? configurationId)
        {
            int index = (this is IIndexable) ? ((IIndexable)this).Index : 0;

            OdsTrace.Instance.WriteVerbose("SetRemoteProperty " + configurationId + " index: " + index);
            Status status = configuration.SetProperty(new ConfigPropertyInfo((ConfigurationId)configurationId, newValue, "", index));
            if (!status.Suceeded)
            {
                switch (status.Error)
                {
                    case ErrorCategory.NoError:
                        break;
                    case ErrorCategory.ArgumentError:
                        throw new ArgumentException(status.AdditionalInformation, status.StackTrace);
                    case ErrorCategory.NullReferenceError:
                        throw new NullReferenceException(status.AdditionalInformation, new Exception(status.StackTrace));
                    case ErrorCategory.InvalidOperationError:
                        throw new InvalidOperationException(status.AdditionalInformation, new Exception(status.StackTrace));
                    case ErrorCategory.UnknownError:
                        // The additional information may be the resource key of a localized message
                        string outerMessage = StringResource.ResourceManager.GetString(status.AdditionalInformation);
                        if (outerMessage != null)
                        {
                            throw new Exception(outerMessage, new Exception(status.StackTrace));
                        }
                        throw new Exception(status.AdditionalInformation, new Exception(status.StackTrace));
                    // The reported minimum and maximum are attached to the exception through
                    // IndexOutOfRangeEx before it is thrown.
                    case ErrorCategory.IndexOutOfRangeError:
                        IndexOutOfRangeException ioee = new IndexOutOfRangeException(status.AdditionalInformation, new Exception(status.StackTrace));
                        IndexOutOfRangeEx.MinIndex(ioee, status.MinValue);
                        IndexOutOfRangeEx.MaxIndex(ioee, status.MaxValue);
                        throw ioee;
                    case ErrorCategory.RangeError:
                        // Range failures are handed to ThrowRangeException with the value's text
                        // and the remote bounds.
                        ThrowRangeException(newValue.ToString(), newValue, status.MinValue, status.MaxValue);
                        break;
                    // The message is built from the actual length and the remote maximum, e.g. 12
                    // characters against a maximum of 10.
                    case ErrorCategory.StringLengthOutOfRangeError:
                        if (!(newValue is string))
                            throw new ArgumentException("Argument must be of type string");
                        string s = newValue as string;
                        string msg = String.Format(StringResource.strStringContainsTooManyCharacters, s.Length, status.MaxValue);
                        throw new ArgumentOutOfRangeException(null, msg);
                }       
            }
        }

        /// <summary>
        /// A null destination just takes the source reference. Otherwise destination must implement
        /// IInitializable, or the cast throws, and it copies from source in place, keeping the
        /// existing instance.
        /// </summary>
        protected void Initialize<T>(ref T destination, T source, bool ignoreXmlIgnore = false)
        {
            if (destination == null)
            {
                destination = source;
            }
            else
            {
                ((IInitializable)destination).Initialize(source, ignoreXmlIgnore);
            }
        }

        /// <summary>
        /// Returns 0, which counts as within range, when the types differ or the value is not
        /// IComparable; so an int 5 compared with a long bound of 1 passes the minimum check.
        /// </summary>
        int Compare(object o1, object o2)
        {
            if (o1.GetType() != o2.GetType())
                return 0;
            if (o1 is IComparable)
                return ((IComparable)o1).CompareTo(o2);
            return 0;
        }

        /// <summary>
        /// Initializes the options from the specified object and passes the
        /// collected property changes on to the parent notification handlers.
        /// </summary>
        /// <param name="initialObject">The initial object.</param>
        public override void Initialize(object initialObject)
        {
            // Buffering is on for the whole base initialization, so the records produced by the
            // setters it drives come out as one combined list. Clearing the buffer first keeps an
            // earlier session's records from being resent. The finally block resets the flag and
            // delivers what was collected even if base.Initialize throws, before the exception
            // propagates. If nothing changed, no handler is called.
            collectPropertyChanges = true;
            changedProperties = null;
            try
            {
                base.Initialize(initialObject);
            }
            finally
            {
                collectPropertyChanges = false;
                if (changedProperties != null)
                {
                    NotifyParentNotificationHandlers(changedProperties);
                }
            }
        }
        /// <summary>
        /// Initializes the options from the specified object and passes the
        /// collected property changes on to the parent notification handlers.
        /// </summary>
        /// <param name="initialObject">The initial object.</param>
        public override void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            // Same buffering and delivery as the one-argument overload, passing ignoreXmlIgnore
            // through.
            collectPropertyChanges = true;
            changedProperties = null;
            try
            {
                base.Initialize(initialObject, ignoreXmlIgnore);
            }
            finally
            {
                collectPropertyChanges = false;
                if (changedProperties != null)
                {
                    NotifyParentNotificationHandlers(changedProperties);
                }
            }
        }

        /// <summary>
        /// The single entry point for change records: this object's setters reach it through
        /// ConfigurationPropertyChanged. Its signature matches the parent handler delegate, so it
        /// can also be passed as the parent handler of nested options.
        /// </summary>
        protected void NotificationHandler(List<ConfigPropertyInfo> configPropertyInfoList)
        {
            if (collectPropertyChanges)
            {
                if (changedProperties == null)
                {
                    changedProperties = new List<ConfigPropertyInfo>();
                }
                changedProperties.AddRange(configPropertyInfoList);
            }
            else
            {
                NotifyParentNotificationHandlers(configPropertyInfoList);
            }
        }

        /// <summary>
        /// Handlers run in registration order, and each receives the same list instance.
        /// </summary>
        protected void NotifyParentNotificationHandlers(List<ConfigPropertyInfo> configPropertyInfoList)
        {
            foreach (Action<List<ConfigPropertyInfo>> parentNotificationHandler in parentNotificationHandlers)
            {
                if (parentNotificationHandler != null)
                {
                    parentNotificationHandler(configPropertyInfoList);
                }
            }
        }

        /// <summary>
        /// Wraps one record in a list so that single changes and buffered batches share the same
        /// path.
        /// </summary>
        protected void ConfigurationPropertyChanged(ConfigPropertyInfo propertyInfo)
        {
            NotificationHandler(new List<ConfigPropertyInfo>() { propertyInfo });
        }

        #region IPopulateValue
        /// <summary>
        /// These explicit implementations let PopulateValue reach nested options through
        /// IPopulateValue&lt;T&gt;, which makes the propagation recursive.
        /// </summary>
        void IPopulateValue<ClientType>.SetValue(ClientType value)
        {
            SetClientType(value);
        }

        void IPopulateValue<IConfigurationBase>.SetValue(IConfigurationBase value)
        {
            SetConfiguration(value);
        }
        #endregion

        /// <summary>
        /// Sets the client type.
        /// </summary>
        /// <param name="value">The client type.</param>
        public void SetClientType(ClientType value)
        {
            // Nested options receive the value before this object stores it.
            PopulateValue<ClientType>(this, value);
            clientType = value;
        }

        /// <summary>
        /// Sets the configuration.
        /// </summary>
        /// <param name="value">The configuration.</param>
        public void SetConfiguration(IConfigurationBase value)
        {
            // As with the client type, nested options receive the configuration first.
            PopulateValue<IConfigurationBase>(this, value);
            configuration = value;
        }

        /// <summary>
        /// Add a parent notification handler.
        /// </summary>
        /// <param name="parentNotificationHandler">Parent notification handler.</param>
        public void AddParentNotificationHandler(Action<List<ConfigPropertyInfo>> parentNotificationHandler)
        {
            if (parentNotificationHandler != null)
            {
                parentNotificationHandlers.Add(parentNotificationHandler);
            }
        }
        /// <summary>
        /// Remove a parent notification handler.
        /// </summary>
        /// <param name="parentNotificationHandler">Parent notification handler.</param>
        public void RemoveParentNotificationHandler(Action<List<ConfigPropertyInfo>> parentNotificationHandler)
        {
            // If the handler was added more than once, only one registration is removed; a handler
            // that is not registered is ignored.
            if (parentNotificationHandler != null && parentNotificationHandlers.Contains(parentNotificationHandler))
            {
                parentNotificationHandlers.Remove(parentNotificationHandler);
            }
        }

        /// <summary>
        /// Get the configuration.
        /// </summary>
        /// <returns></returns>
        public IConfigurationBase GetConfiguration()
        {
            return configuration;
        }

        /// <summary>
        /// Runs the callbacks for setting the clientType and the configuration
        /// on any of the properties of target that are OaeBaseOptions subclasses
        /// or collections of OaeBaseOptions subclasses.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        static void PopulateValue<T>(object target, T value)
        {
            // Both public and non-public instance properties are scanned, and their getters are
            // called, so an exception thrown by a getter propagates through reflection.
            BindingFlags propertiesBindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            PropertyInfo[] properties = target.GetType().GetProperties(propertiesBindingFlags);

            foreach (PropertyInfo propertyInfo in properties)
            {
                if (propertyInfo.CanRead == true)
                {
                    ParameterInfo[] indexParameterInfos = propertyInfo.GetIndexParameters();
                    int indexParameterInfosLength = indexParameterInfos.Length;

                    if (indexParameterInfosLength > 0)
                    {
                        // A null count means the element count is unknown, and the enumeration
                        // fallback below is tried instead.
                        int? numElements = GetCount(target.GetType(), target);

                        // IsAssignableFrom(typeof(int)) also accepts an indexer parameter of type
                        // object, not only int.
                        if (numElements.HasValue && indexParameterInfosLength == 1 && indexParameterInfos[0].ParameterType.IsAssignableFrom(typeof(int)))
                        {
                            object[] index = new object[1];
                            for (int i = 0; i < numElements; ++i)
                            {
                                index[0] = i;

                                object indexedValue = propertyInfo.GetValue(target, index);

                                if (indexedValue is IPopulateValue<T>)
                                    ((IPopulateValue<T>)indexedValue).SetValue(value);
                            }
                        }
                        else if (target is IEnumerable && indexParameterInfosLength == 1 && indexParameterInfos[0].ParameterType == typeof(int))
                        {
                            IEnumerable o = (IEnumerable)target;
                            foreach (object element in o)
                            {
                                if (element is IPopulateValue<T>)
                                    ((IPopulateValue<T>)element).SetValue(value);
                            }
                        }
                    }
                    else
                    {
                        // Ordinary properties are read once, and the value is passed on if it
                        // implements IPopulateValue<T>.
                        object propertyValue = propertyInfo.GetValue(target, null);

                        if (propertyValue is IPopulateValue<T>)
                            ((IPopulateValue<T>)propertyValue).SetValue(value);
                    }
                }
            }
        }

        /// <summary>
        /// Untyped counterpart of GetRemoteProperty; it uses the given index, 0 by default, rather
        /// than the IIndexable index, and needs a configuration.
        /// </summary>
        public object GetRemoteObject(ConfigurationId configurationId, int index = 0)
        {
            return configuration.GetProperty(configurationId, index).NewValue;
        }

        /// <summary>
        /// Replaces the caller's reference with a new six-element array set to true throughout; an
        /// array the caller held before is left unchanged.
        /// </summary>
        internal static void CreateVisibility(ref bool[] visibility)
        {
            visibility = new bool[6];
            for (int i = 0; i < 6; ++i)
                visibility[i] = true;
        }
    }
}
