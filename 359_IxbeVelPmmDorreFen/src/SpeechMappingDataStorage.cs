/*
 * Turns supplied action data into read-only speech mapping tests for the shared storage base.
 * ExtractData deserializes each item into an occlusion and, if that works, passes it to
 * SpeechMappingParser with the audiogram id read from the same raw data. Each entry is dated by
 * the item's action time. Opening and closing a model are refused.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Pmm.IxteFen;
using IxbeVel.Pmm.DorreFen.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Pmm.SpeechMappingModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.SpeechMapping0;

namespace IxbeVel.Pmm.DorreFen {
	[RegisterTypeAttribute(typeof(ISpeechMappingDataStorage<>))]
	public class SpeechMappingDataStorage<TModelId>
		: DataStorageBase<TModelId, DateTime, SpeechMappingTest, IxbeVel.Solnotia.SyraRix.Interface.ISolnotiaActionData>
		, ISpeechMappingDataStorage<TModelId> where TModelId : ModelIdWithEarSide, new( ) {
		/// <summary>
		/// Used only by ExtractData, to turn raw action data into a SpeechMappinOcclusion.
		/// </summary>
		private readonly ISpeechMappingActionDeserializer _deserializer;

	    public SpeechMappingDataStorage(IMessenger messenger, ISolnotiaSpeechMappingActionSupplier<TModelId> dataSupplier, ISpeechMappingActionDeserializer deserializer, ILogger logger)
			: base(messenger, dataSupplier, logger) {
			_deserializer = deserializer;
	    }

	    protected override SpeechMappingTest ExtractData( IxbeVel.Solnotia.SyraRix.Interface.ISolnotiaActionData suppliedData ) {
			SpeechMappinOcclusion parsedSpeechMappingOcclusion = _deserializer.Deserialize( suppliedData );
			// A null occlusion means the data did not deserialize; returning null here keeps the
			// parser constructor from dereferencing its SpeechMapping.
			if(parsedSpeechMappingOcclusion == null) {
				return null;
			}

		    // The referenced audiogram id comes from the raw supplied data, not from the
		    // deserialized occlusion.
		    SpeechMappingParser parser = new SpeechMappingParser(parsedSpeechMappingOcclusion, RemParser.ExtractReferencedAudiogramDataId(suppliedData));
			return parser.ParseSpeechMappingTest( );
		}

		/// <summary>
		/// The new() constraint on TModelId lets fresh ids be built without a factory.
		/// </summary>
		protected override TModelId CreateNewModelId( ) {
			return new TModelId( );
		}

		protected override DateTime ExtractDateOfMeasurement( IxbeVel.Solnotia.SyraRix.Interface.ISolnotiaActionData suppliedData ) {
			return suppliedData.ActionTime;
		}


		/// <summary>
		/// Returns true for every item, whatever its content.
		/// </summary>
		protected override bool ExtractReadOnly( IxbeVel.Solnotia.SyraRix.Interface.ISolnotiaActionData suppliedData ) {
			// Every Speech Mapping Occlusion in R-EM is saved as new ActionDataStream. They are read only!
			return true;
		}

		/// <summary>
		/// Open and Close always throw NotSupportedException, so callers must not use them on this
		/// storage.
		/// </summary>
		public override bool Open( TModelId modelId ) {
			throw new NotSupportedException( );
		}

		public override bool Close( TModelId modelId ) {
			throw new NotSupportedException( );
		}
	}
}
