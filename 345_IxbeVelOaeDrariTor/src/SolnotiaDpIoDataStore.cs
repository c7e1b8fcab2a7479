/*
 * Supplies read-only DpIo models to DataStorageBase through the IDpIoDataStorage<> registration.
 * ExtractData deserializes the supplied action into a DpIoSession and finds the first grouped
 * probe fit action whose L or R data type fits T, deserializing it if present. DpIoParser then
 * builds the Dp<T> from both sessions. The action time serves as the measurement date, and Open
 * and Close throw because editing is not supported.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.DpIo;
using IxbeVel.Oae.DrariTor.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Oae.DpIo200_2XML;
using BriteMex.Data.Oae.ProbeFit200_2XML;

namespace IxbeVel.Oae.DrariTor
{
	/// <summary>
	/// A solnotia data storage class for DPIO measurements.
	/// </summary>
	[RegisterType (typeof(IDpIoDataStorage<>))]
	public class SolnotiaDpIoDataStore<T> : DataStorageBase<T, DateTime, Dp<T>, ISolnotiaActionData>, IDpIoDataStorage<T> where T :AggregateId, new()
	{
		private readonly IDpIoActionDeserializer _dpIoActionDeserializer;
		private readonly ISolnotiaProbeFitActionDeserializer _probeFitActionDeserializer;

		public SolnotiaDpIoDataStore (ISolnotiaDpIoActionSupplier<T> dpIoActionSupplier, IDpIoActionDeserializer dpIoActionDeserializer,
			ISolnotiaProbeFitActionDeserializer probeFitActionDeserializer, IMessenger messenger,ILogger logger)
			: base(messenger, dpIoActionSupplier,logger)
		{
			_dpIoActionDeserializer = dpIoActionDeserializer;
			_probeFitActionDeserializer = probeFitActionDeserializer;
		}


		/// <summary>
		/// A null GroupedActions and the absence of a match both give null; otherwise only the
		/// first match is used.
		/// </summary>
		private ISolnotiaActionData GetProbeFitAction (ISolnotiaActionData action)
		{
			if (action.GroupedActions != null) {
				var probeFitAction = action.GroupedActions.Where ((x) => {
					return IsOaeProbeFitAction (x);
				})
				.FirstOrDefault ();

				return probeFitAction;
			}
			return null;
		}

		/// <summary>
		/// A T assignable from DpIoLId matches ProbeFitOAE_L, and one assignable from DpIoRId
		/// matches ProbeFitOAE_R. A T that is a base of both ids accepts either.
		/// </summary>
		private bool IsOaeProbeFitAction (ISolnotiaActionData actionData)
		{
			if (typeof(T).IsAssignableFrom (typeof(DpIoLId))) {
				if (actionData.DataType == DataType.ProbeFitOAE_L) {
					return true;
				}
			}

			if (typeof(T).IsAssignableFrom (typeof(DpIoRId))) {
				if (actionData.DataType == DataType.ProbeFitOAE_R) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Creates a new aggregate id.
		/// </summary>
		protected override T CreateNewModelId ()
		{
			return new T ();
		}

		/// <summary>
		/// When deserialization yields no DpIo session, the result is null. A missing probe fit
		/// action only means DpIoParser gets a null probe fit session, so every curve's probe fit
		/// is parsed from null.
		/// </summary>
		protected override Dp<T> ExtractData (ISolnotiaActionData suppliedData)
		{
			DpIoSession dpSession = _dpIoActionDeserializer.Deserialize (suppliedData);
				ProbeFitSession probeFitSession = null;
                ISolnotiaActionData groupedAction =  GetProbeFitAction (suppliedData);

				if (groupedAction != null) {
					probeFitSession = _probeFitActionDeserializer.Deserialize (groupedAction);
				}

				if (dpSession != null) {
					var parser = new DpIoParser<T> (dpSession, probeFitSession);
					return parser.ParseDpIo ();
				}

				return null;
		}

		protected override DateTime ExtractDateOfMeasurement (ISolnotiaActionData suppliedData)
		{
			return suppliedData.ActionTime;
		}

		protected override bool ExtractReadOnly (ISolnotiaActionData suppliedData)
		{
			return true;
		}

		public override bool Open (T modelId)
		{
			throw new NotSupportedException ("We do not support open and close of data for editing.");
		}

		public override bool Close (T modelId)
		{
			throw new NotSupportedException ("We do not support open and close of data for editing.");
		}
	}
}
