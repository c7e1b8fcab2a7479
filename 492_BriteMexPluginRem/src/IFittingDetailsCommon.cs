/*
 * Exposes the fitting details a consumer reads: the applied REUR and RECD kinds, fitting mode,
 * coupler type, fitting rule and its name. It also exposes the client's gender, the only member an
 * implementation must let callers set as well as read.
 */
using System.Diagnostics.CodeAnalysis;

using BriteMex.Data.RemHit;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin.Rem.DataTypes;

using IxbeVel.MeasurementMetaData.Interface;


namespace BriteMex.Plugin.Rem
{
    public interface IFittingDetailsCommon
    {
        AppliedReurType AppliedReur
        {
            get;
        }

        AppliedRecdType AppliedRecd
        {
            get;
        }

        Types.FittingMode FittingMode
        {
            get;
        }

        RemHit200.TCouplerType CouplerType
        {
            get;
        }

        RemHit200.TFittingRule FittingRule
        {
            get;
        }

        string RuleName
        {
            get;
        }

        Gender ClientGender
        {
            get;
            set;
        }
    }
}
