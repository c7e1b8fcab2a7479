using System;

namespace BriteMex.Plugin.Immittance2.DataStorage
{
    /// <summary>
    /// Actions from both ears are collected with the same action group id (GroupId).
    /// The LeftAction and RightAction is populated farther to resemble the ImmittanceData in Imm1.
    /// </summary>
    public class ActionGroup
    {
        /// <summary>
        /// Either action may be null when only one ear was stored for the group.
        /// </summary>
        internal ActionGroup(DateTime groupId, IAction leftAction, IAction rightAction)
        {
            GroupId = groupId;
            LeftAction = leftAction;
            RightAction = rightAction;
        }
        
        internal DateTime GroupId { get; private set; }
        internal IAction LeftAction { get; private set; }
        internal IAction RightAction { get; private set; }
    }
}
