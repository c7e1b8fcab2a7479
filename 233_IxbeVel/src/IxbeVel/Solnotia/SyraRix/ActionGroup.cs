/*
 * Collects the actions that share one DateTime group key; only code in the same assembly can
 * create a group or add to it, and readers get the actions in the order they were added.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Solnotia.SyraRix.Interface;

namespace IxbeVel.Solnotia.SyraRix
{
    public class ActionGroup : IActionGroup
    {
        private List<ISolnotiaActionData> _actions = new List<ISolnotiaActionData>();
        internal ActionGroup(DateTime groupId)
        {
            GroupId = groupId;
        }

        internal void Add(ISolnotiaActionData actionData)
        {
            _actions.Add(actionData);
        }

        public DateTime GroupId { get; private set; }
        public IEnumerable<ISolnotiaActionData> Actions { get { return _actions; } }
    }
}
