using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.ToneModel.Interface
{
	/// <summary>
	/// The tone audiograms of the session, one read and command model per audiogram.
	/// </summary>
	public interface IToneRepository : IModelRepository<ToneId, DateTime, IToneCmdModel, IToneReadModel>, IGlobalSingletonDependency
	{
	}
}
