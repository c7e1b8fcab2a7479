/*
 * Caches OAE measurement and probe-fit results that arrive through the external data consumer
 * interface and serves them as combined containers. The constructor registers the instance as a
 * consumer. UpdateData files incoming actions into two lists keyed by timestamp, then rebuilds the
 * combined list by matching each measurement to a probe-fit with the same action group.
 * GetSuppliedData returns that list and, until initialised, raises RequestDataUpdate so the source
 * pushes data. DataUpdated and ResetAll announce changes through the messenger, tagged with this
 * store's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider;

/// <summary>
/// Subclasses supply ConsumedDataTypes as a list whose first entry is the curve measurement type
/// and whose last entry is the probe-fit type.
/// </summary>
public abstract class OaeDataStorageSupplier<TModelId, TSourceDataType> : IOaeDataSupplier<TModelId, TSourceDataType>, IStorageDataSupplier<OaeDataContainer<TSourceDataType>>, IGlobalSingletonDependency, IExternalDataConsumer
where TModelId : AggregateId, new()
where TSourceDataType : class, ICurve, new() {
	private readonly IMessenger _messenger;
    /// <summary>
    /// Set once an update yields combined data or answers a request. While it is false, each
    /// GetSuppliedData call asks for an update.
    /// </summary>
    private bool _initialised;
    /// <summary>
    /// Lets the next UpdateData set _initialised even when that update produces no combined data.
    /// </summary>
    private bool _updateRequested;
	
    public abstract IEnumerable<DataType> ConsumedDataTypes { get; }
	
	private EventHandler<EventArgs<IEnumerable<DataType>>> _requestDataUpdate;
	
	/// <summary>
	/// Per-instance id, sent in SuppliedDataChangedEvent and exposed as DataStoreId.
	/// </summary>
	private Guid id = Guid.NewGuid();
    private List<OaeDataContainer<TSourceDataType>> _theCombinedData = new();
    private List<OaeDataContainer<TSourceDataType>> _theMeasureData = new();
    /// <summary>
    /// The measurement and probe-fit lists persist between updates, and the combined list is
    /// rebuilt from them each time.
    /// </summary>
    private List<OaeDataContainer<TSourceDataType>> _theProbefitData = new();
	
	public OaeDataStorageSupplier(
		IMessenger messenger,
		IExternalDataConsumers externalDataConsumers) {
    	_messenger = messenger;
		// Registering here lets the instance receive updates as soon as it is constructed.
		externalDataConsumers.RegisterConsumer(this);
	}
	
	IEnumerable<DataType> IExternalDataConsumer.ConsumedDataTypes => ConsumedDataTypes;
	
	event EventHandler<EventArgs<IEnumerable<DataType>>> IExternalDataConsumer.RequestDataUpdate {
		add {
			_requestDataUpdate += value;
		}
		remove {
			_requestDataUpdate -= value;
		}
	}

	void IExternalDataConsumer.UpdateData(IEnumerable<IAction> data) {
        foreach (var item in data)
        {
            // An action counts as a measurement only if its type equals the first consumed type
            // and its payload is a curve container of this curve type. Other actions go to the
            // probe-fit test or are ignored.
            if (item.ActionData.ActionId.DataType == ConsumedDataTypes.FirstOrDefault() && item.MeasurementData != null && item.MeasurementData is CurveContainer<TSourceDataType>)
            {
                // An action whose timestamp is already held replaces the earlier entry rather than
                // duplicating it.
                var measurement = _theMeasureData.FirstOrDefault(x => x.DataId == item.ActionData.ActionId.DateTime);
                if (measurement != null) _theMeasureData.Remove(measurement);
                _theMeasureData.Add(new OaeDataContainer<TSourceDataType>(
                    (CurveContainer<TSourceDataType>)item.MeasurementData, item.ActionData.ActionId.DateTime,
                    item.ActionData.ActionGroup));
            }
            else if (item.ActionData.ActionId.DataType == ConsumedDataTypes.LastOrDefault() && item.MeasurementData != null && item.MeasurementData is MeatalResponseData)
            {
                var probefit = _theProbefitData.FirstOrDefault(x => x.DataId == item.ActionData.ActionId.DateTime);
                if (probefit != null) _theProbefitData.Remove(probefit);
                _theProbefitData.Add(new OaeDataContainer<TSourceDataType>(
                    (MeatalResponseData)item.MeasurementData, item.ActionData.ActionId.DateTime,
                    item.ActionData.ActionGroup));
            }
        }

        _theCombinedData.Clear();
        foreach (var measurement in _theMeasureData)
        {
            var id = new TModelId();
            // Only the first probe-fit with the same action group is used, and a null probe-fit is
            // carried when none matches. Probe-fits without a matching measurement are never
            // emitted.
            var matched = _theProbefitData.Where(x => x.ActionGroup == measurement.ActionGroup).FirstOrDefault();
            _theCombinedData.Add(new OaeDataContainer<TSourceDataType>(
                measurement.MeasurementContent,
                matched?.ProbefitContent,
                measurement.DataId, measurement.ActionGroup));
        }

        // For example, a requested update with no data still sets _initialised, which stops
        // further requests. An unrequested empty update leaves it false.
        if (_updateRequested || _theCombinedData.Any())
        {
            _initialised = true;
        }

        _updateRequested = false;
    }

	void IExternalDataConsumer.DataUpdated() {
        _messenger.Send(new SuppliedDataChangedEvent(id));
    }

    /// <summary>
    /// The flag is set before the event is raised so that a handler calling UpdateData
    /// synchronously still sees it.
    /// </summary>
    protected internal void RequestDataUpdate()
    {
        _updateRequested = true;
        _requestDataUpdate?.Invoke(this, new EventArgs<IEnumerable<DataType>>(ConsumedDataTypes));
    }

    public Guid DataStoreId => id;
	
	/// <summary>
	/// Returns the live combined list, not a snapshot. Before initialisation it first requests data
	/// and then returns whatever is present, which may be empty.
	/// </summary>
	public IEnumerable<OaeDataContainer<TSourceDataType>> GetSuppliedData() {
        if (!_initialised)
        {
            RequestDataUpdate();
        }
		
		return _theCombinedData;
	}
	
	/// <summary>
	/// Clears only the combined list and the flag. The measurement and probe-fit lists remain, so
	/// the next UpdateData rebuilds the combined data from them.
	/// </summary>
	public void ResetAll() {
		_initialised = false;
        _theCombinedData.Clear();
        _messenger.Send(new SuppliedDataChangedEvent(id));
    }
}
