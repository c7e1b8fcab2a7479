using System;

using BriteMex.Plugin;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Plugin.Immittance.Logic
{
    /// <summary>Asks the kernel for the actions of one data type (newest first).</summary>
    internal sealed class MyGetActionListNotification : GetActionListNotification
    {
        private IAction[] actionList;

        internal MyGetActionListNotification(DataType dataType)
            : base(dataType) { }

        public override void Response(IAction[] actionList)
        {
            this.actionList = actionList;
        }

        public IAction[] ActionList
        {
            get { return this.actionList; }
        }
    }

    /// <summary>Asks the kernel for the actions of one action group (session).</summary>
    internal sealed class MyGetActionGroupListNotification : GetActionGroupListNotification
    {
        private IAction[] actionList;

        internal MyGetActionGroupListNotification(DateTime actionGroup)
            : base(actionGroup) { }

        public override void Response(IAction[] actionList)
        {
            this.actionList = actionList;
        }

        public IAction[] ActionList
        {
            get { return this.actionList; }
        }
    }

    /// <summary>Asks the other plug-ins whether editing of the given data types may end; Accepted tells.</summary>
    internal sealed class MyEndEditingNotification : EndEditingNotification
    {
        internal MyEndEditingNotification(DataType[] dataTypes)
            : base(dataTypes) { }
    }
}

namespace BriteMex.Plugin.Immittance.Logic
{
    /// <summary>Asks the kernel whether an action is in use or write protected.</summary>
    internal sealed class MyGetActionInfoNotification : GetActionInfoNotification
    {
        // Until the kernel answers, the action counts as in use and protected.
        private bool _actionInUse = true;
        private bool _actionWriteProtected = true;

        internal MyGetActionInfoNotification(IxbeVel.MeasurementMetaData.Interface.ActionData actionData) : base(actionData) { }

        public override void Response(bool dataTypeAvailable, bool sessionEditable)
        {
            this._actionInUse = !dataTypeAvailable;
            this._actionWriteProtected = !sessionEditable;
        }

        public override void Response(ActionVerificationStatus status)
        {
        }

        internal bool ActionInUse { get { return this._actionInUse; } }
        internal bool ActionWriteProtected { get { return this._actionWriteProtected; } }
    }

    /// <summary>Tells the kernel that editing of the actions begins; Accepted tells whether it agreed.</summary>
    internal sealed class MyBeginEditingNotification : BeginEditingNotification
    {
        private bool accepted;

        internal MyBeginEditingNotification(IAction[] actions)
            : base(actions) { }

        public override void Response(bool accepted)
        {
            this.accepted = accepted;
        }

        public bool Accepted { get { return accepted; } }
    }
}
