/*
 * Exposes the data set of the newest stored calibration test, loading it on construction and
 * reloading it when a storage reset event for the same aggregate type arrives, then sending a
 * changed event that carries this instance's random identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using IxbeVel.Pmm.TubeCalibrationPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Pmm.TubeCalibrationPresentation
{
  [RegisterType(typeof(ICurrentTubeCalibrationController<>))]
  public class CurrentTubeCalibrationController<T> : ICurrentTubeCalibrationController<T>, ISingletonInScopeDependency
    where T : AggregateId
  {
    private readonly IMessenger _messenger;
    private readonly ITubeCalibrationRepository<T> _repository;
    public Guid ControllerId { get; private set; }
    public TubeCalibrationTest CurrenTubeCalibrationData { get; private set; }

    public CurrentTubeCalibrationController(IMessenger messenger, ITubeCalibrationRepository<T> repository)
    {
      _messenger = messenger;
      _repository = repository;

      ControllerId = Guid.NewGuid();

      CurrenTubeCalibrationData = GetLatest();
      // Registering after the first load means a reset cannot be handled before the property is
      // set.
      _messenger.Register<StorageResetEvent<T>>(this, TubeCalibStorageReset);
    }

    private TubeCalibrationTest GetLatest()
    {
      // Descriptors are keyed by time, so descending order puts the newest first; an empty
      // repository gives the default pair.
      var first = _repository.GetDescriptors().OrderByDescending(x => x.Key).FirstOrDefault();
      if(first.Equals(default(KeyValuePair<DateTime, T>)))
      {
        // With nothing stored, a new test stamped with the current local time is created instead.
        return _repository.CreateNew(DateTime.Now).DataSet;
      }
      return _repository.GetReadModel(first.Value).DataSet;
    }

    private void TubeCalibStorageReset(StorageResetEvent<T> ev)
    {
      CurrenTubeCalibrationData = GetLatest();
      _messenger.Send(new CurrentTubeCalibrationChangedEvent<T>(ControllerId));
    }
  }
}
