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

namespace BriteMex.Plugin.Immittance.Logic
{
    using NorsaVel.NoahDataTypeCodes;

    /// <summary>
    /// Undoable command that puts one ear's data from a new immittance measurement (read from the device)
    /// into the kernel's action of that ear.
    /// </summary>
    internal sealed class RefreshImmittanceCommand : ICommandNotification
    {
        // The immittance module's id (the impedance actions carry it).
        private const int ImmittanceModuleId = 9651;

        private readonly ImmittanceMeasurement newMeasurement;
        private readonly EarStates ear;

        internal RefreshImmittanceCommand(ImmittanceMeasurement newMeasurement, EarStates ear)
        {
            if (newMeasurement == null)
                throw new ArgumentNullException("newMeasurement");

            this.newMeasurement = newMeasurement;
            this.ear = ear;
        }

        private Data.Action EarAction
        {
            get { return ear == EarStates.Left ? newMeasurement.ActionL : newMeasurement.ActionR; }
        }

        public DataType[] GetDataTypeList()
        {
            return new DataType[] { ear == EarStates.Left ? DataType.ImpedanceLeft : DataType.ImpedanceRight };
        }

        /// <summary>Replaces the ear's data the kernel hands in by a copy of the new measurement's.</summary>
        public void Invoke(ICloneable[] measurementData)
        {
            if (measurementData == null || measurementData.Length == 0 || EarAction == null || EarAction.MeasurementData == null)
            {
                return;
            }
            measurementData[0] = (ICloneable)EarAction.MeasurementData.Clone();
        }

        public int DestinationModuleId
        {
            get { return ImmittanceModuleId; }
        }

        public override string ToString()
        {
            return "Immittance " + (ear == EarStates.Left ? "left" : "right");
        }
    }
}
