using System;

namespace BriteMex.Plugin.Immittance2.Interface
{
    public sealed class DataContainer
    {
        /// <summary>
        /// Holds one measurement with the action ids that started each ear's storage session.
        /// </summary>
        public DataContainer(ImmittanceData data, DateTime measurementId, DateTime rightActionId, DateTime leftActionId)
        {
            Data = data;
            MeasurementId = measurementId;
            RightActionId = rightActionId;
            LeftActionId = leftActionId;
        }

        public ImmittanceData Data { get; set; }
        public DateTime MeasurementId { get; set; }
        /// <summary>
        /// The action that started the storage session for the left ear group.
        /// 
        /// If the left ear were deleted while going back to edit the left ear group,
        /// this member holds the ActionId of the right ear.
        /// </summary>
        public DateTime LeftActionId { get; set; }
        /// <summary>
        /// The action that started the storage session for the right ear group.
        /// If the right ear were deleted while going back to edit the right ear group,
        /// this member holds the ActionId of the left ear.
        /// </summary>
        public DateTime RightActionId { get; set; }
    }
}
