/*
 * Holds option values either in the subclass's own fields or in an external IConfigurationBase,
 * where each value is keyed by a PID and by the IIndexable index (0 if the object is not
 * indexable). Property setters call SetPropertyValue, and while Initialize runs these writes are
 * not sent one at a time: they are gathered in _changedProperties and handed over in one call when
 * Initialize ends. The batch goes to the parent notification handler if there is one, otherwise to
 * the configuration's SetPropertyList. Repeated writes to the same PID within one batch overwrite
 * each other, except dictionary values, which are merged.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration
{
  public abstract class Imm2BaseOptions<PID> : BaseOptions<PID>, IInitializable
  {
    /// <summary>
    /// Optional backing store; when null, every getter returns the caller's field value and setters
    /// write only to the field.
    /// </summary>
    private readonly IConfigurationBase _configuration;

    /// <summary>
    /// Pending writes keyed by boxed PID; filled only while _collectPropertyChanges is true.
    /// </summary>
    private readonly Dictionary<object, object> _changedProperties = new Dictionary<object, object>();
    /// <summary>
    /// Receiver of the batched writes; when set, it takes precedence over _configuration.
    /// </summary>
    private readonly Action<Dictionary<object, object>> _parentNotificationHandler;

    /// <summary>
    /// True only during Initialize; makes SetRemoteProperty batch writes instead of sending them at
    /// once.
    /// </summary>
    private bool _collectPropertyChanges;

    protected Imm2BaseOptions(IConfigurationBase configuration = null,
      Action<Dictionary<object, object>> parentNotificationHandler = null, PID defaultNotification = default(PID)) : base(defaultNotification,
      "Immittance", "BriteMex.Plugin.Immittance2.Configuration")
    {
      _configuration = configuration;
      _parentNotificationHandler = parentNotificationHandler;
    }

    public override void Initialize(object initialObject)
    {
      Initialize(initialObject, false);
    }

    public override void Initialize(object initialObject, bool ignoreXmlIgnore)
    {
      // Raise the flag before base.Initialize so every setter it triggers is batched, and clear
      // the leftovers of any earlier batch.
      _collectPropertyChanges = true;
      ClearChangedProperties();
      try
      {
        base.Initialize(initialObject, ignoreXmlIgnore);
      }
      finally
      {
        // Runs in finally so the flag is reset and the batch flushed even if base.Initialize
        // throws; otherwise later setters would keep batching.
        _collectPropertyChanges = false;

        // Nothing is sent when no property changed; with neither receiver set, the batch just
        // stays until the next Initialize clears it.
        if (_changedProperties.Count > 0)
        {
          if (_parentNotificationHandler != null)
          {
            // The handler receives this same dictionary instance, which the next Initialize
            // clears.
            _parentNotificationHandler(_changedProperties);
          }
          else if (_configuration != null)
          {
            _configuration.SetPropertyList(_changedProperties);
          }
        }
      }
    }

    internal IConfigurationBase GetConfiguration()
    {
      return _configuration;
    }

    protected bool HasConfiguration
    {
      get
      {
        return _configuration != null;
      }
    }

    /// <summary>
    /// With a configuration, the passed value is ignored and the remote value is cast to T.
    /// </summary>
    protected internal T GetPropertyValue<T>(T value, PID configurationId)
    {
      if(_configuration == null)
      {
        return value;
      }
      return GetRemoteProperty<T>(configurationId, this is IIndexable ? ((IIndexable)this).Index : 0);
    }

    private T GetRemoteProperty<T>(PID configurationId, int index)
    {
      OdsTrace.Instance.WriteVerbose("GetRemoteProperty " + configurationId + " index: " + index);
      return (T)_configuration.GetProperty(configurationId, index);
    }

    /// <summary>
    /// With a configuration, destination is left unchanged and the value only goes to the
    /// configuration.
    /// </summary>
    internal void SetPropertyValue<T>(ref T destination, T newValue, PID configurationId)
    {
      if (_configuration != null)
      {
        SetPropertyValue<T>(newValue, configurationId);
      }
      else
      {
        destination = newValue;
      }
    }

    /// <summary>
    /// Without a configuration this does nothing.
    /// </summary>
    internal void SetPropertyValue<T>(T newValue, PID configurationId)
    {
      if (_configuration != null)
      {
        SetRemoteProperty(newValue, configurationId);
      }
    }

    private void SetRemoteProperty<T>(T newValue, PID configurationId)
    {
      // The index is only used for an immediate write; batched entries are keyed by PID alone.
      var index = this is IIndexable ? ((IIndexable)this).Index : 0;
      if (_collectPropertyChanges)
      {
        EditChangedProperties(configurationId, newValue);
      }
      else
      {
        _configuration.SetProperty(configurationId, newValue, index);
      }
    }

    private void AddToChangedProperties(PID property, object value)
    {
      _changedProperties.Add(property, value);
    }

    private void UpdateChangedProperties(PID property, object value)
    {
      _changedProperties[property] = value;
    }

    private void ClearChangedProperties()
    {
      _changedProperties.Clear();
    }

    /// <summary>
    /// The first write for a PID adds an entry, and later writes in the same batch replace or merge
    /// it.
    /// </summary>
    private void EditChangedProperties(PID property, object value)
    {
      if (_changedProperties.ContainsKey(property) == false)
      {
        AddToChangedProperties(property, value);
      }
      else
      {
        HandleKeyAlreadyPresent(property, value);
      }
    }

    /// <summary>
    /// Dictionary-like values are rebuilt as ObjectDictionary and combined with
    /// ObjectDictionary.Merge; any other value simply overwrites the earlier one.
    /// </summary>
    private void HandleKeyAlreadyPresent(PID property, object value)
    {
      if (value.IsDictionary() == true)
      {
        List<object> valuesOriginalDict = _changedProperties[property].GetKeys();
        List<object> keysOriginalDict = _changedProperties[property].GetValues();
        ObjectDictionary dictOriginalValue = new ObjectDictionary(
          valuesOriginalDict, keysOriginalDict);

        List<object> valuesNewDict = value.GetKeys();
        List<object> keysNewDict = value.GetValues();
        ObjectDictionary dictNewValue = new ObjectDictionary(valuesNewDict, keysNewDict);
        ObjectDictionary mergedDict = ObjectDictionary.Merge(dictOriginalValue, dictNewValue);
        UpdateChangedProperties(property, mergedDict);
      }
      else
      {
        UpdateChangedProperties(property, value);
      }
    }

    /// <summary>
    /// A null destination takes the source reference; otherwise the existing object is initialized
    /// in place, so it must implement IInitializable or the cast throws.
    /// </summary>
    private void Initialize<T>(ref T destination, T source, bool ignoreXmlIgnore)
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
    /// Folds a child's changed-property list into this batch, but only while Initialize is
    /// collecting; outside it the list is dropped.
    /// </summary>
    private void NotificationHandler(Dictionary<PID, object> configPropertyInfoList)
    {
      if (_collectPropertyChanges)
      {
        foreach (var kvp in configPropertyInfoList)
        {
          EditChangedProperties(kvp.Key, kvp.Value);
        }
      }
    }

    public abstract override object Clone();
  }
}
