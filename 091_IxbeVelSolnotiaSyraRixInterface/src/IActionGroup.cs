using System;
using System.Collections.Generic;

namespace IxbeVel.Solnotia.SyraRix.Interface
{
    /// <summary>
    /// A group of actions that are identified by one time stamp.
    /// </summary>
    public interface IActionGroup
    {
        /// <summary>
        /// Identifies the Group. Based on the first actions ActionTime
        /// </summary>
        DateTime GroupId { get; }
        /// <summary>
        /// The actions in the group
        /// </summary>
        IEnumerable<ISolnotiaActionData> Actions { get; }
    }
}
