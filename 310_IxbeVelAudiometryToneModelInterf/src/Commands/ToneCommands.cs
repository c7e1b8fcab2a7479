using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneModel.Interface.Commands
{
	/// <summary>
	/// Stores one measured test in the audiogram.
	/// </summary>
	public class StoreMeasurementCmd : CommandBase<ToneId>
	{
		public StoreMeasurementCmd(TransactionId transactionId, ToneId aggregateId, ToneTest measurement)
			: base(transactionId, aggregateId)
		{
			Measurement = measurement;
		}

		public ToneTest Measurement { get; private set; }
	}

	/// <summary>
	/// Sets the audiometer the audiogram was measured with.
	/// </summary>
	public class ChooseDeviceCmd : CommandBase<ToneId>
	{
		public ChooseDeviceCmd(TransactionId transactionId, ToneId aggregateId, AudiometricDevice device)
			: base(transactionId, aggregateId)
		{
			Device = device;
		}

		public AudiometricDevice Device { get; private set; }
	}

	/// <summary>
	/// Sets how reliable the patient's responses were.
	/// </summary>
	public class SetTestReliabilityCmd : CommandBase<ToneId>
	{
		public SetTestReliabilityCmd(TransactionId transactionId, ToneId aggregateId, Reliability testReliability)
			: base(transactionId, aggregateId)
		{
			TestReliability = testReliability;
		}

		public Reliability TestReliability { get; private set; }
	}
}
