/*
 * Serves patient command models built from data storages and turns storage events into
 * RepositoryContentChangedEvent messages. Each lookup first collects descriptors from every
 * storage, each pairing a data-significance number with a PatientId. GetOrCreateModel then builds
 * a model with a fresh event stream on first access, caches it, and asks any storage that lists
 * the id to restore it. GetCommandModel only returns models already cached this way, and a storage
 * reset empties that cache. GetMostRelevant allows at most one patient descriptor in total.
 */
namespace IxbeVel.Immittance.DataModel.Patient
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Immittance.DataModel.Interface;
    using IxbeVel.Immittance.DataModel.Interface.Patient;
    using IxbeVel.Immittance.DataStorage.Interface;
    using IxbeVel.Immittance.Interface;
    using ValdaVan.Modules.Common.EnvironmentServices.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.Logger.Interface;

    [RegisterType(typeof(IPatientRepository))]
    [RegisterType(typeof(ICommandModelRepository<PatientId>))]
    public class PatientRepository : IPatientRepository, IGlobalSingletonDependency, ICommandModelRepository<PatientId>
    {
        private readonly ILogger _log;

        private readonly IObjectFactory<IEventStream<PatientId>> _eventStreamFactory;

        private readonly ITimeService _timeService;

        private readonly IMessenger _messenger;

        /// <summary>
        /// Held as an array although the constructor fills it with a single storage; every
        /// descriptor lookup and restore loops over all entries.
        /// </summary>
        private readonly IDataStorage<int, PatientId>[] _patientStorages;

        /// <summary>
        /// Filled only by GetOrCreateModel and emptied on a storage reset; GetCommandModel can
        /// return only what is held here.
        /// </summary>
        private readonly Dictionary<PatientId, PatientCmdModel> _knownModels = new Dictionary<PatientId, PatientCmdModel>();

        public PatientRepository(
            ITimeService timeService,
            IMessenger messenger,
            IObjectFactory<IEventStream<PatientId>> eventStreamFactory,
            IDataStorage<int, PatientId> patientStorage,
            ILogger log)
        {
            this._log = log;
            this.DebugString = "PatientRepository";
            this._log.WriteVerbose(this.DebugString + " Constructed");

            this._eventStreamFactory = eventStreamFactory;
            this._timeService = timeService;
            this._messenger = messenger;
            this._patientStorages = new[] { patientStorage };

            // Both handlers stay subscribed for the repository's lifetime and forward storage
            // changes as RepositoryContentChangedEvent messages.
            this._messenger.Register<NorsaVel.DataStorage.Interface.StorageResetEvent<PatientId>>(this, this.HandleEvent);
            this._messenger.Register<StorageUpdatedEvent<PatientId>>(this, this.HandleEvent);
        }

        private void HandleEvent(NorsaVel.DataStorage.Interface.StorageResetEvent<PatientId> ev)
        {
            // Every cached model is dropped, so the next Get rebuilds and restores it; the null id
            // in the message names no single patient.
            this._knownModels.Clear();
            this._messenger.Send(new RepositoryContentChangedEvent<PatientId>((PatientId)null));
        }

        private void HandleEvent(StorageUpdatedEvent<PatientId> ev)
        {
            // Only the first updated id is reported; an update listing none sends null, the same
            // value a reset sends.
            this._messenger.Send(new RepositoryContentChangedEvent<PatientId>(ev.UpdatedModels.FirstOrDefault()));
        }

        public IPatientReadModel CreateNew(int dataSignificance)
        {
            PatientId newId = new PatientId();
            // The new id gets a model at once; restoring does nothing unless some storage already
            // lists that id.
            return this.GetOrCreateModel(newId, dataSignificance).DefaultReadModel;
        }

        private string DebugString { get; set; }

        public PatientId GetMostRelevant()
        {
            KeyValuePair<int, PatientId> mostRelevantDescriptor = this.GetMostRelevantDescriptor();
            if (mostRelevantDescriptor.IsValid())
            {
                return mostRelevantDescriptor.Value;
            }

            return null;
        }

        public IPatientReadModel Get(PatientId id)
        {
            lock (this)
            {
                // The descriptor key becomes the significance of a newly built model; if no
                // storage lists the id, the default pair fails IsValid and null is returned.
                KeyValuePair<int, PatientId> entry = this.GetAllDescriptors().Where(x => x.Value == id).FirstOrDefault();
                if (entry.IsValid())
                {
                    return this.GetOrCreateModel(entry.Value, entry.Key).DefaultReadModel;
                }

                return null;
            }
        }

        public IDictionary<int, PatientId> GetAllDescriptors()
        {
            Dictionary<int, PatientId> dict = new Dictionary<int, PatientId>();
            foreach (IDataStorage<int, PatientId> patientStorage in this._patientStorages)
            {
                // AddRange uses Dictionary.Add, so two storages reporting the same significance
                // key throw ArgumentException.
                dict.AddRange(patientStorage.GetDescriptors());
            }

            return dict;
        }

        private KeyValuePair<int, PatientId> GetMostRelevantDescriptor()
        {
            var descriptorsDict = this.GetAllDescriptors();

            // With no descriptors, FirstOrDefault gives the default pair (key 0, null id), which
            // GetMostRelevant turns into null; two or more descriptors throw here.
            if (descriptorsDict.Count() > 1)
            {
                throw new InvalidOperationException("Maximum one Patient model allowed");
            }

            return descriptorsDict.FirstOrDefault();
        }

        private PatientCmdModel GetOrCreateModel(PatientId id, int dataSignificance)
        {
            // A cached null entry counts as missing, so a model is built only when no usable one
            // is cached.
            if (!this._knownModels.TryGetValue(id, out var knownModel) || (null == knownModel))
            {
                var stream = this._eventStreamFactory.CreateInstance();
                // The stream starts with an empty event history.
                stream.Initialize(
                    id,
                    new List<IEvent<PatientId>>(),
                    new IxbeVel.Immittance.Interface.EventBase<PatientId>(id, Guid.Empty));

                knownModel = new PatientCmdModel(id, stream, dataSignificance);
                this._knownModels.Add(id, knownModel);
                // Restore runs only after the model is in the cache, so GetCommandModel can
                // already find it while the restore is under way.
                this.RestoreModel(id);
            }

            return knownModel;
        }

        private void RestoreModel(PatientId id)
        {
            foreach (IDataStorage<int, PatientId> patientStorage in this._patientStorages)
            {
                {
                    // Only storages whose descriptors list this id are asked to restore it.
                    if (patientStorage.GetDescriptors().Where(x => x.Value == id).FirstOrDefault().IsValid())
                    {
                        patientStorage.Restore(id);
                    }
                }
            }
        }

        public ICommandModel<PatientId, IDomainCommand<PatientId>> GetCommandModel(PatientId aggregateId)
        {
            // Only models already built through Get or CreateNew are found; an unknown id throws
            // KeyNotFoundException, a cached null throws InvalidOperationException.
            if (this._knownModels.ContainsKey(aggregateId))
            {
                if (null != this._knownModels[aggregateId])
                {
                    return this._knownModels[aggregateId];
                }
                else
                {
                    throw new InvalidOperationException($"No PatientModel for this ID is null: {aggregateId}");
                }
            }
            else
            {
                throw new KeyNotFoundException($"No PatientModel found for this ID: {aggregateId}");
            }
        }
    }

    public static class Extension
    {
        public static void AddRange<KEY, VALUE>(this Dictionary<KEY, VALUE> org, IDictionary<KEY, VALUE> additional)
        {
            foreach (KeyValuePair<KEY, VALUE> item in additional)
            {
                // Dictionary.Add throws on a key already present, so entries are never merged or
                // overwritten.
                org.Add(item.Key, item.Value);
            }
        }

        public static bool IsValid<KEY, VALUE>(this KeyValuePair<KEY, VALUE> value)
        {
            // Valid means unequal to default(KeyValuePair), which for int and PatientId is key 0
            // with a null value; a pair such as (0, someId) still counts as valid.
            return !value.Equals(new KeyValuePair<KEY, VALUE>());
        }
    }
}
