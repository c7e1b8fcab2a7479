/*
 * Reports, per model id type, whether a model is local or where it is located remotely, through
 * both generic and System.Type overloads.
 */
namespace NorsaVel.DataModel.Interface
{
	using Jalvetro.Framework.DI.Interface.Register;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	public interface IDataModelConfiguration
		: IGlobalSingletonDependency
	{
		bool IsLocal<TModelId>() where TModelId : AggregateId;

		bool IsLocal(System.Type modelIdType);

		string GetRemoteLocation<TModelId>() where TModelId : AggregateId;

		string GetRemoteLocation(System.Type modelIdType);
	}
}
