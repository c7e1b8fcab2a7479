using System;
using System.Collections.Generic;
using System.Xml.Linq;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.Solnotia.SyraRix.Interface
{
    /// <summary>
    /// The generic argument DateTime types the supplied data key that ISuppliedData defines.
    /// </summary>
    public interface ISolnotiaActionData : ISuppliedData<DateTime>
    {
        /// <summary>
        /// The type of the Solnotia Action, ActionTime and SolnotiaDataContent belongs to
        /// </summary>
        DataType DataType { get; }

        /// <summary>
        /// The time the action occurred
        /// </summary>
        DateTime ActionTime { get; }

        /// <summary>
        /// The xml data content of the action.
        /// This element is the XML-Root of the Solnotia action
        /// </summary>
        XElement SolnotiaDataContent { get; }

        /// <summary>
        /// Actions that this action have actually contained and extracted data from. All of these should be of the same session that this action belongs to. This allows "long-distance" referencing
        /// and the possibility to reference actions that belong to another session, but are the same action that this action are based on
        /// </summary>
        IEnumerable<ISolnotiaActionData> ReferencedActions { get; }

        /// <summary>
        /// Actions that are grouped with this action
        /// </summary>
        IEnumerable<ISolnotiaActionData> GroupedActions { get; }
    }
}
