using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
    /// <summary>
    /// The command side of one of the speech audiograms.
    /// </summary>
    public interface ISpeechCmdModel : ICommandModelAccess<SpeechId, DateTime, ISpeechReadModel, Speech>
    {
    }
}
