/*
 * Pairs a left and a right immittance action under a group key typed as a DateTime.
 */
using System;

namespace IxbeVel.Immittance.ActionDeserializer.Interface
{
    public interface IImmittanceActionGroup
    {
        DateTime GroupId { get; }

        IImmActionData LeftAction { get; }

        IImmActionData RightAction { get; }
    }
}
