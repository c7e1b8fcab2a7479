using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
    /// <summary>
    /// The speech audiograms of the session.
    /// </summary>
    public interface ISpeechRepository : IModelRepository<SpeechId, DateTime, ISpeechCmdModel, ISpeechReadModel>, IGlobalSingletonDependency
    {
    }
}
