using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Immittance.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Immittance2.Interface;

namespace BriteMex.Plugin.Immittance2
{
    /// <summary>
    /// Action helpers of the plug-in: the action data of a new immittance action, the origin of
    /// stored data, and the merge of a group's left and right actions into one container.
    /// </summary>
    internal static class DataUtil
    {
        // The stored data is the Impedance 100 session of version 3 (ToNoah gives a
        // BriteMex.Data.Impedance100_3 session).
        private const short ImpedanceSessionFormat = 100;
        private const short ImpedanceSessionFormatExt = 3;

        /// <summary>
        /// Action data of a new action of the given ear's data type in the given group, owned by
        /// this plug-in.
        /// </summary>
        internal static ActionData CreateActionData(DataType dataType, DateTime actionGroup)
        {
            var now = DateTime.Now;
            return new ActionData(new ActionId(dataType, now), actionGroup, ImpedanceSessionFormat, ImpedanceSessionFormatExt,
                PluginNumber.Immittance2, 0, now, string.Empty);
        }

        /// <summary>
        /// Data stored by this plug-in is its own (ZalriVio); data any other module stored is foreign.
        /// </summary>
        internal static DataOrigin GetOrigin(NoahAction noahAction)
        {
            return noahAction.ActionData.ModuleId == PluginNumber.Immittance2 ? DataOrigin.ZalriVio : DataOrigin.Foreign;
        }

        /// <summary>
        /// Merges the tests of a group's actions (left and right ear; either may be null) into one
        /// container identified by the group. Origin and date of measurement come from the first
        /// action that has data.
        /// </summary>
        internal static DataContainer MergeActionsToImmittanceDataContainer(List<IAction> actions, DateTime groupId)
        {
            var merged = new ImmittanceData(groupId);
            var leftActionId = DateTime.MinValue;
            var rightActionId = DateTime.MinValue;
            var first = true;

            foreach (var action in actions.Where(a => a != null))
            {
                if (Util.GetEar(action.ActionData.ActionId.DataType) == Ear.Right)
                {
                    rightActionId = action.ActionData.ActionId.DateTime;
                }
                else
                {
                    leftActionId = action.ActionData.ActionId.DateTime;
                }

                var data = action.MeasurementData as ImmittanceData;
                if (data == null)
                {
                    continue;
                }

                if (first)
                {
                    merged.Origin = data.Origin;
                    merged.DateOfMeasurement = data.DateOfMeasurement;
                    first = false;
                }

                merged.TympTests.AddRange(data.TympTests ?? Enumerable.Empty<IxbeVel.Immittance.DataModel.Interface.Tymp.ITympTest>());
                merged.ReflexTests.AddRange(data.ReflexTests ?? Enumerable.Empty<IxbeVel.Immittance.DataModel.Interface.Reflex.IReflexTest>());
                merged.ETFPTests.AddRange(data.ETFPTests ?? Enumerable.Empty<IxbeVel.Immittance.DataModel.Interface.ETFP.IETFPTest>());
            }

            return new DataContainer(merged, groupId, rightActionId, leftActionId);
        }
    }

    internal static class Util
    {
        /// <summary>
        /// The ear of an immittance action's data type: the right-ear type gives Right, any other
        /// type Left (as FromNoah reads it).
        /// </summary>
        internal static Ear GetEar(DataType dataType)
        {
            return DataTypeHelper.DataTypeWithoutInstance(dataType) == DataType.DataTypeImmOtoflexRight ? Ear.Right : Ear.Left;
        }
    }
}
