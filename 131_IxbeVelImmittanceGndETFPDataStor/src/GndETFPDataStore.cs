/*
 * Registered as the IDataStorage<ETFPId> implementation, this store overrides the parsing step of
 * its base class to turn an impedance session into ETFP test results for one ear and data origin,
 * passing the messenger and action supplier through to the base.
 */
namespace IxbeVel.Immittance.GndETFPDataStore
{
    using System.Collections.Generic;
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataStorage.Interface;
    using IxbeVel.Immittance.ActionDeserializer.Interface;
    using IxbeVel.Immittance.DataModel.Interface.ETFP;
    using IxbeVel.Immittance.DataStorage.Interface;
    using IxbeVel.Immittance.GndDataStoreBase;
    using IxbeVel.Immittance.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using BriteMex.Data.Impedance100_3;
    using BriteMex.Plugin.Immittance2.Libraries.ToFromNoah;
    using ETFPTest = IxbeVel.Immittance.DataModel.Interface.ETFP.ETFPTest;
    using Ear = IxbeVel.Immittance.Interface.Ear;

    [RegisterType(typeof(IDataStorage<ETFPId>))]
    public sealed class GndETFPDataStore : GndDataStoreBase<ETFPId, ETFPTest>, IDataStorage<ETFPId>, IGlobalSingletonDependency
    {
        public GndETFPDataStore(IMessenger messenger, IGndImmittanceActionSupplier immittanceDataStore) : base(messenger, immittanceDataStore)
        {
        }

        protected override IEnumerable<ETFPTest> ParseData(ImpedanceSession impedanceSession, Ear ear, DataOrigin origin)
        {
            List<IETFPTest> etfpTests = FromNoah.GetETFPTests(impedanceSession, ear, origin);
            List<ETFPTest> etfpResults = new List<ETFPTest>();
            foreach (IETFPTest etfpMeasureInfo in etfpTests)
            {
                // The 'as' cast gives null for any element that is not an ETFPTest, and that null
                // is still added, so the result keeps one entry per source test.
                ETFPTest temp = etfpMeasureInfo as ETFPTest;
                etfpResults.Add(temp);
            }

            // An empty source list yields an empty result, not null.
            return etfpResults;
        }
    }
}
