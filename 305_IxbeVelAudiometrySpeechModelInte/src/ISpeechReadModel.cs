using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
    /// <summary>
    /// One of the speech audiograms, as read.
    /// </summary>
    public interface ISpeechReadModel : IReadModel<SpeechId, DateTime, Speech>
    {
    }
}
