/*
 * Registers this class as the IMldDataStorage implementation on top of the generic audiometry data
 * storage base, keyed by MldId. Its only own logic is the parse step, which hands a session to
 * MldParser and returns the resulting Mld.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.TaldaLia;
using IxbeVel.Audiometry.DorriRix.Interface;
using IxbeVel.Audiometry.MldModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Audiogram.Aud200_12XML;

namespace IxbeVel.Audiometry.DorriRix
{
	[RegisterType(typeof(IMldDataStorage))]
	public class DorriRix :
		AudiometryDataStorageBase<MldId, Mld>, IMldDataStorage, IGlobalSingletonDependency
	{
		public DorriRix(IMessenger messenger, ISolnotiaAudActionSupplier actionSupplier, IAudiometryActionDeserializer actionDeserializer, ILogger logger) : base(messenger, actionDeserializer, actionSupplier, logger)
		{
		}

		protected override Mld Parse(TAudioSession audSession)
		{
			if (audSession != null)
			{
				var mldParser = new MldParser(audSession);
				return mldParser.ParseMld();
			}
			// A null session yields a null Mld instead of reaching MldParser, which reads the
			// session's MLD audiogram without checking it.
			return null;

		}
	}
}
