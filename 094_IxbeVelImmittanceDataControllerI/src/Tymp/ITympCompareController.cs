/*
 * Holds tymps for comparison on a left or right side, keyed by compare id. Entries are added one
 * at a time or in bulk per side, and removed by id, by side or all together.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using System;
using System.Collections.Generic;

namespace IxbeVel.Immittance.DataController.Interface.Tymp
{
    public interface ITympCompareController : IGlobalSingletonDependency
    {
        void AddTymp(TympCompareId compareId, TympId id, TympInfo tympInfo, bool isLeft);

        void RemoveTymp(TympCompareId compareId);

        void RemoveTymps(bool isLeft);

        void RemoveAllTymps();

        /// <summary>
        /// Returns the tests of one side, each paired with its read model.
        /// </summary>
        List<Tuple<ITympTest, ITympReadModel>> GetTympsAndModels(bool isLeft);

        void AddTymps(bool isLeft);
    }
}
