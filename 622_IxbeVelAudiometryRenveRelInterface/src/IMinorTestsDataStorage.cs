using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface;

namespace IxbeVel.Audiometry.RenveRel.Interface
{
    /// <summary>
    /// The store of the minor tests (Weber, Rinne, Stenger, tone decay), by model id and date of measurement.
    /// </summary>
    public interface IMinorTestsDataStorage : IDataStorage<MinorTestsId, DateTime>
    {
    }
}
