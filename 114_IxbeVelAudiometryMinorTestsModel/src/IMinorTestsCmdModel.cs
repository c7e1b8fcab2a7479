using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    /// <summary>
    /// The command side of one of the minor tests.
    /// </summary>
    public interface IMinorTestsCmdModel : ICommandModelAccess<MinorTestsId, DateTime, IMinorTestReadModel, MinorTests>
    {
    }
}
