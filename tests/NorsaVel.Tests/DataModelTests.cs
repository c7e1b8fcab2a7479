/*
 * Defines a minimal note module on the data-model framework and tests how supplied data reaches
 * its repository. The supplier keeps notes in a list. Sending SuppliedDataChangedEvent with its
 * DataStoreId makes the data store read them, turning each into a Note with its date, its
 * read-only flag and a new NoteId. The repository names its store by the INoteDataStore type and
 * builds command and read models for the ids the store lists. Each test starts a fresh container
 * in SetUp, which resolves the command processor and wires the lazy resolver before the first data
 * is announced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using Jalvetro.Framework.Libraries.UnityShell;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using NUnit.Framework;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;

namespace NorsaVel.Tests
{
    // A made-up module built the way the measurement modules build theirs on 271/272 (e.g. the
    // RcSelection model and the Gnd session comment store): id, data, read and command model,
    // repository, data store and the supplier that feeds the store.

    public class NoteId : AggregateId
    {
        /// <summary>
        /// The Guid is handed to AggregateId unchanged; the store makes a new one for every note it
        /// reads.
        /// </summary>
        public NoteId(Guid id) : base(id) { }
    }

    public class Note
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// DataId is the measurement date: the store uses it as the date of measurement, and the
    /// repository's descriptors are keyed by it.
    /// </summary>
    public class SuppliedNote : ISuppliedData<DateTime>
    {
        public DateTime DataId { get; set; }
        public string Text { get; set; }
    }

    public interface INoteReadModel : IReadModel<NoteId, DateTime, Note> { }

    public class NoteReadModel : ReadModel<NoteId, DateTime, Note>, INoteReadModel
    {
        public NoteReadModel(NoteId id) : base(id) { }
    }

    public interface INoteCmdModel : ICommandModelAccess<NoteId, DateTime, INoteReadModel, Note> { }

    public class NoteCmdModel : CommandModel<NoteId, DateTime, INoteReadModel, Note>, INoteCmdModel
    {
        public NoteCmdModel(NoteId id, INoteReadModel readModel, IEventStream<NoteId> stream, ILogger log) : base(id, readModel, stream, log) { }
    }

    public interface INoteRepository : IModelRepository<NoteId, DateTime, INoteCmdModel, INoteReadModel>, IGlobalSingletonDependency { }

    /// <summary>
    /// Also registered under the generic ICommandModelRepository&lt;NoteId&gt;, so code that knows
    /// only the id type resolves this same class.
    /// </summary>
    [RegisterType(typeof(INoteRepository))]
    [RegisterType(typeof(ICommandModelRepository<NoteId>))]
    public class NoteRepository : ModelRepository<NoteId, DateTime, INoteCmdModel, INoteReadModel, Note>, INoteRepository, IGlobalSingletonDependency
    {
        /// <summary>
        /// The store is named by interface type rather than injected. It is looked up later through
        /// the lazy resolver, which SetUp points at this container.
        /// </summary>
        public NoteRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<NoteId>> streamFactory, IMessenger messenger, ILogger logger)
            : base(lazyResolver, streamFactory, typeof(INoteDataStore), messenger, logger) { }

        /// <summary>
        /// Each command model is built around a new read model from CreateReadModel.
        /// </summary>
        protected override INoteCmdModel CreateCommandModel(NoteId id, IEventStream<NoteId> stream, IMessenger messenger, ILogger logger)
        {
            return new NoteCmdModel(id, CreateReadModel(id, logger), stream, logger);
        }

        protected override INoteReadModel CreateReadModel(NoteId id, ILogger logger)
        {
            return new NoteReadModel(id);
        }
    }

    public interface INoteSupplier : IStorageDataSupplier<SuppliedNote>
    {
        List<SuppliedNote> Notes { get; }
    }

    [RegisterType(typeof(INoteSupplier))]
    public class NoteSupplier : INoteSupplier
    {
        /// <summary>
        /// Each supplier instance gets a new Guid. SuppliedDataChangedEvent carries this id to
        /// announce this supplier's new data.
        /// </summary>
        public Guid DataStoreId { get; } = Guid.NewGuid();
        public List<SuppliedNote> Notes { get; } = new List<SuppliedNote>();
        /// <summary>
        /// Returns the live list, so notes added later are seen on the next read.
        /// </summary>
        public IEnumerable<SuppliedNote> GetSuppliedData() { return Notes; }
    }

    public interface INoteDataStore : IDataStorage<NoteId, DateTime> { }

    [RegisterType(typeof(INoteDataStore))]
    public class NoteDataStore : DataStorageBase<NoteId, DateTime, Note, SuppliedNote>, INoteDataStore
    {
        public NoteDataStore(IMessenger messenger, INoteSupplier supplier, ILogger logger) : base(messenger, supplier, logger) { }
        /// <summary>
        /// Every note read gets a new id, so after new supplier data the old ids are no longer
        /// known.
        /// </summary>
        protected override NoteId CreateNewModelId() { return new NoteId(Guid.NewGuid()); }
        protected override Note ExtractData(SuppliedNote suppliedData) { return new Note { Text = suppliedData.Text }; }
        protected override DateTime ExtractDateOfMeasurement(SuppliedNote suppliedData) { return suppliedData.DataId; }
        /// <summary>
        /// Every note is read-only, which StoredDataReachesTheReadModelThroughTheCommandModel
        /// checks.
        /// </summary>
        protected override bool ExtractReadOnly(SuppliedNote suppliedData) { return true; }
        /// <summary>
        /// There is nothing to open or close for notes, so both calls report success.
        /// </summary>
        public override bool Open(NoteId modelId) { return true; }
        public override bool Close(NoteId modelId) { return true; }
    }

    /// <summary>The kernel's logger is not part of these assemblies; this one writes to the test output.</summary>
    [RegisterType(typeof(ILogger))]
    public class TestOutputLogger : ILogger
    {
        /// <summary>
        /// Errors, warnings and exceptions go to the test output; info, verbose and debug text is
        /// dropped.
        /// </summary>
        public void WriteError(string text) { TestContext.WriteLine("E " + text); }
        public void WriteWarning(string text) { TestContext.WriteLine("W " + text); }
        public void WriteInfo(string text) { }
        public void WriteVerbose(string text) { }
        public void WriteDebug(string text) { }
        public void TraceException(Exception exception, bool track = true) { TestContext.WriteLine(exception.ToString()); }
    }

    [TestFixture]
    public class DataModelTests
    {
        /// <summary>
        /// Container initialization takes a resource dictionary handler; these tests have none, so
        /// every registration is ignored.
        /// </summary>
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        /// <summary>The container as the kernel hands it to its lazy resolver (401 ResolverClass is internal).</summary>
        class Resolver : BriteMex.Plugin.IDiResolver
        {
            readonly JalvetroUnityContainer container;
            public Resolver(JalvetroUnityContainer container) { this.container = container; }
            public T Resolve<T>() { return container.Resolve<T>(); }
            public object Resolve(Type interfaceType) { return container.Resolve(interfaceType); }
            /// <summary>
            /// Composition lookups are forwarded through the container cast to ILazyResolve.
            /// </summary>
            public IEnumerable<T> ResolveComposition<T>() where T : ICompositionDependency { return ((ILazyResolve)container).ResolveComposition<T>(); }
            public IEnumerable<object> ResolveComposition(Type type) { return ((ILazyResolve)container).ResolveComposition(type); }
        }

        static readonly DateTime Measured = new DateTime(2021, 3, 4, 9, 15, 0);

        /// <summary>
        /// Set anew in SetUp, so each test starts with its own container holding one note.
        /// </summary>
        JalvetroUnityContainer container;
        IMessenger messenger;
        INoteSupplier supplier;

        [SetUp]
        public void StartContainer()
        {
            // As the kernel starts: a container over the module assemblies, then the command
            // processor, which from then on carries every domain command to its model.
            var dir = TestContext.CurrentContext.TestDirectory;
            container = new JalvetroUnityContainer(null);
            // Only these assemblies are scanned for RegisterType attributes. The test assembly is
            // among them, so the note types above are registered.
            container.Initialize(new NoResources(), new[]
            {
                Path.Combine(dir, "Jalvetro.Framework.DI.dll"),
                Path.Combine(dir, "ValdaVan.Modules.Common.EventProcessing.dll"),
                Path.Combine(dir, "BriteMex.Kernel.DiContainer.dll"),
                Path.Combine(dir, "NorsaVel.Tests.dll")
            });
            // The processor is resolved before the lazy resolver is given a resolver over this
            // same container. Lazily resolved types such as INoteDataStore then come from this
            // container.
            container.Resolve<IDomainCommandProcessor>();
            ((BriteMex.Kernel.DiContainer.LazyResolver)container.Resolve<Jalvetro.Framework.DI.Interface.ILazyResolve>()).SetResolver(new Resolver(container));
            messenger = container.Resolve<IMessenger>();
            supplier = container.Resolve<INoteSupplier>();
            supplier.Notes.Add(new SuppliedNote { DataId = Measured, Text = "Tinnitus left since May" });
            // Announces the note, so the store has read it before any test begins.
            messenger.Send(new SuppliedDataChangedEvent(supplier.DataStoreId));
        }

        [Test]
        public void StoredDataReachesTheReadModelThroughTheCommandModel()
        {
            var repository = container.Resolve<INoteRepository>();

            // Descriptors map measurement dates to model ids.
            var modelId = repository.GetDescriptors()[Measured];
            var readModel = repository.GetReadModel(modelId);

            Assert.AreEqual("Tinnitus left since May", readModel.DataSet.Text);
            Assert.AreEqual(Measured, readModel.DateOfMeasurement);
            // The read model's Id is its date key, not the NoteId.
            Assert.AreEqual(Measured, readModel.Id);
            Assert.IsTrue(readModel.IsReadOnly);
        }

        [Test]
        public void NewSupplierDataEmptiesTheRepository()
        {
            var repository = container.Resolve<INoteRepository>();
            var modelId = repository.GetDescriptors()[Measured];
            // The model is loaded first, so the TryGet below shows a dropped model rather than one
            // that was never loaded.
            repository.GetReadModel(modelId);
            bool announced = false;
            // Registered before the event is sent, so the announcement is caught.
            messenger.Register<RepositoryContentChangedEvent<NoteId>>(this, e => announced = true);

            supplier.Notes.Add(new SuppliedNote { DataId = Measured.AddDays(1), Text = "second" });
            messenger.Send(new SuppliedDataChangedEvent(supplier.DataStoreId));

            INoteReadModel cached;
            Assert.IsTrue(announced);
            Assert.IsFalse(repository.TryGet(modelId, out cached));
            // The store now lists the original note and the one a day later, both under new ids.
            Assert.AreEqual(2, repository.GetDescriptors().Count);
        }

        [Test]
        public void AnUnknownModelHasNoCommandModel()
        {
            var repository = container.Resolve<INoteRepository>();
            // An id the repository never listed gives KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => repository.GetCommandModel(new NoteId(Guid.NewGuid())));
        }
    }
}
